/*
 * Draws one day's red packet tile from a GoldReturnListValue and forwards clicks, with the item
 * data, to eventHandler as "OnClickReward". The give state decides which of the gold amount, box,
 * reward sprite and claimed label are visible.
 */
using UnityEngine;

public class UIDayRedPacketItemRenderer : UIItemRenderer
{
    private UILabel mLblName;
    private UILabel mLblGold;
    private UILabel mLblStatus;
    private UISprite mSprBox;
    private UISprite mSprReward;
    private UISprite mSprStatus;
    private UISprite mSprBg;
    private UILabel mGetLabel;
	protected override void Start()
	{
		mLblName = UnityHelper.GetLabel(transform, "Name");
		mLblGold = UnityHelper.GetLabel(transform, "Gold");
        mLblStatus = UnityHelper.GetLabel(transform, "Status");
        mSprBox = UnityHelper.GetSprite(transform, "Box");
        mSprReward = UnityHelper.GetSprite(transform, "Reward");
        mSprBg = UnityHelper.GetSprite(transform, "Background");
        mGetLabel = UnityHelper.GetLabel(transform, "GetLabel");

        UIEventListener.Get(gameObject).onClick = OnClickReward;
        base.Start();
	}

    protected override void CommitData()
    {
        var _data = mData as GoldReturnListValue;
            mLblName.text = string.Format("第{0}天紅包",_data.day);
            // The amount shown is floor(gold × retv), so gold 1000 with retv "0.05" shows 50. retv
            // is parsed with the invariant culture, so "0.05" reads the same in every locale.
            mLblGold.text = Mathf.FloorToInt(_data.gold * float.Parse(_data.retv, System.Globalization.CultureInfo.InvariantCulture)).ToString();
            if (_data.give == 0)
            {
                mGetLabel.gameObject.SetActive(false);
                // A closed day with gold spent shows the reward sprite and the amount. Day 7 also
                // shows its name and reads not opened until current day 6, when it reads claimable
                // tomorrow.
                if(_data.gold>0){
                    mLblGold.gameObject.SetActive(true);
                    mLblName.gameObject.SetActive(false);
                    mSprBox.gameObject.SetActive(false);
                    mSprReward.gameObject.SetActive(true);
                    if (_data.curday == 6 && _data.day == 7)
                    {
                        mLblName.gameObject.SetActive(true);
                        mLblStatus.text = ColorConfig.GreenString+"明天可領";
                    }
                    else if( _data.curday<6 && _data.day==7)
                    {
                        mLblName.gameObject.SetActive(true);
                        mLblStatus.text = "未開啟";
                    }
                    else
                    {
                        mLblStatus.text =ColorConfig.GreenString+"明天可領";
                    }
                }else{
                    // With no gold spent, the closed box and "not opened" show instead.
                    mLblGold.gameObject.SetActive(false);
                    mLblName.gameObject.SetActive(true);
                    mLblStatus.text = "未開啟";
                    mSprBox.gameObject.SetActive(true);
                    mSprReward.gameObject.SetActive(false);
                }
                
                
            }
            else if (_data.give == 1)
            {
                // In the claimable state, the amount shows whenever gold is 0 or more.
                mLblGold.gameObject.SetActive(_data.gold >= 0);
                mLblName.gameObject.SetActive(false);
                mGetLabel.gameObject.SetActive(false);
                mLblStatus.text = ColorConfig.GreenString+"可領取";
                mSprBox.gameObject.SetActive(false);
                mSprReward.gameObject.SetActive(true);
            }
            else if (_data.give == 2)
            {
                // The claimed state shows the claimed label and the name, and hides both sprites
                // and the status text. Any other give value leaves visibility as it was.
                mGetLabel.gameObject.SetActive(true);
                mLblGold.gameObject.SetActive(false);
                mLblName.gameObject.SetActive(true);
                mLblStatus.text = string.Empty;
                mSprBox.gameObject.SetActive(false);
                mSprReward.gameObject.SetActive(false);
            }
        
        base.CommitData();
    }

    private void OnClickReward(GameObject go)
    {
        if (eventHandler != null)
            eventHandler("OnClickReward", mData);
    }
}
