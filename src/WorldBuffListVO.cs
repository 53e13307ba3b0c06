/*
 * One bonus tier: dlv is the level gap, and add is the percentage shown.
 */
using UnityEngine;

public class WorldBuffListVO
{
    public int dlv;
    public int add;
}
