/*
 * Shows a stage's score ranking of the player against social friends. OnShow clears the grid and,
 * if fully logged in, requests friend level data with OnGetFriendsLevelData as the callback. That
 * callback ranks every friend holding a result for the stage, plus the player if their own score
 * is positive, and adds one score module per entry to the grid. The me button then scrolls the
 * list to the player's module.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIFriendStageInfo : UIWindow {
	public GameObject m_listDrag;

	private List<UIFriendScoreModule> mFirends = new List<UIFriendScoreModule>();
	private Vector3 mInitScrollPos;
	private UIGrid mGrid;
	private GameObject mHeadPrefab;
	/// <summary>
	/// One-based stage number; score lookups use mCurrentStage - 1.
	/// </summary>
	public int mCurrentStage;
	private int mModuleWidth = 200;
	private UIButton mLoginBtn;
	private UIButton mMeBtn;
	private UIScrollView mScroll;
	private bool mHasSetFriendInfo;
	/// <summary>
	/// Counts the entries ranked below the player; OnClickMeBtn uses it to offset the scroll.
	/// </summary>
	private int mFriendCountAfterMe;
	private bool mSetMe;
	private Transform mLoadingLabel;
	private Transform mMeModule;

	public override void OnCreate ()
	{
		base.OnCreate ();
		mGrid = GetChildComponent<UIGrid> ("grid");
		mLoginBtn = GetChildComponent<UIButton> ("LoginBtn");
		EventDelegate.Set (mLoginBtn.onClick, new EventDelegate.Callback (OnClickLoginBtn));

		mMeBtn = GetChildComponent<UIButton> ("MeBtn");
		EventDelegate.Set (mMeBtn.onClick, new EventDelegate.Callback (OnClickMeBtn));
		mScroll = GetChildComponent<UIScrollView> ("list");
		mInitScrollPos = mScroll.transform.localPosition;
		mLoadingLabel = GetChildComponent<Transform> ("loading");

		m_listDrag = UIToolkits.FindChild(this.mUIObject.transform, "list_drag").gameObject;
	}

	public override void OnShow ()
	{
		base.OnShow();

		LoginManager.Instance.checkDay();

		mFriendCountAfterMe = 0;
		mSetMe = false;
		mFirends.Clear ();
		// Object.Destroy is deferred to the end of the frame, so childCount stays fixed while this
		// loop runs.
		for (int i = 0; i < mGrid.transform.childCount; i++) {
			UnityEngine.Object.Destroy(mGrid.transform.GetChild(i).gameObject);	
		}
		mHasSetFriendInfo = false;

		bool is_login = LoginManager.Instance.IsFullLogin;

		mLoginBtn.gameObject.SetActive(!is_login);
		mMeBtn.gameObject.SetActive(is_login);
		mLoadingLabel.gameObject.SetActive(is_login);
		if (is_login) {
			LoginManager.Instance.getFriendsLevelData (mCurrentStage, OnGetFriendsLevelData);
		}
	}

	void OnClickLoginBtn ()
	{
		Debug.Log ("OnClickLoginBtn");
		LoginManager.Instance.manuLogin (string.Empty, OnLoginFinish, true);
	}

	private void OnLoginFinish(bool is_successful)
	{
		if (!is_successful)
		{
			Debug.Log("login fail");
		}
		else
		{
			if (GlobalVars.CurAppFlow == TAppFlow.Game) {
				CapsAppLaugher.Instance.changeSceneToMain(true);
			} else {
				UIWindowManager.Singleton.GetUIWindow<UIStageInfo>().OnCloseClicked();
				HideWindow();
			}
		}
	}

	void OnClickMeBtn ()
	{
		if (mMeModule != null) {
			// With three or fewer modules the list is left where it is.
			if (mFirends.Count <= 3) {
				return;
			}
			// Moving by the negated position first returns the scroll to its origin, so the next
			// move places the player's module absolutely.
			mScroll.MoveRelative(- mScroll.transform.localPosition);
			if (mFriendCountAfterMe < 2) {
				// Example: with 0 entries after the player, x shifts by (2 - 0) * 200 = 400.
				mScroll.MoveRelative(- mMeModule.localPosition + new Vector3((2 - mFriendCountAfterMe) * mModuleWidth, -140));
			} else {
				mScroll.MoveRelative(- mMeModule.localPosition + new Vector3(0, -140));
			}
		}
	}

	public override void OnHide ()
	{
		base.OnHide ();	
	}

	public override void OnUpdate ()
	{
		base.OnUpdate();
		if (uiWindowState != UIWindowStateEnum.Show) {
			return;
		}
	}

	public void OnGetFriendsLevelData ()
	{
		// The scroll reset runs on every callback, even a repeated one.
		mScroll.MoveRelative(- mScroll.transform.localPosition + new Vector3(0, -140));
		// Guards against building the list twice in one showing, since OnShow resets this flag.
		if (mHasSetFriendInfo) {
			return;
		}
		mLoadingLabel.gameObject.SetActive(false);
		mHasSetFriendInfo = true;

		List<KeyValuePair<string, int>> friendsInfoList = new List<KeyValuePair<string, int>>();

		// 添加好友信息
		foreach (var friendId in LoginManager.Instance.SocialFriends.Keys) {
			if (LoginManager.Instance.SocialFriends[friendId].m_levelDict.ContainsKey(mCurrentStage - 1)) {
				friendsInfoList.Add(new KeyValuePair<string, int>(friendId, LoginManager.Instance.SocialFriends[friendId].m_levelDict[mCurrentStage - 1].m_score));
			}
		}
		// 添加自己信息
		if (GlobalVars.StageScoreArray[mCurrentStage - 1] > 0) {
			// This sentinel key marks the player's own entry and is compared again when modules
			// are created.
			friendsInfoList.Add(new KeyValuePair<string, int>("\n[myself]\n", GlobalVars.StageScoreArray[mCurrentStage - 1]));
		}

		// 排序
		friendsInfoList.Sort(delegate(KeyValuePair<string, int> a, KeyValuePair<string, int> b) {
			// b - a sorts scores in descending order, so index 0 holds the top score.
			return -a.Value + b.Value;
		});

		for (int i = 0; i < friendsInfoList.Count; i++) {
			// mSetMe is set only after the player's module is built, so only later entries are
			// counted.
			if (mSetMe) {
				mFriendCountAfterMe ++;
			}
			UIFriendScoreModule friend = UIFriendScoreModule.Create(null);
			// The last module drops its divider line.
			if (i == friendsInfoList.Count - 1) {
				friend.RemoveLine();
			}
			if (friendsInfoList[i].Key != "\n[myself]\n") {
				friend.SetData(LoginManager.Instance.SocialFriends[friendsInfoList[i].Key], i + 1, friendsInfoList[i].Value);
			}
			else {
				mMeModule = friend.transform;
				// The player's module gets rank i + 1 and GlobalVars.CurStageNum instead of a
				// score.
				friend.SetData(i + 1, GlobalVars.CurStageNum);
				mSetMe = true;
			}
			friend.transform.parent = mGrid.transform;
			friend.transform.localPosition = Vector3.zero;
			friend.transform.localScale = new Vector3(1, 1, 1);
			mFirends.Add(friend);
		}
		mGrid.repositionNow = true;
	}
}
