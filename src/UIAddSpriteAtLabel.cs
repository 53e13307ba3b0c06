/*
 * Replaces {name} placeholders in a child UILabel with sprite icons. Refresh blanks each
 * placeholder in the label with three spaces and asks NGUI for the printed character positions. It
 * then places one sprite from a prefab over each blank, using the text between the braces as the
 * sprite name. Refresh can be called again after the text changes. It first destroys the sprites
 * it made before, and it restores the placeholders if the label still shows its own blanked
 * output.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text.RegularExpressions;

public class UIAddSpriteAtLabel : MonoBehaviour 
{
	protected string mText;
	protected UILabel mLabel;
	protected GameObject mPrefab;
	protected List<GameObject> mSprites;
	protected GameObject atlas;
	protected UISprite img;
	protected UIAtlas mLoadAtlas;
	/// <summary>
	/// Matches the shortest brace-delimited run with no whitespace, such as {abc}.
	/// </summary>
	protected string regex = @"\{\S+?\}";
	protected string imgStr = @"{#}";
	protected string blank = "   ";
	private string mSourceText;
	private string mShownText;
	/// <summary>
	/// Strips colour tags, url openings, bar-led link parts and [-], so that character indices
	/// count only printed text.
	/// </summary>
	protected string clearRegex = @"\[[0-9a-fA-F]{6}\]|\[url=|\|\S+\]|\[-\]";
	
	protected virtual void Start()
	{
		mLabel = GetComponentInChildren<UILabel>();
		if (mLabel == null)
		{
			return;
		}
		mPrefab = AssetManager.LoadAtCommon("LabelSprite");
		img = mPrefab.GetComponent<UISprite>();
		img.height = img.width = Mathf.FloorToInt(mLabel.fontSize * 1.4f);
		img.depth = mLabel.depth;
		Refresh();
	}
	
	public void SetDepth(int depth)
	{
		if (img)
		{
			img.depth = depth;
		}
	}
	
	public void SetY(int y)
	{
		if (img)
		{
			img.transform.localPosition = new Vector3(img.transform.localPosition.x, y);
		}
	}
	
	public void Refresh()
	{
		if (mLabel == null)
		{
			return;
		}
		
		if (mSprites == null)
		{
			mSprites = new List<GameObject>();
		}
		else
		{
			for (int i = 0; i < mSprites.Count; i++)
			{
				Destroy(mSprites[i]);
			}
			
			mSprites.Clear();
		}
		
		// If the label still shows the blanked text from the last run, the placeholders are put
		// back so they can be found again.
		if (mShownText != null && mLabel.text == mShownText)
		{
			mLabel.text = mSourceText;
		}
		
		mText = mLabel.text;
		mText = Regex.Replace(mText, clearRegex, string.Empty);

		MatchCollection matchs = Regex.Matches(mText, regex);
		
		if (matchs.Count <= 0)
			return;

		// Each placeholder becomes the three-character {#} and later three spaces, so it keeps the
		// same width as the blank shown in the label, and the indices in matchsNew point at those
		// blanks.
		mText = Regex.Replace(mText, regex, imgStr);		
		
		MatchCollection matchsNew = Regex.Matches(mText, regex);
		
		mSourceText = mLabel.text;
		mLabel.text = Regex.Replace(mLabel.text, regex, blank);
		mShownText = mLabel.text;

		// Loads the label's font settings into NGUIText before the positions are measured.
		mLabel.UpdateNGUIText();

		mText = Regex.Replace(mText, regex, blank);
		
		BetterList<Vector3> verts = new BetterList<Vector3>();
		BetterList<int> indices = new BetterList<int>();

		NGUIText.PrintExactCharacterPositions(mText, verts, indices);
		
		// With font size 20, offset is Floor(14) / 2 = 7, and offsetY is 20 / 2 - 3 = 7.
		float offset = Mathf.Floor(mLabel.fontSize * 0.7f) / 2;
		float offsetY = mLabel.fontSize / 2f - 3;
		for (int i = 0; i < matchsNew.Count; i++)
		{
			// The position list holds two vertices per character; the first supplies x and the
			// second supplies y.
			Vector3 v1 = verts[matchsNew[i].Index * 2];
			Vector3 v2 = verts[matchsNew[i].Index * 2 + 1]; 
			
			float x = v1.x;
			float y = v2.y;
			
			// Shifts x by the label width for centre and right pivots, and y by offsetY for top
			// and bottom pivots; any pivot not listed keeps the raw position.
			switch (mLabel.pivot)
			{
				case UIWidget.Pivot.Center:
					x = v1.x - mLabel.width / 2f + offset;
					y = v2.y;
					break;
				case UIWidget.Pivot.Left:
					x = v1.x + offset;
					y = v2.y;
					break;
				case UIWidget.Pivot.Right:
					x = v1.x - mLabel.width + offset;
					y =  v2.y;
					break;
				case UIWidget.Pivot.Top:
					x = v1.x - mLabel.width / 2f + offset;
					y = v2.y - offsetY;
					break;
				case UIWidget.Pivot.Bottom:
					x = v1.x - mLabel.width / 2f + offset;
					y = v2.y + offsetY;
					break;
				case UIWidget.Pivot.TopLeft:
					x = v1.x + offset;
					y = v2.y - offsetY;
					break;
				case UIWidget.Pivot.BottomLeft:
					x = v1.x + offset;
					y = v2.y + offsetY;
					break;
				case UIWidget.Pivot.TopRight:
					x = v1.x - mLabel.width + offset;
					y = v2.y - offsetY;
					break;
				case UIWidget.Pivot.BottomRight:
					x = v1.x - mLabel.width + offset;
					y = v2.y + offsetY;
					break;
			}
			// matchs and matchsNew have the same count, so matchs supplies the original braced
			// name.
			CreateFace(x, y, matchs[i].Value);
		}	
	}
	
	private void CreateFace(float x, float y, string id)
	{
		GameObject go = Instantiate(mPrefab) as GameObject;
		go.transform.parent = mLabel.transform;
		go.transform.localScale = Vector3.one;
		go.transform.localPosition = new Vector3(x, y + 2, 0);
		
		mSprites.Add(go);
		
		UISprite sprite = go.GetComponent<UISprite>();
		
		// Strips the braces, so {abc} selects sprite abc.
		sprite.spriteName = id.Substring(1, id.Length - 2);
	}
}
