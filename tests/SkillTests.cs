/*
 * Exercises the map's skill board: unlocking by player level and stage, upgrades paid in moon
 * scrap, equipping to and unloading from slots, the offer to buy moon scrap on a shortfall, and
 * the skill tutorial. Each test enters the map with preset GlobalVars and saved arrays, then acts
 * through skill cells or tutorial handlers. It checks labels, GlobalVars and the SkillsData and
 * SkillSlot arrays in the save. Cell finds a skill's cell in the board grid, Saved reads an int
 * array from ArkEncodingIntArrayData, and ConfirmBox taps OK on the message box that an upgrade
 * opens.
 */
using System.Globalization;
using UnityEngine;
using Xunit;

public class SkillTests : GameTest
{
	static UISkillCell Cell(SkillType skill) =>
		UISkill.Instance.m_grid.GetComponentsInChildren<UISkillCell>().First(c => c.m_skill == skill);

	static int[] Saved(string key, int length) => SaveDataInJson.Instance.GetIntArray(key, "ArkEncodingIntArrayData", length);

	static void ConfirmBox()
	{
		UIMessageBox box = MapScene.Window<UIMessageBox>();
		Assert.True(box.Visible);
		MapScene.Tap(box, "OKBtn");
	}

	[Fact]
	public void SkillBoardFollowsPlayerLevelAndUpgradesEquipsAndUnloads()
	{
		// On a machine that writes decimals with a comma the skill table still reads "0.05" as 5%.
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		MapScene.Enter(() =>
		{
			GlobalVars.AvailabeStageCount = GlobalVars.HeadStagePos = 36;
			GlobalVars.m_Player.m_curLevel = 12;
			GlobalVars.m_Player.m_MoonScrap.RealValue = 15;
			// Mega Combos sits at index 0 at level 0, and index 1 is at level 1, which lets the
			// Bonus cell be equipped later.
			SaveDataInJson.Instance.SetIntArray("SkillsData", new[] { 0, 1, 0, 0, 0, 0, 0, 0, 0, 0 });
		});
		UISkill board = UISkill.Instance;
		board.show();
		Run(0.1f);
		Assert.True(board.IsShow);
		Assert.Equal("Lv.12", board.PlayerLevel.text);
		Assert.Equal("15", board.moonScrapNum.text);
		Assert.False(board.m_skillSlot2.activeSelf);
		Assert.True(board.m_skillSlot3.activeSelf);
		// At player level 12 two slots are available.
		Assert.Equal(2, GlobalVars.m_AvailableSlotNum);
		Assert.Equal("Empty", board.Buf1_1.text);
		UISkillCell locked = Cell(SkillType.SK_CorrectCrush);
		Assert.True(locked.m_StrengthenbtnInactive.activeSelf);
		// Correct Crush stays locked until level 15.
		Assert.Equal("Lv.15", locked.m_Requirement.text);
		UISkillCell mega = Cell(SkillType.SK_MegaCombos);
		Assert.Equal("Lv.0", mega.m_skillLevel.text);
		// The first upgrade costs 10 of the 15 scraps, leaving 5.
		Assert.Equal("10", mega.m_needMoonScrap.text);
		Assert.False(mega.m_EquipBtn.gameObject.activeSelf);

		UICamera.Click(mega.m_StrengthenBtn.gameObject);
		ConfirmBox();
		Assert.Equal(1, SkillManager.GetSkill(SkillType.SK_MegaCombos).m_curLevel);
		Assert.Equal(5, GlobalVars.m_Player.m_MoonScrap.RealValue);
		Assert.Equal(1, Saved("SkillsData", 10)[0]);
		Assert.Equal("5", board.moonScrapNum.text);
		Assert.Equal("Lv.1", mega.m_skillLevel.text);
		// At level 1 the cell shows the next level's rate of 6%, while the equipped summary shows
		// 5%.
		Assert.Equal("Next level: 6%", mega.m_skillRate.text);
		Assert.True(mega.m_EquipBtn.gameObject.activeSelf);

		UICamera.Click(mega.m_EquipBtn.gameObject);
		// Mega Combos is stored as 1 in SkillSlot and Bonus as 2, each at the index of the slot it
		// fills.
		Assert.Equal(new[] { 1, 0, 0 }, Saved("SkillSlot", 3));
		Assert.Equal("Unload", mega.m_Equip.text);
		Assert.Equal("Mega Combos 5%", board.Buf1_1.text);
		// With the first slot emptied, the summary shows the bonus still equipped, not the old one.
		UISkillCell bonus = Cell(SkillType.SK_Bonus);
		UICamera.Click(bonus.m_EquipBtn.gameObject);
		mega.onUnloadClicked();
		Assert.Equal(new[] { 0, 2, 0 }, Saved("SkillSlot", 3));
		Assert.Equal("Equip", mega.m_Equip.text);
		Assert.Equal("Bonus 5%", board.Buf1_1.text);
		bonus.onUnloadClicked();
		Assert.Equal(new[] { 0, 0, 0 }, Saved("SkillSlot", 3));
		Assert.Equal("Empty", board.Buf1_1.text);

		// With 5 scraps left, the next upgrade opens no confirm box. Instead it offers two
		// MoonScrap_100 packs, and the level stays 1.
		mega.onStrengthenClicked();
		Assert.False(MapScene.Window<UIMessageBox>().Visible);
		Assert.True(UIBuyItem.Instance.m_isShow);
		Assert.Equal("MoonScrap_100", UIBuyItem.Instance.m_icon.spriteName);
		Assert.Equal(2, UIBuyItem.Instance.m_currentNum);
		Assert.Equal(1, SkillManager.GetSkill(SkillType.SK_MegaCombos).m_curLevel);
	}

	[Fact]
	public void ShortfallOffersAPackSizedToItAndSkillsStayLockedUpToStage35()
	{
		MapScene.Enter(() =>
		{
			GlobalVars.AvailabeStageCount = GlobalVars.HeadStagePos = 36;
			GlobalVars.m_Player.m_curLevel = 12;
			GlobalVars.m_Player.m_MoonScrap.RealValue = 5;
			SaveDataInJson.Instance.SetIntArray("SkillsData", new[] { 0, 3, 0, 0, 0, 9, 0, 0, 0, 0 });
		});
		UISkill.Instance.show();
		// With 5 scraps, the offered pack and count follow the shortfall for each skill's current
		// level.
		foreach (var (skill, pack, count) in new[] {
			(SkillType.SK_MegaCombos, "MoonScrap_100", 1),
			(SkillType.SK_Bonus, "MoonScrap_100", 4),
			(SkillType.SK_RocketedCross, "MoonScrap_1000", 2) })
		{
			Cell(skill).onStrengthenClicked();
			Assert.Equal(pack, UIBuyItem.Instance.m_icon.spriteName);
			Assert.Equal(count, UIBuyItem.Instance.m_currentNum);
		}

		// At stage 35 the skills lock again and the map HUD hides the skill tutorial starter.
		GlobalVars.AvailabeStageCount = 35;
		UISkill.Instance.RefreshSkillBoard();
		UISkillCell mega = Cell(SkillType.SK_MegaCombos);
		Assert.Equal("Locked", mega.m_Strengthen.text);
		Assert.False(mega.m_StrengthenBtn.enabled);
		Assert.False(mega.m_EquipBtn.gameObject.activeSelf);
		UIMapHeart hud = MapScene.Window<UIMapHeart>();
		hud.HideWindow();
		hud.ShowWindow();
		Assert.False(hud.m_stUI.gameObject.activeSelf);
		// While locked, even 100 scraps give neither a confirm box nor a buy offer.
		UIBuyItem.Instance.m_currentNum = 0;
		GlobalVars.m_Player.m_MoonScrap.RealValue = 100;
		mega.onStrengthenClicked();
		Assert.False(MapScene.Window<UIMessageBox>().Visible);
		Assert.Equal(0, UIBuyItem.Instance.m_currentNum);
	}

	[Fact]
	public void SkillTutorialGivesMoonScrapThenUpgradesAndEquipsTheFirstSkill()
	{
		MapScene.Enter(() =>
		{
			GlobalVars.AvailabeStageCount = GlobalVars.HeadStagePos = 36;
			GlobalVars.m_Player.m_curLevel = 1;
		});
		UIMapHeart hud = MapScene.Window<UIMapHeart>();
		SkillToturialUI start = hud.m_stUI;
		Assert.True(start.gameObject.activeSelf);
		Assert.True(start.m_startHand.gameObject.activeSelf);
		// skill_toturial records the tutorial step, going from 1 to 4 over the tutorial.
		MapScene.Tap(hud, "toturial");
		Assert.Equal(1, SaveDataInJson.Instance.GetInt("skill_toturial"));
		Assert.True(UISkill.Instance.IsShow);
		Assert.False(start.gameObject.activeSelf);
		SkillPanelTutorial tutorial = UISkill.Instance.m_tutorial;
		Assert.False(tutorial.m_moonPanel.gameObject.activeSelf);
		Run(0.6f);
		Assert.True(tutorial.m_moonPanel.gameObject.activeSelf);

		tutorial.m_moonPanel.onClick();
		Run(0.3f);
		Assert.Equal(2, SaveDataInJson.Instance.GetInt("skill_toturial"));
		// The moon panel grants 200 scraps, and the upgrade then costs 10, leaving 190.
		Assert.Equal(200, GlobalVars.m_Player.m_MoonScrap.RealValue);
		Assert.Equal("Enhance the skill with Moon Scraps.", tutorial.m_bottomTip.text);

		tutorial.onClickUpgrade();
		Assert.True(MapScene.Window<UIMessageBox>().IsInTutorial);
		ConfirmBox();
		Run(1.2f);
		Assert.Equal(1, SkillManager.GetSkill(SkillType.SK_MegaCombos).m_curLevel);
		Assert.Equal(190, GlobalVars.m_Player.m_MoonScrap.RealValue);
		Assert.Equal(3, SaveDataInJson.Instance.GetInt("skill_toturial"));
		Assert.Equal("Equip the skill in a slot.", tutorial.m_bottomTip.text);

		tutorial.onClickEquip();
		Assert.Equal(4, SaveDataInJson.Instance.GetInt("skill_toturial"));
		Assert.Equal(new[] { 1, 0, 0 }, Saved("SkillSlot", 3));
		Run(0.3f);
		Assert.Equal("Drag a skill to move it to another slot.", tutorial.m_bottomTip.text);
		// Each click on the mask moves to the next tip, and the second click closes the tutorial,
		// which the HUD then no longer offers.
		tutorial.gameObject.SendMessage("onClickMask");
		Assert.Equal("Equipped skills work in every stage!", tutorial.m_bottomTip.text);
		tutorial.gameObject.SendMessage("onClickMask");
		Assert.False(tutorial.gameObject.activeSelf);
		hud.HideWindow();
		hud.ShowWindow();
		Assert.False(start.gameObject.activeSelf);
	}
}
