using UnityEngine;

/// <summary>
/// The widgets of one achievement row in UIArchivement.
/// </summary>
public class ArchivementBoard : MonoBehaviour
{
	public UIButton m_facebookBtn;
	public UIButton ArcBtn;
	public UILabel nameLabel;
	public UILabel progressLabel;
	public UILabel discribeLabel;
	public UILabel collected;
	public UILabel coinNumber;
	public UISprite finished;
	public UISprite unfinish;
	public UISprite end;
	public GameObject obj;
}
