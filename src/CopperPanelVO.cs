/*
 * Groups an id with a list of CopperPageInfoVO entries.
 */
using System.Collections.Generic;

public class CopperPanelVO
{
    public int id;
    public List<CopperPageInfoVO> list;
}
