/*
 * Shows up to four pattern icons, one per part slot, from data given as a comma-separated list of
 * pattern ids. CommitData looks up each id in XmlModel and uses its part_id to pick the flag
 * sprite and stored id to update. SetPatternId changes one slot, rebuilds the string from all four
 * ids and commits again. Nothing is drawn while Config.Pattern is off.
 */
using UnityEngine;

public class UIPatternItemRenderer : UIItemRenderer
{
    // 试炼的图标
    UISprite mFlag1 = null;
    UISprite mFlag2 = null;
    UISprite mFlag3 = null;
    UISprite mFlag4 = null;

    int mPatternId1 = 0;
    int mPatternId2 = 0;
    int mPatternId3 = 0;
    int mPatternId4 = 0;

    private UIPanel mPanel = null;
    /// <summary>
    /// Depth copied to the child UIPanel on each commit, so a change through Depth shows on the
    /// next commit.
    /// </summary>
    private int mDepth = 16;

    protected override void Start()
    {
        mPanel = gameObject.GetComponentInChildren<UIPanel>();

        mFlag1 = UnityHelper.GetSprite(transform, "Flag1");
        mFlag2 = UnityHelper.GetSprite(transform, "Flag2");
        mFlag3 = UnityHelper.GetSprite(transform, "Flag3");
        mFlag4 = UnityHelper.GetSprite(transform, "Flag4");

        base.Start();
    }

    public int Depth
    {
        get { return mDepth; }
        set { mDepth = value; }

    }

    protected override void CommitData()
    {
        if (!Config.Pattern)
        {
            return;
        }

        if (mData != null)
        {
            if (mPanel != null)
            {
                mPanel.depth = mDepth;

            }

            string data = mData as string;

            // Null, empty or ",,," means no patterns: every flag sprite is cleared, and the stored
            // ids keep their current values.
            if(data == null || data == ",,," || data == string.Empty)
            {
                mFlag1.spriteName = string.Empty;
                mFlag2.spriteName = string.Empty;
                mFlag3.spriteName = string.Empty;
                mFlag4.spriteName = string.Empty;
            }
            else
            {
                // Each entry's slot comes from its part_id, not its position in the string, so
                // "7,3" and "3,7" fill the same slots.
                string[] patterns = data.Split(',');

                for (int i = 0; i < patterns.Length; ++i)
                {
                    XmlPattern value = XmlModel.Get<XmlPattern>(patterns[i]);

                    if (value.part_id == 1)
                    {
                        mPatternId1 = value.id;
                        mFlag1.spriteName = value.pic;
                    }
                    else if (value.part_id == 2)
                    {
                        mPatternId2 = value.id;
                        mFlag2.spriteName = value.pic;
                    }
                    else if (value.part_id == 3)
                    {
                        mPatternId3 = value.id;
                        mFlag3.spriteName = value.pic;
                    }
                    else if (value.part_id == 4)
                    {
                        mPatternId4 = value.id;
                        mFlag4.spriteName = value.pic;
                    }
                }
            }            
        }
    }

    public int GetPatternId(int type)
    {
        if (type == 1)
        {
            return mPatternId1;
        }
        else if (type == 2)
        {
            return mPatternId2;
        }
        else if (type == 3)
        {
            return mPatternId3;
        }
        else if (type == 4)
        {
            return mPatternId4;
        }
        // Any type outside 1 to 4 returns 0.
        return 0;
    }

    public void SetPatternId(int type, int id)
    {
        XmlPattern value = XmlModel.Get<XmlPattern>(id);

        if (type == 1)
        {            
            mPatternId1 = id;
            mFlag1.spriteName = value.pic;
        }
        else if (type == 2)
        {
            mPatternId2 = id;
            mFlag2.spriteName = value.pic;
        }
        else if (type == 3)
        {
            mPatternId3 = id;
            mFlag3.spriteName = value.pic;
        }
        else if (type == 4)
        {
            mPatternId4 = id;
            mFlag4.spriteName = value.pic;
        }

        // Example: SetPatternId(2, 15) with the other slots at 0 sets mData to "0,15,0,0", which
        // CommitData then parses again.
        mData = mPatternId1 + "," + mPatternId2 + "," + mPatternId3 + "," + mPatternId4;
        CommitData();
    }
}
