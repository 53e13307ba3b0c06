using UnityEngine;

/// <summary>
/// Ink splash shown when a card casts its big skill: the hero's half body and the skill name sweep
/// in from the caster's side, hold, then onFinished runs (the caller destroys the splash). Data is
/// the XmlBaseSkill.
/// </summary>
public class UIBattleSplashInk : UIScriptBehaviour
{
	public BattleDirection Direction;
	public float TimeScale = 1f;
	public VoidEventHandler onFinished;
	/// <summary>
	/// When true the skill's voice plays with the splash.
	/// </summary>
	public bool HasSound = true;

	private UISprite mBody;
	private UILabel mName;

	protected override void Start()
	{
		mBody = UnityHelper.GetSprite(transform, "Body");
		mName = UnityHelper.GetLabel(transform, "Name");
		base.Start();
	}

	protected override void CommitData()
	{
		XmlBaseSkill skill = mData as XmlBaseSkill;
		if (skill == null)
		{
			return;
		}
		mName.text = skill.name;
		mBody.gameObject.SetActive(skill.head_effect_id != string.Empty);
		mBody.spriteName = skill.head_effect_id;
		if (HasSound && !string.IsNullOrEmpty(skill.skill_voice))
		{
			AudioManager.GetInstance().PlaySound(skill.skill_voice);
		}
		// The enemy's splash comes from the right, the player's from the left.
		bool enemy = Direction == BattleDirection.Enemy || Direction == BattleDirection.Top;
		Vector3 from = new Vector3(enemy ? 640f : -640f, 0, 0);
		TweenPosition tp = TweenPosition.Begin(gameObject, 0.2f / TimeScale, Vector3.zero);
		tp.from = from;
		TweenAlpha ta = TweenAlpha.Begin(gameObject, 0.2f / TimeScale, 0f);
		ta.from = 1f;
		ta.delay = 0.8f / TimeScale;
		EventDelegate.Add(ta.onFinished, delegate()
		{
			if (onFinished != null)
			{
				onFinished();
			}
		}, true);
	}
}
