/*
 * Chat version of the sprite placer: it loads the chat sprite prefab and sizes each icon at 1.5
 * times the font size, so font size 20 gives 30.
 */
using UnityEngine;

namespace AssemblyCSharp
{
	public class UIChatAddSpriteAtLabel : UIAddSpriteAtLabel {

		protected override void Start()
		{
			mLabel = GetComponentInChildren<UILabel>();
			if (mLabel == null)
			{
				return;
			}
			mPrefab = AssetManager.LoadAtCommon("ChatLabelSprite");
			img = mPrefab.GetComponent<UISprite>();
			img.height = img.width = Mathf.FloorToInt(mLabel.fontSize * 1.5f);
			img.depth = mLabel.depth;
			Refresh();
		}
	}
}
