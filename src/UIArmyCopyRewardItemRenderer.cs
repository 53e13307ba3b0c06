/*
 * Shows a dungeon floor's name and up to four reward slots from its pass_gift. The four slot
 * objects are created on the first CommitData and reused afterwards, and slots beyond the reward
 * count get null data. Example: 2 rewards fill slots 0 and 1 and clear 2 and 3, and any rewards
 * past the fourth are not shown. The grid is then told to reposition.
 */
using UnityEngine;

public class UIArmyCopyRewardItemRenderer : UIItemRenderer
{
    public UILabel floorLabel;
    public UIGrid rewardGrid;

    /// <summary>
    /// Fixed set of four slots, allocated on first use and kept for later data.
    /// </summary>
    GameObject[] go;
    private XmlBpDungeon voData;

    protected override void Start()
    {
        base.Start();
    }

    protected override void CommitData()
    {
        voData = (XmlBpDungeon)mData;
        if (mData != null)
        {
            floorLabel.text = voData.name;
            ArmyGroupModel model = ModelManager.GetModel<ArmyGroupModel>();
            ItemValue[] items = model.GetRewardItemValue(voData.pass_gift);
            if (go == null)
            {
                go = new GameObject[4];
            }
            var goodsGo = AssetManager.LoadAtModule("ItemDetailRenderer", "Dungeon");
            for (int i = 0; i < 4; i++)
            {
                if (go[i] == null)
                {
                    go[i] = GameObject.Instantiate(goodsGo) as GameObject;
                    go[i].transform.parent = rewardGrid.transform;
                    go[i].transform.localScale = Vector3.one;
                } 

                UIItemDetailRenderer render = go[i].GetComponent<UIItemDetailRenderer>();
                render.transform.localPosition = new Vector3(0, 0, 0);
                if (i < items.Length)
                {
                    render.Data = items[i];
                }
                else
                {
                    render.Data = null;
                }
            }
            rewardGrid.repositionNow = true;
        }
    }


}
