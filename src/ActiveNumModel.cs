/*
 * Sends gift code requests and shows the server's message in a label alert.
 */
using ProtoBuf;

public class ActiveNumModel : Model {
    private SocketManager mSocketManager;

    public ActiveNumModel() {
        mSocketManager = SocketManager.GetInstance();
        mSocketManager.RegisterCallback((int)ModuleType.Activity, (int)ActivityAction.ActiveNum, OnGetActiveNum);
    }

    private void OnGetActiveNum(ASObject response, ASObject request) {
        ActionResult result = ObjectHelper.Get<ActionResult>(response);
        // The message is shown both when the check passes and when it fails with status 0, so any
        // other failing status shows nothing here.
        if (ActionResult.Check(response, false)) {
            LabelAlert.Show(result.msg);
        }
        else if (result.status == 0) {
            LabelAlert.Show(result.msg);
        }
    }

    public void DoGetActiveNumRequest(ASObject obj) {
        mSocketManager.PushMessage((int)ModuleType.Activity, (int)ActivityAction.ActiveNum, obj);
    }
}
