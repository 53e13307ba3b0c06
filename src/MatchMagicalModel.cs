/*
 * Holds the client state for the tournament and handles its server traffic. The constructor
 * registers one callback for each subcommand 1 to 8 of message group 21, and each public
 * Do*Request method pushes the matching request. When a response passes ActionResult.Check, it
 * becomes an observer notification or an alert, and a successful sign-up or replace triggers a new
 * fetch through DoGetMatchMagicalRequest. The preselection list, its remaining time and the
 * stamina amount used in the worship message are kept here between calls.
 */
using System.Collections.Generic;

public class MatchMagicalModel : Model
{
    private List<MagicBattleReviseVO> mMagicBattleReviseVO;
    /// <summary>
    /// This is the stamina gain shown in the worship success message. Callers must set Gcum before
    /// DoWorshipChampRequest, because the response handler only reads this stored value.
    /// </summary>
    private int mGcum;
    private SocketManager mSocketManager;
    
    public string Name;
    public int Sliver;
    public int MoneyBack;
    /// <summary>
    /// Set only by the preselection response. The panel hides its countdown label while LeftTiem is
    /// above 0.
    /// </summary>
    public int mLeftTime;//距離下一次大會

    public MatchMagicalModel()
    { 
        //Socket
        mSocketManager = SocketManager.GetInstance();
        mSocketManager.RegisterCallback(21, 1, OnGetMatchMagical, true);//獲取比武大會
        mSocketManager.RegisterCallback(21, 2, OnMagicSginUp, true);//比武大會報名
        mSocketManager.RegisterCallback(21, 3, OnReplaceMagicHero, true);//比武大會更換報名
        mSocketManager.RegisterCallback(21, 4, OnMagicBattleRevise, true);//獲取比武大會預選
        mSocketManager.RegisterCallback(21, 5, OnCheerBattle, true);//比武大會加油
        mSocketManager.RegisterCallback(21, 6, OnMatchMyGame, true);//比武大會比賽結果
        mSocketManager.RegisterCallback(21, 7, OnWorshipChamp, true);//膜拜冠軍
        mSocketManager.RegisterCallback(21, 8, OnCreatMatchMagical, true);//創建比武大會
        // The list starts empty, so MagicBattleReviseVO returns a list and not null before the
        // first preselection response.
        mMagicBattleReviseVO = new List<MagicBattleReviseVO>();
    }

    void OnCreatMatchMagical(ASObject response, ASObject request)
    { 
        if (ActionResult.Check(response))
        {
            // A successful create opens the "MatchMagical" module instead of notifying observers.
            ModuleManager.Show("MatchMagical");   
        }
    }

    /// <summary>
    /// 創建比武大會請求
    /// </summary>
    public void DoCreatMatchMagicalRequest()
    {
        mSocketManager.PushMessage(21, 8);
    }

    void OnGetMatchMagical(ASObject response, ASObject request)
    {
        // This handler checks the nested "actionResult" field. The create, sign-up, replace, cheer
        // and worship handlers check the whole response instead.
        if (ActionResult.Check(response["actionResult"]))
        {
            // Copies the sign status, the wchamp entries with their costs and gains, the worship
            // counters, the last champion and the remaining seconds into a new MatchMagicalVO for
            // observers.
            MatchMagicalVO matchMagical = new MatchMagicalVO();
            matchMagical.sign_status = (int)response["sign_status"];
            matchMagical.wchamp = ObjectHelper.Get<List<MatchMagicalWchamp >>(response["wchamp"]);
            matchMagical.worship = ObjectHelper.Get<List<int>>(response["worship"]);
            matchMagical.last_champ = ObjectHelper.Get<MatchMagicalLastChamp>(response["last_champ"]);
            matchMagical.lefttime = (int)response["lefttime"];
            NotifyAnObserver("getMatchMagicalResult",matchMagical);//獲取比武大會結果
        }
    }

    /// <summary>
    /// 獲取比武大會請求
    /// </summary>
    public void DoGetMatchMagicalRequest()
    {
        mSocketManager.PushMessage(21, 1);
    }

    void OnMagicSginUp(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response))
        {
            LabelAlert.Show("報名成功"); 
            // Fetches again so observers receive the new sign_status after signing up.
            DoGetMatchMagicalRequest();
        }
    }

    /// <summary>
    /// 比武大會報名請求
    /// </summary>
    public void DoMagicSginUpRequest()
    {
        mSocketManager.PushMessage(21, 2);
    }

    void OnReplaceMagicHero(ASObject response, ASObject request)
    { 
        if (ActionResult.Check(response))
        {
            LabelAlert.Show("更換成功");
            // Fetches again, as after sign-up, so observers see the state after the replace.
            DoGetMatchMagicalRequest();
        }
    }

    /// <summary>
    /// 比武大會更換報名請求
    /// </summary>
    public void DoReplaceMagicHeroRequest()
    { 
        mSocketManager.PushMessage(21, 3);   
    }

    void OnMagicBattleRevise(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"]))
        {
            mMagicBattleReviseVO.Clear();
            // The old list is emptied first and then replaced by the deserialized one. A reference
            // obtained earlier from MagicBattleReviseVO therefore ends up empty rather than
            // holding the new entries.
            mMagicBattleReviseVO = ObjectHelper.Get<List<MagicBattleReviseVO>>(response["listvo"]);
            int leftTime = (int)response["lefttime"];
            mLeftTime=leftTime;
            // Observers receive only the remaining time; they read the list through the
            // MagicBattleReviseVO property.
            NotifyAnObserver("getMagicBattleReviseResult", leftTime);//獲取比武大會預選結果
        }
    }

    /// <summary>
    /// 獲取比武大會預選請求
    /// </summary>
    public void DoMagicBattleReviseRequest()
    { 
        mSocketManager.PushMessage(21, 4);    
    }

    public List<MagicBattleReviseVO> MagicBattleReviseVO
    {
        get { return mMagicBattleReviseVO; }
    } 
  
    /// <summary>
    /// 比武大會加油
    /// </summary>
     void OnCheerBattle(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response))
        {
            NotifyAnObserver("cheerBattleResult",null);
        }
    }

    /// <summary>
    /// 比武大會加油請求
    /// </summary>
    public void DoCheerBattleRequest(ASObject obj)
    {
        // obj holds parameters built by the caller and is passed along with the push.
        mSocketManager.PushMessage(21, 5, obj);      
    }

    /// <summary>
    /// 比武大會比賽結果
    /// </summary>
    void OnMatchMyGame(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"]))
        {
            List<MatchMagicalMyGameVO> mListvo = new List<MatchMagicalMyGameVO>();
            mListvo = ObjectHelper.Get<List<MatchMagicalMyGameVO>>(response["listvo"]);
            // Observers receive the deserialized list of this player's match results.
            NotifyAnObserver("matchMyGameResult", mListvo);//比武大會比賽結果
        }
    }

    /// <summary>
    /// 比武大會比賽結果請求
    /// </summary>
    public void DoMatchMyGameRequest()
    {
        mSocketManager.PushMessage(21, 6);   
    }

    /// <summary>
    /// 膜拜冠軍結果
    /// </summary>
    void OnWorshipChamp(ASObject response, ASObject request)
    {
    
        // Only this handler passes false to ActionResult.Check. On failure the response is read as
        // an ActionResult, and its msg is shown only when status is 0.
        if (ActionResult.Check(response,false))
        {
            // The message inserts the stored mGcum; for example, a Gcum of 5 puts 5 into the
            // stamina text.
            LabelAlert.Show("膜拜成功，恭喜獲得"+mGcum+"耐力值");
            NotifyAnObserver("worshipChampResult", null);
        }
        else
        {
            ActionResult ar=ObjectHelper.Get<ActionResult>(response);
            if(ar.status==0)
            {
                LabelAlert.Show(ar.msg);
            }
        }
    }

    /// <summary>
    /// 膜拜冠軍請求
    /// </summary>
    public void DoWorshipChampRequest(ASObject obj)
    {
        // The worship popup puts ctype 0 or 1 into obj to choose which worship option to use.
        mSocketManager.PushMessage(21, 7,obj);
    }

    public int Gcum
    {
        set { mGcum = value; }
        get { return mGcum; }
    }
    /// <summary>
    /// Returns mLeftTime from the last preselection response; it stays 0 until that response
    /// arrives.
    /// </summary>
    public int LeftTiem
    {
        get{ return mLeftTime; }
    }
}
