/*
 * Shows the full-body picture for one formation slot. An empty slot loads a fixed placeholder
 * texture. A hero slot loads the hero's body image and shows an awaken effect when its awaken
 * level reaches a configured threshold. On wider aspect ratios it also shrinks the body and the
 * effect.
 */
using UnityEngine;

public class UIFormationBodyRenderer : UIItemRenderer {
	public UITexture body;
	public UISprite awakeSkillEffect;

	protected override void CommitData() {
		// This local shadows the inherited mData field for the rest of the method.
		FormationItemValue mData = (FormationItemValue)this.mData;
        // The effect is hidden first, so null data or an empty slot leaves it hidden.
        awakeSkillEffect.gameObject.SetActive(false);
		if (mData != null) {
			if (mData.isEmpty) {
				string path = AssetURI.GetHeroPath("testselect");
				body.mainTexture = AssetManager.Load<Texture>(path);
			} else {
				XmlHero hero = XmlModel.Get<XmlHero>(mData.hero.hero_id);
				body.mainTexture = AssetManager.Load<Texture>(AssetURI.GetHeroPath(hero.body_img));
				body.gameObject.SetActive(true);
                if (!string.IsNullOrEmpty(hero.awaken_eff))
                {
                    string[] awakes = hero.awaken_eff.Split('|');
                    // Each awaken_eff entry is "level,suffix". Every entry whose level is at or
                    // below awaken_lv loads its atlas, so the last one that qualifies wins. For
                    // example, "3,a|6,b" at awaken level 7 ends with the "_b" atlas.
                    for (int i = 0; i < awakes.Length; i++)
                    {
                        string[] num = awakes[i].Split(',');
                        if (mData.hero.awaken_lv >= int.Parse(num[0]))
                        {
                            awakeSkillEffect.gameObject.SetActive(true);
                            string icon = AssetURI.GetUIEffectsPath("AwakeSkill_" + num[1]);
                            UIAtlas atlas = AssetManager.Load<UIAtlas>(icon);
                            awakeSkillEffect.atlas = atlas;
                            awakeSkillEffect.MakePixelPerfect();
                        }
                    }
                }
                else
                {
                    awakeSkillEffect.gameObject.SetActive(false);
                }
                
                // When the aspect is above the threshold, both widgets get scale 1.4 − Aspect. For
                // example, an aspect of 0.75 gives 0.65. Otherwise the scale is left as it was.
                if (Config.Aspect > 0.56338f) {
					
					body.transform.localScale = new Vector3(1.4f-Config.Aspect,1.4f-Config.Aspect,1.4f-Config.Aspect);
                    awakeSkillEffect.transform.localScale = new Vector3(1.4f - Config.Aspect, 1.4f - Config.Aspect, 1.4f - Config.Aspect);
                }
            }
		}
	}
}
