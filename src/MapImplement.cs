/*
 * Contract for a stage map view: showing, hiding and moving it, blocking input, finding stage
 * buttons and the head marker, tracking the clicked stage or friend list with click callbacks, its
 * camera and target, and an Update called from outside.
 */
using UnityEngine;

public interface MapImplement
{
	void SetBlockInput(bool val);

	void MoveTo(Vector3 pos);
	
	void RefreshButton(Transform trans, int index, bool bAvailable);

	void FindBtn(int index, out Transform trans);

	void FindHead(out Transform trans);

	void ShowMap();

	void HideMap();

	bool IsShown();

	void SetClickedStage(int stageNum);

	int GetClickedStage();

	void SetStageClickFunc(UIWindow.WindowEffectFinished clickFunc);

	void SetStageHighLight(bool enable , int stage);

	Camera GetCamera();

	Transform GetCameraTarget();

	int GetClickedFriendList();

	void SetFriendListClickFunc(UIWindow.WindowEffectFinished clickFunc);

	void Update();
}
