using System.Collections.Generic;

/// <summary>
/// Reply of the festival activity list (24,66).
/// </summary>
public class FestivalActivityVO
{
    public List<FestivalActivityItemVO> list;
}
