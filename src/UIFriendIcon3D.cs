/*
 * Switches a 3D icon between its Icon child and an optional loading child. SetToLoading shows the
 * loading texture. onFinishLoadIcon, which OnDestroy unregisters from LoginManager, hides the
 * loading child and applies the received texture.
 */
using UnityEngine;

public class UIFriendIcon3D : MonoBehaviour {

	private Transform mIcon;
	private Transform mLoading;
	
	private bool mInLoading = false;

	void Awake()
	{
		mIcon = transform.Find("Icon");
		mLoading = transform.Find("loading");
		
		mInLoading = false;
		
		mIcon.gameObject.SetActive(true);
		
		if (mLoading != null)
			mLoading.gameObject.SetActive(false);
	}
	
	void OnDestroy()
	{
		LoginManager.Instance.removeCallback(onFinishLoadIcon);
	}
	
	public void onFinishLoadIcon(Texture2D tex)
	{
		SetStatus(false);
		
		SetTexture(tex);
	}
	
	public void SetTexture(Texture2D tex)
	{
		mIcon.renderer.material.mainTexture = tex;
	}
	
	public void SetToLoading()
	{
		SetStatus(true);
		
		mLoading.renderer.material.mainTexture = Resources.Load("loading") as Texture2D;
	}

	private void SetStatus(bool is_loading)
	{
		// A repeated call with the current state returns without toggling anything.
		if (is_loading == mInLoading)
			return;
			
		mInLoading = is_loading;
		
		mIcon.gameObject.SetActive(!mInLoading);
		
		mLoading.gameObject.SetActive(mInLoading);
	}
}
