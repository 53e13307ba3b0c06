/*
 * Pairs a title with a list of GhostTargetValue entries.
 */
using System.Collections.Generic;

public class GhostTargetListValue
{
    public string title;
    public List<GhostTargetValue> list;
}
