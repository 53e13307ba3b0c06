/*
 * Row data for a reward icon: sprite, frame quality, highlight and reward string.
 */
using UnityEngine;

public class GodeWishingRewardItemValue
{
    public bool isSelected;
    public string reward;
    public string head;
    public int quality;
}
