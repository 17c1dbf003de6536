/*
 * Singleton store panel. Awake registers the instance, and Start builds one UIStoreCell per store
 * item under the grid, then hides the panel. show and hide tween it in and out with game-area
 * blur, and hide also resumes a paused game and runs a pending cancel callback once. The
 * restore-purchase button and its UISupplement window are shown only when LJSDK is enabled.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIStorePanel : MonoBehaviour
{
	private static UIStorePanel m_instance;
	public GameObject m_anchor;
	public ShowSimpleUIEffect m_tween;

	public GameObject m_prefab;
	public UIGrid m_grid;

	public string m_topId;
	public Transform m_topAnchor;
	public BoxCollider m_collider;
	public Transform m_restorePayBtn;
	public bool m_isCloseWhenPurchase = true;
	
	private bool m_show;
	private List<UIStoreCell> m_cells = new List<UIStoreCell> ();

	public static UIStorePanel Instance {
		get{ return m_instance;}
	}

	public bool IsShow {
		get{ return m_show;}
	}

	void Awake ()
	{
		m_show = false;
		m_instance = this;
		m_collider.enabled = false;
		m_tween.CreateEffect ();
	}
	void OnDestroy()
	{
		m_instance = null;
	}
	
	// Use this for initialization
	void Start ()
	{
		// Replaces any inspector value with the child named okBtn.
		m_restorePayBtn = UIToolkits.FindChild(transform , "okBtn");
		
		if( !LJSDK.IsEnable() )
		{
			m_restorePayBtn.gameObject.SetActive(false);
		}
		createList ();
		
		m_anchor.SetActive (false);
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	void createList ()
	{
		for (int i=0; i<DataManager.Instance.m_storeItems.Length; ++i) {
			DataItem l_item = DataManager.Instance.getStoreItem (i);
			
			GameObject l_button = NGUITools.AddChild (m_grid.gameObject, m_prefab);
			UIStoreCell l_cell = l_button.GetComponent<UIStoreCell> ();
			l_cell.setup (l_item);
			m_cells.Add (l_cell);
		}

		// Asks the grid to lay out the newly added cells.
		m_grid.repositionNow = true;
	}
	
	public void show ()
	{
		m_show = true;
		m_anchor.SetActive (true);
		m_tween.ShowEffect ();
		
		m_collider.enabled = true;
		
		CapsApplication.Singleton.BlurGameArea (true);
		
		// Prices are redrawn on every show because the first-charge and max-heart flags can change
		// between opens.
		refreshPrice ();
		asdfewq.mInstance.AddWantToPurchaseCount();
		SetRestorePay();
	}

	public void refreshPrice ()
	{
		foreach (UIStoreCell cell in m_cells) {
			cell.refreshPrice ();
		}
	}
	
	public void hide ()
	{
		UIWindowManager.Singleton.GetUIWindow<UIMapHeart>().ShowStoreAndMailBtn();
		m_show = false;
		// The anchor is deactivated only when the hide tween finishes, through onTweenOver.
		m_tween.HideEffect (onTweenOver);
		
		m_collider.enabled = false;
		m_isCloseWhenPurchase = true;
		
		CapsApplication.Singleton.BlurGameArea (false);
		if( GlobalVars.CurAppFlow == TAppFlow.Game )
		{
			GameLogic.Singleton.ResumeGame();
		}
		
		// The callback is cleared after it runs, so each one set fires once.
		if( GlobalVars.OnCancelFunc != null )
		{
			GlobalVars.OnCancelFunc();
			GlobalVars.OnCancelFunc = null;
		}

	}

	public void onTweenOver ()
	{
		// Skips deactivation if show was called again while the hide tween was running.
		if (!m_show) {
			m_anchor.SetActive (false);
		}
	}

	public void onClose ()
	{
		// Running and clearing the callback here means hide finds it null and does not run it a
		// second time.
		if( GlobalVars.OnCancelFunc != null )
		{
			GlobalVars.OnCancelFunc();
			GlobalVars.OnCancelFunc = null;
		}
		this.hide ();
	}

	public void onClickOKBtn ()
	{
		UIWindow pWindow = UIWindowManager.Singleton.GetUIWindow ("UISupplement");
		pWindow.ShowWindow ();
	}
	
	public void SetRestorePay ()
	{
		UIWindow pWindow = UIWindowManager.Singleton.GetUIWindow ("UISupplement");
		// Builds the UISupplement window only once; later calls find the existing window and do
		// nothing.
		if (pWindow == null) {
			pWindow = UIWindowManager.Singleton.CreateWindow<UIWindow> ("UISupplement", 
			         UIWindowManager.Anchor.Center, false);
			pWindow.AddChildComponentMouseClick ("okBtn", () => {
				LJSDK.Instance.RestoreOrder();
				pWindow.HideWindow ();
			});
			pWindow.AddChildComponentMouseClick ("CloseBtn", () => {
				pWindow.HideWindow();
			});
		}
		
	}
	
	
}
