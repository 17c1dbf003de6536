/// <summary>
/// Plain record of a user id and two level counts.
/// </summary>
public class FriendData
{
    public string m_userId;
    public int m_totalLevel;
    public int m_currentLevel;
}
