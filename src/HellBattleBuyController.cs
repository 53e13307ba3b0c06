/*
 * A dialog offered when no challenge attempts are left today: it shows the gold price of one more
 * attempt. Yes sends the buy request to HellBattleModel and hides the dialog. No and the close
 * button only hide it.
 */
using UnityEngine;

public class HellBattleBuyController : UIScriptBehaviour
{
    private UILabel mLblDesc;
    private UILabel mLblPriceDesc;
    private UILabel mLblPrice;
    private UIButton mBtnYes;
    private UIButton mBtnNo;
    private UIButton mBtnClose;

	protected override void Start()
	{
        mLblDesc = UnityHelper.GetLabel(transform, "Canvas/LabelDesc");
        mLblPriceDesc = UnityHelper.GetLabel(transform, "Canvas/Label");
        mLblPrice = UnityHelper.GetLabel(transform, "Canvas/Label/Sprite/Label");
        mBtnYes = UnityHelper.GetButton(transform, "Canvas/BtnYes");
        EventDelegate.Add(mBtnYes.onClick, OnClickYes);
        mBtnNo = UnityHelper.GetButton(transform, "Canvas/BtnNo");
        EventDelegate.Add(mBtnNo.onClick, OnClickNo);
        mBtnClose = UnityHelper.GetButton(transform, "Canvas/BtnClose");
        // The close button uses the same handler as No, so it hides the dialog without buying.
        EventDelegate.Add(mBtnClose.onClick, OnClickNo);
		
		base.Start();
	}

    /// <summary>
    /// The dialog hides right after sending the request. It does not wait for the result.
    /// </summary>
    private void OnClickYes()
    {
        HellBattleModel model = ModelManager.GetModel<HellBattleModel>();
        model.DoBuyHellReseResquest();

        base.gameObject.SetActive(false);
    }

    private void OnClickNo()
    {
        base.gameObject.SetActive(false);
    }
	
	protected override void CommitData()
	{
        base.CommitData();

        if (mData != null)
        {
            HellBattleBuyVO vo = (HellBattleBuyVO)mData;
            mLblDesc.text = "[02fbf2]今天的勇闖監獄挑戰次數已經用完，";
            mLblDesc.MakePixelPerfect();

            mLblPriceDesc.text = "[02fbf2]是否花費";
            mLblPriceDesc.MakePixelPerfect();

            // The price comes from vo.gold. The rest of the sentence is fixed text that continues
            // the two labels above.
            mLblPrice.text = "[ffff00]" + vo.gold + "[02fbf2]購買一次挑戰次數?";
            mLblPrice.MakePixelPerfect();
        }
	}
}
