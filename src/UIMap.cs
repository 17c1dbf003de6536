/*
 * Builds one button per stage when the window is created, then implements MapImplement so that a
 * map controller can scroll the buttons, restyle them, highlight them and read which stage was
 * clicked. A click stores the stage number and calls the function given through SetStageClickFunc,
 * so that function must be set before clicks arrive. SetBlockInput drops clicks while it is set.
 */
using UnityEngine;

/// <summary>
/// The flat map: one button per stage, copied from the view's "StageTemplate" into "StageBtns" in a
/// zigzag climb; the map scrolls by moving "StageBtns", which also holds the head marker.
/// </summary>
public class UIMap : UIWindow, MapImplement
{
	private const float StageSpace = 160f;

	private Transform m_btnsTrans;
	private Camera m_camera;
	private bool m_bBlocked;
	private int m_curClickStageNumber;
	private int m_curClickFriendList;
	private UIWindow.WindowEffectFinished m_clickStageFunc;

	public override void OnCreate()
	{
		base.OnCreate();
		m_btnsTrans = UIToolkits.FindChild(mUIObject.transform, "StageBtns");
		m_camera = GetChildComponent<Camera>("MapCamera");
		GameObject template = UIToolkits.FindChild(mUIObject.transform, "StageTemplate").gameObject;
		// The highlight is turned off on the template before cloning, so every stage button starts
		// without it.
		UIToolkits.FindChild(template.transform, "HighLight").gameObject.SetActive(false);
		for (int i = 0; i < GlobalVars.TotalStageCount; i++)
		{
			// Each iteration copies the number into its own variable, so each click delegate keeps
			// its own stage.
			int stage = i + 1;
			GameObject btn = NGUITools.AddChild(m_btnsTrans.gameObject, template);
			btn.name = "Stage" + stage;
			// Buttons alternate sides while climbing: stage 1 (i 0) sits at x -120, y 0; stage 2
			// at x 120, y 160; stage 3 at x -120, y 320.
			btn.transform.localPosition = new Vector3(i % 2 == 0 ? -120f : 120f, i * StageSpace, 0f);
			EventDelegate.Set(btn.GetComponent<UIButton>().onClick, delegate() { OnStageBtnClicked(stage); });
		}
		template.SetActive(false);
	}

	private void OnStageBtnClicked(int stage)
	{
		if (m_bBlocked)
		{
			return;
		}
		m_curClickStageNumber = stage;
		m_clickStageFunc();
	}

	public void SetBlockInput(bool val)
	{
		m_bBlocked = val;
	}

	void MapImplement.MoveTo(Vector3 pos)
	{
		// Moves the container down by the target height, so the point at that height lands on the
		// container's origin. For example, pos.y 320 (stage 3) puts the container at y -320; x and
		// z go back to 0.
		m_btnsTrans.localPosition = new Vector3(0f, -pos.y, 0f);
	}

	/// <summary>
	/// The index is zero-based and HeadStagePos is one-based, so index 4 is drawn as the current
	/// stage when HeadStagePos is 5. Closed stages get the not-open sprite and no number.
	/// </summary>
	void MapImplement.RefreshButton(Transform trans, int index, bool bAvailable)
	{
		int type = CapsConfig.StageTypeArray[index];
		UILabel number = UIToolkits.FindComponent<UILabel>(trans, "Number");
		number.text = CapsConfig.GetStageNumber(index).ToString();
		number.gameObject.SetActive(bAvailable);
		UISprite point = UIToolkits.FindComponent<UISprite>(trans, "Point");
		if (!bAvailable)
		{
			point.spriteName = "MapPoint_NotOpen_Type" + type;
		}
		else if (index == GlobalVars.HeadStagePos - 1)
		{
			point.spriteName = "CurMapPoint_Type" + type + "Num1";
		}
		else
		{
			point.spriteName = "MapPoint_Type" + type + "Num1";
		}
		// Only open stages take clicks.
		trans.GetComponent<UIButton>().isEnabled = bAvailable;
		trans.GetComponent<Collider>().enabled = bAvailable;
	}

	void MapImplement.FindBtn(int index, out Transform trans)
	{
		// Button names are one-based, so index 0 finds "Stage1". Transform.Find looks only at
		// direct children and gives null when none matches.
		trans = m_btnsTrans.Find("Stage" + (index + 1));
	}

	void MapImplement.FindHead(out Transform trans)
	{
		// The head marker is looked up as a direct child of the container, so it scrolls with the
		// buttons.
		trans = m_btnsTrans.Find("HeadObj");
	}

	void MapImplement.ShowMap()
	{
		ShowWindow();
	}

	void MapImplement.HideMap()
	{
		HideWindow();
	}

	bool MapImplement.IsShown()
	{
		return Visible;
	}

	void MapImplement.SetClickedStage(int stageNum)
	{
		m_curClickStageNumber = stageNum;
	}

	int MapImplement.GetClickedStage()
	{
		return m_curClickStageNumber;
	}

	void MapImplement.SetStageClickFunc(UIWindow.WindowEffectFinished clickFunc)
	{
		m_clickStageFunc = clickFunc;
	}

	void MapImplement.SetStageHighLight(bool enable, int stage)
	{
		// Unlike FindBtn, this takes the one-based stage number.
		m_btnsTrans.Find("Stage" + stage).Find("HighLight").gameObject.SetActive(enable);
	}

	Camera MapImplement.GetCamera()
	{
		return m_camera;
	}

	Transform MapImplement.GetCameraTarget()
	{
		return m_btnsTrans;
	}

	int MapImplement.GetClickedFriendList()
	{
		return m_curClickFriendList;
	}

	void MapImplement.SetFriendListClickFunc(UIWindow.WindowEffectFinished clickFunc)
	{
	}

	void MapImplement.Update()
	{
	}
}
