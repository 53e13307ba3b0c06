/*
 * A popup that plays a three-stage treasure compose effect and then closes itself. Show creates
 * one static instance from the prefab and calls InvalidNow, after which CommitData runs
 * ShowTreasureCompose with the stored count. Stage one plays effects1 at positions from
 * GetPosition, and frame 4 of the first animation calls EffectMove, which tweens every effects2
 * sprite to the origin. The last tween's finish starts effect3, and its finish hides everything
 * and calls Close, which fires CloseHandler and destroys the popup.
 */
using UnityEngine;
using System;

public class SnatchTreasureComposeEffectController : UIAutoCommitBehaviour
{
	public TypeEventHandler eventHandler;
	public GameObject effectStart;
	public GameObject effectMove;
	public GameObject effectEnd;
	public UIAnimation[] effects1;
	public UISprite[] effects2;
	public UIAnimation effect3;
	public UISprite[] spriteEffect1;
	public UISprite[] spriteEffect2;
	private UISprite mSpriteEffect3;
	/// <summary>
	/// vector is the origin the moving sprites tween to; vector3, at (10, 20, 0), places the end
	/// sprite.
	/// </summary>
	private Vector3 vector;
	private Vector3 vector3;
	private UIAtlas atlas;
	private int mTreasureCount;
	//关闭回调
	protected EventHandler CloseHandler;

	private static SnatchTreasureComposeEffectController mInstance = null;

	protected override void Start()
	{
		InitializeView();
		InitializeEvent();
		base.Start();
	}

	protected void OnDestroy()
	{
		
	}

	private void InitializeView()
	{
		vector.x = 0;
		vector.y = 0;
		vector.z = 0;
		
		vector3.x = 10;
		vector3.y = 20;
		vector3.z = 0;
		
		mSpriteEffect3 = UnityHelper.GetSprite(transform, "Effect/EffectEnd");
	}


	protected override void CommitData()
	{
		ShowTreasureCompose(mTreasureCount);
	}

	private void InitializeEvent()
	{

	}

	public static void Show(int treasureCount, EventHandler closeHandler = null,Transform parent = null)
	{

		// When an instance already exists, the new count, handler and parent are ignored and only
		// a redraw is requested.
		if (mInstance == null)
		{
			GameObject go = AssetManager.LoadAtModule("SnatchTreasureComposeEffectPopup", "SnatchTreasure");
			
			GameObject instance = GameObject.Instantiate(go) as GameObject;
			
			instance.transform.parent = parent;
			instance.transform.localScale = Vector3.one;

			instance.name = "ComposeEffectPanel";
            int height = (int)(Config.RealHeight - 174 - 70);
            // height is RealHeight minus 244, and the fixed offsets sum to -175. With RealHeight
            // 960, height is 716 and y is -358 - 175 = -533.
            instance.transform.localPosition = new Vector3(0, -height / 2 - 90 - 100 - 150 + 10 + 155, 0);

			mInstance = instance.GetComponent<SnatchTreasureComposeEffectController>();
			mInstance.mTreasureCount = treasureCount;
			
			mInstance.CloseHandler = closeHandler;
		}
		
		mInstance.InvalidNow();
	}

	public static GameObject GetInstance()
	{
		if(mInstance != null)
		{
			return mInstance.gameObject;
		}
		return null;
	}

	public void ShowTreasureCompose(int treasureCount)
	{
		if (atlas == null)
		{
			string path = AssetURI.GetUIEffectsPath("TreasureCompose");
			
			atlas = AssetManager.Load<UIAtlas>(path);

		}

		for (int i = 0; i < spriteEffect1.Length; i++)
		{
			spriteEffect1[i].atlas = atlas;
			
			spriteEffect1[i].spriteName = "effect_1_0000000";
			
			spriteEffect2[i].atlas = atlas;
			
			spriteEffect2[i].spriteName = "effect_3_0000000";
		}

		mSpriteEffect3.atlas = atlas;
		
		mSpriteEffect3.spriteName = "effect_2_0000000";

		mSpriteEffect3.transform.localPosition = vector3;

		// GetPosition returns null for counts outside 3 to 6, so treasureCount must lie in that
		// range. effects1 and effects2 also need at least that many entries.
		string[] pt = GetPosition(treasureCount).Split('|');

		for (int i = 0; i < treasureCount; i++)
		{
			string[] ptString = pt[i].Split(',');

			Vector3 ps;
			ps = new Vector3();
			ps.x = float.Parse(ptString[0]);
			ps.y = float.Parse(ptString[1]);
			ps.z = 0f;

			effects1[i].transform.localPosition = ps;

			effects1[i].framerate = 16;

			effects2[i].transform.localPosition = ps;

			effects1[i].gameObject.SetActive(true);

			effects2[i].gameObject.SetActive(true);

		}

		// Reaching frame 4 of the first animation starts the move stage.
		effects1[0].AddEvent(4, EffectMove);

		effectStart.SetActive(true);

		for (int i = 0; i < mTreasureCount; i++)
		{
			effects1[i].ResetToBeginning();
			
			effects1[i].Play();
			
			// Only the last animation gets a finish handler, and that handler hides the start
			// effect.
			if (i == mTreasureCount - 1)
			{
				effects1[i].onFinished = OnFinishEffect1;
			}
		}

	}

	private void EffectMove()
	{
		effectMove.SetActive(true);

		for (int i = 0; i < mTreasureCount; i++)
		{
			TweenPosition tween = TweenPosition.Begin(effects2[i].gameObject, 0.3f, vector);
			
			if (i == mTreasureCount - 1)
			{
				tween.AddOnFinished(OnFinishEffect2);
			}
		}

	}

	private void OnFinishEffect1()
	{
		effectStart.gameObject.SetActive(false);
	}

	private void OnFinishEffect2()
	{
		effectMove.gameObject.SetActive(false);

		for (int i = 0; i < mTreasureCount; i++)
		{
			// Removes the TweenPosition components that TweenPosition.Begin added in EffectMove.
			Destroy(effects2[i].gameObject.GetComponent<TweenPosition>());
		}

		effectEnd.SetActive(true);

		effect3.framerate = 16;

		effect3.Play();

		effect3.onFinished = OnFinishEffect3;
	}

	private void OnFinishEffect3()
	{
		effectStart.SetActive(false);

		effectMove.SetActive(false);

		effectEnd.SetActive(false);

		// Hides the full arrays, not just the entries used for this count.
		for (int i = 0; i < effects1.Length; i++)
		{
			effects1[i].gameObject.SetActive(false);
			
			effects2[i].gameObject.SetActive(false);
		}
		
		effect3.gameObject.SetActive(false);
		
		Close();
	}


	private string GetPosition(int count)
	{
		//效果特效播放位置
		
		if (count == 3)
		{
			// Each string holds x,y pairs separated by a vertical bar, one pair per treasure.
			return "0,145|-140,-75|140,-75";
		}
		else if (count == 4)
		{
			return "0,145|-160,15|160,15|0,-120";
		}
		else if (count == 5)
		{
			return "0,145|-135,40|-100,-100|100,-100|135,40";
		}
		else if (count == 6)
		{
			return "0,145|-150,83|-150,-57|0,-120|150,-57|150,83";
		}

		return null;
	}

	private void Close()
	{
		// The handler gets a null argument and is cleared before the object is destroyed.
		if (CloseHandler != null)
		{
			CloseHandler(null);
		}
		CloseHandler = null;
		Destroy(gameObject);
	}

}
