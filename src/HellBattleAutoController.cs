/*
 * Shows the summary of an automatic prison-battle run. CommitData copies every result into a list
 * collection for UIListContent and sizes the canvas at 130 units per result row. When the reward
 * data has entries, it adds space for a reward block and shows it. The OK button, the reward
 * block, the anchor and the background are placed from that height. OK hides the panel and raises
 * a "CloseHellBattleAuto" trigger for the owner.
 */
using UnityEngine;

public class HellBattleAutoController : UIScriptBehaviour
{
    private UIPanel mPnlReward;
    private UIListContent mListContent;
    private ListCollection mListCollection;
    private UIButton mBtnOK;
    private UISprite mCanvas;
    private Transform mReward;
    private UIModuleAnchor mAnchor;
    private UISprite mBackground;

	protected override void Start()
	{
        mCanvas = UnityHelper.GetSprite(transform, "Canvas");
        mPnlReward = UnityHelper.Get<UIPanel>(transform, "Canvas/ScrollView");
        mListContent = mPnlReward.GetComponentInChildren<UIListContent>();
        mListContent.ItemRenderer = AssetManager.LoadAtModule("HellBattleAutoIremRenderer", "HellBattle");
        // The item size of 130 matches the 130 units per row that CommitData uses to size the
        // canvas.
        mListContent.itemSize = 130;
        mListContent.childrenCount = 3;

        mListCollection = new ListCollection();

        mBtnOK = UnityHelper.GetButton(mCanvas, "BtnOK");
        EventDelegate.Add(mBtnOK.onClick, OnClickOK);

        mReward = UnityHelper.Get<Transform>(mCanvas, "HellBattleAutoReward");
        mReward.gameObject.SetActive(false);

        mAnchor = base.gameObject.GetComponent<UIModuleAnchor>();

        mBackground = UnityHelper.GetSprite(transform, "Background");
        mBackground.height = (int)Config.RealHeight;

		base.Start();
	}

    /// <summary>
    /// The panel is hidden before the trigger is raised. The trigger only tells the owner about the
    /// close, and any further handling is left to it.
    /// </summary>
    private void OnClickOK()
    {
        base.gameObject.SetActive(false);
        if (onTrigger != null)
        {
            onTrigger("CloseHellBattleAuto", null);
        }
    }
	
	protected override void CommitData()
	{
        if (mData != null)
        {
            HellBattleAutoVO vo = (HellBattleAutoVO)mData;

            // The reward block starts hidden on every commit and is shown again only when this
            // result set has rewards, so it does not carry over from an earlier run.
            mReward.gameObject.SetActive(false);

            mListCollection.Clear();
            for (int i = 0; i < vo.listvo.Count; i++)
            {
                mListCollection.Add(vo.listvo[i]);
            }

            // The height is 130 per result plus 150. For 3 results that is 540, and 720 with the
            // reward block. The OK button then sits at -720+60 = -660.
            mCanvas.height = vo.listvo.Count * 130 + 150;
            if (vo.hellreward.reward.Length > 0)
            {
                mCanvas.height += 180;
                mReward.gameObject.SetActive(true);
            }
            
            mBtnOK.transform.localPosition = new Vector3(0, -mCanvas.height + 60);

            // The reward block goes just below the rows. With 3 results its y is -3*130-100 =
            // -490.
            mReward.localPosition = new Vector3(0, -vo.listvo.Count * 130 - 100);
            
            // The anchor offset is half the canvas height, and Reposition applies it now. The
            // background is then moved down by the same half height.
            mAnchor.offset = new Vector2(0, mCanvas.height / 2);
            mAnchor.Reposition();

            mBackground.transform.localPosition = new Vector3(0, -mCanvas.height/2);
            mListContent.DataProvider = mListCollection;
            mListContent.InvalidAnimateNow(1);
        }
    }
}
