/*
 * Shows one treasure slot: its icon, quality frames, name colour, level, refine level, set stones,
 * and a red dot flag decided by GlobalModel. Start builds four small stone renderers in the stone
 * grid and a hidden red dot, both of which CommitData needs. CommitData clears them each time,
 * then shows either the current treasure or the empty state.
 */
using UnityEngine;

public class UIFormationTreasureCellRenderer : UIFormationBaseCellRenderer {

	private GameObject mRedDot;

    private UIGrid mStoneGrid;

    private UITreasureStoneSmallRenderer[] mStones;

    private GlobalModel mModel;
	
	protected override void Start () {
        mStoneGrid = UnityHelper.Get<UIGrid>(transform, "StoneGrid");
        // There are four stone slots, one for each stone position from 1 to 4.
        for (int i = 0; i < 4; i++) {
            GameObject prefab = AssetManager.LoadAtControls("TreasureStoneSmallRenderer");
            GameObject go = (GameObject)GameObject.Instantiate(prefab);
            go.transform.parent = mStoneGrid.transform;
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = Vector3.zero;
        }
        mStoneGrid.repositionNow = true;
        mStones = mStoneGrid.GetComponentsInChildren<UITreasureStoneSmallRenderer>();
        mModel = ModelManager.GetModel<GlobalModel>();
		GameObject objRedDot = AssetManager.LoadAtModule("NumberFlag","City");
		GameObject goRedDot = (GameObject)UnityEngine.Object.Instantiate(objRedDot);
		goRedDot.name = "NumberFlag";
		goRedDot.transform.parent = transform;
		goRedDot.transform.localScale = Vector3.one;
		// The red dot sits 40 units right and up from the cell centre and stays hidden until
		// CommitData shows it.
		goRedDot.transform.localPosition = new Vector3(40f,40f,0f);	
		mRedDot = goRedDot;
		mRedDot.gameObject.SetActive(false);
        for (int i=0; i<mStones.Length; i++) {
            mStones[i].gameObject.SetActive(false);
        }
		base.Start ();
	}

	protected override void CommitData() {
		TreasureValue val = mData as TreasureValue;
        // Stones and the red dot are cleared first so a reused cell never keeps the last
        // treasure's stones or flag.
        for (int i = 0; i < mStones.Length; i++) {
            mStones[i].gameObject.SetActive(false);
        }
		mRedDot.gameObject.SetActive(false);
		if (val != null) {
			XmlItemTreasure xmlTreasure = XmlModel.Get<XmlItemTreasure>(val.item_id);
			GameObject goTreasureIcon = AssetManager.LoadAtCommon("TreasureIcon");
			GameObject goControl = AssetManager.LoadAtCommon("Controls");
			UIAtlas atlasTreasure = goTreasureIcon.GetComponent<UIAtlas>();
			icon.atlas = atlasTreasure;
            icon.spriteName = xmlTreasure.head_icon;
			border.atlas = goControl.GetComponent<UIAtlas>();
            border.spriteName = "item_frame_" + xmlTreasure.quality;
			iconBg.atlas = goControl.GetComponent<UIAtlas>();
            iconBg.spriteName = "frame_color_" + xmlTreasure.quality;
			label.text = xmlTreasure.name;
            label.color = ColorConfig.GetColor(xmlTreasure.quality);
            if (spriteLevel != null && labelLevel != null) {
                spriteLevel.spriteName = "level_" + xmlTreasure.quality;
                labelLevel.text = val.level.ToString();
            }
            if (refineLevel != null) {
                refineLevel.text = "+"+val.refine;
            }
			SetActive(true);
            if (val.listStone.Count > 0) {
                for (int i = 0; i < val.listStone.Count; i++) {
                    // position is 1-based, so a stone at position 3 fills mStones[2]. Positions
                    // must stay within 1-4.
                    mStones[val.listStone[i].position-1].Data = val.listStone[i];
                    mStones[val.listStone[i].position - 1].gameObject.SetActive(true);
                }
            }
			// The slot number comes from the object name, so 'Equip3' gives 3. The name must be
			// 'Equip' followed by a number, or int.Parse throws.
			if (mModel.GetTreasureHigherQuality(val.item_id, int.Parse(gameObject.name.Replace("Equip","")))) { //有红点
				mRedDot.gameObject.SetActive(true);
			}
			
		} else {
			SetActive(false);
            for (int i = 0; i < mStones.Length; i++) {
                mStones[i].gameObject.SetActive(false);
            }
			// An empty slot asks with item id 0, so its red dot can still appear.
			if (mModel.GetTreasureHigherQuality(0, int.Parse(gameObject.name.Replace("Equip","")))) { //有红点
				mRedDot.gameObject.SetActive(true);
			}
		}
	}
}
