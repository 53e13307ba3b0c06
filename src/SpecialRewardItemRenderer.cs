/*
 * Renders one floor row of the tower's special rewards. It shows four reward slots from the row's
 * item list and sets the claim button from the row's status. Clicking the button passes the row
 * data up as TowerGetFloorRewards.
 */
using UnityEngine;

public class SpecialRewardItemRenderer : UIItemRenderer
{
	public UILabel floorLabel;
	public UIGrid rewardGrid;
	public UIButton getRewardBtn;
	public UILabel getRewardBtnLabel;
	private GameObject[] go;
	private TowerSpecialRewardData voData;

	protected override void Start()
	{
		EventDelegate.Add(getRewardBtn.onClick,OnGetReward);
		base.Start();
	}
	
	protected override void CommitData()
	{
		voData = (TowerSpecialRewardData)mData;
		
		if(mData != null)
		{
			floorLabel.text = "鎖妖塔" + voData.floor + "層";
			
			// Each commit destroys the four previous reward objects and builds a fresh set, so a
			// reused row doesn't keep old items.
			if(go == null)
			{
				go = new GameObject[4];
			}else
			{
				for(int j = 0;j < 4;j++)
				{
					Destroy(go[j]);
				}
				go = null;
				go = new GameObject[4];
			}
			
			GameObject prefab = AssetManager.LoadAtModule("ItemDetailRenderer","Dungeon");
			for(int i = 0;i < 4;i++)
			{
				
				if(go[i]==null){
					go[i] = GameObject.Instantiate(prefab) as GameObject;
					go[i].transform.parent = rewardGrid.transform; 
					go[i].transform.localScale = Vector3.one;
				}
				
				UIItemDetailRenderer data = go[i].GetComponent<UIItemDetailRenderer>();
				data.transform.localPosition = new Vector3(0,0,0);
				
				// Slots past the end of itemValues get null. With two rewards, for example, slots
				// 2 and 3 get null data.
				if(i < voData.itemValues.Length)
				{
					data.Data = voData.itemValues[i];
				}else
				{
					data.Data = null;
				}
			}
			rewardGrid.repositionNow = true;
			// Status -1 means already claimed, 0 means not yet available, and 1 means claimable.
			// Any other value leaves the button as it was.
			if(voData.status == -1){
				getRewardBtn.isEnabled = false;
				getRewardBtnLabel.text = "已領取";
			}else if(voData.status == 0){
				getRewardBtn.isEnabled = false;
				getRewardBtnLabel.text = "領 取";
			}else if(voData.status == 1){
				getRewardBtn.isEnabled = true;
				getRewardBtnLabel.text = "領 取";
			}
		}
	}

	private void OnGetReward()
	{
		if(eventHandler != null)
		{
			// TowerAllSpecialReward forwards this event name to its own handler.
			eventHandler("TowerGetFloorRewards",mData);
		}
	}
}
