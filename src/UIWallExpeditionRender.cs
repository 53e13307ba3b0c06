/*
 * A list row that lets the player pick a percentage from 0 to 100 with a slider and two step
 * buttons, and shows it as a percent label. Start looks up the child widgets and hooks the button
 * and slider events, but only while mIsStart is false. The Value setter calls Start itself when
 * needed, so a value can be assigned before Unity starts the component. Slider drags and button
 * clicks update mValue and report a "Change" event with this row to the owner's eventHandler.
 */
using UnityEngine;

public class UIWallExpeditionRender : UIItemRenderer
{
    /// <summary>
    /// 武将头像
    /// </summary>
    private UISprite mHeadBG;
    /// <summary>
    /// 武将头像
    /// </summary>
    private UISprite mHeadIcon;
    /// <summary>
    /// 士兵数量滑动条
    /// </summary>
    private UISlider mSlider;
    /// <summary>
    /// 书剑
    /// </summary>
    private UILabel mCareer;
    /// <summary>
    /// 兵数量
    /// </summary>
    private UILabel mCount;
    /// <summary>
    /// 减少兵数量按钮
    /// </summary>
    private UIButton mReduce;
    /// <summary>
    /// 增加数量按钮
    /// </summary>
    private UIButton mIncrease;	
	
	/// <summary>
	/// Stored on a 0–100 scale while the slider runs 0–1: a value of 45 puts the slider at 0.45 and
	/// the label at a percent string such as 45%.
	/// </summary>
	private float mValue;
	
	public float Value
	{
		get { return mValue; }
		set
		{
			// Setting the same value does nothing; because mValue starts at 0, assigning 0 before
			// start neither runs Start nor touches the widgets.
			if (mValue != value)
			{
				if(!mIsStart){
					Start();	
				}
				
				mSlider.value = value / 100;
				mCount.text = ( value / 100).ToString("P0");					
				mValue = value;
			}
		}
	}
	
	protected override void Start()
	{
		if (!mIsStart)
		{
			mHeadBG = UnityHelper.GetSprite(transform, "Head");
			mHeadIcon = UnityHelper.GetSprite(transform, "Head/Icon");
			mSlider = UnityHelper.Get<UISlider>(transform,"Slider");
			mCareer = UnityHelper.GetLabel(transform, "Career");
			mCount = UnityHelper.GetLabel(transform, "Count/Label");
			mReduce = UnityHelper.GetButton(transform, "Slider/Reduce");
			mIncrease = UnityHelper.GetButton(transform, "Slider/Increase");
			
			EventDelegate.Add(mReduce.onClick,OnReduceChangeSlider);
			EventDelegate.Add(mIncrease.onClick,OnIncreaseChangeSlider);
			EventDelegate.Add(mSlider.onChange,OnChangeSlider);
			
			base.Start();
        }
	}
	
	protected override void CommitData()
    {
		
    }
	
	void OnChangeSlider()
	{
		// Slider moves made before any data is assigned neither change mValue nor raise "Change".
		if(mData == null)
		{ 
			return;			
		}
		
		// Converts the slider back to the 0–100 scale without rounding, so a slider at 0.375
		// stores 37.5.
		mValue = mSlider.value * 100;
		mCount.text = ( mValue / 100).ToString("P0");
		
		if (eventHandler != null)
        {
            eventHandler("Change", this);
        }
	}
	
	void OnReduceChangeSlider()
	{
		AudioManager.PlayButtonSound();
		if ( mValue > 0)
		{
			// Lowers the amount by one point, only while it is above 0.
			mValue--;
			
			// mValue already holds the new number here, so the setter sees no change and skips its
			// work; the next two lines update the slider and label directly.
			Value = mValue;
			
			mSlider.value = mValue / 100;
			mCount.text = ( mValue / 100).ToString("P0");
			eventHandler("Change", this);
		}
	}
	
	void OnIncreaseChangeSlider()
	{
		AudioManager.PlayButtonSound();
		// Raises the amount by one point, only while it is below 100, then updates the widgets the
		// same way as the reduce handler.
		if ( mValue < 100)
		{
			mValue ++;
			
			Value = mValue;
			
			mSlider.value = mValue / 100;
			mCount.text = ( mValue / 100).ToString("P0");
			eventHandler("Change", this);
		}
	}
}
