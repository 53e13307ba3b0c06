using System.Collections.Generic;

/// <summary>
/// Progress of the attribute game: score, free and paid resets left and the cleared route nodes.
/// </summary>
public class AttributeGameInfoVO
{
    public int score;
    public int num_free;
    public int num_cost;
    public List<AttributeRouteVO> route;
}
