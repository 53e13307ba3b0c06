/*
 * Holds gold as text and an isOld flag that starts as true.
 */
using UnityEngine;

public class WishingItemRendererValue
{
    public string gold;
    public bool isOld = true;
}
