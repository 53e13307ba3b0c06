/*
 * Shows a win or loss title and four buttons, each raising an event with mData: "FinishReplay",
 * "FinishConfirm", "FinishCheckFormation" and "FinishSendReport". With reward data, CommitData
 * runs InitView, then InitTitle, then InitEvent. InitTitle relies on the title sprite and light
 * that InitView cached. A ten-second timer raises "FinishConfirm" unless OnDestroy removes it
 * first.
 */
using UnityEngine;

public class BattlePeentoFinishController : UIItemRenderer
{
    // 文字
    private GameObject mLight;
    private UISprite mTitle;
    private UISprite[] mTexts;

    private void OnDestroy()
    {
        UpdateManager.GetInstance().RemoveDelayCall(AutoClose);
    }

    protected override void CommitData()
    {
        BattleRewardValue value = mData as BattleRewardValue;
        if (null != value)
        {
            InitView(value.result);
            InitTitle(value.result);
            InitEvent(value.result, value.enemyID);
        }
        else
        {
            // Without data the enemy id "-1" is passed, which disables the formation button.
            InitEvent(BattleResult.Victory, "-1");
        }
    }

    private void InitView(BattleResult result)
    {
        AudioManager.GetInstance().StopMusic();
        mTitle = UnityHelper.GetSprite(transform, "Background/Title");
        mLight = UnityHelper.GetObject(transform, "Background/Light");
    }

    private void InitEvent(BattleResult result, string enemyID)
    {
        UIButton replayButton = UnityHelper.GetButton(transform, "Button/Replay");
        UIButton confirmButton = UnityHelper.GetButton(transform, "Button/Confirm");
        UIButton checkButton = UnityHelper.GetButton(transform, "Button/Formation");
        UIButton reportButton = UnityHelper.GetButton(transform, "Button/Report");
        
        // Enabled only for an enemy id that parses to a positive integer; "0" or "-1" disable it,
        // and a non-numeric id makes int.Parse throw FormatException.
        checkButton.isEnabled = int.Parse(enemyID) > 0;

        EventDelegate.Add(replayButton.onClick, OnClickReplay);
        EventDelegate.Add(confirmButton.onClick, OnClickConfirm);
        EventDelegate.Add(checkButton.onClick, OnClickFormation);
        EventDelegate.Add(reportButton.onClick, OnClickReport);

        UpdateManager.GetInstance().DelayCall(AutoClose, 10);
    }

    private void InitTitle(BattleResult result)
    {
        UIAtlas atlas = null;
        string bgm = null;

        if (result == BattleResult.Victory)
        {
            atlas = AssetManager.Load<UIAtlas>(AssetURI.GetUIEffectsPath("BattleVictory"));

            // On victory the title's "Sprite" child shows "single" from the victory atlas, an
            // effect is placed under the title and replayed one second after each finish, and the
            // light is turned on.
            UISprite title = UnityHelper.GetSprite(mTitle, "Sprite");
            title.gameObject.SetActive(true);
            title.atlas = atlas;
            title.spriteName = "single";

            GameObject prefab = AssetManager.Load(AssetURI.GetEffectPath("130123"));
            GameObject go = Instantiate(prefab) as GameObject;
            go.transform.parent = mTitle.transform;
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = new Vector3(-8, -48, 0);

            mLight.SetActive(true);

            bgm = "gamewon";
            UIAnimation animation = go.GetComponent<UIAnimation>();
            animation.depth = 3;
            animation.onFinished = () => UIDelayCall.Begin(go, 1, animation.Play);
        }
        else
        {
            // On defeat the light is turned off and the title's "Sprite" child is left as it is.
            mLight.SetActive(false);
            atlas = AssetManager.Load<UIAtlas>(AssetURI.GetUIEffectsPath("BattleDefeat"));
            bgm = "gameover";
        }

        mTitle.atlas = atlas;
        mTitle.spriteName = "0000000";

        AudioManager.GetInstance().PlaySound(bgm);
    }

    /// <summary>
    /// Pulses the parent of mTexts[0]: after one second it scales to 1.5 over 0.1 s, returns to 1
    /// over 0.1 s, then calls itself again, repeating about every 1.2 s.
    /// </summary>
    private void OnScaleText()
    {
        UIDelayCall.Begin(gameObject, 1, () =>
        {
            TweenScale trans = TweenScale.Begin(mTexts[0].transform.parent.gameObject, 0.1f, new Vector3(1.5f, 1.5f, 1f));
            trans.method = UITweener.Method.EaseIn;
            EventDelegate.Add(trans.onFinished, () =>
            {
                trans = TweenScale.Begin(mTexts[0].transform.parent.gameObject, 0.1f, new Vector3(1f, 1f, 1f));
                trans.method = UITweener.Method.EaseOut;
                EventDelegate.Add(trans.onFinished, OnScaleText, true);
            }, true);
        });
    }

    private void OnClickReplay()
    {
        if (eventHandler != null)
            eventHandler("FinishReplay", mData);
    }

    private void AutoClose()
    {
        OnClickConfirm();
    }

    private void OnClickConfirm()
    {
        if (eventHandler != null)
            eventHandler("FinishConfirm", mData);
    }

    private void OnClickFormation()
    {
        if (eventHandler != null)
            eventHandler("FinishCheckFormation", mData);
    }

    private void OnClickReport()
    {
        if (eventHandler != null)
            eventHandler("FinishSendReport", mData);
    }
}
