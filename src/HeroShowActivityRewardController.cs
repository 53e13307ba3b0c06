/*
 * Animates a reward box into view and sends the claim request when it is tapped. Start places the
 * box at height Config.RealHeight and tweens it to (0, 30) over half a second. Only when the tween
 * ends do the box's Animation and its prompt label switch on.
 */
using UnityEngine;

public class HeroShowActivityRewardController : UIScriptBehaviour
{
    UIButton mBox;
    UILabel mLbl;
    protected override void Start()
    {
        mLbl = UnityHelper.GetLabel(transform, "Bg/Label");
        mLbl.text = "點選開啟神祕獎勵";
        if (mLbl != null)
        {
            mLbl.MakePixelPerfect();
        }
        mLbl.gameObject.SetActive(false);

        mBox = UnityHelper.GetButton(transform, "Bg/Box");
        mBox.transform.localPosition = new Vector3(0, Config.RealHeight);
        TweenPosition tweenPos = TweenPosition.Begin(mBox.gameObject, 0.5f, new Vector3(0, 30));
        EventDelegate.Add(tweenPos.onFinished,
        () =>
        {
            mBox.GetComponent<Animation>().enabled = true;
            mLbl.gameObject.SetActive(true);
        });
        EventDelegate.Add(mBox.onClick, OnClickBox);
        base.Start();
    }

    void OnClickBox()
    {
        HeroShowActivityModel model = ModelManager.GetModel<HeroShowActivityModel>();
        model.DoHeroShowAcitvityRewardRequest();
    }
}
