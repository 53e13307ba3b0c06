/*
 * List cell for one share-reward tier. CommitData reads the XmlShare row for the entry's sid,
 * shows its description, target count and progress, builds a goods icon from its reward string,
 * and uses hget to choose between the claim button and a status sprite. Start creates the goods
 * icon from the GoodsItemRenderer prefab at a fixed offset. The claim button raises
 * GET_SHARE_REWARD with the entry, and clicks on the icon open item details through OnClickItem.
 */
using UnityEngine;

public class UIShareBlissRewardItemRenderer : UIItemRenderer {

	//标题
	private UILabel mTitle;
	//条件
	private UILabel mCondition;
	//进度
	private UILabel mProgress;
	//未达成
	private UISprite mNoReach;
	//领取
	private UIButton mGet;
	//物品
	private UIGoodsItemRenderer itemRenderer;

	protected override void Start ()
	{//初始化一系列东西
		mTitle = UnityHelper.GetLabel (transform, "Title");
		mCondition = UnityHelper.GetLabel (transform, "Condition");
		mProgress = UnityHelper.GetLabel (transform, "Progress");
		mNoReach = UnityHelper.GetSprite (transform, "NoReach");
		mGet = UnityHelper.GetButton (transform, "Get");
		//创建一个groditem
		GameObject gridItemGO = AssetManager.LoadAtModule ("GoodsItemRenderer", "Controls");
		GameObject gridItem = Object.Instantiate (gridItemGO) as GameObject;
		gridItem.transform.parent = transform;
		gridItem.transform.localScale = Vector3.one;
		gridItem.transform.localPosition = new Vector3 (-217f, -47f, 0);
		itemRenderer = gridItem.GetComponent<UIGoodsItemRenderer> ();

		EventDelegate.Add (mGet.onClick, OnClickGetReward);
		
		base.Start ();
	}

	private void Layout ()
	{//数据为空时 先初始化
		mTitle.text =  "loading...";
		mCondition.text =  "loading...";
		mProgress.text =  "loading...";
	}

	/// <summary>
	/// 点击了领取奖励
	/// </summary>
	private void OnClickGetReward ()
	{//提示外层 点击了领取按钮
		AudioManager.PlayButtonSound ();
	
		eventHandler (ShareBlissEventType.GET_SHARE_REWARD, mData);//提示领取奖励

	}

	///<summary >
	///点击了物品框
	///</summary>
	private void OnClickItem (string type, object data)
	{
		if (type == "clickGoodsItem") {
			if (data != null) {
				UIGoodsItemRenderer.ShowItem (data);
			}
		}
	}

	/// <summary>
	/// 提交数据给UI显示
	/// </summary>
	protected override void CommitData ()
	{
		ShareBlissItemValue item = mData as ShareBlissItemValue;//转换到到单个物品类型

		if (mData != null) {//选择到了 开始设置数据
			XmlShare xml = XmlModel.Get<XmlShare> (item.sid);

			mTitle.text = xml.reach_desc;
			// reach_rewards is read as bid, id and num; for example, "1,2001,50" gives 50 of id
			// 2001 under bid 1.
			string[] infos = xml.reach_rewards.Split (',');//解析奖励物品数据

			ResourceValue value = new ResourceValue ();
			value.bid = int.Parse (infos [0]);
			value.id = int.Parse (infos [1]);
			value.num = int.Parse (infos [2]);

			itemRenderer.Data = value.ToValueByBID ();//展示物品
			itemRenderer.eventHandler = OnClickItem;

			mCondition.text =  "[00ff00]" + xml.reach_guys + "個[FF9900]即可領取"; 

			// cur_num against reach_guys sets the progress colour, but hget below decides the
			// button and sprite and replaces the choice made here.
			if(item.cur_num < xml.reach_guys){//没达成
				mProgress.text = "[FF0000]" + item.cur_num + "/" + xml.reach_guys + "[-]";
			}else{//达成了
				mProgress.text = "[00FF00]" + item.cur_num + "/" + xml.reach_guys + "[-]";
				mGet.gameObject.SetActive(true);
				mNoReach.gameObject.SetActive(false);
			}



			// An hget outside 0 to 2 keeps the visibility that the progress check set.
			if(item.hget == 0){//未达成
				mGet.gameObject.SetActive(false);
				mNoReach.gameObject.SetActive(true);
				mNoReach.spriteName = "NotReach";
			}else if(item.hget == 1){//达成 未领取
				mGet.gameObject.SetActive(true);
				mNoReach.gameObject.SetActive(false);
			}else if(item.hget == 2){//达成 已领取
				mGet.gameObject.SetActive(false);
				mNoReach.gameObject.SetActive(true);
				mNoReach.spriteName = "GetBefore";//已领取标志
			}
			// Called after each possible spriteName change, so the sprite is resized to the new
			// image.
			mNoReach.MakePixelPerfect();//自身像素完美
		}
	}
}
