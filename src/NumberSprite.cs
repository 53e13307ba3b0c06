/*
 * Draws a digit string as a row of atlas sprites, each named prefix plus one character. CommitData
 * reuses existing child sprites, creates more when the string is longer, hides any extras, sets
 * each sprite and adds up their widths. Layout then places the first sprite by pivot and each
 * later one after the previous sprite's width plus offset. Setting Number, the Execute context
 * menu and Create all run CommitData.
 */
using UnityEngine;
using System.Collections.Generic;

public class NumberSprite : MonoBehaviour {
	
	public UIAtlas atlas;
	public string prefix = string.Empty;
	public int offset = 0;
	public string num = string.Empty;
	public UIWidget.Pivot pivot = UIWidget.Pivot.Center;
	List<UISprite> mSprites;
	public bool autoMakePixelPerfect = true;

	float mActualWidth = 0;
	void CommitData() {
		UISprite[] sprites = GetComponentsInChildren<UISprite>(true);
		mSprites = new List<UISprite>(sprites);
		mActualWidth = 0;
		// Children are never removed here: a shorter string only deactivates the surplus. For
		// example, five sprites showing "42" leave three hidden.
		for(int i=mSprites.Count;i<num.Length;i++) {
			mSprites.Add(CreateSprite());
		}

		for(int i=0;i<mSprites.Count;i++) {
			mSprites[i].gameObject.SetActive(i < num.Length);
		}
		for(int i = 0;i<num.Length;i++) {
			SetNumberSprite(mSprites[i],num[i]);
		}
		Layout();
	}

	void Layout() {
		for(int i=0;i<mSprites.Count;i++) {
			if(mSprites[i].gameObject.activeSelf) {
				Transform tran = mSprites[i].transform;
				if(i == 0) {
					// Center starts at minus half of the widths plus one offset per character. For
					// example, widths 20 and 20 with offset 2 start at -22, while Right starts at
					// -42. Other pivots leave the first sprite where it is.
					if(pivot == UIWidget.Pivot.Center)
						tran.localPosition = new Vector3(- (mActualWidth + num.Length * offset)/2, 0, 0);
					else if(pivot == UIWidget.Pivot.Left) {
						tran.localPosition = new Vector3(0, 0, 0);
					}
					else if(pivot == UIWidget.Pivot.Right) {
						tran.localPosition = new Vector3(-mActualWidth - (num.Length -1)* offset, 0, 0);
					}
				}
				else if(i != 0) {
					Vector3 pos = mSprites[i-1].transform.localPosition; 
					float posX = pos.x + mSprites[i-1].width + offset;
					tran.localPosition = new Vector3(posX, 0, 0);
				}
			}
		}
	}

	UISprite CreateSprite() {
		GameObject go = new GameObject();
		go.transform.parent = transform;
		go.transform.localScale = Vector3.one;
		go.transform.localPosition = Vector3.zero;
		go.name = "NumberSprite";
		
		UISprite sprite = go.AddComponent<UISprite>();
		sprite.atlas = atlas;
		sprite.pivot = UIWidget.Pivot.Left;
		return sprite;
	}

	void SetNumberSprite(UISprite sp,char num) {
		sp.spriteName = prefix + num;
		if(autoMakePixelPerfect) {
			sp.MakePixelPerfect();
		}
		// mActualWidth is reset in CommitData and adds up here, after MakePixelPerfect may have
		// resized the sprite.
		mActualWidth += sp.width;
	}

	[ContextMenu("Execute")]
	public void Execute() {
		CommitData();
	}

	public string Number {
		set {
			num = value;
			CommitData();
		}
	}

	public static GameObject Create(Transform parent,UIAtlas atlas,string prefix,Vector3 position,int depth,string number) {
		GameObject go = new GameObject();
		go.transform.parent = parent;
		go.transform.localScale = Vector3.one;
		go.transform.localPosition = position;
		go.name = "NumberSprite";
		
		UIPanel panel = go.AddComponent<UIPanel>();
		panel.depth = depth;

		NumberSprite mNumber = go.AddComponent<NumberSprite>();
		mNumber.atlas = atlas;
		mNumber.prefix = prefix;
		mNumber.num = number;
		mNumber.CommitData();
		return go;
	}
}
