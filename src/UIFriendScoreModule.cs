/*
 * One ranking line built from a Resources prefab and filled either with a friend's name, score and
 * shared picture or with the player's own name, stored score and photo. The children Rank, Name,
 * Score, Icon and Line are looked up by name on every call.
 */
using UnityEngine;

/// <summary>
/// One line of a stage's friend ranking: rank, photo, name and score.
/// </summary>
public class UIFriendScoreModule : MonoBehaviour
{
	private SocialUser m_user;

	public static UIFriendScoreModule Create(Transform parent)
	{
		GameObject obj = (GameObject)Object.Instantiate(Resources.Load("UIFriendScoreModule"));
		obj.transform.parent = parent;
		return obj.AddComponent<UIFriendScoreModule>();
	}

	public void SetData(SocialUser user, int rank, int score)
	{
		// Kept so OnDestroy can unregister OnIcon; otherwise a picture arriving after destruction
		// would call into a destroyed line.
		m_user = user;
		SetTexts(rank, user.Name, score);
		user.attachIcon(OnIcon);
	}

	/// <summary>
	/// The player's own line for the stage.
	/// </summary>
	public void SetData(int rank, int stage)
	{
		// stage is 1-based and the score array is 0-based, so stage 1 reads index 0.
		SetTexts(rank, LoginManager.Instance.DisplayName, GlobalVars.StageScoreArray[stage - 1]);
		LoginManager.Instance.GetMySelfHeadPhoto(OnIcon);
	}

	public void RemoveLine()
	{
		transform.Find("Line").gameObject.SetActive(false);
	}

	private void SetTexts(int rank, string name, int score)
	{
		transform.Find("Rank").GetComponent<UILabel>().text = rank.ToString();
		transform.Find("Name").GetComponent<UILabel>().text = name;
		transform.Find("Score").GetComponent<UILabel>().text = score.ToString();
	}

	private void OnIcon(Texture2D tex)
	{
		transform.Find("Icon").GetComponent<UITexture>().mainTexture = tex;
	}

	void OnDestroy()
	{
		if (m_user != null)
		{
			m_user.removeCallback(OnIcon);
		}
	}
}
