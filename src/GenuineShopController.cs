/*
 * Shows the exchange shop. Start sizes the clip region from the screen height and sets up the
 * list. The Data setter stores a ListCollection and calls InvalidNow so that CommitData shows it
 * with the piece count. After each exchange, GenuineModel's change event refreshes the piece
 * label; OnDestroy removes that observer.
 */
using UnityEngine;

public class GenuineShopController : UIAutoCommitBehaviour
{
		/// <summary>
	/// 碎片數量
	/// </summary>
	private UILabel mLblPiece;

	
	public UIPanel pnlShop;

	/// <summary>
	/// 列表
	/// </summary>
	private UIListContent mShopContent;
	

	/// <summary>
	/// 兌換的真氣
	/// </summary>
	private ListCollection mShopCollection;

	
	
	/// <summary>
	/// 數據
	/// </summary>
	private object mData;

	private GenuineModel mGenuineModel;
	
	protected override void Start()
		{

		// A RealHeight of 960 gives 635.
		int height = (int)Config.RealHeight - 50 - 120 - 50 - 105;

		UISprite bg = UnityHelper.GetSprite(transform,"Bg");
		bg.transform.localPosition = new Vector3(0,-Config.RealHeight/2f);
				
		UISprite temp = UnityHelper.GetSprite(transform,"Top/Background");
		mLblPiece = UnityHelper.GetLabel(transform,"Top/TitleBg/LabelPiece");

		mLblPiece.MakePixelPerfect();

		Vector4 region = pnlShop.baseClipRegion;
		// Clip height is the free height minus the top background plus 50; e.g. 635 with a top 100
		// high gives 585, centred at -292.5.
		region.w = height - temp.height + 45 + 5;
		region.y = -region.w / 2f;
		pnlShop.baseClipRegion = region;
		pnlShop.transform.localPosition = new Vector3(0,- 140 -temp.height -50 + 30);

		mGenuineModel = ModelManager.GetModel<GenuineModel>();
		mGenuineModel.AddObserver(GenuineModel.EVENET_GENUINLE_CHANGE_ENERGY,OnChangeEnergyResult);
		
		mShopCollection = new ListCollection();

		mShopContent = pnlShop.GetComponentInChildren<UIListContent>();
		mShopContent.itemSize = 158;
		mShopContent.ItemRenderer = AssetManager.LoadAtModule("GenuineEquipItemRenderer","Genuine");
		
		base.Start();
		}
		
	void OnDestroy()
		{
		if (mGenuineModel != null)
			{
			mGenuineModel.RemoveObserver(GenuineModel.EVENET_GENUINLE_CHANGE_ENERGY, OnChangeEnergyResult);
			}
		}
	
	void OnChangeEnergyResult(object data)
		{
		mLblPiece.text = mGenuineModel.Piece.ToString();
		mLblPiece.MakePixelPerfect();
			
		SubUserInfoController.Show(gameObject.transform, 60, -32, 
                                  SubUserInfoType.Level,9,
                                  99912,mGenuineModel.Piece);
		}
	
	public object Data
		{
		set {
			mData = value;
			InvalidNow();
		}
		}
	
	protected override void CommitData()
		{
		base.CommitData();
		
		if (mData != null)
			{
			mLblPiece.text = mGenuineModel.Piece.ToString();
			mLblPiece.MakePixelPerfect();
			
			// Data must hold a ListCollection or this cast throws.
			mShopCollection = (ListCollection)mData;
			mShopContent.DataProvider = mShopCollection;
			mShopContent.InvalidAnimateNow(1);
			}
		}
	}
