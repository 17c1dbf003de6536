/*
 * Runs the 3D stage map behind the MapImplement interface by finding named scene objects once,
 * then driving a camera target along local z, clamped to 59..2635. Drags and MoveTo set a target
 * z, and Update eases the camera target toward it while refreshing fog for the current depth. Taps
 * raycast from Camera3D and are dispatched by the hit object's name to the stage callback, the
 * friend-list callback, the windmill or the object's own OnTap. FindBtn clones marker prefabs
 * under each "StageN" anchor, and RefreshButton then styles those clones. Both click callbacks are
 * invoked without a null check, so they must be set before the matching objects can be tapped.
 */
using UnityEngine;

public class Map3D : MapImplement
{
	private UnityEngine.Camera m_camera;
	private Transform cameraTarget;

	private Transform stageBtnsTrans;
	private GameObject m_map3DObj;
	/// <summary>
	/// Target z that Update eases toward. The starting value of 61 lies inside the 59..2635 clamp
	/// range.
	/// </summary>
	private float m_targetZ = 61;
	private int m_curClickStageNumber;
    private int m_curClickFriendList;
	private Vector3 old_position = Vector3.zero;
	private bool m_bBlocked;

	private GameObject m_baseStageObject;
	private GameObject m_baseStoryStageObject;

	private bool m_bIsShown;

	private UIWindow.WindowEffectFinished m_clickStageFunc;
    private UIWindow.WindowEffectFinished m_clickFriendListFunc;
	/// <summary>
	/// Set once a drag moves more than 2 pixels vertically. It suppresses taps until the next
	/// OnDragStart.
	/// </summary>
	private bool m_isDragHold = false;

	private Animator mWinmillAnimator;

	/// <summary>
	/// GameObject.Find returns only active objects, so every named object, Map3D included, must be
	/// active in the scene when this runs.
	/// </summary>
	public Map3D()
	{
		m_map3DObj = GameObject.Find ("Map3D");

		cameraTarget = GameObject.Find ("CameraTarget").gameObject.transform;
		stageBtnsTrans = GameObject.Find ("StageObjs").gameObject.transform;

		m_camera = GameObject.Find("Camera3D").GetComponent<UnityEngine.Camera>();

		m_baseStageObject = GameObject.Find ("StageObj");
		m_baseStoryStageObject = GameObject.Find ("StoryStageObj");

		mWinmillAnimator = GameObject.Find ("mission01_windmill2").GetComponent<Animator> ();
	}

	//关卡按钮响应
	void MapImplement.SetStageClickFunc(UIWindow.WindowEffectFinished clickFunc)
	{
		m_clickStageFunc = clickFunc;
	}

	/// <summary>
	/// Clamps z and also snaps the camera target at once, so there is no easing. For example, z =
	/// 3000 becomes 2635.
	/// </summary>
	void MapImplement.MoveTo(Vector3 pos)
	{
		float z = pos.z;
		if( z > 2635.0f)
		{
			z = 2635.0f;
		}
		if( z < 59.0f)
		{
			z = 59.0f;
		}
		m_targetZ = z;
		cameraTarget.LocalPositionZ (m_targetZ);
	}

	void MapImplement.RefreshButton(Transform trans, int index, bool bAvailable)
	{
		Transform btn = trans.Find ("StageObj");

		// Counts the digits of the stage number to widen the label board (x = 0.7 + 0.5 * scale):
		// 1.2 for 7, 1.7 for 42, 2.2 for 120. Type-5 stages keep scale 1.
		int scale = 1;



		int sn = CapsConfig.GetStageNumber (index);

		// Type-5 stages show their number as a "DairyDigi_" sprite rather than a StageNumber3D.
		if (CapsConfig.StageTypeArray[index] != 5)
		{
			if (sn > 9)
			{
				scale = 2;
			}
			if (sn > 99)
			{
				scale = 3;
			}
			StageNumber3D number = UIToolkits.FindComponent<StageNumber3D> (btn, "Number");
			if (bAvailable)
			{
				number.gameObject.SetActive (true);
				number.SetStageNumber (sn);
			} else
			{
				number.gameObject.SetActive (false);
			}
		} else
		{
			MeshAtlas number = UIToolkits.FindComponent<MeshAtlas> (btn, "Number");
			if (bAvailable)
			{
				number.gameObject.SetActive (true);
				number.spriteName = "DairyDigi_" + sn;

			} else
			{
				number.gameObject.SetActive (false);
			}
		}
		MeshAtlas mesh = btn.FindChild ("Point").GetComponent<MeshAtlas>();
		Collider collider = trans.GetComponent<Collider>();
		MeshAtlas number_bg = btn.FindChild ("labelBg").GetComponent<MeshAtlas> ();

		Vector3 boardScale = number_bg.scale;
		boardScale.x = 0.7f + 0.5f*scale;

		number_bg.scale = boardScale;
		if (bAvailable)
		{

			number_bg.gameObject.SetActive (true);

			if (CapsConfig.StageTypeArray[index] == 5)
			{
				mesh.spriteName = "MapPoint_DairyNum1";
			}
			else if (index == GlobalVars.HeadStagePos-1)
			{
				mesh.spriteName = "CurMapPoint_Type"+ CapsConfig.StageTypeArray[index] + "Num1";
				number_bg.spriteName = "MapPoint_Board1";
			}
			else
			{
				mesh.spriteName = "MapPoint_Type"+ CapsConfig.StageTypeArray[index] + "Num1";
				number_bg.spriteName = "MapPoint_Board2";
			}
			// The collider on the anchor is what OnTap's raycast hits, so disabling it for
			// unavailable stages makes them untappable.
			collider.enabled = true;
		}
		else
		{
			number_bg.gameObject.SetActive (false);

			if (CapsConfig.StageTypeArray[index] == 5)
			{
				// Indices 9 and 19 get their own disabled sprite.
				if (index == 9 || index == 19)
				{  //boss
					mesh.spriteName = "MapPoint_DairyDisable";
				} else
				{
					mesh.spriteName = "MapPoint_DairyDisable1";
				}
			}
			else
			{
				mesh.spriteName = "MapPoint_NotOpen_Type"+ CapsConfig.StageTypeArray[index];
			}
			collider.enabled = false;
		}
	}


	void MapImplement.FindBtn(int index, out Transform trans)
	{
		// Anchors are named 1-based: index 0 maps to "Stage1". Index 0 gets no clone.
		trans = stageBtnsTrans.Find("Stage" + (index+1));

		if (index != 0)
		{
			GameObject stageObj;
			if (CapsConfig.StageTypeArray[index] == 5)
			{
				stageObj = (GameObject) GameObject.Instantiate(m_baseStoryStageObject);
			}
			else
			{
				stageObj = (GameObject) GameObject.Instantiate(m_baseStageObject);
			}
			stageObj.transform.parent = trans;

			stageObj.transform.localPosition = new Vector3(0, 1.2f, 0);
			stageObj.transform.localRotation = new Quaternion();
			stageObj.transform.localScale = Vector3.one;

			// Renamed so that RefreshButton's Find("StageObj") locates the clone. FindBtn must
			// therefore run before RefreshButton for the same index.
			stageObj.name = "StageObj";
		}
	}


	void MapImplement.FindHead(out Transform trans)
	{
		trans = GameObject.Find("HeadObj").gameObject.transform;
	}

	void MapImplement.ShowMap()
	{
		m_bIsShown = true;
		m_map3DObj.SetActive(true);
		UpdateFog ();
	}


	void MapImplement.HideMap()
	{
		m_bIsShown = false;
		m_map3DObj.SetActive(false);

		// Fog is scene-wide RenderSettings, so it has to be switched off here or it would stay on
		// after the map hides.
		RenderSettings.fog = false;
	}

	bool MapImplement.IsShown()
	{
		return m_bIsShown;
	}


	void MapImplement.Update()
	{
		// Moves 5 * deltaTime of the remaining distance each frame, about 8% at 60 fps. Fog
		// follows the actual position, not the target.
		cameraTarget.LocalPositionZ (Mathf.Lerp (cameraTarget.localPosition.z,m_targetZ,Time.deltaTime*5));
		UpdateFog ();

        //刷新星数的时机不可过早, 否则引起收集品的收集时星数为0的bug
        freshTime -= Time.deltaTime;
        if(freshTime < 0)
        {
            UIWindowManager.Singleton.GetUIWindow<UIMapHeart>().RefreshCollectNumber();
            // The first refresh waits 2 seconds after construction, and later refreshes happen
            // every 1 second.
            freshTime = 1.0f;
        }
	}
    float freshTime = 2.0f;

	int MapImplement.GetClickedStage()
	{
		return m_curClickStageNumber;
	}

    int MapImplement.GetClickedFriendList()
    {
        return m_curClickFriendList;
    }

    void MapImplement.SetFriendListClickFunc(UIWindow.WindowEffectFinished f)
    {
        m_clickFriendListFunc = f;
    }

	void MapImplement.SetClickedStage(int stageNum)
	{
		m_curClickStageNumber = stageNum;
	}

	void MapImplement.SetStageHighLight(bool enable, int stage)
	{		
		GameObject btn = stageBtnsTrans.Find("Stage" + stage).gameObject;
		if (btn != null)
		{
			// Layer 0 is Unity's Default layer. Here stage is the 1-based anchor suffix.
			int layer = enable ? LayerMask.NameToLayer ("HighLight") : 0;  

			NGUITools.SetLayer(btn,layer);
		}
	}

	Camera MapImplement.GetCamera()
	{
		return cameraTarget.GetComponentInChildren<UnityEngine.Camera>();
	}

	Transform MapImplement.GetCameraTarget()
	{
		return cameraTarget;
	}

	public void SetBlockInput(bool val)
	{
		m_bBlocked = val;
	}

	public void OnTap()
	{
		// Taps are ignored while the application is blurred, while input is blocked, or right
		// after a drag.
		if (CapsApplication.Singleton.Blured || m_bBlocked || m_isDragHold)
		{
			return;
		}
		
		Ray ray = m_camera.ScreenPointToRay(Input.mousePosition);
		
		RaycastHit rayCastHit;
		if (Physics.Raycast(ray, out rayCastHit, float.MaxValue))
		{
			string name = rayCastHit.collider.gameObject.name;
			if (name.Length >= 5 && name.Substring(0, 5).Equals("Stage"))
			{
                
				// Parses the anchor suffix, so "Stage12" gives stage 12.
				string key = name.Substring(5);

				m_curClickStageNumber = System.Convert.ToInt32(key);
				m_clickStageFunc();
			}
            else if(name.IndexOf("FirstFriendIcon3D") > -1)
            {
                int index = "FirstFriendIcon3D".Length;
                // Takes the digits after the fixed prefix, so "FirstFriendIcon3D3" gives 3.
                string key = name.Substring(index);
                m_curClickFriendList = System.Convert.ToInt32(key);
                m_clickFriendListFunc();
            }
            else if (name == "mission01_windmill1")
            {
                OnWindMillTaped();
            }
			else
			{
				rayCastHit.transform.SendMessage("OnTap", SendMessageOptions.DontRequireReceiver);
			}
		}
	}
	/// <summary>
	/// 风车点击事件
	/// </summary>
    void OnWindMillTaped()
	{
        if(mWinmillAnimator != null)
        {
            // A speed of 1 is rest. Only a tap from rest starts the slowdown chain, and later taps
            // just add 25.
            if(mWinmillAnimator.speed == 1.0f)
            {
                Timer.AddDelayFunc(0.25f,SlowDownWinmill);
            }
			mWinmillAnimator.speed += 25;
			// Stores the largest value of speed / 25 reached, truncated. One tap from rest gives
			// 26 / 25 = 1.04, which is stored as 1, and the value is then persisted.
			GlobalVars.WindMillRotaion = (int)(mWinmillAnimator.speed / 25 > GlobalVars.WindMillRotaion ? mWinmillAnimator.speed / 25 : GlobalVars.WindMillRotaion);
			SaveDataInJson.Instance.SetInt("WindMillRotationSpeed",GlobalVars.WindMillRotaion);

        }
	}

    void SlowDownWinmill()
    {
        if(mWinmillAnimator != null)
        {
            // Decays by 10% every 0.25 s. From 26 it takes 31 steps, about 7.75 s, to reach 1.
            // Resetting to exactly 1 lets the next tap's equality check detect rest.
            mWinmillAnimator.speed *= 0.9f;
            if(mWinmillAnimator.speed > 1.0f)
            {
                Timer.AddDelayFunc(0.25f, SlowDownWinmill);
            }
            else
            {
                mWinmillAnimator.speed = 1.0f;
            }
        }
    }

	public void OnDragStart()
	{
		old_position = Input.mousePosition;
		// Each drag gesture starts with taps allowed again until it moves far enough.
		m_isDragHold = false;
	}

	public void OnDrag()
	{
		if (CapsApplication.Singleton.Blured || m_bBlocked)
		{
			return;
		}
		
		Vector3 delta = Input.mousePosition - old_position;
		// A drag of the full screen height moves the target 320 units. On a 1080-pixel screen,
		// dragging up 54 pixels lowers the target z by 16.
		float FlipSpeed = delta.y / Screen.height * 160 * 2;

		m_isDragHold = m_isDragHold || Mathf.Abs (delta.y) > 2;

		old_position = Input.mousePosition;
		float newZ = m_targetZ - FlipSpeed;

		if( newZ > 2635)
		{
			newZ = 2635;
		}
		if( newZ < 59)
		{
			newZ = 59;
		}
		m_targetZ = newZ;
	}

	private void UpdateFog()
	{
		// Fog parameters are written only when the interpolated entry enables fog. Otherwise only
		// the enable flag changes.
		FogSettingData data = FogSettings.GetInterpValue (cameraTarget.localPosition.z, DataManager.Instance.m_fogSettings.mDatas);
		RenderSettings.fog = data.enable;
		if (data.enable)
		{
			RenderSettings.fogColor = data.color;
			RenderSettings.fogStartDistance = data.fog_start;
			RenderSettings.fogEndDistance = data.fog_end;
		}
	}

	private bool mIsIn = false;
	public void CameraMove(bool is_in)
	{
		// A repeated request for the same state is ignored, so the tween is not restarted.
		if (is_in == mIsIn)
			return;
		mIsIn = is_in;
		TweenPosition tp = m_camera.GetComponent<TweenPosition>();
		if (is_in)
		{
			// The first Play sets the direction, ResetToBeginning rewinds to that direction's
			// start, and the second Play runs it from there.
			tp.PlayForward();
			tp.ResetToBeginning();
			tp.PlayForward();
		}
		else
		{
			tp.PlayReverse();
			tp.ResetToBeginning();
			tp.PlayReverse();
		}
	}

}
