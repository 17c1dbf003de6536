/// <summary>
/// Plain record of a score, star count and id.
/// </summary>
public class FriendLevelData
{
    public int m_score;
    public int m_star;
    public string m_id;
}
