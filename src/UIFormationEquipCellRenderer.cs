/*
 * Renders one equipment slot of a formation. Start adds a red-dot flag and places the forge flag.
 * CommitData fills icon, frame, name, level, refine and forge flag from an EquipValue, or hides
 * them for an empty slot. It plays a suit effect when more than one suit piece is on. It shows the
 * red dot when GlobalModel reports a higher-quality item for this slot.
 */
using UnityEngine;

public class UIFormationEquipCellRenderer : UIFormationBaseCellRenderer
{
    private GameObject mRedDot;
    private UISprite mForgeQuality;

    private GlobalModel mModel;


	protected override void Start()
	{
        mModel = ModelManager.GetModel<GlobalModel>();
        GameObject go = AssetManager.LoadAtModule("NumberFlag", "City");
        GameObject obj = GameObject.Instantiate(go) as GameObject;
        obj.name = "NumberFlag";
        obj.transform.parent = this.transform;
        obj.transform.localScale = Vector3.one;
        // The red-dot flag is offset to (40, 40) from the cell centre and starts hidden.
        obj.transform.localPosition = new Vector3(40, 40, 0);
        mRedDot = obj;
        mRedDot.gameObject.SetActive(false);
        mForgeQuality = UnityHelper.GetSprite(transform, "ForgeFlag");
        mForgeQuality.transform.localPosition = new Vector3(-30, -30, 0);     
        mForgeQuality.width = 40;
        mForgeQuality.height = 40;
        mForgeQuality.depth = 10;
        base.Start();
	}

	protected override void CommitData()
	{
		EquipValue data = mData as EquipValue;

        // The red dot is reset on every commit, so it shows only when this commit finds a better
        // item.
        mRedDot.gameObject.SetActive(false);

		if( data != null )
        {
            XmlItemArm armor = XmlModel.Get<XmlItemArm>(data.item_id);
            GameObject go = AssetManager.LoadAtCommon("EquipIcon");
            GameObject go1 = AssetManager.LoadAtCommon("Controls");

            // The forge flag is shown only when evolve_lv is above 0. For example, evolve_lv 2
            // uses sprite "forge_quality_2".
            mForgeQuality.gameObject.SetActive((data.evolve_lv > 0));
            mForgeQuality.spriteName = "forge_quality_" + data.evolve_lv;

            // The suit effect plays only when onSuit_Count is above 1. Otherwise it is hidden and
            // stopped.
            if (data.onSuit_Count > 1)
            {
                string icon = AssetURI.GetUIEffectsPath("HeroBuffEffect");
                UIAtlas atlas = AssetManager.Load<UIAtlas>(icon);
                spriteSuitEffect.atlas = atlas;
                spriteSuitEffect.width = 130;
                spriteSuitEffect.height = 130;
                spriteSuitEffect.depth = 7;
  
                spriteSuitEffect.gameObject.SetActive(true);
                suitEffect.framerate = 8;
                suitEffect.Play();
            }
            else
            {
                spriteSuitEffect.gameObject.SetActive(false);
                suitEffect.isPlay = false;
            }

			UIAtlas atlas2 = go.GetComponent<UIAtlas>();
			icon.atlas = atlas2;
			icon.spriteName = armor.head_icon;
			border.atlas = go1.GetComponent<UIAtlas>();
			border.spriteName = "item_frame_"+armor.quality;
			iconBg.atlas = go1.GetComponent<UIAtlas>();
			iconBg.spriteName = "frame_color_" + armor.quality;
			label.text = armor.name;
			label.color = ColorConfig.GetColor(armor.quality);
            // Refine shows as "+N" only when above 0. For example, refine 3 shows "+3".
            refineLevel.text = data.refine > 0 ? "+" + data.refine : string.Empty;
            if (spriteLevel != null && labelLevel != null)
            {
                spriteLevel.spriteName = "level_" + armor.quality;
                labelLevel.text = data.level.ToString();

            }
			SetActive(true);
                
            // The slot number comes from the GameObject name with "Equip" removed, so "Equip3"
            // gives 3. A name that leaves non-numeric text makes int.Parse throw.
            if (mModel.GetHigherQuality(data.item_id, int.Parse(this.gameObject.name.Replace("Equip", string.Empty))))
            {
                mRedDot.gameObject.SetActive(true);
            }
        }
		else
        {
            mForgeQuality.gameObject.SetActive(false);
			SetActive(false);
            // Subclass fields may be unassigned, so both are checked before stopping the effect.
            if (spriteSuitEffect != null && suitEffect != null)
            {
                spriteSuitEffect.gameObject.SetActive(false);
                suitEffect.isPlay = false;
            }

            // An empty slot is checked with item id 0.
            if (mModel.GetHigherQuality(0, int.Parse(this.gameObject.name.Replace("Equip", string.Empty))))
            {
                mRedDot.gameObject.SetActive(true);
            }
        }


    }


}
