/*
 * Holds cur_star, gold, max and status, a GenuineValue list and a resultvo entry.
 */
using System.Collections.Generic;

public class GenuineVO
{
    public int cur_star;
    public int gold;
    public int max;
    public List<GenuineValue> listvo;
    public int status;
    public GenuineValue resultvo;
}
