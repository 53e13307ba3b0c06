/// <summary>
/// Describes one channel entry by id, name, host and port, plus flag, bind, serverid and an
/// isSelected flag.
/// </summary>
public class ChannelValue
{
    public int id;
    public string name;
    public string host;
    public int port;
    public int flag;
    public int bind;
    public bool isSelected;
    public string serverid;

    public ChannelValue()
    {
    }
}
