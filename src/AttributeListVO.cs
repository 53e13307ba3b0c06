using System.Collections.Generic;

/// <summary>
/// Blessing altar list reply.
/// </summary>
public class AttributeListVO
{
    public List<AttributeNatureInfoVO> info;
}
