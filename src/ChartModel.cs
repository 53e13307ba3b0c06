using System.Collections.Generic;

/// <summary>
/// Handbook (module "Chart"): every XmlDropSearch row of heroes (major_type 7), equipment (1) and
/// treasures (3) with state 1 when the player has collected it. Commands 46,1 (panel) and 46,2
/// (highest cleared stage, for the drop-search jumps).
/// </summary>
public class ChartModel : Model
{
    private SocketManager mSocketManager;
    private List<ChartVO> mHeros = new List<ChartVO>();
    private List<ChartVO> mEquips = new List<ChartVO>();
    private List<ChartVO> mTreasures = new List<ChartVO>();
    private object mCopy;

    public ChartModel()
    {
        mSocketManager = SocketManager.GetInstance();
        mSocketManager.RegisterCallback(46, 1, OnGetChartPanel, true);
        mSocketManager.RegisterCallback(46, 2, OnGetFubenMax, true);
    }

    /// <summary>
    /// Reply "list" holds the ids (XmlDropSearch.id) the player has collected.
    /// </summary>
    private void OnGetChartPanel(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
        {
            List<int> owned = ObjectHelper.Get<List<int>>(response["list"]);
            mHeros.Clear();
            mEquips.Clear();
            mTreasures.Clear();
            List<XmlDropSearch> rows = XmlModel.GetAll<XmlDropSearch>();
            for (int i = 0; i < rows.Count; i++)
            {
                ChartVO vo = new ChartVO();
                vo.dropSearch = rows[i];
                vo.state = owned.Contains(rows[i].id) ? 1 : 0;
                switch (rows[i].major_type)
                {
                    case 7: mHeros.Add(vo); break;
                    case 1: mEquips.Add(vo); break;
                    case 3: mTreasures.Add(vo); break;
                }
            }
            NotifyAnObserver("GetChartPanelResult");
        }
    }

    private void OnGetFubenMax(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
        {
            NotifyAnObserver("GetFubenMaxResult", ObjectHelper.Get<ChartFubenMaxVO>(response));
        }
    }

    public void DoGetChartPanelRequest()
    {
        mSocketManager.PushMessage(46, 1);
    }

    public void DoGetFubenMax()
    {
        mSocketManager.PushMessage(46, 2);
    }

    public List<ChartVO> Heros
    {
        get { return mHeros; }
    }

    public List<ChartVO> Equips
    {
        get { return mEquips; }
    }

    public List<ChartVO> Treasures
    {
        get { return mTreasures; }
    }

    /// <summary>
    /// The drop-search entry the player jumped to from the handbook; cleared when it closes.
    /// </summary>
    public object Copy
    {
        get { return mCopy; }
        set { mCopy = value; }
    }
}
