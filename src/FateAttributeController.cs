/*
 * Shows the fate bonus stats on four labels. UpdateAttribute reads one AttributeValue from
 * HeroHelper, casts each stat to int and passes it to a setter that writes a "+value" string in
 * which NGUI colour tags make only the number green.
 */
using UnityEngine;

public class FateAttributeController : MonoBehaviour {

	public UILabel attack;
	public UILabel life;
	public UILabel magicDef;
	public UILabel physicsDef;

	
	void Start () {
	}
	
	void Update () {
	}
	
	void Awake()
	{

	}

	public void UpdateAttribute()
	{
		AttributeValue fateValue = HeroHelper.GetFateAttribute();
		
		SetLife((int)fateValue.hp);
		SetAttack((int)fateValue.damage);
		SetPhysicsDef((int)fateValue.phyDefend);
		SetMagicDef((int)fateValue.magDefend);
	}

	public void SetAttack(int value)
	{
        attack.text = "攻擊: [00FF00]+" + value + "[-]";

	}
	
	public void SetLife(int value)
	{
        life.text = "生命: [00FF00]+" + value + "[-]";
	}
	
	public void SetMagicDef(int value)
	{
        magicDef.text = "法防: [00FF00]+" + value + "[-]";
	}
	
	public void SetPhysicsDef(int value)
	{
        physicsDef.text = "物防: [00FF00]+" + value + "[-]";
	}

}
