/*
 * Renders one dress entry in a list. Start finds the child widgets and wires the Setup button and
 * the icon tap, and CommitData fills them from the EquipDressValue data using the XmlDress config
 * for its item_id. The two attribute labels show six stats computed from base and growth values at
 * the dress's level. Clicks are passed up through eventHandler as SetupDress or ShowDress,
 * together with the current data.
 */
using UnityEngine;

public class DressBackupItemRenderer : UIItemRenderer 
{
    private UISprite mColor;
 
    private UISprite mBorder;
    private UISprite mIcon;
    private UILabel mName;
    private UILabel mLevel;
    private UILabel mQualification;
    private UILabel mQuality;
    private UILabel mAttribute1;
    private UILabel mAttribute2;
    private UIButton mSetup;
    protected override void Start()
    {
        mColor = UnityHelper.GetSprite(transform, "Item/Color");
        mBorder = UnityHelper.GetSprite(transform, "Item/Border");
        mIcon = UnityHelper.GetSprite(transform, "Item/Icon");
        mName = UnityHelper.GetLabel(transform, "Name");
        mLevel = UnityHelper.GetLabel(transform, "Level/Label");
        mQualification = UnityHelper.GetLabel(transform, "Qualification/Label");
        mQuality = UnityHelper.GetLabel(transform, "Quality/Label");
        mAttribute1 = UnityHelper.GetLabel(transform, "Attribute/Label1");
        mAttribute2 = UnityHelper.GetLabel(transform, "Attribute/Label2");
        mSetup = UnityHelper.GetButton(transform, "Setup");
        mSetup.onClick.Add(new EventDelegate(OnClickSetup));
        
        UIEventListener.Get(mIcon.gameObject).onClick = OnClickDress;
        base.Start();
    }

    protected override void CommitData()
    {
        // Data of any other type, or an item_id with no config, leaves the widgets as they were.
        EquipDressValue val = mData as EquipDressValue;
        if (val != null)
        {
            XmlDress cell = XmlModel.Get<XmlDress>(val.item_id);
            if (cell == null)
            {
                return;
            }
            // Frame sprites are chosen by quality; quality 3 uses frame_color_3 and item_frame_3.
            mColor.spriteName = "frame_color_" + cell.quality;
            mBorder.spriteName = "item_frame_" + cell.quality;
            mIcon.spriteName = cell.head_icon;
            mName.text = cell.name;
            mName.color = ColorConfig.GetColor(cell.quality);
            mLevel.text = val.level.ToString();
            mQualification.text = cell.qualifications.ToString();
            mQuality.text = cell.quality.ToString();
            mAttribute1.text = GetAttribute1(val);
            mAttribute2.text = GetAttribute2(val);
        }
    }

    private string GetAttribute1(EquipDressValue value)
    {
        XmlDress cell = XmlModel.Get<XmlDress>(value.item_id);
        string str = string.Empty;
        if(cell == null){
            return str;
        }
        // Each stat is base plus growth times level, truncated to int: base 100, growth 12.5 and
        // level 3 give 137.5, shown as 137. The growth values are strings, and float.Parse throws
        // if one is not a number.
        int hp = (int)(cell.base_hp + float.Parse(cell.grow_hp) * value.level);
        int attack = (int)(cell.base_attack + float.Parse(cell.grow_attack) * value.level);
        int pdefend = (int)(cell.base_physical_defend + float.Parse(cell.grow_physical_defend) * value.level);
        // Stats that come out as zero are left out, and each stat after the first starts on a new
        // line.
        if (hp != 0)
        {
            str += "生命: +" + hp;
        }
        if (attack != 0)
        {
            str += "\n攻擊: +" + attack;
        }
        if (pdefend != 0)
        {
            str += "\n物防: +" + pdefend;
        }
        return str;

    }

    private string GetAttribute2(EquipDressValue value)
    {
        XmlDress cell = XmlModel.Get<XmlDress>(value.item_id);
        string str = string.Empty;
        if (cell == null)
        {
            return str;
        }
        // Uses the same base-plus-growth formula as GetAttribute1, for the other three stats.
        int mdefend = (int)(cell.base_magic_defend + float.Parse(cell.grow_magic_defend) * value.level);
        int fdamage = (int)(cell.base_final_damage + float.Parse(cell.grow_final_damage) * value.level);
        int fimmune = (int)(cell.base_final_immune + float.Parse(cell.grow_final_immune) * value.level);
        if (mdefend != 0)
        {
            str += "法防: +" + mdefend;
        }
        if (fdamage != 0)
        {
            str += "\n最終傷害: +" + fdamage;
        }
        if (fimmune != 0)
        {
            str += "\n最終免傷: +" + fimmune;
        }
        return str;
    }

    private void OnClickSetup()
    {
        // If no handler is attached, the click does nothing.
        if (eventHandler != null)
        {
            eventHandler("SetupDress", mData);
        }
    }

    private void OnClickDress(GameObject go)
    {
        if (eventHandler != null)
        {
            eventHandler("ShowDress", mData);
        }
    }
    
}
