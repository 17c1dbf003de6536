/*
 * Provides a cheat and diagnostics overlay for debug builds. Once the mouse has been held a total
 * of one second inside a 100-pixel square at the top-left of the screen, the panel opens and time
 * is paused; "close" or "open bg cheat" restores the saved time scale. OnGUI draws developer-mode
 * labels first, then rows of buttons that change gold, hearts, stages, experience, the player
 * model and flags. CheatPurchase, CheatFail and CheatWin report those flags to other code only
 * while m_useCheat is set.
 */
using UnityEngine;

public class CheatManager : MonoBehaviour {
	public bool m_useCheat = true;
	
	bool m_enableCheat = false;
	int m_moneyNum = 10000;
	int m_levelNum = 0;
    int m_levelUp = 1;
    int m_addExp = 0;

	public bool m_failLogout = false;
	int m_page;
	
	private string[] _PLAYER_MODEL_OPTIONS;
	/// <summary>
	/// Built on first access: index 0 is "No cheat", and option i for i ≥ 1 is model name i − 1.
	/// </summary>
	private string[] PLAYER_MODEL_OPTIONS
	{
		get
		{
			if (_PLAYER_MODEL_OPTIONS == null)
			{
				string[] playerMotoNames = PlayerModels.GetNames();
				_PLAYER_MODEL_OPTIONS = new string[playerMotoNames.Length + 1];
				_PLAYER_MODEL_OPTIONS[0] = "No cheat";
				System.Array.Copy(playerMotoNames, 0, _PLAYER_MODEL_OPTIONS, 1, playerMotoNames.Length);
			}

			return _PLAYER_MODEL_OPTIONS;
		}
	}
	int m_player_model_setting;
	
	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so Instance is null outside that span.
	/// </summary>
	static CheatManager m_instance;
	public static CheatManager Instance
	{
		get{ return m_instance; }	
	}
	bool		m_isFailGame = false;
	bool		m_isWinGame = false;
	
	float 		m_timeScale;
	bool 		m_forcePurchase = false;
	
	public bool m_cheatUnlockKey; 

	bool m_isPress;
	float m_pressTime;

	UnityEngine.Rect getRect( float x, float y, float w, float h )
	{
		UnityEngine.Rect r = new UnityEngine.Rect();
		r.x = UnityEngine.Screen.width * x; 
		r.y = UnityEngine.Screen.height * y; 
		r.width = UnityEngine.Screen.width * w;
		r.height = UnityEngine.Screen.height * h;
		return r;
	}
	
	/// <summary>
	/// Returns false whenever m_useCheat is off, whatever the toggle says.
	/// </summary>
	public bool CheatPurchase
	{
		get
		{
			if( m_useCheat==false) return false;
			return m_forcePurchase; 
		}
	}
	
	public bool CheatFail
	{
		get
		{
			if( m_useCheat==false) return false;
			return m_isFailGame; 
		}
		// The setter writes even when cheats are off; the getter masks the value.
		set{ m_isFailGame = value; }
	}
	
	public bool CheatWin
	{
		get
		{
			if( m_useCheat==false) return false;
			return m_isWinGame; 
		}
		set{ m_isWinGame = value; }
	}

	
	// Use this for initialization
	void Awake () {
		m_instance = this;
		// Release builds turn off both the cheat flag and this component, so neither OnGUI nor
		// Update runs.
		if( UnityEngine.Debug.isDebugBuild == false )
		{
			m_useCheat = false;
			enabled = false;	
		}
	}
	
	void OnDestroy()
	{
		m_instance = null;
	}
	
	int m_fpsCount;
	float m_fpsTime;
	float m_fps;
	void drawPage1()
	{
	}
	void OnGUI()
	{
		if( m_useCheat == false ) return;
		
		GUI.contentColor = Color.black;
		
		// For Developer
		if (GlobalVars.DeveloperMode)
		{
			string strDebug = string.Empty;
			string strDebugColor = string.Empty;
			if (TacticManager.mInstance.CurrentTactic == null)
			{
				strDebug = "TacticManager.mInstance.CurrentTactic is null. \n";
			}
			else
			{
				strDebug = "Tactic is " + TacticManager.mInstance.CurrentTactic.mName;
				// If anything in this block throws, strDebug keeps "Tactic is …" and strDebugColor
				// keeps whatever entries it had already built, because the empty catch swallows
				// the exception.
				try
				{
					strDebug = strDebug + ". Resource:" + TacticManager.mInstance.CurrentTactic.Resource.GetName() +
						"   CV: " + TacticManager.mInstance.CurrentTactic.Resource.GetValue() +
						"  Range:" + TacticManager.mInstance.CurrentTactic.GetDebugRange() + "\n";
	
					float[] colorWeights = TacticManager.mInstance.CurrentTactic.GetColorWeights();
					if (colorWeights != null)
					{
						for (int i = 0; i < colorWeights.Length; i++)
						{
							// The original count stays 0 when the color index is not in
							// mColorsPool.
							int oriCount = 0;
							if (GameLogic.Singleton.mColorsPool.ContainsKey(i))
							{
								oriCount = GameLogic.Singleton.mColorsPool[i];
							}
							// Each entry reads weight_suffix_count/original, where suffix is the
							// text after the first underscore of the color's name.
							strDebugColor = strDebugColor + colorWeights[i].ToString("0.0") + "_" +
								GameLogic.Singleton.PlayingStageData.GetColor(i).ToString().Split('_')[1] + "_" +
								GameLogic.Singleton.mColorsCountForDebug[GameLogic.Singleton.PlayingStageData.GetColor(i)] +
								 "/" + oriCount + "   ";
						}
					}
				}
				catch
				{
				}

			}
			GUILayout.Label(strDebug + "ColorDifficulty:" + TacticManager.mInstance.mColorDifficulty.ToString() + " (" + strDebugColor + ")");
			GUILayout.Label("KiiName:" + LoginManager.Instance.UserName);
			if (MapController.Instance != null && MapController.Instance.IsMapShown())
			{
				float zPos = MapController.Instance.GetCameraPositionZ();
				GUILayout.Label("[Map Camera Position] :" + zPos);
			}
			   
		}

		// Everything below needs the panel opened by the long press in Update.
		if( m_enableCheat == false ) return;
		GUI.skin.button.fontSize = 20;
		float y = 0f;
		if( GUI.Button( getRect(0f, y, 0.2f, 0.1f ), "close" ) )
		{
			m_enableCheat = false;	
			Time.timeScale = m_timeScale;
		}
		if( GUI.Button( getRect(0.2f, y, 0.2f, 0.1f ), "player info" ) )
		{
			m_page = 1;
		}
		GUI.Label(getRect(0.5f, y, 0.2f, 0.1f), "fps:" + m_fps);	
		// On page 1 the rows below are not drawn; m_page goes back to 0 only when the panel is
		// reopened.
		if( m_page == 1 )
		{
			drawPage1();	
			return;
		}
		// money	
		y += 0.1f;
		// Parsed every pass, so the entered amount is kept between frames; an empty or non-numeric
		// field reads as 0.
		int.TryParse( GUI.TextField( getRect(0f, y, 0.2f, 0.1f ), m_moneyNum.ToString()), out m_moneyNum );
		if( GUI.Button( getRect(0.2f, y, 0.2f, 0.1f ), "add\nmoney" ) )
        {
			DataManager.Instance.addGold(m_moneyNum);
			DataManager.Instance.addLocalGold(m_moneyNum);
        }
		if( GUI.Button( getRect(0.4f, y, 0.2f, 0.1f ), "sub\nmoney" ))
        {
			// Clamps to current gold; for example, with 300 gold and 10000 typed, 300 is
			// subtracted and the field then shows 300.
			m_moneyNum = Mathf.Min(m_moneyNum, DataManager.Instance.Gold);
			DataManager.Instance.subGold(m_moneyNum);
			DataManager.Instance.subLocalGold(m_moneyNum);
        }
		if( GUI.Button( getRect(0.6f, y, 0.2f, 0.1f ), "win\ngame\n" + (m_isWinGame ? "yes" : "no") ) )
			m_isWinGame = !m_isWinGame;
		if( GUI.Button( getRect(0.8f, y, 0.2f, 0.1f ), "fail\ngame\n" + (m_isFailGame ? "yes" : "no") ) )
			m_isFailGame = !m_isFailGame;
		
		// some force cmd
		y += 0.1f;
		if( GUI.Button( getRect(0f, y, 0.2f, 0.1f ), "fail\nnormal" ) )
		{
			GameLogic.Singleton.cheatFinish();
		}
		if( GUI.Button( getRect(0.2f, y, 0.2f, 0.1f ), "purchase\nsuccess\n" + (m_forcePurchase ? "yes" : "no") ) )
			m_forcePurchase = !m_forcePurchase;
		if( GUI.Button( getRect(0.4f, y, 0.2f, 0.1f ), "develop\nmode\n" + (GlobalVars.DeveloperMode ? "yes" : "no") ) )
		{
			GlobalVars.DeveloperMode = !GlobalVars.DeveloperMode;
			
			if (MapController.Instance != null)
				MapController.Instance.RefreshButtons( );
		}
		if( GUI.Button( getRect(0.6f, y, 0.2f, 0.1f ), "clear\nheart"))
		{
			GlobalVars.HeartCount = 0;
		}
		// Hands control to BGCheat: closes this panel, restores time and makes BGCheat collect its
		// components again.
		if( GUI.Button( getRect( 0.8f, y, 0.2f, 0.1f ), "open\nbg cheat" ))
		{
			m_enableCheat = false;	
			Time.timeScale = m_timeScale;
			BGCheat.m_isUse=true;
			BGCheat.refresh();
		}

		// some ui cmd
		y += 0.1f;
		if( GUI.Button( getRect( 0f, y, 0.2f, 0.1f ), "skip\nsearch" ) )
		{
			SaveDataInJson.Instance.DeleteKey("lastSearchTime", "ArkEncodingData");
        }

        if (GUI.Button(getRect(0.2f, y, 0.2f, 0.1f), "clear\naccount"))
        {
			GlobalVars.isClearAccount = true;
			LoginManager.Instance.clearAccount();
        }
        // Each press advances the option. Stepping past the last option throws inside the try,
        // which wraps back to "No cheat" and clears the model; with 3 model names, index 3 steps
        // to 4 and wraps.
        if( GUI.Button( getRect(0.4f, y, 0.2f, 0.1f ), "PlayerModel\n" + PLAYER_MODEL_OPTIONS[m_player_model_setting] ) )
		{
			m_player_model_setting++;
            try
            {
                TacticManager.mInstance.SetPlayerModel(PLAYER_MODEL_OPTIONS[m_player_model_setting]);
            }
            catch (System.Exception)
            {
                m_player_model_setting = 0;
                TacticManager.mInstance.ClearPlayerModel();
            }			
		}
		if( GUI.Button( getRect(0.6f, y, 0.2f, 0.1f ), "add one\nheart" ) )
		{
			GlobalVars.AddHeart(1);	
		}
		if (GUI.Button(getRect(0.8f, y, 0.2f, 0.1f), "Always\nFTUE" + (GlobalVars.AlwaysFTUEMode ? "yes" : "no")))
		{
			GlobalVars.AlwaysFTUEMode = !GlobalVars.AlwaysFTUEMode;		
		}
		
		// level ctrl
		y += 0.1f;
		int.TryParse(GUI.TextField(getRect(0f, y, 0.2f, 0.1f ), m_levelNum.ToString()), out m_levelNum);	
		if (GUI.Button(getRect(0.2f, y, 0.2f, 0.1f), "set \nstage"))
		{
			// The available stage count is only ever raised. For example, with 20 available and 5
			// typed, it stays 20 while the head position becomes 5.
			GlobalVars.AvailabeStageCount = Mathf.Max(m_levelNum, GlobalVars.AvailabeStageCount);
			GlobalVars.HeadStagePos = m_levelNum;

			if (MapController.Instance != null)
				MapController.Instance.RefreshButtons();
		}

		
		
		// lvl up
		int.TryParse(GUI.TextField(getRect(0.6f, y, 0.2f, 0.1f ), m_levelUp.ToString()), out m_levelUp);	
		if (GUI.Button(getRect(0.8f, y, 0.2f, 0.1f), "Add \nLevel"))
		{
			// Level rises by m_levelUp, but total experience grows by one m_curNeedExp taken
			// before the change; the total is then stored and the file saved.
			GlobalVars.m_Player.m_curLevel += m_levelUp;
			GlobalVars.m_Player.m_TotalExp += GlobalVars.m_Player.m_curNeedExp;
			SaveDataInJson.Instance.SetFloat("PlayerTotalExp", GlobalVars.m_Player.m_TotalExp);
			SaveDataInJson.Instance.SaveFile("ArkEncodingData");

			if (MapController.Instance != null)
				MapController.Instance.RefreshButtons();
		}

		// add exp
		y += 0.1f;
		int.TryParse(GUI.TextField(getRect(0.0f, y, 0.2f, 0.1f), m_addExp.ToString()), out m_addExp);
		if (GUI.Button(getRect(0.2f, y, 0.2f, 0.1f), "Add \nPlayerExp"))
		{
			GlobalVars.m_Player.m_TotalExp += m_addExp;
			SaveDataInJson.Instance.SetFloat("PlayerTotalExp", GlobalVars.m_Player.m_TotalExp);
			// Unlike "Add Level", the level here is derived from the new experience total.
			PlayerLvlDataManager.Singleton.CalcPlayerLevel(GlobalVars.m_Player.m_TotalExp);
            SaveDataInJson.Instance.SaveFile("ArkEncodingData");

			if (MapController.Instance != null)
				MapController.Instance.RefreshButtons();
		}

		// some data ctrl
		y += 0.0f;
		if( GUI.Button( getRect(0.4f, y, 0.2f, 0.1f ), "cheat key\n"+m_cheatUnlockKey) )
		{
			m_cheatUnlockKey = !m_cheatUnlockKey;
		}
        if (GUI.Button(getRect(0.6f, y, 0.2f, 0.1f), "clear cloud\n"))
        {
            SaveDataInJson.Instance.DeleteKey("EveryDayGoldCloud", "ArkEncodingData");
            UICloudsDropItems.checkEveryDayGoldCloud();
        }
		
	}
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Averages over 11 frames of unscaled time, so it still measures while the panel holds
		// timeScale at 0; for example, 11 frames in 0.22 s gives 50.
		m_fpsCount++;	
		m_fpsTime += UnityEngine.Time.unscaledDeltaTime;
		if( m_fpsCount > 10 )
		{
			m_fps = 1.0f / m_fpsTime * m_fpsCount;
			m_fpsCount = 0;
			m_fpsTime = 0;
		}
		
		// While the panel is open, the press timer is reset, so reopening needs a fresh full
		// second.
		if( m_enableCheat )
		{
			m_pressTime = 0;
			return;
		}
		
		if( Input.GetMouseButton(0) )
		{
			Vector2 pos = Input.mousePosition;
			if( pos.x < 100f && pos.y > Screen.height - 100 )
				m_isPress = true;
			else m_isPress = false;
		}else
			m_isPress = false;
			
		if( m_isPress )
		{
			// Time only adds up while the press stays inside the corner square, and it is never
			// reset on release, so several short holds can add up to the second.
			m_pressTime += Time.deltaTime;	
			if( m_pressTime >= 1.0f )
			{
				m_enableCheat = true;	
				m_page = 0;
				// Saved here so that "close" and "open bg cheat" can restore it.
				m_timeScale = Time.timeScale;
				Time.timeScale = 0f;
			}
		}
	}
}
