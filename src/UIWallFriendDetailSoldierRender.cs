/*
 * A soldier row in the ally detail list; its only data-driven change is showing its "Sprite" child
 * on even-numbered rows.
 */
using UnityEngine;
using ProtoBuf;


public class UIWallFriendDetailSoldierRender : UIItemRenderer
{
    /// <summary>
    /// Read in CommitData: rows 0, 2 and 4 show the sprite, rows 1 and 3 hide it.
    /// </summary>
    public int index;

    private GameObject mSprite;

    private UILabel mName;

    private UILabel mNumber;

    protected override void Start()
    {
        mSprite = UnityHelper.GetObject(transform, "Sprite");

        mName = UnityHelper.GetLabel(transform, "Name");

        mNumber = UnityHelper.GetLabel(transform, "Number");

        base.Start();
    }

    protected override void CommitData()
    {
        mSprite.SetActive(index % 2 == 0);
    }
}
