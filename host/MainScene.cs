// The start's part of the "main" scene, which is not written: the map windows, the panels that are
// scene objects (with the inspector links and button joins the scene held), the 3D map objects and
// MapController.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class MainScene
{
	public static void Build()
	{
		UIWindowManager wm = UIWindowManager.Singleton;
		UIMapHeart heart = wm.CreateWindow<UIMapHeart>(false, false);
		// The heart window's m_stUI object gets a UIButton that calls its onClick.
		Join(heart.m_stUI.gameObject, heart.m_stUI.onClick);
		wm.CreateWindow<UIStageInfo>(false, false);
		wm.CreateWindow<UINoMoreHearts>(false, false);
		wm.CreateWindow<UIFriendStageInfo>(false, false);
		wm.CreateWindow<UIArchivement>(false, false);
		wm.CreateWindow<UIRewardCode>(false, false);
		wm.CreateWindow<UIMemoryBox>(false, false);
		wm.CreateWindow<UISkillEffect>(false, false);

		GameObject prefabs = Node("prefabs");
		// The holder is inactive, so the cell templates Make puts under it stay inactive in the
		// hierarchy even after Make activates them, and they never wake; the panels only keep them
		// in m_prefab.
		prefabs.SetActive(false);
		Make<UISkill>("UISkill", null, s =>
		{
			s.m_prefab = Make<UISkillCell>("SkillCell", prefabs, c =>
			{
				Add<UIPlaySound>(c.m_StrengthenBtn.gameObject).audioClip = new AudioClip();
				Join(c.m_StrengthenBtn.gameObject, c.onStrengthenClicked);
				Join(c.m_EquipBtn.gameObject, c.onUnloadClicked);
			}).gameObject;
			Add<UISlider>(s.progressBar.gameObject);
			Add<UIPanel>(s.m_View);
			Join(s.Sk1btn.gameObject, s.onSkillSpace1Clicked);
			Join(s.Sk2btn.gameObject, s.onSkillSpace2Clicked);
			Join(s.Sk3btn.gameObject, s.onSkillSpace3Clicked);
			// m_anchor is already filled by Wire when fix runs, so the close button is a new child
			// of the object the panel shows and hides.
			Join(Node("CloseBtn", s.m_anchor), s.onClose);
			SkillPanelTutorial t = s.m_tutorial;
			Join(t.m_upgradeBtn, t.onClickUpgrade);
			Join(t.m_equipBtn, t.onClickEquip);
			// SendMessage with DontRequireReceiver raises no error if the tutorial has no
			// onClickMask method.
			Join(t.m_mask.gameObject, () => t.SendMessage("onClickMask", SendMessageOptions.DontRequireReceiver));
			Join(t.m_moonPanel.buyBtn.gameObject, t.m_moonPanel.onClick);
			t.m_moonPanel.gameObject.SetActive(false);
			t.gameObject.SetActive(false);
		});
		Make<UIInventory>("UIInventory", null, i =>
		{
			// Both prefab fields share one ItemCell template.
			i.m_prefab = i.m_prefabMoonScrap = Make<UIItemCell>("ItemCell", prefabs, c => Join(c.gameObject, c.onClick)).gameObject;
			Join(Node("CloseBtn", i.m_hideObj), i.onClose);
		});
		Make<UIItemTip>("UIItemTip", null, t => Join(t.gameObject, t.onClick));
		Make<UIStorePanel>("UIStorePanel", null, s =>
		{
			s.m_prefab = Make<UIStoreCell>("StoreCell", prefabs, c => Join(c.gameObject, c.onClick)).gameObject;
			Join(Node("okBtn", s.gameObject), s.onClickOKBtn);
			Join(Node("CloseBtn", s.m_anchor), s.onClose);
		});
		Make<UIBuyItem>("UIBuyItem", null, b =>
		{
			Join(Node("AddBtn", b.m_tween.gameObject), b.onClickAdd);
			Join(Node("SubBtn", b.m_tween.gameObject), b.onClickSub);
			Join(b.m_buyBtn, b.onClickBuy);
			Join(Node("CloseBtn", b.m_tween.gameObject), b.onClose);
		});
		Make<UIBuyConnect>("UIBuyConnect", null, c => Join(Node("OkBtn", c.m_finish), c.onClick));
		Make<UIUnlockItem>("UIUnlockItem", null, u => Join(Node("OkBtn", u.m_anchor), u.onClick));
		Make<UIUnlockStage>("UIUnlockStage", null, u =>
		{
			u.m_textureName = "UnlockStageBg";
			EventDelegate.Callback[] unlock = { u.onUnlockBronze, u.onUnlockGold, u.onUnlockItem };
			EventDelegate.Callback[] routes = { u.onAskFriend, u.onGoldKey, u.onItem };
			// Wire fills a component array with three parts, so each button array holds three
			// entries and the loop pairs them by index.
			for (int i = 0; i < 3; i++)
			{
				Join(u.m_unlockBtns[i].gameObject, unlock[i]);
				Join(u.m_itemBtns[i].gameObject, routes[i]);
			}
			Join(u.m_buyKeyBtn, u.doBuyGoldKey);
			Join(Node("CancelBtn", u.m_confirmTween.gameObject), u.onCancelBuy);
			Join(Node("CloseBtn", u.m_anchor), u.onClose);
			Join(u.m_searchPanel.m_startBtn.gameObject, u.m_searchPanel.onClickStart);
			Join(Node("CloseBtn", u.m_searchPanel.gameObject), u.m_searchPanel.onClickClose);
			// The search shows when the panel hides its anchor, so it stands beside it.
			u.m_searchPanel.transform.parent = u.transform;
			// The timer label moves under the timer object.
			u.m_searchPanel.m_timer.transform.parent = u.m_searchPanel.m_timerObj.transform;
		});
		Make<UIAskFriends>("UIAskFriends", null, a =>
			a.m_prefab = Make<UIFriendCell>("FriendCell", prefabs, c => c.m_button = Add<UIButton>(c.gameObject)).gameObject);

		// The scene's UI camera, with a Camera beside the UICamera.
		Node("Camera", null, typeof(UICamera), typeof(Camera));
		GameObject target = Node("CameraTarget");
		Node("Camera3D", target, typeof(Camera), typeof(TweenPosition));
		// camera3DAnchor follows CameraTarget, which also holds Camera3D.
		Make<CameraAttach>("camera3DAnchor", null, a => a.m_attach = target.transform);
		Make<CameraRay>("CameraRay", null, r => r.m_rayTestCamera = new Camera[0]);
		Node("Map3D");
		GameObject stageObj = StageObj("StageObj", typeof(StageNumber3D));
		StageObj("StoryStageObj", typeof(MeshAtlas));
		GameObject stages = Node("StageObjs");
		// Each stage gets a collider node 60 units further along z: with the 40 stages of
		// GlobalVars.TotalStageCount, Stage1 sits at z 60 and Stage40 at z 2400.
		for (int i = 1; i <= GlobalVars.TotalStageCount; i++)
			Node("Stage" + i, stages, typeof(BoxCollider)).transform.localPosition = new Vector3(0, 0, 60 * i);
		// Instantiate copies the StageObj template with its children, and the copy is placed under
		// Stage1, which is looked up by name.
		GameObject first = (GameObject)UnityEngine.Object.Instantiate(stageObj);
		first.name = "StageObj";
		first.transform.parent = stages.transform.Find("Stage1");
		Node("Point", Node("HeadObj"));
		Node("mission01_windmill1", null, typeof(BoxCollider));
		Node("mission01_windmill2", null, typeof(Animator));
		Node("LevelHelpEffect02", Node("LevelHelpEffect", null, typeof(ParticleSystem)));
		Add<MapController>(Node("MapController"));
	}

	/// <summary>
	/// Makes a stage marker template with Number, Point, labelBg and Star1 to Star3; the caller
	/// picks the component that Number carries.
	/// </summary>
	static GameObject StageObj(string name, Type number)
	{
		GameObject o = Node(name);
		Node("Number", o, number);
		Node("Point", o, typeof(MeshAtlas));
		Node("labelBg", o, typeof(MeshAtlas));
		for (int j = 1; j <= 3; j++)
			Node("Star" + j, o);
		return o;
	}

	/// <summary>A click on go runs the callback, as a button the scene joined in its inspector does.</summary>
	static void Join(GameObject go, EventDelegate.Callback onClick) =>
		EventDelegate.Set((go.GetComponent<UIButton>() ?? go.AddComponent<UIButton>()).onClick, onClick);

	/// <summary>
	/// Creates the object, parents it if a parent is given, then adds the components in the order
	/// given.
	/// </summary>
	static GameObject Node(string name, GameObject parent = null, params Type[] types)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
			go.transform.parent = parent.transform;
		foreach (Type t in types)
			Add(go, t);
		return go;
	}

	static T Add<T>(GameObject go) where T : Component => go.AddComponent<T>();

	/// <summary>
	/// Calls the parameterless generic AddComponent&lt;T&gt;() through reflection, closed over t,
	/// for types known only at run time.
	/// </summary>
	static Component Add(GameObject go, Type t) =>
		(Component)typeof(GameObject).GetMethod("AddComponent", Type.EmptyTypes).MakeGenericMethod(t).Invoke(go, null);

	/// <summary>
	/// A scene object holding T whose empty public references get parts of their own, as the scene's
	/// inspector links would: a child per GameObject/component (three per array), reusing an owner
	/// for a back reference; the parts go under the panel's anchor (m_anchor, m_hideObj or m_tween's
	/// object), which it shows and hides. fix runs before it wakes.
	/// </summary>
	internal static T Make<T>(string name, GameObject parent = null, Action<T> fix = null) where T : Component
	{
		GameObject go = Node(name, parent);
		// The object stays inactive while T is added, wired and fixed, so T wakes only when the
		// object is activated below, with its references already set.
		go.SetActive(false);
		T c = Add<T>(go);
		// The owner list starts with c, so a field typed as c's own class gets c itself.
		Wire(c, new List<Component> { c });
		fix?.Invoke(c);
		go.SetActive(true);
		return c;
	}

	/// <summary>
	/// The names of the fields whose object becomes the parent of the parts made after them.
	/// </summary>
	static readonly string[] s_anchors = { "m_anchor", "m_hideObj", "m_tween" };

	static void Wire(Component c, List<Component> owners)
	{
		GameObject anchor = c.gameObject;
		// OrderBy puts false before true and keeps the original order within each group, so anchor
		// fields come first; a panel with m_label then m_anchor gets m_label made under m_anchor's
		// object.
		foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance).OrderBy(f => !s_anchors.Contains(f.Name)))
		{
			Type t = f.FieldType, e = t.IsArray ? t.GetElementType() : t;
			// Fields already set, and fields of any type other than GameObject, Material or a
			// component, are left alone.
			if (f.GetValue(c) != null || !(e == typeof(GameObject) || e == typeof(Material) || typeof(Component).IsAssignableFrom(e)))
				continue;
			if (t.IsArray)
			{
				// An abstract element type gives an empty array, since Part can't add such a
				// component.
				Array a = Array.CreateInstance(e, e.IsAbstract ? 0 : 3);
				for (int i = 0; i < a.Length; i++)
					a.SetValue(Part(anchor, f.Name + i, e, owners), i);
				f.SetValue(c, a);
			}
			else
				f.SetValue(c, owners.FirstOrDefault(e.IsInstanceOfType) ?? Part(anchor, f.Name, e, owners));
			// Only the first anchor field moves the anchor; the value may be a component or a
			// GameObject.
			if (s_anchors.Contains(f.Name) && anchor == c.gameObject)
				anchor = f.GetValue(c) is Component part ? part.gameObject : (GameObject)f.GetValue(c);
		}
	}

	/// <summary>
	/// Makes one part of the given type under parent: a Material with no object, null for an
	/// abstract type, a bare child for GameObject or Transform, or a child with the component,
	/// which is then wired in turn.
	/// </summary>
	static object Part(GameObject parent, string name, Type type, List<Component> owners)
	{
		if (type == typeof(Material))
			return new Material(null);
		if (type.IsAbstract)
			return null;
		GameObject go = Node(name, parent);
		if (type == typeof(GameObject))
			return go;
		if (type == typeof(Transform))
			return go.transform;
		Component part = Add(go, type);
		// A FlyIcon also gets a sprite and one TweenPosition in m_tweens, on its own object.
		if (part is FlyIcon fly)
		{
			Add<UISprite>(go);
			fly.m_tweens = new UITweener[] { Add<TweenPosition>(go) };
		}
		if (part is UINumWithBg)
			Node("Label", go, typeof(UILabel));
		// Each part gets a new list holding the chain from the Make root down to itself, so
		// siblings don't share owners; reusing owners is what stops two types that refer to each
		// other from nesting parts without end.
		Wire(part, owners.Append(part).ToList());
		return part;
	}
}
