/*
 * Shows one family dungeon boss card in one of three states chosen by vo.opend. A value of 1 is in
 * progress with an HP bar, 2 is killed with a reward button, and any other value is locked behind
 * a preceding dungeon. The name and cover image come from the XmlBpDungeon entry for fuben_id. The
 * reward button raises Open_copy_reward_win with the card's data.
 */
using UnityEngine;

public class UIArmyCopyItemRenderer : UIItemRenderer
{
    private UITexture mCopyImage;
    private UILabel mCopyName;
    private UILabel mConditionLabel;
    private UILabel mClearanceLabel;

    private UIButton mRewardBtn;
    private UIProgressBar mProgress;
    private UILabel mProgressLabel;


    protected override void Start()
    {
        mCopyImage = UnityHelper.Get<UITexture>(transform, "CopyImage");
        mCopyName = UnityHelper.GetLabel(transform, "CopyName");
        mConditionLabel = UnityHelper.GetLabel(transform, "ConditionLabel");
        mClearanceLabel = UnityHelper.GetLabel(transform, "ClearanceLabel");
        mRewardBtn = UnityHelper.GetButton(transform, "RewardBtn");
        mProgress = UnityHelper.Get<UIProgressBar>(transform, "Progress");
        // The progress text label is looked up under the progress bar, not under the card root.
        mProgressLabel = UnityHelper.GetLabel(mProgress, "Label");

        base.Start();
        EventDelegate.Add(mRewardBtn.onClick, OnReward);
    }


    protected override void CommitData()
    {
        if (mData != null)
        {
            FamilyBpBossListVO vo = mData as FamilyBpBossListVO;

            XmlBpDungeon fuben = XmlModel.Get<XmlBpDungeon>(vo.fuben_id);
            mCopyImage.mainTexture = AssetManager.Load<Texture>(AssetURI.GetDungeonMapPath(fuben.cover_image));
            mCopyName.text = fuben.name;

            if (vo.opend == 1)
            {
                // Texts left from an earlier state are cleared, since the renderer may be reused.
                mClearanceLabel.text = string.Empty;
                mConditionLabel.text = string.Empty;
                mCopyImage.color = Color.white;
                // Example: hp 300 and maxhp 1200 gives a bar value of 0.25 and the text 300/1200.
                mProgress.value = (float)vo.hp / (float)vo.maxhp;
                mProgressLabel.text = string.Format("{0}/{1}", vo.hp, vo.maxhp);
                mRewardBtn.gameObject.SetActive(false);
                mProgress.gameObject.SetActive(true);
            }
            else if (vo.opend == 2)
            {
                mClearanceLabel.text = "已通關";
                mConditionLabel.text = "已擊殺";
                mCopyImage.color = Color.white;
                mRewardBtn.gameObject.SetActive(true);
                mProgress.gameObject.SetActive(false);

                // With rstatus 1 the button is enabled with the claim caption; any other value
                // disables it and shows the claimed caption.
                if (vo.rstatus == 1)
                {
                    mRewardBtn.isEnabled = true;
                    UnityHelper.GetLabel(mRewardBtn, "Label").text = "領取";
                }
                else
                {
                    mRewardBtn.isEnabled = false;
                    UnityHelper.GetLabel(mRewardBtn, "Label").text = "已領取";
                }
            }
            else
            {
                mClearanceLabel.text = string.Empty;
                // The lock text names the dungeon given by before_eliteid; if that entry is
                // missing, the condition label keeps its previous text.
                XmlBpDungeon befroe_fuben = XmlModel.Get<XmlBpDungeon>(fuben.before_eliteid);
                if (befroe_fuben !=null)
                {
                    mConditionLabel.text = "擊殺" + befroe_fuben.name + "開啟";
                }
                // Locked cards get a cyan tint (red 0, green and blue 1) in place of the white
                // used by the other two states.
                mCopyImage.color = new Color(0f,1f,1f);
                mRewardBtn.gameObject.SetActive(false);
                mProgress.gameObject.SetActive(false);
            }

        }
    }

    private void OnClick()
    {
        FamilyBpBossListVO vo = mData as FamilyBpBossListVO;

        if (vo.opend == 1)
        {
            eventHandler("Open_copy_team_win", mData);
        }
        else if (vo.opend == 2)
        {
            LabelAlert.Show("該副本BOSS已被擊殺", null);
        }
        else
        {
            XmlBpDungeon fuben = XmlModel.Get<XmlBpDungeon>(vo.fuben_id);
            XmlBpDungeon befroe_fuben = XmlModel.Get<XmlBpDungeon>(fuben.before_eliteid);
            if (befroe_fuben != null)
            {
                LabelAlert.Show("擊殺" + befroe_fuben.name + "後開啟", null);
            }
        }
    }

    private void OnReward()
    {
        AudioManager.PlayButtonSound();
        eventHandler("Open_copy_reward_win", mData);
    }


}
