/*
 * Runs a popup that lists social friends, lets the player check some or all of them, and sends a
 * heart or key request depending on the type given to show. Each show rebuilds the rows. Closing
 * plays a hide tween, and the rows are destroyed only after it ends if no new show has started.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIAskFriends : MonoBehaviour
{
	/// <summary>
	/// Set in Awake, so the most recently awakened instance is the one returned.
	/// </summary>
	private static UIAskFriends m_instance;
	public static UIAskFriends Instance
	{
		get{return m_instance;}
	}
	public GameObject m_prefab;
	public GameObject m_anchor;
	public UIGrid m_grid;
	public ShowSimpleUIEffect m_tween;
	public UIButton m_closeBtn;
	public UIButton m_askBtn;
	public GameObject m_listTrans;
	public BoxCollider m_collider;
	public GameObject m_checkAll;
	private List<UIFriendCell> m_cells = new List<UIFriendCell>();
	private bool m_isShow;
	private bool m_isSelectAll;
	private AskFrinedType m_type;
	// Use this for initialization
	void Awake ()
	{
		m_instance = this;
		EventDelegate.Set(m_closeBtn.onClick,onClose);
		EventDelegate.Set(m_askBtn.onClick,onAsk);
		m_anchor.SetActive(false);
		m_tween.CreateEffect();
	}
	
	void Start ()
	{
		
	}
	
	
	/// <summary>
	/// checkDay runs before the friend list is read.
	/// </summary>
	public void show(AskFrinedType type)
	{
		m_type = type;
		LoginManager.Instance.checkDay();
		//显示窗口
		m_anchor.SetActive (true);
		m_tween.ShowEffect ();
		m_isShow = true;
		// Rows of an earlier show that no close tween has removed yet are destroyed here.
		for (int i=0; i<m_cells.Count; i++) {
			UnityEngine.Object.Destroy(m_cells[i].gameObject);
		}
		m_cells.Clear ();
		//滑动之前是禁用拖动
		m_collider.enabled = false;//在滑动时禁止触发拽效果
		//生成列表
		foreach (SocialUser user in LoginManager.Instance.SocialFriends.Values) {
			GameObject go=NGUITools.AddChild(m_grid.gameObject,m_prefab);
			UIFriendCell cell=go.GetComponent<UIFriendCell>();
			m_cells.Add(cell);
			cell.setup(user,m_type);
			// Dragging a row scrolls the list object.
			cell.m_drag.target=m_listTrans;
		}
		m_grid.repositionNow=true;
		//记录是否是选择全部
		m_isSelectAll = false;
		m_checkAll.SetActive(m_isSelectAll);
	}
	
	/// <summary>
	/// Puts every row into the same state, replacing any choices made row by row.
	/// </summary>
	public void onSelectAll()
	{
		m_isSelectAll = !m_isSelectAll;
		m_checkAll.SetActive(m_isSelectAll);
		for (int i=0; i<m_cells.Count; i++) {
			m_cells[i].setSelect(m_isSelectAll);
		}
	}

	/// <summary>
	/// If show runs again before the hide tween ends, m_isShow is true and the new rows are kept.
	/// </summary>
	void onTweenOver()
	{
		if(!m_isShow)
		{
			//清空选项
			for (int i=0; i<m_cells.Count; i++) {
				m_cells[i].clear();
				UnityEngine.Object.Destroy(m_cells[i].gameObject);
			}
			m_cells.Clear();
			m_anchor.SetActive (false);			
		}
	}
	
	
	// Update is called once per frame
	void Update ()
	{
		
	}
	
	void onClose(){
		m_isShow = false;
		m_tween.HideEffect (onTweenOver);
	}
	
	/// <summary>
	/// Sends the request for checked rows only, with no callback, and closes the popup whether or
	/// not anyone was selected.
	/// </summary>
	void onAsk(){
		List<SocialUser> selectedUser = new List<SocialUser> ();
		for (int i=0; i<m_cells.Count; i++) {
			if(m_cells[i].m_checked)
			{
				selectedUser.Add(m_cells[i].User);
			}
		}
		//向他们赛送爱心
		if(m_type == AskFrinedType.heart)
		{
			LoginManager.Instance.askForHeart(selectedUser, null);
		}
		else if(m_type == AskFrinedType.key)
		{
			LoginManager.Instance.askForKey(selectedUser, null);
		}
		onClose ();
	}
}
