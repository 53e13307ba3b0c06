/*
 * Holds the fate data and talks to the server for it. The constructor registers reply handlers for
 * the fate-list and level-up messages, and DoGetFateList and DoFateLevelUp send the matching
 * requests. The handlers store fateValue and notify observers by string key. isAfterBattle makes a
 * list reply skip the screen notification and only check whether the next level is affordable. Two
 * lookups scan the fate table for its marker entries.
 */
using UnityEngine;
using System.Collections.Generic;
public class FateModel : Model {

	private SocketManager mSocketManager;

	public FateValue fateValue;

	/// <summary>
	/// Makes the next list reply go only to CheckCanLevelUpFate; that method clears the flag again.
	/// </summary>
	public bool isAfterBattle;

	public FateModel(){
		
		mSocketManager = SocketManager.GetInstance();
		
		mSocketManager.RegisterCallback(5,1,GetFateListCallback,true);
		
		mSocketManager.RegisterCallback(5,2,UpFateLevelCallback,true);
			
		
	}

	private void GetFateListCallback(ASObject response,ASObject request){

		if(ActionResult.Check(response["actionResult"])){

			fateValue = ObjectHelper.Get<FateValue>(response);

			if(isAfterBattle){

				CheckCanLevelUpFate(fateValue.star);

			}
			else{
				
				NotifyAnObserver("get_fate_list_succeed",fateValue);
			
			}
		}

	}
	
	private void UpFateLevelCallback(ASObject response,ASObject request){

		ActionResult ar = ObjectHelper.Get<ActionResult>(response["actionResult"]);

		// On success the lineup hero attribute cache is invalidated before observers hear
		// "up_fate_level_succeed". On failure the server message is shown and
		// "up_fate_level_defail" carries null.
		if(ActionResult.Check(response["actionResult"],false)){

			fateValue = ObjectHelper.Get<FateValue>(response);

			GlobalModel gm = ModelManager.GetModel<GlobalModel>();

			HeroHelper.InvalidateLineupHeroAttrbuteCache();
		
			NotifyAnObserver("up_fate_level_succeed",fateValue);

		}else{

			LabelAlert.Show(ar.msg);

			NotifyAnObserver("up_fate_level_defail",null);
		}
	}


    //find the evolution lv
    public XmlFate GetEvolutionPosition() {

        // Returns the first table entry whose fate_supply_c is "79", or null if none has it.
        List<XmlFate> listXmlFate = XmlModel.GetAll<XmlFate>();

        for (int i =0; i < listXmlFate.Count; i++) {

            if(listXmlFate[i].fate_supply_c == "79" ) {

                return listXmlFate[i];
            }
        }

        return null;
    }


    public XmlFate GetUnionEvolutionPosition() {

        // Same scan as GetEvolutionPosition, for the "80" entry.
        List<XmlFate> listXmlFate = XmlModel.GetAll<XmlFate>();

        for (int i =0; i < listXmlFate.Count; i++) {

            if(listXmlFate[i].fate_supply_c == "80" ) {
                
                return listXmlFate[i];
            }
        }
        
        return null;
    }

	/// <summary>
	/// Looks up the user's current fate_lv; if that entry exists and star covers its cost, sets the
	/// city's "Training" flag and ext_icon[7]. isAfterBattle is cleared either way.
	/// </summary>
	public void CheckCanLevelUpFate(int star){
		
		XmlFate fateXml = XmlModel.Get<XmlFate>(GlobalModel.GetUser().fate_lv);
		
		if(fateXml!=null && star>=fateXml.star_cost){

            CityModel citym = ModelManager.GetModel<CityModel>();
			
			citym.UpdateFlag("Training",true,0);

            GlobalModel.GetUser().ext_icon[7] = 1;

        }
		isAfterBattle = false;
		
	}

	/// <summary>
	/// Replies arrive in GetFateListCallback rather than as a return value.
	/// </summary>
	public void DoGetFateList(){

		mSocketManager.PushMessage(5,1);

	}
	
	/// <summary>
	/// The result arrives in UpFateLevelCallback.
	/// </summary>
	public void DoFateLevelUp(){

		mSocketManager.PushMessage(5,2);

	}



}
