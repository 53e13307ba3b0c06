/*
 * Binds eight labels and four buttons and subscribes OnUpdate to the init, boost and auto-fight
 * results before requesting the day's state. Every reply then redraws the whole view from the
 * model's stored FightingInfoVO instead of from the event data. The boost and auto buttons only
 * send requests, and the screen changes when the matching result event arrives. Windows opened
 * here are children of this object.
 */
using UnityEngine;

/// <summary>
/// Today's fight (module "Fighting", opened from the Training list): asks FightingModel for the day's state as the
/// player's own request (34,1 active 1, which clears the Training red dot), shows both sides with their power and the
/// player's bought boost, and boosts (34,2), toggles auto fight (34,4), and opens the day's battles
/// (FightingTodayInfoWin) and the opening-server reports (FightingTodayDescWin, 34,3).
/// </summary>
public class FightingController : Controller
{
    private UILabel mMyName;
    private UILabel mMyPower;
    private UILabel mMyAttribute;
    private UILabel mEnemyName;
    private UILabel mEnemyPower;
    private UILabel mTime;
    private UILabel mAddCount;
    private UILabel mAutoLabel;

    private FightingModel mModel;

    protected override void Start()
    {
        mMyName = UnityHelper.GetLabel(transform, "Me/Name");
        mMyPower = UnityHelper.GetLabel(transform, "Me/Power");
        mMyAttribute = UnityHelper.GetLabel(transform, "Me/Attribute");
        mEnemyName = UnityHelper.GetLabel(transform, "Enemy/Name");
        mEnemyPower = UnityHelper.GetLabel(transform, "Enemy/Power");
        mTime = UnityHelper.GetLabel(transform, "Time");
        mAddCount = UnityHelper.GetLabel(transform, "Add/Label");
        mAutoLabel = UnityHelper.GetLabel(transform, "Auto/Label");
        EventDelegate.Add(UnityHelper.GetButton(transform, "Add").onClick, OnClickAdd);
        EventDelegate.Add(UnityHelper.GetButton(transform, "Auto").onClick, OnClickAuto);
        EventDelegate.Add(UnityHelper.GetButton(transform, "Info").onClick, OnClickInfo);
        EventDelegate.Add(UnityHelper.GetButton(transform, "Mail").onClick, OnClickMail);

        mModel = ModelManager.GetModel<FightingModel>();
        mModel.AddObserver(FightingEventType.FIGHTING_INIT_RESULT, OnUpdate);
        mModel.AddObserver(FightingEventType.FIGHTING_ADD_RESULT, OnUpdate);
        mModel.AddObserver(FightingEventType.FIGHTING_AUTO_RESULT, OnUpdate);
        // The observers are added first so the reply to this request already reaches OnUpdate.
        mModel.DoInitializeFighting(1);

        SubUserInfoController.Show(transform, 60, -32, SubUserInfoType.Normal);
        base.Start();
    }

    protected override void OnDestroy()
    {
        if (mModel != null)
        {
            mModel.RemoveObserver(FightingEventType.FIGHTING_INIT_RESULT, OnUpdate);
            mModel.RemoveObserver(FightingEventType.FIGHTING_ADD_RESULT, OnUpdate);
            mModel.RemoveObserver(FightingEventType.FIGHTING_AUTO_RESULT, OnUpdate);
            // Cleared after the observers are removed, so a repeated OnDestroy skips the removal.
            mModel = null;
        }
        base.OnDestroy();
    }

    private void OnUpdate(object data)
    {
        // The event data is ignored, so the model must have stored mFightingInfoVO before it
        // notifies.
        FightingInfoVO info = mModel.mFightingInfoVO.info;
        mMyName.text = info.akinfo.info.nickname;
        mMyPower.text = "戰力：" + info.akinfo.info.power;
        FightingAttributeVO attribute = info.akinfo.attribute;
        // With no attribute, or a type with no XmlNumericBaseCell row, the label stays empty;
        // otherwise a value of 5 shows the cell's display text followed by " +5".
        XmlNumericBaseCell cell = attribute == null ? null : XmlModel.Get<XmlNumericBaseCell>(attribute.type);
        mMyAttribute.text = cell == null ? string.Empty : cell.display + " +" + attribute.value;
        mEnemyName.text = info.dfinfo.info.nickname;
        mEnemyPower.text = "戰力：" + info.dfinfo.info.power;
        // ttime is printed as a whole hour, so a ttime of 20 reads "下場戰鬥：20:00".
        mTime.text = "下場戰鬥：" + info.ttime + ":00";
        mAddCount.text = "加成 (" + info.akinfo.costnum + ")";
        // Only an auto value of 1 reads as on, and any other value shows off.
        mAutoLabel.text = info.auto == 1 ? "自動戰鬥：開" : "自動戰鬥：關";
    }

    private void OnClickAdd()
    {
        AudioManager.PlayButtonSound();
        mModel.DoInitializeFightingAdd();
    }

    private void OnClickAuto()
    {
        AudioManager.PlayButtonSound();
        mModel.DoAutoFightRequest();
    }

    /// <summary>
    /// The day's battles come with the day state, so the window opens only once it is there.
    /// </summary>
    private void OnClickInfo()
    {
        AudioManager.PlayButtonSound();
        // Before the day's state arrives, a click plays its sound and does nothing else.
        if (mModel.mFightingBattleListContent != null)
        {
            GameObject window = OpenWindow("FightingTodayInfoWin");
            // Each click adds a new window, and its close handler destroys only that window.
            window.GetComponent<FightingTodayInfoWin>().closeEventHandler = () => Destroy(window);
        }
    }

    private void OnClickMail()
    {
        AudioManager.PlayButtonSound();
        GameObject window = OpenWindow("FightingTodayDescWin");
        window.GetComponent<FightingTodayDescWin>().closeEventHandler = () => Destroy(window);
    }

    private GameObject OpenWindow(string name)
    {
        // Parenting the window to this screen means it is destroyed along with the screen, and it
        // is renamed to the prefab name.
        GameObject window = NGUITools.AddChild(gameObject, Load(name));
        window.name = name;
        return window;
    }
}
