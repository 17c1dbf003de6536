/*
 * Runs the achievement window, where each tracked case appears as a board the player can claim
 * coins from. OnShow shows a loading spinner, and closeLoading reveals the boards.
 * RefreshArchivementBoards draws the Login, FaceBook, CloudChaser and WindMill boards through
 * RefreshData, which creates missing boards with AddArchivementBoardObj and styles them with
 * RefreshBoard. A click stores the case name in m_processingCase, asks LoginManager to sync, and
 * on success ProcessBtnClick collects the reward, flies a coin icon and saves the counters.
 * sortAchieveBoard reorders rows by the status values that RefreshBoard writes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UIArchivementOnArcRFBClick : MonoBehaviour
{
	public void onClickArc()
	{
		UIWindowManager.Singleton.GetUIWindow<UIArchivement>().HideWindow();
	}
	
	/// <summary>
	/// Hides the achievement window, then starts a manual login only if the player is not already
	/// fully logged in; onLogin receives the result.
	/// </summary>
	public void onClickFaceBook()
	{
		UIWindowManager.Singleton.GetUIWindow<UIArchivement>().HideWindow();
		if(!LoginManager.Instance.IsFullLogin)
		{
			//如果未登录 先登录Facebook 
			LoginManager.Instance.manuLogin(string.Empty,onLogin,true);
		}
	}
	
	private void onLogin(bool success)
	{
		if(success&&LoginManager.Instance.IsFullLogin)
		{
		}
	}
}

public class UIArchivement : UIWindow
{
	/// <summary>
	/// Template row: the first board reuses this object and later boards are clones of it.
	/// </summary>
	public GameObject m_ArchiveBoardObj;
	/// <summary>
	/// Each board forwards its events to this list object, and the list's BoxCollider is disabled
	/// after boards are added or refreshed.
	/// </summary>
	public GameObject getList;
	public GameObject getView;
		
	 
	/// <summary>
	/// Case being claimed, taken from the clicked button's name and read again in ProcessBtnClick
	/// when the server reply arrives.
	/// </summary>
	private string m_processingCase; 
	/// <summary>
	/// One board per case name; Count also gives the row index of the next new board.
	/// </summary>
	private Dictionary<string,ArchivementBoard> m_archivementObjMap = new Dictionary<string, ArchivementBoard>();
	private GameObject m_anchor;
	private GameObject m_loading;
	/// <summary>
	/// Position of the heart window's store button, where the flying coin icon starts.
	/// </summary>
	private Transform m_coinPos;
	

	public override void OnCreate()
	{
		base.OnCreate();
		AddChildComponentMouseClick("CloseBtn", OnCloseBtn);
		m_ArchiveBoardObj = UIToolkits.FindChild(mUIObject.transform, "ArchiBoard").gameObject;
		m_anchor = UIToolkits.FindChild(mUIObject.transform, "DragBoard").gameObject;
		m_loading = UIToolkits.FindChild(mUIObject.transform, "loading").gameObject;
		getList = UIToolkits.FindChild(mUIObject.transform, "list").gameObject;
		getView = (UIToolkits.FindChild(mUIObject.transform, "view")).gameObject;
		m_coinPos = UIWindowManager.Singleton.GetUIWindow<UIMapHeart>().GetChildComponent<UIButton>("StoreBtn").transform;
	}
	

	/// <summary>
	/// Boards stay hidden behind the loading spinner until closeLoading is called; when it reports
	/// failure, the spinner goes away but the boards stay hidden.
	/// </summary>
	public override void OnShow()
	{
		base.OnShow();
		CapsApplication.Singleton.BlurGameArea(true);
		if(GlobalVars.CurAppFlow == TAppFlow.Map )
			UIWindowManager.Singleton.GetUIWindow<UIMainMenu>().HideWindow();
		m_anchor.SetActive(false);
		m_loading.SetActive(true);
	}
	
	public void closeLoading(bool success)
	{
		m_loading.SetActive(false);
		if(success)
		{
			m_anchor.SetActive(true);
		}
	}
	
	/// <summary>
	/// ARC, Stage, Change and Star get no board; the null return makes RefreshData stop for them.
	/// </summary>
	ArchivementBoard AddArchivementBoardObj(string caseName, ArchivementData data)
	{
		if(caseName == "ARC" || caseName == "Stage" || caseName == "Change" || caseName == "Star")
			return null;
		
		GameObject go;
		// The first board becomes the template itself, so no extra unused row is left on screen.
		if( m_archivementObjMap.Count == 0)
			go = m_ArchiveBoardObj;
		else
			go = GameObject.Instantiate(m_ArchiveBoardObj) as GameObject;
		
		go.transform.parent = m_ArchiveBoardObj.transform.parent;
		UIForwardEvents forwardEvents=go.GetComponent<UIForwardEvents>();
		forwardEvents.target=getList;
		getList.GetComponent<BoxCollider>().enabled=false;
		// Rows stack downward 135 units apart from y=195; the third board (Count 2) lands at
		// 195-270 = -75.
		go.transform.localPosition = new Vector3(0,195 - m_archivementObjMap.Count * 135,0);
		go.transform.localScale = m_ArchiveBoardObj.transform.localScale;
		ArchivementBoard board = new ArchivementBoard();
		board.m_facebookBtn = UIToolkits.FindComponent<UIButton>(go.transform, "FaceBookBtn");
		board.nameLabel = UIToolkits.FindComponent<UILabel>(go.transform, "NameLabel");
		board.progressLabel = UIToolkits.FindComponent<UILabel>(go.transform,"ProgressLabel");
		board.discribeLabel = UIToolkits.FindComponent<UILabel>(go.transform,"DiscribeLabel");
		board.finished = UIToolkits.FindComponent<UISprite>(go.transform,"Finished");
		board.unfinish = UIToolkits.FindComponent<UISprite>(go.transform,"Unfinish");
		board.end = UIToolkits.FindComponent<UISprite>(go.transform,"End");
		board.collected = UIToolkits.FindComponent<UILabel>(go.transform,"Collected");
		board.coinNumber = UIToolkits.FindComponent<UILabel>(go.transform,"MoneyNumber");
		board.ArcBtn = UIToolkits.FindComponent<UIButton>(go.transform,"ArcBtn");
		board.obj = go;
		
		if("ARC" == caseName)
			board.ArcBtn.gameObject.SetActive(true);
		
		// The Facebook button is shown only while the player is not fully logged in.
		if("FaceBook" == caseName)
		{
			board.m_facebookBtn.gameObject.SetActive(true);
			if(LoginManager.Instance.IsFullLogin)
			{
				board.m_facebookBtn.gameObject.SetActive(false);
			}
		}
		
		// Every board's click goes to OnBtnClick, which tells cases apart by the button name that
		// RefreshBoard sets.
		UIButton button = board.obj.GetComponent<UIButton>();
		EventDelegate.Set(button.onClick, OnBtnClick);
		// Dictionary.Add throws on a duplicate key; RefreshData calls this only after TryGetValue
		// has failed.
		m_archivementObjMap.Add(caseName,board);
		return board;
	}
	
	/// <summary>
	/// Chooses one of three looks. Ended boards show collected, get a disabled button and status
	/// -1. Boards at target are claimable, get an enabled button and status 3 (FaceBook gets -1 if
	/// the server level is 1). All others are in progress, with a disabled button and status 0
	/// (FaceBook gets 2).
	/// </summary>
	void RefreshBoard(string caseName, ArchivementBoard board, int current, ArchivementData data,
		bool bCaseEnd)
	{
		board.nameLabel.text = data.name;
		board.discribeLabel.text = data.discribe;
		if(!data.showProgress)
			board.progressLabel.gameObject.SetActive(false);
		else
		{
			board.progressLabel.gameObject.SetActive(true);
			// For example, current 3 with target 10 shows "3/10".
			board.progressLabel.text = string.Format("{0}/{1}", current, data.target);
		}
		
		// The coin label is empty when the data has no coin value.
		board.coinNumber.text = data.m_coins == null ? String.Empty : data.m_coins.RealValue.ToString();
		UIButton button = board.obj.GetComponent<UIButton>();
		// OnBtnClick reads this name back to learn which case was clicked.
		button.name = caseName;
		
		if(bCaseEnd)
		{
			board.finished.gameObject.SetActive(false);
			board.collected.gameObject.SetActive(true);
			board.unfinish.gameObject.SetActive(false);
			board.end.gameObject.SetActive(true);
			board.coinNumber.gameObject.SetActive(false);
			board.obj.GetComponent<UIButton>().enabled = false;
			button.normalSprite = "Achievement_BG_Completed";
			if(caseName == "ARC")board.ArcBtn.gameObject.SetActive(false);
			if(caseName == "FaceBook") board.m_facebookBtn.gameObject.SetActive(false);
			board.progressLabel.color = Color.white;
			board.nameLabel.color = Color.white;
			board.discribeLabel.color = Color.white;
			data.status = -1;
			
		}
		else
		{
			board.discribeLabel.color = new Color(0.47f, 0.286f, 0.25f);
			// Reaching the target exactly counts, so CloudChaser at 5 of 5 becomes claimable.
			if(current >= data.target)
			{
				board.finished.gameObject.SetActive(true);
				board.coinNumber.gameObject.SetActive(true);
				board.collected.gameObject.SetActive(false);
				board.unfinish.gameObject.SetActive(false);
				board.end.gameObject.SetActive(false);
				if(caseName == "ARC")board.ArcBtn.gameObject.SetActive(false);
				if(caseName == "FaceBook") board.m_facebookBtn.gameObject.SetActive(false);
				button.enabled = true;
				button.normalSprite = "Achievement_BG_Unclaimed";
				board.progressLabel.color = new Color(0.47f, 0.286f, 0.25f);
				board.nameLabel.color = new Color(0.47f, 0.286f, 0.25f);
				data.status = 3;
				
				// A FaceBook case already at server level 1 still looks claimable but gets status
				// -1, so it sorts with the ended boards.
				if(caseName == "FaceBook" && LoginManager.Instance.getArchiveLevel((int)Enum.Parse(typeof(AchievementType),"FaceBook" )) == 1)
				{
					data.status = -1;
				}
			}
			else
			{
				board.finished.gameObject.SetActive(false);
				board.collected.gameObject.SetActive(false);
				board.coinNumber.gameObject.SetActive(true);
				board.unfinish.gameObject.SetActive(true);
				board.end.gameObject.SetActive(false);
				board.obj.GetComponent<UIButton>().enabled = false;
				if(caseName == "ARC")board.ArcBtn.gameObject.SetActive(true);
				if(caseName == "FaceBook")
				{
					board.m_facebookBtn.gameObject.SetActive(true);
					if(LoginManager.Instance.IsFullLogin)
					{
						board.m_facebookBtn.gameObject.SetActive(false);
					}
				}
				button.normalSprite = "Achievement_BG_Unclaimed_Highlight";
				board.progressLabel.color = new Color(0.47f, 0.286f, 0.25f);
				board.nameLabel.color = new Color(0.47f, 0.286f, 0.25f);
				data.status = 0;
				if(data.casename=="FaceBook")
				{
					data.status=2;
				}
			}
		}
		
		
	}
	/// <summary>
	/// CollectArchivement returns the case's next data, whether it has ended, and the coins
	/// granted. Only Login, WindMill, CloudChaser and FaceBook boards are redrawn here; Login
	/// always uses progress 1.
	/// </summary>
	void ProcessBtnClick()
	{
		int addCoins;
		string caseName = m_processingCase;
		bool isEnd;
		ArchivementData data;
		ArchivementManager.Singleton.GetArchivementDataByCase(caseName,out data);
		data = ArchivementManager.Singleton.CollectArchivement(caseName, out isEnd, out addCoins);
		
		switch(caseName)
		{
		case "Login":
			RefreshBoard(caseName, m_archivementObjMap[caseName], 
				1, data, isEnd);
			break;
		case "WindMill":
			RefreshBoard(caseName, m_archivementObjMap[caseName], 
				GlobalVars.WindMillRotaion, data, isEnd);
			break;
		case "CloudChaser":
			RefreshBoard(caseName, m_archivementObjMap[caseName], 
				GlobalVars.CloudCollectNum, data, isEnd);
			break;
		case "FaceBook":
			RefreshBoard(caseName, m_archivementObjMap[caseName],
				GlobalVars.FaceBookLogin, data, isEnd);
			break;
		default:
			break;
		}
		
		
		// The analytics event fires 0.4 seconds later and carries the case name and the coin
		// amount.
		Timer.AddDelayFunc(0.4f, () =>{
			GA.API.Design.NewEvent("GetFreeCoins:" + caseName, addCoins);
		});
				
		UIWindowManager.Singleton.GetUIWindow<UIMapHeart>().RefreshCollectNumber();
		
		// The coin icon is placed at the store button, its tween end is set to that spot, and it
		// flies toward the board's Coin child.
		Transform transpic = UIToolkits.FindChild(UIWindowManager.Singleton.GetUIWindow<UIMapHeart>().mUIObject.transform, "flyAchievementIcon");
		Transform transpos = UIToolkits.FindChild(m_archivementObjMap[caseName].obj.transform, "Coin");
		FlyIcon flypicobj = transpic.gameObject.GetComponent<FlyIcon>();
		flypicobj.transform.position = m_coinPos.position;
		TweenPosition tp=flypicobj.GetComponent<TweenPosition>();
		tp.to=flypicobj.transform.localPosition;
		flypicobj.m_target = transpos;
		flypicobj.startFly();
		if(GlobalVars.UseSFX)
			AudioController.Play("Purchase");
		
		
		//纪录在本地
		foreach(var value in ArchivementManager.Singleton.m_archivementMap)
		{
			// Each counter is saved under "Archivement_" plus its case name, for example
			// "Archivement_Login".
			SaveDataInJson.Instance.SetInt("Archivement_"+value.Key,value.Value);
		}
	}
	void cancel()
	{
		
	}
	/// <summary>
	/// Server reply for a claim: on success the case is collected and every board is redrawn. The
	/// wait dialog closes either way.
	/// </summary>
	void updateSuccess(bool success)
	{
		if(success)
		{
			ProcessBtnClick();
			RefreshArchivementBoards();
			UIWindowManager.Singleton.GetUIWindow<UIMapHeart>().RefreshCollectNumber();
		}
		UIWindowManager.Singleton.GetUIWindow<UIWait>().EndWait();
		
	}
	/// <summary>
	/// The button name must parse as an AchievementType, or Enum.Parse throws. The value sent is
	/// the case's stored counter, which is 0 when the map has no entry.
	/// </summary>
	void OnBtnClick()
	{
		m_processingCase = UIButton.current.name;
		int value ;
		AchievementType type = (AchievementType)Enum.Parse(typeof(AchievementType),m_processingCase );
		UIWindowManager.Singleton.GetUIWindow<UIWait>().setCancel(cancel);
		UIWindowManager.Singleton.GetUIWindow<UIWait>().StartWait(30, Localization.Get("WaitArchivementSync"));
		ArchivementManager.Singleton.m_archivementMap.TryGetValue(type.ToString(),out value);
		LoginManager.Instance.updateArchive((int)type,value,updateSuccess);
		
	}
	static Dictionary<string,int> nv ;
	
	/// <summary>
	/// The ended flag comes from the return value of GetArchivementDataByCase. Name and description
	/// are passed through Localization before drawing.
	/// </summary>
	void RefreshData(string key, int cur_value,bool isFinished)
	{
		ArchivementData data;
		isFinished = ArchivementManager.Singleton.GetArchivementDataByCase(key, out data);
		ArchivementBoard board;
		if(!m_archivementObjMap.TryGetValue(key, out board))
		{
			board = AddArchivementBoardObj(key, data);
			if (board == null)
				return;
		}
		
		//将服务器本地化
		data.name = Localization.Get(data.name);
		data.discribe = Localization.Get(data.discribe);
		RefreshBoard(key, board, cur_value, data, isFinished);
	}
	
	/// <summary>
	/// A server Login level of 0 or 1 overwrites the local Login counter with that level. Boards
	/// are created in call order, so new rows follow Login, FaceBook, CloudChaser, WindMill.
	/// </summary>
	public void RefreshArchivementBoards()
	{
		bool isFinished = true;
		if(LoginManager.Instance.getArchiveLevel((int)Enum.Parse(typeof(AchievementType),"Login" ))==0)
		{
			//登录时服务器没数据 此时为0
			ArchivementManager.Singleton.m_archivementMap["Login"]=0;
			isFinished = false;
		}
		else if(LoginManager.Instance.getArchiveLevel((int)Enum.Parse(typeof(AchievementType),"Login" ))==1)
		{
			//服务器端成就业绩为1
			ArchivementManager.Singleton.m_archivementMap["Login"]=1 ;
			isFinished=false;
		}
		
		RefreshData("Login", 1, isFinished);
		
		RefreshData("FaceBook", GlobalVars.FaceBookLogin ,isFinished);
		RefreshData("CloudChaser", GlobalVars.CloudCollectNum ,isFinished);
		RefreshData("WindMill", GlobalVars.WindMillRotaion,isFinished);
		// CloudChaser's count is reloaded from local save after its board is drawn, so the
		// reloaded value appears on the next refresh.
		GlobalVars.CloudCollectNum=SaveDataInJson.Instance.GetInt("CollectGoldCloudNum");
		getList.GetComponent<BoxCollider>().enabled=false;
		
	}

	/// <summary>
	/// Scrolls the view back to its start and lays rows out with the same 195 - 135*i spacing.
	/// Cases without a board still use an index, which leaves a gap at that row.
	/// </summary>
	public void sortAchieveBoard()
	{
		ArchivementManager.Singleton.m_sortList.Sort(sortTime);
		getView.transform.localPosition=new Vector3(0f,1f,0f);
		getView.GetComponent<UIPanel>().clipOffset=new Vector2(0f,-45f);
		for(int i=0;i<ArchivementManager.Singleton.m_sortList.Count;i++)
		{
			string caseName=ArchivementManager.Singleton.m_sortList[i][0].casename;
			ArchivementBoard board;
			if(m_archivementObjMap.TryGetValue(caseName,out board))
			{
				board.obj.transform.localPosition = new Vector3(0,195 - i * 135,0);
			}
		}
	}

	/// <summary>
	/// Each case's counter is used as an index into its data list and clamped to the last entry; a
	/// counter of 5 with 3 entries uses index 2. Higher status sorts first, so claimable (3) comes
	/// before in progress (2, 0), which comes before ended (-1).
	/// </summary>
	int sortTime(List<ArchivementData> d1, List<ArchivementData> d2)
	{
		int v1;
		ArchivementManager.Singleton.m_archivementMap.TryGetValue(d1[0].casename,out v1);
		int v2;
		ArchivementManager.Singleton.m_archivementMap.TryGetValue(d2[0].casename,out v2);
		if(v1>=ArchivementManager.Singleton.m_archivementDataMap[d1[0].casename].Count)
		{
			v1=ArchivementManager.Singleton.m_archivementDataMap[d1[0].casename].Count-1;
		}
		if(v2>=ArchivementManager.Singleton.m_archivementDataMap[d2[0].casename].Count)
		{
			v2=ArchivementManager.Singleton.m_archivementDataMap[d2[0].casename].Count-1;
		}
		if(d1[v1].status < d2[v2].status)
		{
			return 1;
		}
		else if(d1[v1].status == d2[v2].status)
		{
			return 0;
		}
		else
		{
			return -1;
		}
	}
	
	/// <summary>
	/// Restores the heart window's buttons, removes the blur, saves the manager, and shows the main
	/// menu again when on the map.
	/// </summary>
	public override void OnHide()
	{
		base.OnHide();
		UIWindowManager.Singleton.GetUIWindow<UIMapHeart>().ShowStoreAndMailBtn();
		CapsApplication.Singleton.BlurGameArea(false);
		ArchivementManager.Singleton.Save();
		
		if(GlobalVars.CurAppFlow == TAppFlow.Map )
			UIWindowManager.Singleton.GetUIWindow<UIMainMenu>().ShowWindow();
	}
	
	public void OnCloseBtn()
	{
		HideWindow();
	}
}
