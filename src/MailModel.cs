/// <summary>
/// Mail. invalidate is set by the server's "mail" notice so the mailbox reloads when opened;
/// 51,1 sends a new mail.
/// </summary>
public class MailModel : Model
{
    public bool invalidate;

    private SocketManager mSocketManager;

    public MailModel()
    {
        mSocketManager = SocketManager.GetInstance();
        mSocketManager.RegisterCallback(51, 1, OnSendNewMail, true);
    }

    private void OnSendNewMail(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
        {
            LabelAlert.Show("郵件發送成功");
        }
    }

    /// <summary>
    /// obj holds the receiver and the text as the friend screen builds it.
    /// </summary>
    public void DoSendNewMail(ASObject obj)
    {
        mSocketManager.PushMessage(51, 1, obj);
    }
}
