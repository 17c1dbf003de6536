/// <summary>
/// Holds the social platform the game signs in with.
/// </summary>
public class SocialManager
{
	static SocialManager m_instance;
	SocialPlatform m_platform = new SocialPlatform();

	public static SocialManager Instance
	{
		get
		{
			if (m_instance == null)
			{
				m_instance = new SocialManager();
			}
			return m_instance;
		}
	}

	public SocialPlatform CurrentPlatform
	{
		get
		{
			return m_platform;
		}
	}
}
