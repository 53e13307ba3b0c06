/*
 * Client model for hero awakening requests. The constructor registers a server callback for each
 * command, and each public Do method pushes the caller's ASObject for the matching command.
 * Callbacks get both the response and the original request, check the ActionResult, and on success
 * convert the response to AwakeVO and notify observers. Fields read by callbacks, such as place
 * and op, must therefore be in the request. The buy-and-dress command shares the dress callback,
 * and melting uses command set 3, command 36.
 */
using proto;
using System.Collections.Generic;


public class AwakeModel : Model, IModel,IAwakeModel
{
    private SocketManager mSocket;
    private List<AwakeBagValue> mListAwake;
    /// <summary>
    /// Only stored and returned through HeroTid; nothing in this class reads it.
    /// </summary>
    private int mHeroTid;

	public AwakeModel(){
        mSocket = SocketManager.GetInstance();

        mSocket.RegisterCallback(SocketCommandSet.HERO, SocketCommand.Hero.ADD_AWAKEN_HERO, AddAwakenHeroCallback, true);
        mSocket.RegisterCallback(SocketCommandSet.HERO, SocketCommand.Hero.DRESS_AWAKEN_ITEM, DressAwakenItemCallback, true);
        mSocket.RegisterCallback(SocketCommandSet.HERO, SocketCommand.Hero.DO_HERO_AWAKEN, DoHeroAwakenCallback, true);
        mSocket.RegisterCallback(SocketCommandSet.HERO, SocketCommand.Hero.WASH_AWAKEN_SKILL, WashAwakenSkillCallback, true);
        mSocket.RegisterCallback(SocketCommandSet.HERO, SocketCommand.Hero.REPLACE_AWAKEN_SKILL, ReplaceAwakenSkillCallback, true);
        // DressAwakenItemCallback handles this command as well, so a buy request needs a place key
        // just like a dress request.
        mSocket.RegisterCallback(SocketCommandSet.HERO, SocketCommand.Hero.BUY_DRESS_AWAKEN_ITEM, DressAwakenItemCallback, true);
        mSocket.RegisterCallback(3, 36, MeltingAwakenItemCallback, true);
    }

    public int HeroTid{
        get { return this.mHeroTid; }
        set { this.mHeroTid = value; }
    }


    private void MeltingAwakenItemCallback(ASObject response, ASObject request)
    {
        ActionResult action = ObjectHelper.Get<ActionResult>(response["actionResult"]);
        if (ActionResult.Check(action, true))
        {
            List<ResourceValue> list = ObjectHelper.Get<List<ResourceValue>>(response["list"]);
            // Shows the returned resource list in a reward popup with the confirm label 確 定.
            RewardPopup.Show(list, null, string.Empty, 95, 0, "確 定");
        }
    }

    public void DoMeltingAwakenItemRequest(ASObject obj)
    {
        // Goes out on raw command numbers; the reply arrives at MeltingAwakenItemCallback, which
        // is registered for the same pair.
        mSocket.PushMessage(3, 36, obj);
    }




    private void AddAwakenHeroCallback(ASObject response, ASObject request)
    {
        ActionResult action = ObjectHelper.Get<ActionResult>(response["actionResult"]);
        if (ActionResult.Check(action,true))
        {
            AwakeVO av = ObjectHelper.Get<AwakeVO>(response);
            NotifyAnObserver(AwakeEventType.AWAKE_HERO_INFO, av);
        }
    }
    public void DoAddAwakenHeroRequest(ASObject obj)
    {
        mSocket.PushMessage(SocketCommandSet.HERO, SocketCommand.Hero.ADD_AWAKEN_HERO, obj);
    }

    private void DressAwakenItemCallback(ASObject response, ASObject request)
    {
        ActionResult action = ObjectHelper.Get<ActionResult>(response["actionResult"]);
        if (ActionResult.Check(action,true))
        {
            AwakeVO av = ObjectHelper.Get<AwakeVO>(response);
            int place = (int)request["place"];
            string str = string.Empty;
            XmlHeroAwakenDirect xmlDirect = new XmlHeroAwakenDirect();
            // place is 1 to 4 and picks which of the four awaken_equip slots was just filled; that
            // item's attributes make the result text.
            switch (place)
            {
                case 1:
                    {
                        xmlDirect = XmlModel.Get<XmlHeroAwakenDirect>(av.heroinfo.awaken_equip.awaken_equip1);
                    }
                    break;
                case 2:
                    {
                        xmlDirect = XmlModel.Get<XmlHeroAwakenDirect>(av.heroinfo.awaken_equip.awaken_equip2);
                    }
                    break;
                case 3:
                    {
                        xmlDirect = XmlModel.Get<XmlHeroAwakenDirect>(av.heroinfo.awaken_equip.awaken_equip3);
                    }
                    break;
                case 4:
                    {
                        xmlDirect = XmlModel.Get<XmlHeroAwakenDirect>(av.heroinfo.awaken_equip.awaken_equip4);
                    }
                    break;
            }
            // add_attribute holds "id,value" entries separated by '|'. num_type 1 shows the raw
            // value, and other types divide by 10 and add %. So "5,150" of a percent type becomes
            // "<display> +15%" followed by a newline.
            string[] addattr = xmlDirect.add_attribute.Split('|');
            for (int i = 0; i < addattr.Length;i++ )
            {
                string[] addrr = addattr[i].Split(',');
                XmlNumericBaseCell xmlnum = XmlModel.Get<XmlNumericBaseCell>(int.Parse(addrr[0]));
                float num = float.Parse(addrr[1]);
                string delta = (xmlnum.num_type == 1.0f) ? num.ToString() : (num/10.0f).ToString()+"%";
                str += xmlnum.display + " +" + delta+"\n";
            }
            // Hero info goes out before the attribute text, so listeners refresh the hero before
            // showing the gain.
            NotifyAnObserver(AwakeEventType.AWAKE_HERO_INFO, av);
            NotifyAnObserver(AwakeEventType.DRESS_AWAKEN_ITEM_RESULT, str);
        }
    }
    public void DoDressAwakenItemRequest(ASObject obj)
    {
        mSocket.PushMessage(SocketCommandSet.HERO, SocketCommand.Hero.DRESS_AWAKEN_ITEM, obj);
    }

    private void DoHeroAwakenCallback(ASObject response, ASObject request)
    {
        ActionResult action = ObjectHelper.Get<ActionResult>(response["actionResult"]);
        if (ActionResult.Check(action,true))
        {
            AwakeVO av = ObjectHelper.Get<AwakeVO>(response);
            // An awaken result is sent only as HERO_AWAKEN_RESULT, not as AWAKE_HERO_INFO.
            NotifyAnObserver(AwakeEventType.HERO_AWAKEN_RESULT, av);
        }
    }
    public void DoHeroAwakenRequest(ASObject obj)
    {
        mSocket.PushMessage(SocketCommandSet.HERO, SocketCommand.Hero.DO_HERO_AWAKEN, obj);
    }

    private void WashAwakenSkillCallback(ASObject response, ASObject request)
    {
        ActionResult action = ObjectHelper.Get<ActionResult>(response["actionResult"]);
        if (ActionResult.Check(action,true,true))
        {
            AwakeVO av = ObjectHelper.Get<AwakeVO>(response);
            int place = (int)request["place"];
            int op = (int)request["op"];
            // Only for op 1 is the washed skill at place minus 1 (slots are 1-based) sent,
            // together with fresh hero info.
            if(op==1)
            {
                AwakenSkillVO asv = av.heroinfo.awaken_wash_skill[place - 1];
                NotifyAnObserver(AwakeEventType.AWAKE_HERO_INFO, av);
                NotifyAnObserver(AwakeEventType.WASH_AWAKEN_SKILL_RESULT, asv);
            }
            // Sent for every successful wash response, whatever op was.
            NotifyAnObserver(AwakeEventType.ON_OPEN_AWAKEN_SKILL_WASH, av);
        }
    }

    public void DoWashAwakenSkillRequest(ASObject obj)
    {
        mSocket.PushMessage(SocketCommandSet.HERO, SocketCommand.Hero.WASH_AWAKEN_SKILL, obj);
    }

    private void ReplaceAwakenSkillCallback(ASObject response, ASObject request)
    {
        ActionResult action = ObjectHelper.Get<ActionResult>(response["actionResult"]);
        if (ActionResult.Check(action,true))
        {
            AwakeVO av = ObjectHelper.Get<AwakeVO>(response);
            int place = (int)request["place"];
            AwakenSkillVO asv = av.heroinfo.awaken_skill[place - 1];
            // The slot number is stamped onto the skill so REPLACE_AWAKEN_SKILL_RESULT listeners
            // know which 1-based slot changed.
            asv.place = place;
            NotifyAnObserver(AwakeEventType.AWAKE_HERO_INFO, av);
            NotifyAnObserver(AwakeEventType.REPLACE_AWAKEN_SKILL_RESULT, asv);
        }
    }

    public void DoReplaceAwakenSkillRequest(ASObject obj)
    {
        mSocket.PushMessage(SocketCommandSet.HERO, SocketCommand.Hero.REPLACE_AWAKEN_SKILL, obj);
    }

    public void DoBuyDressAwakenItem(ASObject obj)
    {
        mSocket.PushMessage(SocketCommandSet.HERO, SocketCommand.Hero.BUY_DRESS_AWAKEN_ITEM, obj);
    }
}
