/*
 * Shows the guild's previous rank and its attribute bonuses, and hides itself when its own object
 * is clicked.
 */
using UnityEngine;

public class GroupWarAddition : UIScriptBehaviour {

	private UILabel mRank;
	private UILabel mAttribute;

	protected override void Start ()
	{
		this.mRank = UnityHelper.GetLabel(this.transform, "Rank");
		this.mAttribute = UnityHelper.GetLabel(this.transform, "Attribute");
		UIEventListener.Get(this.gameObject).onClick = OnClickClose;
		base.Start ();
	}

	private void OnClickClose(GameObject go)
	{
		this.gameObject.SetActive(false);
	}

	protected override void CommitData()
	{
		GroupWarAdditionValue value = this.mData as GroupWarAdditionValue;
		if(value != null)
		{
			this.mRank.text = "[ffff00]上輪幫派排名：[00ff00]"+value.order_num;
			string add = string.Empty;
			for(int i = 0 ; i < value.listvo.Count ; i++)
			{
				if(add != string.Empty)
				{
					add +="\n";
				}
				// Each bonus is one line: the display name, a plus and the value, with % added
				// when num_type is 2 or 3. A value of 5 with num_type 2 reads +5%.
				XmlNumericBaseCell numeric = XmlModel.Get<XmlNumericBaseCell>(value.listvo[i].type);
				add += numeric.display + " +" + value.listvo[i].value;
				if(numeric.num_type == 2 || numeric.num_type == 3)
				{
					add += "%";
				}
			}
			this.mAttribute.text = add;
		}
	}
}
