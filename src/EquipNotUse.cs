/*
 * Sets isWash to 1 on equipped items of quality 4 or higher whose six property_add values are all
 * zero, and raises the Formation flag on CityModel when at least one such item is found and the
 * direct entry 12061 exists. If nothing is marked, the flag is cleared. Below the EquipForce open
 * level, nothing is changed.
 */
using System.Collections.Generic;

public class EquipNotUse
{
	public EquipNotUse ()
	{
	}
	
	
	public static void SetEquipNotWash ()
	{
		GlobalModel mGlobalModel = ModelManager.GetModel<GlobalModel> ();
		CityModel mCityModel = ModelManager.GetModel<CityModel> ();
		int states = 0;
		
		XmlOpenConditions xmlOpen = XmlModel.Get<XmlOpenConditions> ("EquipForce");
		
		if (GlobalModel.GetUser ().level >= xmlOpen.open_point) {
			List<EquipValue> _equips = new List<EquipValue> ();
			for (int i = 0; i < mGlobalModel.Equips.Count; i++) {
				
				if (mGlobalModel.Equips [i].hpos != 0 && XmlModel.Get<XmlItemArm> (mGlobalModel.Equips [i].item_id).quality >= 4) {
					_equips.Add (mGlobalModel.Equips [i]);
				}
			}
			
			for (int i = 0; i < _equips.Count; i++) {
				// num counts the zero-valued properties out of six; only a count of 6 qualifies.
				int num = 0;
				if (_equips [i].property_add.attack_add == 0) {
					num++;
				}
				if (_equips [i].property_add.attack_area == 0) {
					num++;
				}
				if (_equips [i].property_add.def_reduce == 0) {
					num++;
				}
				if (_equips [i].property_add.hp_area == 0) {
					num++;
				}
				if (_equips [i].property_add.mag_def == 0) {
					num++;
				}
				if (_equips [i].property_add.phy_def == 0) {
					num++;
				}
				// isWash is reset to 0 on each filtered equip before the test, which clears old
				// marks; equips outside the filter keep their current value.
				EquipValue temp = mGlobalModel.GetEquipByTID (_equips [i].etid);								
				temp.isWash = 0;
				if (num == 6) {
					
					DirectValue direct = mGlobalModel.GetDirectByID (12061);
					if (direct != null) {
						states = 1;
						temp.isWash = 1;
						mCityModel.UpdateFlag ("Formation", true);
					}
				}
				
			}
			
			if (states == 0) {
				mCityModel.UpdateFlag ("Formation", false);
			}
		}
	}
}
