/*
 * Renders one exchange target slot from an int key into the hero table, or an empty slot when the
 * data is null, and can pulse the hero body with a shine highlight. Clicks on a filled slot are
 * passed to the list handler as "OnClickHero".
 */
using UnityEngine;


public class UIHeroExchangeTargetItemRender : UIItemRenderer {
    private UITexture mBody;
    private UILabel mLblName;
    private UISprite mSprShine;
    private TweenAlpha mTween;

    protected override void Start() {
        mBody = UnityHelper.Get<UITexture>(transform, "Body");
        mLblName = UnityHelper.GetLabel(transform, "Name");
        mSprShine = UnityHelper.GetSprite(transform, "Shine");

        UIEventListener.Get(gameObject).onClick = OnClickHero;

        base.Start();
    }

    protected override void CommitData() {
        // Any running highlight is stopped before new data is drawn, so a reused slot does not
        // keep pulsing.
        HideEffect();
        if (mData == null) {
            mBody.gameObject.SetActive(false);
            mLblName.gameObject.SetActive(false);
            // Empty slots return before base.CommitData.
            return;
        } else {
            mBody.gameObject.SetActive(true);
            mLblName.gameObject.SetActive(true);
        }
        int htid = (int)mData;
        XmlHero hero = XmlModel.Get<XmlHero>(htid);
        mBody.mainTexture = AssetManager.Load<Texture>(AssetURI.GetHeroPath(hero.body_img));
        mLblName.text = ColorConfig.GetColorStr(hero.quality) + hero.name;
        base.CommitData();
    }

    private void OnClickHero(GameObject go) {
        if (mData == null) {
            return;
        }
        if (eventHandler != null) {
            eventHandler("OnClickHero", mData);
        }
    }

    public void ShowEffect() {
        mBody.transform.localScale = Vector3.one;
        // Alpha swings between its current value and 0.6 every second in ping-pong until
        // HideEffect disables the tween.
        mTween = TweenAlpha.Begin(mBody.gameObject, 1.0f, 0.6f);
        mTween.style = UITweener.Style.PingPong;
        mSprShine.gameObject.SetActive(true);
    }

    public void HideEffect() {
        if (mTween != null) {
            mTween.enabled = false;
        }
        mBody.alpha = 1.0f;
        mSprShine.gameObject.SetActive(false);
    }
}
