/// <summary>
/// Plain user record; an empty SnCode counts as no bound box.
/// </summary>
public class UserInfo
{
    public string UserCode;
    public string SnCode;
    public string UserName;
    public string UserPhone;


}
