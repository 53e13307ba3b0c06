/// <summary>
/// State of the game bulletin board ("NewBulletinBoard" module). IsLoginShow says whether the
/// board still opens by itself after login; opening it from the settings clears it.
/// </summary>
public class BulletinBoardModel : Model
{
    private bool mIsLoginShow = true;

    public bool IsLoginShow
    {
        get { return mIsLoginShow; }
        set { mIsLoginShow = value; }
    }
}
