/*
 * Popup class that fetches the shared MineModel through ModelManager in Start and checks that
 * reference again in OnDestroy.
 */
using UnityEngine;

public class MineDescPopup
{
    private UIButton mBtnLeft;
    private UILabel mLbLeft;
    private UIButton mBtnRight;
    public MineModel mMineModel;
	private int mHoldTime;
	
	protected void Start()
    {
		mMineModel = ModelManager.GetModel<MineModel>();
	}
	
    protected void OnDestroy()
    {
        if (mMineModel != null)
        {
        }
    }
	
	protected void CommitData()
   {
       
   }

   private void OnClickLeft()
   {

   }


}
