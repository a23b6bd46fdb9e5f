/// <summary>
/// One queued game event. UID carries the optional int given to AddNewEvent (0 when none).
/// </summary>
public class MPEventArgs
{
    public MPETypes Type;
    public int UID;

    public MPEventArgs(MPETypes type, int uid)
    {
        Type = type;
        UID = uid;
    }
}
