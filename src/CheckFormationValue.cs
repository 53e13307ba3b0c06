using System.Collections.Generic;

namespace CellDataEnum
{
    /// <summary>
    /// Another player's formation: heroes, what they wear and their computed attributes.
    /// </summary>
    public class CheckFormationValue
    {
        public List<CheckFormationHeroValue> heroinfo;
        public List<HeroValue> upform;
        public List<HeroValue> parner;
        public List<EquipValue> item;
        public List<TreasureValue> treasure;
        public List<GenuineValue> energy;
        public List<TreasureStoneValue> itemgem;
        public int fate_level;
    }
}
