using UnityEngine;

/// <summary>
/// Out of hearts: refill them with coins through the server ("buy_heart") or ask friends for some.
/// </summary>
public class UINoMoreHearts : UIWindow
{
	/// <summary>
	/// The next refill is bought at the discounted price; a finished buy clears it.
	/// </summary>
	public static bool m_isDiscount = false;

	/// <summary>
	/// Set when a stage click found no hearts: closing with hearts opens that stage again.
	/// </summary>
	public bool NeedOpenStageInfoAfterClose;

	private GameObject m_askBtn;

	public override void OnCreate()
	{
		base.OnCreate();
		GetChildComponent<UILabel>("Text").text = Localization.Get("NoMoreHearts_Text");
		m_askBtn = UIToolkits.FindChild(mUIObject.transform, "AskBtn").gameObject;
		AddChildComponentMouseClick("BuyBtn", OnBuyClicked);
		AddChildComponentMouseClick("AskBtn", OnAskClicked);
		AddChildComponentMouseClick("CloseBtn", OnCloseClicked);
	}

	public override void OnShow()
	{
		base.OnShow();
		m_askBtn.SetActive(LoginManager.Instance.IsFullLogin);
	}

	private void OnBuyClicked()
	{
		UIBuyConnect.Instance.show("Heart", "heart", 0, OnBuyFinish, 0, m_isDiscount);
	}

	private void OnBuyFinish(bool success)
	{
		if (success)
		{
			OnCloseClicked();
		}
	}

	private void OnAskClicked()
	{
		UIAskFriends.Instance.show(AskFrinedType.heart);
	}

	private void OnCloseClicked()
	{
		HideWindow();
		if (NeedOpenStageInfoAfterClose && GlobalVars.HeartCount > 0)
		{
			NeedOpenStageInfoAfterClose = false;
			MapController.Instance.OnStageClicked();
		}
	}
}
