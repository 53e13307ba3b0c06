/*
 * A percentage row like the expedition row, but with an integer Value and an extra career icon.
 * Start looks up the widgets once and wires the buttons and the slider. The step buttons move the
 * slider itself by 0.05 rather than changing mValue. Value reflects only what was last assigned
 * through its setter, because neither the slider nor the buttons write back to it.
 */
using UnityEngine;
using ProtoBuf;

public class UIWallRefugeSoilderRender : UIItemRenderer
{
	private UISprite mHeadBG;
    private UISprite mHeadIcon;
    private UISlider mSlider;
    private UILabel mCareer;
    private UISprite mCareerIcon;
    private UILabel mCount;
    private UIButton mReduce;
    private UIButton mIncrease;
	
	/// <summary>
	/// Integer amount on a 0–100 scale.
	/// </summary>
	private int mValue;
	
	public int Value
	{
		get { return mValue; }
		set
		{
			// Assigning the current value is skipped; with mValue starting at 0, a first
			// assignment of 0 leaves the widgets untouched.
			if (mValue != value)
			{
				if(!mIsStart){
					Start();
				}
				
				// Value runs 0 to 100, as on the expedition row: 45 gives slider 0.45 and "45%".
				mSlider.value = value / 100f;
				// Dividing by 100f keeps the result fractional; integer division would give 0 for
				// every value below 100.
				mCount.text = (value / 100f).ToString("P0");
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
            mCareerIcon = UnityHelper.GetSprite(transform, "Career/Icon");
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
		
	}
	
	void OnReduceChangeSlider()
	{
		AudioManager.PlayButtonSound();
		// Each click moves the slider by 0.05, five points on the 0–100 scale.
		mSlider.value -= 0.05f;
	}
	
	void OnIncreaseChangeSlider()
	{
		AudioManager.PlayButtonSound();
		mSlider.value += 0.05f;
	}
}
