/*
 * Wraps one boardcast string, which is the only state it holds.
 */
using UnityEngine;

public class WishingBoardcastItemRendererValue
{
    public string boardcast;
}
