/*
 * Renders one row of tournament rewards by reusing the level-gift item prefab. Start creates it,
 * deletes its reward button, widens its background to 500, moves its canvas and title, and
 * prepares a description label. CommitData copies round and rewardList from the incoming ASObject
 * into a new object with flag 0 for the gift renderer. The description is shown only on the row
 * with index 0.
 */
using UnityEngine;

public class MatchRewardTipsItemRenderer : UIItemRenderer
{
    private LevelGiftItemRenderer mItemRender;
    private UILabel mLblDesc;

    protected override void Start()
    {
        GameObject target = AssetManager.LoadAtModule("LevleGiftItemRenderer", "LevelGift");
        GameObject go = Object.Instantiate(target) as GameObject;
        go.transform.parent = gameObject.transform;
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;
        mItemRender = go.GetComponent<LevelGiftItemRenderer>();
        // Destroying the BtnReward child leaves the row with no claim button.
        Object.Destroy(UnityHelper.GetButton(go,"BtnReward").gameObject);
        UISprite background = UnityHelper.GetSprite(go, "Background");
        background.width = 500;
        UISprite canvas=UnityHelper.GetSprite(go,"Canvas");
        // Only x is reset to 0; the canvas keeps the y it has in the prefab.
        canvas.transform.localPosition=new Vector3(0,canvas.transform.localPosition.y);
        UISprite tittle=UnityHelper.GetSprite(go,"Tittle");
        tittle.width=180;
        tittle.transform.localPosition=new Vector3(-250,tittle.transform.localPosition.y);
        mLblDesc = UnityHelper.GetLabel(transform, "Label");
        mLblDesc.text = "每勝出一場便獲得1份";
        mLblDesc.MakePixelPerfect();
        mLblDesc.gameObject.SetActive(false);
        base.Start();
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            ASObject obj = (ASObject)mData;
            // A new object is built rather than passing mData on, so the gift renderer receives
            // only round, rewardList and flag.
            ASObject asObj = new ASObject();
            asObj["round"] = obj["round"];
            asObj["rewardList"] = obj["rewardList"];
            asObj["flag"] = 0;
            int index = (int)obj["index"];
            // Only the row whose index is 0 shows the per-win text; every other row hides it.
            if (index == 0)
            {
                mLblDesc.gameObject.SetActive(true);
            }
            else
            {
                mLblDesc.gameObject.SetActive(false);
            }
            mItemRender.Data = asObj; 
        }
    } 
}
