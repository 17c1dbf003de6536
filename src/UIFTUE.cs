using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// A tutorial told in dialog steps, read from Resources/FTUE/&lt;name&gt;.txt, one step a line:
/// "dialog key,head sprite,stage to tap". A step naming a stage ("Stage2") highlights it and lets
/// the map take one tap, which ends the step; the last step ends the map tutorial.
/// </summary>
public class UIFTUE : UIWindow
{
	public bool m_canTouchMap;

	private List<FTUEData> m_steps = new List<FTUEData>();
	private int m_step;
	private bool m_waitMapTouch;
	private UILabel m_dialog;
	private UISprite m_head;
	private GameObject m_nextBtn;

	public override void OnCreate()
	{
		base.OnCreate();
		m_dialog = GetChildComponent<UILabel>("Dialog");
		m_head = GetChildComponent<UISprite>("Head");
		m_nextBtn = UIToolkits.FindChild(mUIObject.transform, "NextBtn").gameObject;
		AddChildComponentMouseClick("NextBtn", OnNextClicked);
	}

	public void LoadAndShowFTUE(string name, int step)
	{
		m_steps.Clear();
		StringReader reader = new StringReader(Resources.Load<TextAsset>("FTUE/" + name).text);
		for (string line = reader.ReadLine(); line != null; line = reader.ReadLine())
		{
			if (line.Trim().Length == 0)
			{
				continue;
			}
			string[] t = line.Split(',');
			FTUEData data = new FTUEData();
			data.dialog = t[0];
			data.headImage = t[1];
			data.pointToGameObject = t[2].Trim();
			data.bIsHighLightInMap = data.pointToGameObject.Length > 0;
			m_steps.Add(data);
		}
		m_step = step;
		ShowWindow();
		ShowStep();
	}

	private void ShowStep()
	{
		FTUEData data = m_steps[m_step];
		m_dialog.text = Localization.Get(data.dialog);
		m_head.spriteName = data.headImage;
		m_nextBtn.SetActive(!data.bIsHighLightInMap);
		if (data.bIsHighLightInMap)
		{
			m_canTouchMap = true;
			m_waitMapTouch = true;
			MapController.Instance.SetStageHighLight(data.pointToGameObject, true);
		}
	}

	private void OnNextClicked()
	{
		m_step++;
		if (m_step < m_steps.Count)
		{
			ShowStep();
		}
		else
		{
			GlobalVars.InMapFTUE = false;
			HideWindow();
		}
	}

	public override void OnUpdate()
	{
		base.OnUpdate();
		// MapController clears m_canTouchMap when it takes the tap.
		if (m_waitMapTouch && !m_canTouchMap)
		{
			m_waitMapTouch = false;
			MapController.Instance.SetStageHighLight(m_steps[m_step].pointToGameObject, false);
			OnNextClicked();
		}
	}
}
