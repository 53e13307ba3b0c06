/*
 * Shows yesterday's prison-battle result and four temporary attribute bonuses to choose from.
 * CommitData writes the star total and bonus percent into the labels. It destroys the previous
 * option items and builds four new ones with types 0 to 3, each with the same add_percent.
 * Pressing an option sends the choose request to HellBattleModel with that option's 1-based type
 * id.
 */
using UnityEngine;

public class HellBattleBuffController : UIScriptBehaviour
{
    private UIGrid mGrid;
    private System.Collections.Generic.List<GameObject> mGameObj;
    private UILabel mLblDesc;
    private UILabel mLblBuff;

	protected override void Start()
	{
        UISprite spriteBg = UnityHelper.GetSprite(transform, "Canvas");
        spriteBg.transform.localPosition = new Vector3(0, -140);
        mGameObj = new System.Collections.Generic.List<GameObject>();

        mGrid = UnityHelper.Get<UIGrid>(transform, "Grid");
        // The grid is placed below the canvas. With the canvas at y = -140 and, for example, a
        // height of 300, the grid y is -140-300-25-160 = -625.
        mGrid.transform.localPosition = new Vector3(0, spriteBg.transform.localPosition.y - spriteBg.height - 25 - 160);

        mLblDesc = UnityHelper.GetLabel(transform, "Canvas/LabelDesc");
        mLblDesc.text = string.Empty;
        mLblBuff = UnityHelper.GetLabel(transform, "Canvas/LabelBuff");
        mLblBuff.text = string.Empty;
		
		base.Start();
	}
	
	protected override void CommitData()
	{
        HellBattleLastProperty vo = (HellBattleLastProperty)mData;

        mLblDesc.text = "您昨日勇闖監獄的得星數為：" + vo.total_star;
        mLblDesc.MakePixelPerfect();
        mLblBuff.text = "[f8e406]獲得臨時屬性加成為：\n[01fd30]" + vo.add_percent + "%";
        mLblBuff.MakePixelPerfect();

        // Option items from an earlier commit are destroyed and the list is cleared before the
        // four new ones are built.
        for (int i = 0; i < mGameObj.Count; i++)
        {
            Destroy(mGameObj[i].gameObject);
        }

        mGameObj.Clear();
        // The four options differ only in type. Each gets the same percentage from yesterday's
        // result, and the renderer turns the type into an attribute name.
        for (int i = 0; i < 4; i++)
        {
			GameObject itemRenderer = AssetManager.LoadAtModule("HellBattleBuffItemRenderer", "HellBattle");
            GameObject go = Instantiate(itemRenderer) as GameObject;
            go.transform.parent = mGrid.transform;
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = Vector3.zero;

            HellBattleBuffItemRenderer itemBuff = go.GetComponent<HellBattleBuffItemRenderer>();
            HellBattleProperty pro = new HellBattleProperty();
            pro.type = i;
            pro.value = vo.add_percent;
            itemBuff.Data = pro;
            itemBuff.eventHandler = OnClickBuff;
            mGameObj.Add(go);
        }

        mGrid.repositionNow = true;
	}

    private void OnClickBuff(string type, object data)
    {
        if (type == HellBattleBuffItemRenderer.ClickBuff)
        {
            HellBattleProperty pro = (HellBattleProperty)data;

            ASObject param = new ASObject();
            // The request uses a 1-based type id, so options with types 0 to 3 send 1 to 4.
            param["type_id"] = pro.type + 1;

            HellBattleModel model = ModelManager.GetModel<HellBattleModel>();
            model.DoChooseYesterdayAttRequest(param);
        }
    }
}
