/// <summary>
/// A request a friend sent to the player: m_idType is its data (askheart, giveheart, askKey_n, giveKey_n).
/// </summary>
public class SocialRequest
{
	public string m_requestId;
	public string m_idType;
	public string m_fromId;
}
