/*
 * Carries wlv, ulv and the bonus tiers that the rows compare against.
 */
using UnityEngine;
using System.Collections.Generic;

public class WorldBuffRetVO
{
    public int wlv;
    public List<WorldBuffListVO> listvo;
    public int ulv;
}
