using UnityEngine;

/// <summary>
/// Character creation for an account that has no character yet (LoginModel "CreateCharacter"): a nickname, the
/// sex and a create button that sends LoginModel.DoCreate. The game is then entered as on any login.
/// </summary>
public class CreateController : Controller
{
    private UIInput mInput;
    private UIToggle mMale;
    private LoginModel mModel;

    protected override void Start()
    {
        mModel = ModelManager.GetModel<LoginModel>();
        mModel.AddObserver("CreateFailed", OnCreateFailed);

        mInput = UnityHelper.Get<UIInput>(transform, "Input");
        // Male and Female are one toggle group, so a change of Male is a change of sex.
        mMale = UnityHelper.Get<UIToggle>(transform, "Sex/Male");
        UIButton btnRandom = UnityHelper.GetButton(transform, "Random");
        UIButton btnCreate = UnityHelper.GetButton(transform, "Create");

        EventDelegate.Add(mMale.onChange, OnClickRandom);
        EventDelegate.Add(btnRandom.onClick, OnClickRandom);
        EventDelegate.Add(btnCreate.onClick, OnClickCreate);

        OnClickRandom();
    }

    protected override void OnDestroy()
    {
        if (mModel != null)
        {
            mModel.RemoveObserver("CreateFailed", OnCreateFailed);
        }

        base.OnDestroy();
    }

    /// <summary>
    /// A random name of the chosen sex.
    /// </summary>
    private void OnClickRandom()
    {
        mInput.value = mMale.value ? RandomName.GetMaleName() : RandomName.GetFemaleName();
    }

    private void OnClickCreate()
    {
        string name = mInput.value;
        if (name == null || name == string.Empty)
        {
            LabelAlert.Show("請主人輸入暱稱");
            return;
        }

        // sex_id 1 is male and 2 female; GlobalModel's user reads sex 1 as male.
        mModel.DoCreate(name, mMale.value ? 1 : 2);
    }

    private void OnCreateFailed(object data)
    {
        Alert.Show(data.ToString());
    }
}
