/*
 * Shows one store product and starts its purchase. setup stores the item and fills the name, icon,
 * description and badges. refreshPrice redraws the banners and price, and UIStorePanel calls it
 * again on each show. onClick records the product in GlobalVars before handing off to the payment
 * path.
 */
using UnityEngine;

public class UIStoreCell : MonoBehaviour
{
	public UISprite m_icon;
	public UILabel m_name;
	public UILabel m_des;
	public UILabel m_price;
	public UILabel m_discount;
	public UISprite m_discountBg;
	public UILabel m_doubleLabel;
	
	private DataItem m_item;
	private string m_productId;
	public GameObject m_maxHeart;
	public GameObject m_firstCharge;
	
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
	
	public void setup (DataItem item)
	{
		m_item = item;
		m_productId = m_item.m_productId;
		
		m_icon.spriteName = item.m_texture;
		m_name.text = Localization.Get (item.m_name);
		m_des.text = Localization.Get (item.m_des);
		
		refreshPrice ();
		
		// Discount badge: a value above 1 shows the red popular badge, a value from just above 0
		// up to 1 shows the green discount badge, and 0 or less hides it.
		if (item.m_discount > 0f) {
			m_discountBg.gameObject.SetActive (true);
			m_discountBg.spriteName = item.m_discount > 1f ? "RedPiece" : "GreenPiece";
			m_discount.text = Localization.Get (item.m_discount > 1f ? "Shop_Popular" : "Shop_discount");
		} else {
			m_discountBg.gameObject.SetActive (false);
		}
	}
	
	public void refreshPrice ()
	{
		bool l_maxHeartBelong = false;
		
		// The first-charge banner shows while the saved flag is 0.
		if (SaveDataInJson.Instance.GetInt ("firstCharge") == 0)
		{
			m_firstCharge.SetActive (true);
			m_doubleLabel.text = string.Format (Localization.Get("Shop_first") ,  m_item.m_coinPriceSafe.RealValue);
		} else {
			m_firstCharge.SetActive (false);				
		}
		
		foreach (string itemName in DataManager.Instance.m_maxHeartItem)
		{
			if ( itemName == m_item.m_id )
			{
				l_maxHeartBelong = true;
				break;
			}
		}
		// The max-heart badge needs the item to be listed in m_maxHeartItem and the saved maxHeart
		// flag to still be 0.
		m_maxHeart.SetActive ( l_maxHeartBelong && SaveDataInJson.Instance.GetInt ("maxHeart") == 0 );
		
		if (LJSDK.IsEnable())
		{
			// Prices are stored in hundredths; for example, 600 shows ￥6.
			m_price.text = "￥" + (m_item.m_storePriceLJ / 100f).ToString ();
		}else{
			PurchasableItem l_purchasableItem = Unibiller.GetPurchasableItemById (m_productId);
			// Falls back to the stored dollar price when the billing library has no item for this
			// id; for example, 199 gives "$ 1.99".
			if (l_purchasableItem == null) {
				m_price.text = "$ " + (m_item.m_storePrice / 100f).ToString ();
			} else {
				m_price.text = l_purchasableItem.localizedPriceString;
			}	
		}
		
	}
	
	public void onClick ()
	{
		// With no network, only the connect prompt opens and nothing is recorded.
		if(Application.internetReachability == NetworkReachability.NotReachable)
		{
			UIBuyConnect.Instance.show();
			return;
		}
		
		GlobalVars.PurchasingItemName = m_item.m_productId;
		GlobalVars.PurchasingItemPrice = m_item.m_storePrice;
		UIWindow pWindow = UIWindowManager.Singleton.GetUIWindow ("UIBuying");
		pWindow.ShowWindow ();
		
		if(CapsConfig.EnableGA)
		{
		    GA.API.Design.NewEvent("WantToPurchase",(float)GlobalVars.PurchasingItemPrice);
		}
		
		// The cheat path marks the purchase successful without calling any payment service.
		if( CheatManager.Instance.CheatPurchase )
		{
			GlobalVars.PurchaseSuc = true;
		}else{
			if(LJSDK.IsEnable())
			{
				DataItem l_item = DataManager.Instance.getItemFromIap(GlobalVars.PurchasingItemName);
				LJSDK.Instance.simplePay(l_item.m_storePriceLJ ,l_item.m_coinPriceSafe.RealValue );
			}else{
				Unibiller.initiatePurchase (m_productId);
				// Only the Unibiller path hides the buying window here.
				pWindow.HideWindow ();
			}
		}		

	}
}
