/*
 * Drives the stage-selection map. It clamps and recomputes progress values held in GlobalVars and
 * builds either a 2D UI map or a 3D map behind the MapImplement interface. It caches every stage
 * button transform and attaches the player's head icon to the map's head marker. Each frame,
 * Update either animates the head from the previous stage to a newly opened one, after
 * OpenNewButton sets m_newStageNumber, or pins it above the highest available stage. Stage clicks
 * reported by m_map end in OnStageClicked, which sets the current-stage globals and opens the
 * hearts, unlock or stage-info window. Init, run from Start, must come before any other method,
 * since they all dereference m_map, m_stageBtns, m_headTrans or m_stageUI.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using Object = UnityEngine.Object;

public class MapController : MonoBehaviour
{
    /// <summary>
    /// A value of -1 means no stage-open animation is pending; any other value is the 1-based stage
    /// the head is moving to. Being static, it can be set before this component exists.
    /// </summary>
    public static int m_newStageNumber = -1;
    /// <summary>
    /// Seconds left in the head move; OpenNewButton sets it to HeadMoveTime and Update counts it
    /// down.
    /// </summary>
    private float m_newStageMoveTime;

    /// <summary>
    /// Length in seconds of the head move; Update turns the remaining time into a lerp factor of 1
    /// - remaining / HeadMoveTime.
    /// </summary>
    private const float HeadMoveTime = 1f;
    /** 头部跳动时Y轴偏移量 */
    private static float HeadYOffset = 90.0f;

    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so it is null whenever no MapController is alive.
    /// </summary>
    public static MapController Instance = null;
    ////////////////////////////////////////////////////////////////////
    /** 关卡高亮显示 */
    public GameObject m_helpParticle;

    /** 关卡UI控件 */
    private UIStageInfo m_stageUI;
    /** 所有关卡控件列表 */
    private Transform[] m_stageBtns;

    /** 地图控制 */
    private MapImplement m_map;

    /// <summary>
    /// Scene object named "Camera". Its Camera and UICamera are switched off while the 3D map is
    /// shown, and switched back on when the map hides or the map FTUE starts.
    /// </summary>
    private GameObject m_gameCamera;

    private CameraAttach m_attach;

    //////以下属同一个对象
    /** 用户头像显示 */
    private Transform m_headTrans;
    /** 进度游标 */
    public UIFriendIcon3D m_SelfHead;
    //////end

    /** 阻止英雄图标移动 */
    public bool m_blockMove = false;
    /// <summary>
    /// Child "LevelHelpEffect02" of the help effect, switched on once in Init.
    /// </summary>
    private GameObject m_lightPartical;

    /// <summary>
    /// Friend icon groups keyed by 1-based stage number. RefreshHeadIcons rebuilds them all, and
    /// OnFriendIconClicked looks them up.
    /// </summary>
    private Dictionary<int, UIFriendIconList3DModule> mFriendIconDic = new Dictionary<int, UIFriendIconList3DModule>();
    /// <summary>
    /// Starts true; within this class it is only ever cleared, by SetStageHelp when the help effect
    /// is shown.
    /// </summary>
    public bool m_isNextLevel = true;

    /// <summary>
    /// 获取3D地图实例
    /// </summary>
    public Map3D Map => (Map3D)m_map;

    /// <summary>
    /// Sets Instance early so other components can reach it in their own Start; the setup itself
    /// runs later, in Start via Init.
    /// </summary>
    private void Awake()
    {
        Instance = this;
    }

    void OnDestroy()
    {
        Instance = null;
    }

    // Use this for initialization
    void Start()
    {
        Init();
    }

    /// <summary>
    /// Clamps AvailabeStageCount and HeadStagePos into 1..TotalStageCount. With 100 stages, an
    /// available count of 0 becomes 1 and 120 becomes 100. It then sums StageStarArray into
    /// StarInTotal and sets LastStage to the highest available stage, so the map scrolls there.
    /// </summary>
    public void LoadData()
    {
        if (GlobalVars.AvailabeStageCount == 0)
        {
            GlobalVars.AvailabeStageCount = 1;
        }

        if (GlobalVars.AvailabeStageCount > GlobalVars.TotalStageCount)
        {
            GlobalVars.AvailabeStageCount = GlobalVars.TotalStageCount;
        }

        if (GlobalVars.HeadStagePos > GlobalVars.TotalStageCount)
        {
            GlobalVars.HeadStagePos = GlobalVars.TotalStageCount;
        }

        if (GlobalVars.HeadStagePos == 0)
        {
            GlobalVars.HeadStagePos = 1;
        }

        // Reset before summing so repeated calls don't accumulate; stars {3,2,0} give 5.
        GlobalVars.StarInTotal = 0;
        foreach (int star in GlobalVars.StageStarArray)
        {
            GlobalVars.StarInTotal += star;
        }

        // LastStage is later used as m_stageBtns[LastStage - 1], so the clamping above keeps that
        // index in range.
        GlobalVars.LastStage = GlobalVars.AvailabeStageCount;

        GlobalVars.PurchasedItemArray = PlayerPrefsExtend.GetIntArray("PurchasedItemArray", 0, 2);
    }

    /// <summary>
    /// Repeats LoadData's clamping and star sum without reloading purchases, then re-finds the
    /// head, scrolls to LastStage, rebuilds icons and buttons, and places the head above the
    /// highest available stage.
    /// </summary>
    public void refresh()
    {
        if (GlobalVars.AvailabeStageCount == 0)
        {
            GlobalVars.AvailabeStageCount = 1;
        }

        if (GlobalVars.AvailabeStageCount > GlobalVars.TotalStageCount)
        {
            GlobalVars.AvailabeStageCount = GlobalVars.TotalStageCount;
        }

        if (GlobalVars.HeadStagePos > GlobalVars.TotalStageCount)
        {
            GlobalVars.HeadStagePos = GlobalVars.TotalStageCount;
        }

        if (GlobalVars.HeadStagePos == 0)
        {
            GlobalVars.HeadStagePos = 1;
        }

        GlobalVars.LastStage = GlobalVars.AvailabeStageCount;

        GlobalVars.StarInTotal = 0;
        foreach (int star in GlobalVars.StageStarArray)
        {
            GlobalVars.StarInTotal += star;
        }

        // The head may be a different transform now, so the self icon is re-parented to its
        // "Point" child and reset to zero offset and rotation.
        m_map.FindHead(out m_headTrans);
        m_SelfHead.transform.parent = m_headTrans.transform.Find("Point");
        m_SelfHead.transform.localPosition = Vector3.zero;
        m_SelfHead.transform.localRotation = Quaternion.Euler(Vector3.zero);

        this.MoveTo(m_stageBtns[GlobalVars.LastStage -1].localPosition);
        RefreshHeadIcons();
        RefreshButtons();
        // The head sits HeadYOffset above its button: 90 units on the 2D map, 3 on the 3D one.
        m_headTrans.localPosition =
            new Vector3(
                m_stageBtns[GlobalVars.AvailabeStageCount - 1].localPosition.x,
                m_stageBtns[GlobalVars.AvailabeStageCount - 1].localPosition.y + HeadYOffset,
                m_stageBtns[GlobalVars.AvailabeStageCount - 1].localPosition.z);
    }

    /// <summary>
    /// 初始化地图指引要用到的地图
    /// </summary>
    public void Init()
    {
        // LoadData runs before the button array is sized, so the clamped counts are used.
        m_gameCamera = GameObject.Find("Camera");

        LoadData();

        if (!CapsAppLaugher.Instance.m_usArkProductId)
        {
        }

        m_stageUI = UIWindowManager.Singleton.GetUIWindow<UIStageInfo>();
        // One slot per stage; index i holds the button for stage i + 1.
        m_stageBtns = new Transform[GlobalVars.TotalStageCount];
        m_attach = GameObject.Find("camera3DAnchor").GetComponent<CameraAttach>();

        GameObject stageObjs = GameObject.Find("StageObjs");

        if (!GlobalVars.Use3DMap)
        {
            //2D地图
            m_map = UIWindowManager.Singleton.CreateWindow<UIMap>(true, false);
            // HeadYOffset is static, so it is reassigned on every Init to match the map type
            // chosen here.
            HeadYOffset = 90.0f;
        }
        else
        {
            m_map = new Map3D();
            HeadYOffset = 3.0f;
        }

        // Map clicks call back into OnStageClicked and OnFriendIconClicked; the method group
        // resolves to whichever overload fits the delegate MapImplement expects.
        m_map.SetStageClickFunc(OnStageClicked);

        m_map.SetFriendListClickFunc(OnFriendIconClicked);

        for (int i = 0; i < GlobalVars.TotalStageCount; i++)
        {
            m_map.FindBtn(i, out m_stageBtns[i]);
        }

        m_map.FindHead(out m_headTrans);

        // The head prefab gets a UIFriendIcon3D at runtime, shown with the default user texture
        // until RefreshHeadIcons loads a photo.
        Object headPrefab = Resources.Load("UIFriendIconMe3D");
        GameObject headObj = Instantiate(headPrefab) as GameObject;

        m_SelfHead = headObj.AddComponent<UIFriendIcon3D>();
        m_SelfHead.onFinishLoadIcon(Resources.Load("MapPoint_UserIcon") as Texture2D);
        // Parented to the head's "Point" child with zero local offset, so the icon moves with the
        // head marker.
        m_SelfHead.transform.parent = m_headTrans.transform.Find("Point");
        m_SelfHead.transform.localRotation = Quaternion.Euler(Vector3.zero);
        m_SelfHead.transform.localPosition = Vector3.zero;
        // 当前关卡标示ParticleSystem
        m_helpParticle = GameObject.Find("LevelHelpEffect");
        // Starts inactive. SetStageHelp returns early when activeSelf already matches the request,
        // so the first Update with the stage UI hidden turns it on.
        m_helpParticle.SetActive(false);

        m_lightPartical = UIToolkits.FindChild(m_helpParticle.transform, "LevelHelpEffect02").gameObject;
        m_lightPartical.SetActive(true);

        ShowMap();

        RefreshButtons();

        //显示生命
        UIWindowManager.Singleton.GetUIWindow<UIMapHeart>().ShowWindow();
    }

    /// <summary>
    /// Unlocks quitting in GameLogic, turns off the game camera while the 3D map is shown, shows
    /// the heart and main-menu windows and unblocks map input.
    /// </summary>
    public void ShowMap()
    {
        if (GameLogic.Singleton != null)
        {
            GameLogic.Singleton.m_isLockQuit = false;
        }

        if (GlobalVars.Use3DMap)
        {
            m_gameCamera.GetComponent<UICamera>().enabled = false;
            m_gameCamera.GetComponent<Camera>().enabled = false;
        }

        if (GlobalVars.DeveloperMode)
        {
            RefreshButtons();
        }

        UIWindowManager.Singleton.GetUIWindow<UIMapHeart>().ShowWindow();

        UIWindowManager.Singleton.GetUIWindow<UIMainMenu>().ShowWindow();

        m_map.ShowMap();

        m_map.SetBlockInput(false);

        // If the head lags behind the unlocked stages (head at 4, available 5), OpenNewButton(5)
        // starts the move that Update animates.
        if (GlobalVars.HeadStagePos < GlobalVars.AvailabeStageCount)
        {
            OpenNewButton(GlobalVars.AvailabeStageCount);
        }

        MoveTo(m_stageBtns[GlobalVars.LastStage - 1].localPosition);
        RefreshHeadIcons();
    }

    public void HideMap()
    {
        if (GlobalVars.Use3DMap)
        {
            m_gameCamera.GetComponent<UICamera>().enabled = true;
            m_gameCamera.GetComponent<Camera>().enabled = true;
            m_gameCamera.GetComponent<Camera>().clearFlags = CameraClearFlags.SolidColor;
        }
        m_map.HideMap();
        //隐藏生命
        UIWindowManager.Singleton.GetUIWindow<UIMapHeart>().HideWindow();
        //由于触网导致的返回地图界面不会调用OnHide函数
        OnHide();
    }

    public bool IsMapShown()
    {
        return m_map.IsShown();
    }

    /// <summary>
    /// Runs every frame. Whenever the stage info window is hidden, it asks for the help effect;
    /// SetStageHelp does nothing if the effect is already on.
    /// </summary>
    public void Update()
    {
        if (!m_stageUI.Visible)
        {
            SetStageHelp(true);
        }

        // During the map FTUE the mask is cleared, and head handling and m_map.Update are skipped
        // for the frame.
        if (GlobalVars.InMapFTUE)
        {
            UIMask.Block = false;
            return;
        }

        if (m_newStageNumber > -1)
        {
            UIMask.Block = true;
            // With HeadMoveTime 1, after 0.25 s the remaining time is 0.75 and the lerp factor is
            // 0.25, so the head is a quarter of the way there.
            m_newStageMoveTime -= Time.deltaTime;

            // Once time runs out, it shows the stars, plays the opening effect, snaps the head and
            // saves HeadStagePos through SaveDataInJson.
            if (m_newStageMoveTime < 0)
            {
                RefreshButtonStar(m_newStageNumber);

                AddStagePartile(m_newStageNumber);

                m_headTrans.localPosition = new Vector3(m_stageBtns[m_newStageNumber - 1].localPosition.x, m_stageBtns[m_newStageNumber - 1].localPosition.y + HeadYOffset, m_stageBtns[m_newStageNumber - 1].localPosition.z);
                GlobalVars.HeadStagePos = GlobalVars.AvailabeStageCount;
                SaveDataInJson.Instance.SetInt("HeadStagePos", GlobalVars.HeadStagePos);

                // Refreshes the new stage's button (index n - 1) and the one before it; the guard
                // skips index -1 for stage 1.
                RefreshButton(m_newStageNumber - 1);
                if (m_newStageNumber >= 2)
                {
                    RefreshButton(m_newStageNumber - 2);
                }


                // Opening stage 2 starts the "FTUEMapEnd" tutorial instead of opening the stage.
                // The game camera is turned back on with a Depth clear so its UI draws over the
                // map.
                if (m_newStageNumber == 2)
                {
                    GlobalVars.InMapFTUE = true;
                    UIFTUE tempUI = UIWindowManager.Singleton.GetUIWindow<UIFTUE>();
                    if (tempUI == null)
                    {
                        tempUI = UIWindowManager.Singleton.CreateWindow<UIFTUE>(true, true);
                    }
                    tempUI.LoadAndShowFTUE("FTUEMapEnd",0);
                    if (GlobalVars.Use3DMap)
                    {
                        m_gameCamera.GetComponent<UICamera>().enabled = true;
                        m_gameCamera.GetComponent<Camera>().enabled = true;
                        m_gameCamera.GetComponent<Camera>().clearFlags = CameraClearFlags.Depth;
                    }
                }
                else
                {
                    // Copied to a local because m_newStageNumber is reset to -1 below, before the
                    // 1-second delayed call opens the stage.
                    int stageToOpen = m_newStageNumber;

                    bool isRated = false;

                    Timer.AddDelayFunc(1.0f,
                        () =>
                        {
                            if (GlobalVars.LanchgameNum == 2 && isRated)
                            {
                            }
                            else
                            {
                                m_map.SetClickedStage(stageToOpen);
                                OnStageClicked();
                            }
                        }
                    );
                }

                // Ends the animation; later frames take the idle branch.
                m_newStageNumber = -1;

                m_map.SetBlockInput(false);
            }
            else
            {
                // m_blockMove freezes the head mid-move while the timer keeps running; when the
                // timer expires the head snaps into place.
                if (!m_blockMove)
                {
                    m_map.SetBlockInput(true);
                    Vector3 targetPos = new Vector3(
                        m_stageBtns[m_newStageNumber - 1].localPosition.x,
                        m_stageBtns[m_newStageNumber - 1].localPosition.y + HeadYOffset,
                        m_stageBtns[m_newStageNumber - 1].localPosition.z);

                    // The move starts at the previous stage's button, so this branch needs
                    // m_newStageNumber of at least 2.
                    Vector3 originPos = m_stageBtns[m_newStageNumber - 2].localPosition;
                    originPos.y += HeadYOffset;
                    m_headTrans.localPosition = Vector3.Lerp(originPos, targetPos, 1.0f - (m_newStageMoveTime / HeadMoveTime));
                }
            }
        }
        else
        {
            // When idle, the head is pinned above the highest available stage every frame; the
            // count is raised to 1 so the index stays valid.
            if (GlobalVars.AvailabeStageCount < 1)
            {
                GlobalVars.AvailabeStageCount = 1;
            }

            m_headTrans.localPosition =
                new Vector3(
                    m_stageBtns[GlobalVars.AvailabeStageCount - 1].localPosition.x,
                    m_stageBtns[GlobalVars.AvailabeStageCount - 1].localPosition.y + HeadYOffset,
                    m_stageBtns[GlobalVars.AvailabeStageCount - 1].localPosition.z);
        }

        // Reached only outside the map FTUE, because of the early return above.
        m_map.Update();
    }

    /// <summary>
    /// Takes a 1-based stage. Star1..Star3 are shown up to the stars earned: 2 stars shows Star1
    /// and Star2 and hides Star3. Missing children are skipped.
    /// </summary>
    public void RefreshButtonStar(int stageNum)
    {
        for (int i = 1; i <= 3; i++)
        {
            if (GlobalVars.StageStarArray[stageNum - 1] >= i)
            {
                Transform tran = UIToolkits.FindChild(m_stageBtns[stageNum - 1], "Star" + i);

                if (tran)
                    tran.gameObject.SetActive(true);
            }
            else
            {
                Transform tran = UIToolkits.FindChild(m_stageBtns[stageNum - 1], "Star" + i);

                if (tran)
                    tran.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Hides the help effect and cancels any pending head move.
    /// </summary>
    public void OnHide()
    {
        SetStageHelp(false);
        m_newStageNumber = -1;
    }

    /// <summary>
    /// Arms the head move from stage stageNum - 1 to stageNum; Update carries it out over
    /// HeadMoveTime.
    /// </summary>
    public void OpenNewButton(int stageNum)
    {
        m_newStageNumber = stageNum;
        m_newStageMoveTime = HeadMoveTime;
    }

    /// <summary>
    /// Takes a 0-based index. A stage counts as available in developer mode or when i &lt;
    /// AvailabeStageCount; with 5 available, i = 4 is available and i = 5 is not.
    /// m_map.RefreshButton gets that flag.
    /// </summary>
    public void RefreshButton(int i)
    {
        bool available = false;

        if (!GlobalVars.DeveloperMode && i >= GlobalVars.AvailabeStageCount)
        {
            available = false;
        }
        else
        {
            available = true;
        }

        m_map.RefreshButton(m_stageBtns[i], i, available);

        // Because available is set to true here, the button object is always active and its stars
        // are always set.
        available = true;
        if (available)
        {
            m_stageBtns[i].gameObject.SetActive(true);

            for (int j = 1; j <= 3; j++)
            {
                Transform star = UIToolkits.FindChild(m_stageBtns[i], "Star" + j);

                if (star != null)
                {
                    if (GlobalVars.StageStarArray[i] >= j)
                    {
                        star.gameObject.SetActive(true);
                    }
                    else
                    {
                        star.gameObject.SetActive(false);
                    }
                }
            }
        }
        else
        {
            m_stageBtns[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Passes the 0-based index to RefreshButton and the 1-based stage to RefreshButtonStar.
    /// </summary>
    public void RefreshButtons()
    {
        for (int i = 0; i < GlobalVars.TotalStageCount; i++)
        {
            RefreshButton(i);
            RefreshButtonStar(i + 1);
        }
    }

    /// <summary>
    /// 设置地图上英雄的头像及好友头像
    /// </summary>
    public void RefreshHeadIcons()
    {
        // With a full login the icon shows a loading state, and the photo arrives through the
        // onFinishLoadIcon callback; otherwise the default texture is used.
        if (LoginManager.Instance.IsFullLogin)
        {
            m_SelfHead.SetToLoading();

            LoginManager.Instance.GetMySelfHeadPhoto(m_SelfHead.onFinishLoadIcon);
        }
        else
        {
            m_SelfHead.SetTexture(Resources.Load("MapPoint_UserIcon") as Texture2D);
        }

        //好友点
        foreach (UIFriendIconList3DModule v in mFriendIconDic.Values)
        {
            // Old groups are destroyed before the dictionary is cleared, so rebuilding never
            // leaves duplicates on the map.
            Destroy(v.gameObject);
        }
        mFriendIconDic.Clear();

        List<FriendData> tFriendList = LoginManager.Instance.m_kiiFriends;

        // Groups friends by m_totalLevel and skips values of 0 or less. Two friends at level 7
        // share one list under key 7, shown on m_stageBtns[6].
        Dictionary<int, List<FriendData>> tLvList = new Dictionary<int, List<FriendData>>();

        foreach (FriendData v in tFriendList)
        {
            int tLv = v.m_totalLevel;
            if (tLv > 0)
            {
                if (!tLvList.ContainsKey(tLv))
                {
                    tLvList[tLv] = new List<FriendData>();
                }
                tLvList[tLv].Add(v);
            }
        }

        // Levels above TotalStageCount get no icons.
        for (int i = 0; i < GlobalVars.TotalStageCount; i++)
        {
            if (tLvList.ContainsKey(i + 1))
            {
                UIFriendIconList3DModule tUIFriendIconListModule = UIFriendIconList3DModule.Create(null);
                tUIFriendIconListModule.SetData(tLvList[i + 1], i + 1);
                tUIFriendIconListModule.transform.parent = m_stageBtns[i];
                tUIFriendIconListModule.transform.localPosition = new Vector3(3.0f, 1.1f, 0f);
                tUIFriendIconListModule.transform.localRotation = Quaternion.Euler(Vector3.zero);

                mFriendIconDic.Add(i + 1, tUIFriendIconListModule);
            }
        }
    }

    /// <summary>
    /// Parses everything after the first five characters as the stage number. int.Parse throws if
    /// that part is empty or not numeric, and Substring throws on names shorter than five
    /// characters.
    /// </summary>
    public void SetStageHighLight(string stage_name, bool enable)
    {
        int stageNumber = int.Parse(stage_name.Substring(5));

        m_map.SetStageHighLight(enable, stageNumber);
    }

    /// <summary>
    /// Returns early when the effect already matches the request. Showing it loads the head stage's
    /// data to choose an offset, but parents the effect to the highest available stage's button.
    /// </summary>
    public void SetStageHelp(bool vis)
    {
        if (m_helpParticle.activeSelf == vis)
        {
            return;
        }

        if (vis)
        {
            StageData stageData = new StageData();
            stageData.LoadStageData(GlobalVars.HeadStagePos);

            //高亮时，特效暂时隐藏，根据地图指引进度控制特效显示，暂时不能隐藏
            m_helpParticle.SetActive(!m_blockMove);
            m_helpParticle.transform.parent = m_stageBtns[GlobalVars.AvailabeStageCount - 1];

            // IsStoryStage == 1 就表示 这个是个主要关卡
            if (stageData.IsStoryStage != 1)
            {
                m_helpParticle.transform.localPosition = Vector3.zero;
            }
            else
            {
                m_helpParticle.transform.localPosition = new Vector3(-0.26f, 0f, -0.6f);
            }

            // Scales x and y by 580 times Factor3D and z by a fixed 200; AddStagePartile uses the
            // same scale.
            m_helpParticle.transform.localScale = new Vector3(580f * CapsApplication.Singleton.Factor3D, 580f * CapsApplication.Singleton.Factor3D, 200f);
            m_helpParticle.GetComponent<ParticleSystem>().Play(true);

            // Child animators named "REF_064" are switched on only while the effect is visible to
            // the map camera.
            bool showIn3d = Utils.IsShowInCamera(m_map.GetCamera(), m_helpParticle);

            Animator[] animetors = m_helpParticle.GetComponentsInChildren<Animator>(true);
            foreach (Animator ani in animetors)
            {
                if (ani.gameObject.name == "REF_064")
                {
                    ani.gameObject.SetActive(showIn3d);
                }
            }

            m_isNextLevel = false;
        }
        else
        {
            m_helpParticle.GetComponent<ParticleSystem>().Stop();
            m_helpParticle.SetActive(false);
        }
    }

    /// <summary>
    /// Instantiates a new opening effect under the 1-based stage's button on each call.
    /// </summary>
    public void AddStagePartile(int stageNumber)
    {
        Object effectPrefab = Resources.Load("LevelOpenedEffect");
        GameObject effectObj = Instantiate(effectPrefab) as GameObject;
        effectObj.transform.parent = m_stageBtns[stageNumber - 1];
        effectObj.transform.localPosition = Vector3.zero;
        effectObj.transform.localScale = new Vector3(580f * CapsApplication.Singleton.Factor3D, 580f * CapsApplication.Singleton.Factor3D, 200f);
        effectObj.GetComponent<ParticleSystem>().Play(true);
    }

    /// <summary>
    /// The map reports which stage's friend group was clicked; the click is forwarded to that
    /// group, and unknown keys are ignored.
    /// </summary>
    public void OnFriendIconClicked()
    {
        if (GlobalVars.UseSFX)
        {
            AudioController.Play("Button");
        }

        int tClickFriendList = m_map.GetClickedFriendList();
        Debug.Log("m_curClickFriendList " + tClickFriendList);
        if (mFriendIconDic.ContainsKey(tClickFriendList))
        {
            mFriendIconDic[tClickFriendList].OnClickFirstHead();
        }
    }

    /// <summary>
    /// Records the clicked stage on the map, then runs the shared handler, which reads it back.
    /// </summary>
    public void OnStageClicked(int stage)
    {
        m_map.SetClickedStage(stage);

        OnStageClicked();
    }

    /// <summary>
    /// 点击关卡后显示关卡详细信息
    /// </summary>
    public void OnStageClicked()
    {
        UIMask.Block = false;       //不知啥子原因，影响按钮得点击事件！暂时先清空，后面有一个全屏事件，无法取消掉的问题还有待解决
        // During the map FTUE a click is ignored unless the FTUE window allows touch. That
        // permission is cleared on each handled click.
        UIFTUE tempUI = UIWindowManager.Singleton.GetUIWindow<UIFTUE>();

        if (GlobalVars.InMapFTUE && !tempUI.m_canTouchMap)
        {
            return;
        }

        if (tempUI != null)
        {
            tempUI.m_canTouchMap = false;
        }
        
        SetStageHelp(false);

        if (GlobalVars.UseSFX)
        {
            AudioController.Play("Button");
        }

        // LastStage follows the clicked stage, so the map scrolls back to it next time it is
        // shown.
        GlobalVars.CurStageNum = m_map.GetClickedStage();
        GlobalVars.CurStageData = StageData.CreateStageData();

        GlobalVars.LastStage = GlobalVars.CurStageNum;

        // With no hearts left, the hearts window is told to open stage info after it closes.
        if (GlobalVars.HeartCount <= 0)
        {
            UIWindowManager.Singleton.GetUIWindow<UINoMoreHearts>().NeedOpenStageInfoAfterClose = true;
            UIWindowManager.Singleton.GetUIWindow<UINoMoreHearts>().ShowWindow();
        }
        else
        {
            //加载本关信息
            GlobalVars.CurStageData.LoadStageData(GlobalVars.CurStageNum);
            // A story stage that is still locked and lies beyond the unlocked count opens the
            // unlock window; otherwise stage info and friend info open, and the 3D camera moves.
            int unlockStageCount = GlobalVars.getUnlockStageCount();
            GlobalVars.m_unlockData.clear();
            if (GlobalVars.CurStageData.IsStoryStage == 1 && GlobalVars.CurStageData.NotUnlockStoryFlag == 0 &&
                GlobalVars.CurStageNum>unlockStageCount)
            {
                UIUnlockStage.Instance.show();
            }
            else
            {
                UIWindowManager.Singleton.GetUIWindow<UIStageInfo>().ShowWindow();

                if (GlobalVars.Use3DMap)
                {
                    Map.CameraMove(true);
                }

                UIWindowManager.Singleton.GetUIWindow<UIFriendStageInfo>().mCurrentStage = GlobalVars.CurStageNum;
                UIWindowManager.Singleton.GetUIWindow<UIFriendStageInfo>().ShowWindow();
            }
        }

    }

    public void MoveTo(Vector3 pos)
    {
        m_map.MoveTo(pos);
    }

    /// <summary>
    /// Returns the z of the map camera target's local position.
    /// </summary>
    public float GetCameraPositionZ()
    {
        Transform tra = m_map.GetCameraTarget();
        return tra.localPosition.z;
    }

    /// <summary>
    /// Casts a ray through the screen point from the map camera and returns every hit;
    /// Physics.RaycastAll does not sort them by distance.
    /// </summary>
    public RaycastHit[] GetCameraAllHit(Vector3 screenpoint)
    {
        Camera cam = m_map.GetCamera();
        Ray ray = cam.ScreenPointToRay(screenpoint);
        return Physics.RaycastAll(ray);
    }
}
