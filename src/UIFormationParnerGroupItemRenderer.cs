/*
 * Shows one hero's partner unions as up to three rows of partner heads, each row labelled with the
 * union's bonus and lit by a shine line when every partner in it is on line. Start finds the
 * labels and lines, then builds twelve head items, four per grid, whose clicks open a hero popup.
 * CommitData fills the hero's icon, frames, coloured name, awake level and active-union count. It
 * then lays out the groups with SetItemPositionByCount before filling the heads row by row.
 * CommitData indexes the head arrays and lines that Start filled.
 */
using UnityEngine;
using System;

public class UIFormationParnerGroupItemRenderer : UIItemRenderer {

	public UISprite head;
	
	public UISprite background;
	
	public UISprite headBg;
	
	public UILabel heroName;

    public UILabel awakeLevel;
	
	public GameObject group1;
	
	public GameObject group2;
	
	public GameObject group3;

    public UIGrid headGrid1;

    public UIGrid headGrid2;

    public UIGrid headGrid3;

    public UIFormationParnerHeadItemRenderer[] parnerHeadItems1;

    public UIFormationParnerHeadItemRenderer[] parnerHeadItems2;

    public UIFormationParnerHeadItemRenderer[] parnerHeadItems3;

    public UILabel unionCount;

    private UILabel union1;
	
	private UILabel union2;
	
	private UILabel union3;

    private UISprite line;//基准线

    private UISprite line1;//(Line/Line1)
	
	private UISprite line2;//(Line/Line2)

    private UISprite line3;//(Line/Line3)

    private UILabel noPartner;
	
	/// <summary>
	/// One reused value object; each head click only overwrites its hero_id before opening the
	/// popup.
	/// </summary>
	private HeroValue mHeroValue;

    public ParnerGroupValue val;



	protected override void Start () {

        InitView();
		
		InitPartnerHeadItemRenderer();

        mHeroValue = new HeroValue();
        
		base.Start ();
	}
	
    private void InitView() {
        union1 = group1.GetComponentInChildren<UILabel>();
        union2 = group2.GetComponentInChildren<UILabel>();
        union3 = group3.GetComponentInChildren<UILabel>();
        line = UnityHelper.GetSprite(transform, "Line");
        line1 = UnityHelper.GetSprite(transform, "Line/Line1");
        line2 = UnityHelper.GetSprite(transform, "Line/Line2");
        line3 = UnityHelper.GetSprite(transform, "Line/Line3");
        noPartner = UnityHelper.GetLabel(transform, "NoPartner");
    }

    private void InitPartnerHeadItemRenderer() {
        GameObject prefab = AssetManager.LoadAtModule("FormationPartnerHeadGridItemRenderer", "Formation");

        // Integer division i/4 gives 0 for i 0-3, 1 for 4-7 and 2 for 8-11, so i = 6 lands in
        // headGrid2 and each grid gets four heads.
        for (int i = 0; i < 12; i++) {
            GameObject go = (GameObject)UnityEngine.Object.Instantiate(prefab);
            if ((Mathf.FloorToInt(i/4)) == 0) {
                go.transform.parent = headGrid1.transform;
            } else if ((Mathf.FloorToInt(i/4)) == 1) {
                go.transform.parent = headGrid2.transform;
            } else if ((Mathf.FloorToInt(i/4)) == 2) {
                go.transform.parent = headGrid3.transform;
            }
            // Scale and position are reset after reparenting so the grid, not the prefab
            // transform, decides the layout.
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = Vector3.zero;
            UIEventListener.Get(go).onClick = OnClickHead;
        }
        
        headGrid1.repositionNow = true;
        headGrid2.repositionNow = true;
        headGrid3.repositionNow = true;

        // The arrays are read back from the grids, so each holds that grid's four heads in child
        // order and replaces anything set in the inspector.
        parnerHeadItems1 = headGrid1.GetComponentsInChildren<UIFormationParnerHeadItemRenderer>();

        parnerHeadItems2 = headGrid2.GetComponentsInChildren<UIFormationParnerHeadItemRenderer>();

        parnerHeadItems3 = headGrid3.GetComponentsInChildren<UIFormationParnerHeadItemRenderer>();
    }

    private void OnClickHead(GameObject go) {
        // The click target is the instantiated head object, and its renderer's Data must be a
        // ParnerHeadItemValue carrying a hero.
        UIFormationParnerHeadItemRenderer head = go.GetComponentInChildren<UIFormationParnerHeadItemRenderer>();
        ParnerHeadItemValue val = head.Data as ParnerHeadItemValue;
        mHeroValue.hero_id = val.hero.id;
        HeroPopup.Show(mHeroValue, "Back", null, HeroPopup.Type.Owner);
    }

	private void OnShowHero() {
		
	}

    /// <summary>
    /// Builds one union's bonus text: its name, then one entry per '|'-separated 'type,value' pair,
    /// with the value divided by 10 using integer division, so '12,155' adds an attack entry of
    /// 15%. Types other than 11, 12, 16 and 17 add nothing.
    /// </summary>
    private string GetUnionAdd(string unionId) {
        string str = string.Empty;
        XmlUnion xu = XmlModel.Get<XmlUnion>(unionId);
        str = xu.name + ": ";
        string[] types = xu.attribute_type.Split('|');
        for (int i=0; i<types.Length; i++) {
            string[] ids = types[i].Split(',');
            // Each pair must be two integers joined by a comma, or the split or int.Parse throws.
            switch (int.Parse(ids[0])) {
            case 11:
                str += "生命+" + int.Parse(ids[1]) / 10 + "% ";
                break;
            case 12:
                str += "攻擊+" + int.Parse(ids[1]) / 10 + "% ";
                break;
            case 16:
                str += "法防+" + int.Parse(ids[1]) / 10 + "% ";
                break;
            case 17:
                str += "物防+" + int.Parse(ids[1]) / 10 + "% ";
                break;
            }
        }
        return str;
    }
	
	protected override void CommitData() {
        FormationPartnerItemValue val = (FormationPartnerItemValue)mData;
		GameObject goHeadIcon = AssetManager.LoadAtCommon("HeadIcon");
		GameObject goControl = AssetManager.LoadAtCommon("Controls");
        XmlHero hero = XmlModel.Get<XmlHero>(val.hero.hero_id);
		head.atlas = goHeadIcon.GetComponent<UIAtlas>();
        // With VIP display off and a texture type set, a suffixed sprite is used: head_icon 'h1'
        // with TextureType 2 becomes 'h1_2'.
        if (!Config.IsShowVip && (Config.TextureType > 0)) {
            head.spriteName = hero.head_icon + "_" + Config.TextureType;
        } else {
            head.spriteName = hero.head_icon;
        }
		// Frame sprites are named by quality, so quality 4 gives 'hero_frame_4' and
		// 'frame_color_4'.
		background.atlas = goControl.GetComponent<UIAtlas>();
        background.spriteName = "hero_frame_" + hero.quality;
		headBg.atlas = goControl.GetComponent<UIAtlas>();
        headBg.spriteName = "frame_color_"+hero.quality;
		heroName.text = getColorName(val.hero.qua, val.hero.hero_name);
        awakeLevel.text = "+"+val.hero.relive_level;
        unionCount.text = "[00FF00]("+val.nowAcitveUnions + "/" + val.maxUnion+")[-]";

        //初始时都没启用
        group1.gameObject.SetActive(false);

        group2.gameObject.SetActive(false);

        group3.gameObject.SetActive(false);

        //根据组的数量设定位置
        SetItemPositionByCount(val.parnerHeadItemData.Count);
	    
		// Hides all twelve heads so a reused renderer shows only this hero's partners, assuming
		// the three arrays are the same length. SetItemPositionByCount has already turned on the
		// shine lines for the layout, and the loop below turns each one off unless its union is
		// complete.
		for (int i=0; i<parnerHeadItems1.Length; i++) {
		    parnerHeadItems1[i].gameObject.SetActive(false);
		    parnerHeadItems2[i].gameObject.SetActive(false);
            parnerHeadItems3[i].gameObject.SetActive(false);
		}
        
        //如果组数量为0 显示没有小伙伴
	    if (val.parnerHeadItemData.Count == 0) {
	        noPartner.gameObject.SetActive(true);
            noPartner.text = "該英雄沒有小夥伴緣分";
            noPartner.MakePixelPerfect();
	    } else {
            noPartner.gameObject.SetActive(false);
	    }
	    // Each index i is one union whose list holds its partner heads. At most three unions, with
	    // four heads each, fit the heads built in Start.
	    for (int i = 0; i < val.parnerHeadItemData.Count; i++) {
	        // unions holds '|'-separated union ids in the same order as parnerHeadItemData, so
	        // formationUIds[i] names union i.
	        string[] formationUIds = val.unions.Split('|');
	        int onLineCount = 0;
	        // Unions map to groups 1, 3 and 2. With two unions they fill the top and bottom rows,
	        // and a third union takes the middle row.
	        switch (i) {
                case 0:
                    group1.gameObject.SetActive(true);
                    for (int j = 0; j < val.parnerHeadItemData[i].Count; j++) {
                        parnerHeadItems1[j].gameObject.SetActive(true);
                        parnerHeadItems1[j].Data = val.parnerHeadItemData[i][j];
                        if (val.parnerHeadItemData[i][j].isOnLine) {
                            onLineCount++;
                        }
                    }
                    // Yellow marks a union whose every partner is on line and grey any other, so
                    // two of three on line shows grey.
                    if (onLineCount == val.parnerHeadItemData[i].Count) {
                        union1.text = "[FFFF00]"+GetUnionAdd(formationUIds[0]) + "[-]";
                    } else {
                        union1.text = "[A4A4A4]"+GetUnionAdd(formationUIds[0]) + "[-]";
                    }
                    // A lone union sits in the middle row at -145, so its shine is line2.
                    // Otherwise union 0 is the top row, lit by line1.
                    if (val.parnerHeadItemData.Count == 1) {
                        line2.gameObject.SetActive(onLineCount == val.parnerHeadItemData[i].Count);
                    } else {
                        line1.gameObject.SetActive(onLineCount == val.parnerHeadItemData[i].Count);
                    }
                    break;
                case 1:
                    group3.gameObject.SetActive(true);
                    for (int j = 0; j < val.parnerHeadItemData[i].Count; j++) {
                        parnerHeadItems3[j].gameObject.SetActive(true);
                        parnerHeadItems3[j].Data = val.parnerHeadItemData[i][j];
                        if (val.parnerHeadItemData[i][j].isOnLine) {
                            onLineCount++;
                        }
                    }
                    if (onLineCount == val.parnerHeadItemData[i].Count) {
                        union3.text = "[FFFF00]" + GetUnionAdd(formationUIds[1]) + "[-]";
                    } else {
                        union3.text = "[A4A4A4]" + GetUnionAdd(formationUIds[1]) + "[-]";
                    }
                    // Union 1 is always in group3, the bottom row, so line3 shows its completion.
                    line3.gameObject.SetActive(onLineCount == val.parnerHeadItemData[i].Count);
                    break;
                case 2:
                    group2.gameObject.SetActive(true);
                    for (int j = 0; j < val.parnerHeadItemData[i].Count; j++) {
                        parnerHeadItems2[j].gameObject.SetActive(true);
                        parnerHeadItems2[j].Data = val.parnerHeadItemData[i][j];
                        if (val.parnerHeadItemData[i][j].isOnLine) {
                            onLineCount++;
                        }
                    }
                    if (onLineCount == val.parnerHeadItemData[i].Count) {
                        union2.text = "[FFFF00]"+GetUnionAdd(formationUIds[2]) + "[-]";
                    } else {
                        union2.text = "[A4A4A4]"+GetUnionAdd(formationUIds[2]) + "[-]";
                    }
                    // Union 2 only appears with three unions, in the middle row lit by line2.
                    line2.gameObject.SetActive(onLineCount == val.parnerHeadItemData[i].Count);
                    break;
	        }
	    }
	}

    /// <summary>
    /// 根据组数量设定组位置
    /// </summary>
    private void SetItemPositionByCount(int count) {
        // Sets the positions for 0 to 3 groups, and any other count changes nothing. Three rows
        // step by 145 (0, -145, -290), two rows sit at -60 and -230, and one row sits at -145.
        if (count == 3) {
            group1.transform.localPosition = new Vector3(0f, 0f, 0f);
            group2.transform.localPosition = new Vector3(0f, -145f, 0f);
            group3.transform.localPosition = new Vector3(0f, -290f, 0f);
            line.gameObject.SetActive(true);
            line.spriteName = "line-three";
            line.MakePixelPerfect();
            line1.gameObject.SetActive(true);
            line2.gameObject.SetActive(true);
            line3.gameObject.SetActive(true);
            line1.spriteName = "line-three-shine-1";
            line2.spriteName = "line-three-shine-2";
            line3.spriteName = "line-three-shine-3";
            line1.transform.localPosition = new Vector3(0f, 64f, 0f);
            line2.transform.localPosition = new Vector3(0f, 0f, 0f);
            line3.transform.localPosition = new Vector3(0f, -63f, 0f);
        } else if (count == 2) {
            group1.transform.localPosition = new Vector3(0f, -60f, 0f);
            group3.transform.localPosition = new Vector3(0f, -230f, 0f);
            line.gameObject.SetActive(true);
            line.spriteName = "line-two";
            line.MakePixelPerfect();
            line1.gameObject.SetActive(true);
            line2.gameObject.SetActive(false);
            line3.gameObject.SetActive(true);
            line1.spriteName = "line-two-shine-1";
            line3.spriteName = "line-two-shine-3";
            line1.transform.localPosition = new Vector3(0f, 60f, 0f);
            line2.transform.localPosition = new Vector3(0f, 0f, 0f);
            line3.transform.localPosition = new Vector3(0f, -60f, 0f);
        } else if (count == 1) {
            group1.transform.localPosition = new Vector3(0f, -145f, 0f);
            line.gameObject.SetActive(true);
            line.spriteName = "line-one";
            line.MakePixelPerfect();
            line1.gameObject.SetActive(false);
            line2.gameObject.SetActive(true);
            line3.gameObject.SetActive(false);
            // A single row reuses the middle shine sprite from the three-row set.
            line2.spriteName = "line-three-shine-2";
        } else if (count == 0) {
            // With no unions every line is hidden and the group positions keep their last values.
            line.gameObject.SetActive(false);
            line1.gameObject.SetActive(false);
            line2.gameObject.SetActive(false);
            line3.gameObject.SetActive(false);
        }
    }
	
	/// <summary>
	/// Wraps the name in an NGUI colour tag by quality: 1 white, 2 green, 3 blue, 4 purple, 5
	/// orange, 6 red. Any other quality returns an empty string.
	/// </summary>
	private string getColorName(int quality, string name) {
		string str = string.Empty;
		switch (quality) {
            case 1:
                str = "[FFFFFF]"+name+"[-]";
                break;
            case 2:
                str = "[00FF00]" + name + "[-]";
                break;
            case 3:
                str = "[63B8FF]" + name + "[-]";
                break;
            case 4:
                str = "[8A2BE2]" + name + "[-]";
                break;
            case 5:
                str = "[EE7621]" + name + "[-]";
                break;
            case 6:
                str = "[FF0000]" + name + "[-]";
                break;
		}
		return str;
	}
}
