/*
 * Shows one reward icon with a quality frame and selection highlight; clicking it lists the
 * rewards in a popup.
 */
using UnityEngine;

public class UIGodWishingRewardItemRenderer : UIItemRenderer
{
    #region 注册变量声明
    UISprite mSprIcon;
    UISprite mSprIconBg;
    UISprite mSprLight;
    #endregion

    protected override void Start()
    {
        mSprIcon = this.gameObject.GetComponent<UISprite>();
        mSprIconBg = UnityHelper.GetSprite(mSprIcon.gameObject, "Bg");
        mSprLight = UnityHelper.GetSprite(mSprIcon.gameObject, "Light");
        UIEventListener.Get(mSprIcon.gameObject).onClick = OnClickIcon;

        base.Start();
    }

    private void OnClickIcon(GameObject go)
    {
        GodeWishingRewardItemValue val = mData as GodeWishingRewardItemValue;
        // reward is entries split by '|', each "prefix#bid,id,num". Only the segment after the
        // first '#' is parsed, so "x#3,200,10" gives (3,200,10).
        var strs = val.reward.Split('|');
        var cellData = new System.Collections.Generic.List<ResourceValue>();
        for (int i = 0; i < strs.Length; i++)
        {
            var resVal = new ResourceValue();
            var subStrs = strs[i].Split('#')[1].Split(',');
            resVal.bid = int.Parse(subStrs[0]);
            resVal.id = int.Parse(subStrs[1]);
            resVal.num = int.Parse(subStrs[2]);

            cellData.Add(resVal);
        }
        RewardPopup.Show(cellData, null, "許願可獲得以下獎勵");
    }

    protected override void CommitData()
    {
        GodeWishingRewardItemValue val = mData as GodeWishingRewardItemValue;
        mSprIcon.spriteName = val.head;
        // The frame sprite name is built from quality, so quality 3 gives "item_frame_3".
        mSprIconBg.spriteName = "item_frame_" + val.quality;
        mSprLight.gameObject.SetActive(val.isSelected);
        base.CommitData();
    }
}
