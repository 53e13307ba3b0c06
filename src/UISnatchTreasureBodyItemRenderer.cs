/*
 * Renders one treasure's body image with its fragments placed around it. Each commit destroys the
 * previous fragment objects, then lays out one fragment renderer per fragment at fixed coordinates
 * for 3 to 6 fragments. Each fragment renderer gets its id and count, and its clicks are re-raised
 * upward as "click_frag". The treasure XML supplies the body texture, its size and the
 * quality-coloured name. ShowComposeEffect later moves each fragment icon using the same
 * positions.
 */
using UnityEngine;
using System.Collections.Generic;

public class UISnatchTreasureBodyItemRenderer : UIItemRenderer
{
	public UITexture body;
	public UILabel treasureName;
	public UISprite nameBg;

	/// <summary>
	/// Parallel to mFragBodys: index i in both lists is the same fragment. ShowComposeEffect
	/// depends on this pairing.
	/// </summary>
	private List<UISnatchTreasureFragItemRenderer> mFrags;
	private List<GameObject> mFragBodys;

	private UISprite mFrag;
	protected override void Start ()
	{
		mFrags = new List<UISnatchTreasureFragItemRenderer>();
		mFragBodys = new List<GameObject>();
		base.Start ();
	}

	protected override void CommitData ()
	{
		SnatchTreasureItemValue val = (SnatchTreasureItemValue)mData;
		
		GameObject prefab = AssetManager.LoadAtModule ("SnatchTreasureFragItemRenderer", "SnatchTreasure");
		for (int i = 0; i < mFragBodys.Count; i ++) {
			Destroy (mFragBodys [i]);
		}
		mFragBodys.Clear ();
		mFrags.Clear ();
		
		// GetPosition returns null for any count other than 3 to 6, so such a treasure shows no
		// fragments, only its body.
		if (GetPosition (val.frag.Count) != null) {
			string[] vec2 = GetPosition (val.frag.Count).Split ('|');
			// Fragments from any earlier commit are destroyed above, so the lists hold only the
			// current treasure's fragments.
			for (int i = 0; i < val.frag.Count; i ++) {
				// Each slot is an "x,y" pair. For 3 fragments, fragment 0 goes to (0,145),
				// fragment 1 to (-140,-75) and fragment 2 to (140,-75).
				string[] vec3 = vec2 [i].Split (',');
				Vector3 vec;
				vec = new Vector3 ();
				vec.x = float.Parse (vec3 [0]);
				vec.y = float.Parse (vec3 [1]);
				vec.z = 0f;
				GameObject go = Instantiate (prefab) as GameObject;
				go.transform.parent = transform;
				go.transform.localScale = Vector3.one;
				go.transform.localPosition = vec;
				go.name = "frag"+i;
				mFragBodys.Add (go);
				SnatchTreasureFragValue fragVal = new SnatchTreasureFragValue ();
				TreasureFragmentValue _val = val.frag [i];
				fragVal.fragId = _val.item_id;
				fragVal.fragCount = _val.num;
				UISnatchTreasureFragItemRenderer item = go.GetComponent<UISnatchTreasureFragItemRenderer> ();
				item.Data = fragVal;
				item.eventHandler = OnClickFrag;
				mFrags.Add (item);
			}
		}
		
		XmlItemTreasure xmlTreasure = XmlModel.Get<XmlItemTreasure> (val.treaid);
		body.mainTexture = AssetManager.Load<Texture> (AssetURI.GetTreasureBodyPath(xmlTreasure.body_img));
		// Minor type 5 is sized 345x345 and type 6 is 307x307. Any other type keeps the texture's
		// size from the prefab.
		if (xmlTreasure.minor_type == 5) {
			body.width = 345;	
			body.height = 345;
		}
		else if(xmlTreasure.minor_type == 6)
		{
			body.width = 307;	
			body.height = 307;			
		}
		body.gameObject.SetActive (true);
		nameBg.gameObject.SetActive (true);
		treasureName.text =  GetColor(xmlTreasure.quality) + xmlTreasure.name +"[-]";

	}

	/// <summary>
	/// Quality 1 to 6 maps to a colour tag. Any other quality yields an empty string, so the name
	/// shows uncoloured but still ends with "[-]".
	/// </summary>
	string GetColor(int quality)
	{
		string color=string.Empty;
		switch(quality)
		{
		case 1:color = "[FFFFFF]";break;
		case 2:color = ColorConfig.GreenString;break;
		case 3:color = ColorConfig.BlueString;break;
		case 4:color = ColorConfig.PurpleString;break;
		case 5:color = ColorConfig.OrangeString;break;
		case 6:color = ColorConfig.RedString;break;
		}
		return color;
	}

	public void ShowComposeEffect()
	{
		// MoveTheFrag tweens the icon to the negated slot position inside the fragment object,
		// which lands it on the body's origin. A fragment at (0,145) sends its icon to (0,-145).
		for (int i = 0; i < mFrags.Count; i ++) {
			mFrags[i].MoveTheFrag(mFragBodys[i].transform.localPosition);
		}
	}

	string GetPosition(int count)
	{
		if (count == 3) {
			return "0,145|-140,-75|140,-75";	
		}
		else if (count == 4) {
			return "0,145|-160,15|160,15|0,-120";
		}
		else if (count == 5) {
			return "0,145|-135,40|-100,-100|100,-100|135,40";
		}
		else if (count == 6) {
			return "0,145|-150,83|-150,-57|0,-120|150,-57|150,83";
		}
		return null;
		
	}

	void OnClickFrag(string type,object data)
	{
		// Passes the fragment's own data upward under this renderer's handler, so listeners of the
		// body see the fragment clicks.
		if(eventHandler != null)
		{
			eventHandler("click_frag",data);
		}
	}
	/// <summary>
	/// NGUI sends OnClick to the object under the pointer. The whole treasure value is passed on as
	/// "click_body".
	/// </summary>
	void OnClick()
	{
		if(eventHandler != null)
		{
			eventHandler("click_body",mData);
		}
	}
}
