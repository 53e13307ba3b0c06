/*
 * Shows one relive material slot and opens its detail popup on click. A numeric type selects the
 * icon atlas and frame style in SetIcon, and also decides which value object SetItem builds: 3 is
 * treasure, 6 is direct, 7 is hero, and 1 or 5 is equipment. SetItem keeps the type and the object
 * for OnClickItem.
 */
using System;
using UnityEngine;

namespace PartHeroPopup
{
	public class HeroReliveMaterial : MonoBehaviour
	{
		public UISprite color;
		public UISprite border;
		public UISprite icon;
		public UILabel number;
		
		private int mType;
		private object mData;

		public void SetIcon(string value, int quality, int type)
		{
				string path = String.Empty;
				
				// Any other type leaves the path empty.
				if(type == 3)
				{
					path = "TreasureIcon";
				}
				else if(type == 6)
				{
					path = "DirectIcon";
				}
				else if(type == 7)
				{
					path = "HeadIcon";
				}
				else if(type == 1)
				{
					path = "EquipIcon";
				}
			else if(type == 5)
			{
				path = "EquipIcon";
			}
				
				GameObject template = AssetManager.LoadAtCommon(path);

				// Heroes (type 7) use hero frames; every other type uses item frames.
				string boder = type ==7?"hero_frame_":"item_frame_";

				// If no atlas prefab loads, the sprites keep their previous look.
				if (template != null)
				{
					UIAtlas atlas = template.GetComponent<UIAtlas>();
					
					color.spriteName = "frame_color_" + quality;
					border.spriteName = boder + quality;
					icon.atlas = atlas;
					icon.spriteName = value;
				}
		}
		
		public void SetNumber(string value, Color color)
		{
			number.text = value;
			number.color = color;
		}
		
		public void SetActive(bool value)
		{
			gameObject.SetActive(value);
		}
		
		public void SetItem(int id, int type)
		{
			mType = type;
			
			// The object holds only the id, which the detail popup uses for the rest.
			if (type == 3)
			{
				TreasureValue treasure = new TreasureValue();
				treasure.item_id = id;
				mData = treasure;
			}
			else if (type == 6)
			{
				GlobalModel gm = ModelManager.GetModel<GlobalModel>();
				DirectValue direct = new DirectValue();
				direct.item_id = id;
				
				// The count comes from the user's owned directs and is 0 when the id is not owned.
				int num = 0;
				DirectValue value = gm.GetDirectByID(id);
				if (value != null)
				{
					num = value.num;
				}
				
				direct.num = num;
				mData = direct;
			}
			else if (type == 7)
			{
				HeroValue hero = new HeroValue();
				hero.hero_id = id;
				mData = hero;
			}
			else if(type == 1)
			{
				CopyEquipValue equip = new CopyEquipValue();
				equip.item_id = id;
				mData = equip;
			}
			else if(type == 5)
			{
				CopyEquipValue equip = new CopyEquipValue();
				equip.item_id = id;
				mData = equip;
			}
			
			// Assigned, not added, so calling SetItem again still leaves a single handler.
			UIEventListener.Get(gameObject).onClick = OnClickItem;
		}
		
		private void OnClickItem(GameObject go)
		{
			// Only types 3, 6 and 7 open a popup; clicks for other types do nothing.
			if (mType == 3)
			{
				TreasurePopup.Show(mData as TreasureValue, "Confirm", null);
			}
			else if (mType == 6)
			{
				DirectPopup.Show(mData as DirectValue);
			}
			else if (mType == 7)
			{
				HeroPopup.Show(mData as HeroValue, "Back", null, HeroPopup.Type.Owner, null, null);
			}
		}
	}
}
