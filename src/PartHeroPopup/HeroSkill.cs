/*
 * Shows a hero's normal and rage skill texts and re-lays them out. The component disables itself
 * on Start, since it only acts when SetSkill is called.
 */
using System;
using UnityEngine;

using Object = UnityEngine.Object;

namespace PartHeroPopup
{
    public class HeroSkill : MonoBehaviour
    {
        public HeroSkillText normal;
        public HeroSkillText rage;
        public UILayoutBox layout;
        
        private void Start()
        {
            enabled = false;
        }
        
        public void SetSkill(object normalData, object rageData)
        {
            normal.Data = normalData;
            rage.Data = rageData;
            layout.layoutNow = true;
        }
    }
}
