using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using Xunit;

// The client's controls and the game's managers load their tables from a copy of Assets, as the screens start them.
public class ClientLoadTests
{
    static string s_Assets;

    // The Title scene over a copy of Assets (the game writes save.xml beside its tables), made once: the client
    // keeps the paths of its first Init. The screen's Awake runs CClient.Init: ResourceSwitcher, the controls' Init
    // and, through the screen (CUI.LoadFromFileControl), every control's LoadFromFile.
    static void StartTitle()
    {
        if (s_Assets == null)
        {
            string source = AppContext.BaseDirectory;
            while (!Directory.Exists(Path.Combine(source, "Assets", "StreamingAssets")))
                source = Path.GetDirectoryName(source);
            string temp = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
            AppDomain.CurrentDomain.ProcessExit += (sender, e) => Directory.Delete(temp, true);
            s_Assets = Path.Combine(temp, "Assets");
            foreach (string file in Directory.GetFiles(Path.Combine(source, "Assets"), "*", SearchOption.AllDirectories))
            {
                string to = Path.Combine(s_Assets, Path.GetRelativePath(Path.Combine(source, "Assets"), file));
                Directory.CreateDirectory(Path.GetDirectoryName(to));
                File.Copy(file, to);
            }
        }
        LeaveScene();
        EngineHost.Reset();
        EngineHost.SetPaths(Path.Combine(s_Assets, "StreamingAssets"), Path.Combine(s_Assets, "Resources"),
            Path.Combine(s_Assets, "..", "persistent"));
        new GameObject("UI Root").AddComponent<CTitleUI>();
    }

    // A screen that loads the next scene marks itself first, so that its OnDestroy keeps the client (CUI.LoadScene).
    static void LeaveScene()
    {
        var screen = (CUI)UnityEngine.Object.FindObjectOfType(typeof(CUI));
        if (screen != null)
            CSingleton<CGlobalUI>.Instance.LoadingNumber(screen);
    }

    static T Control<T>(CControl.EControlID id) where T : CControl => (T)CSingleton<CClient>.Instance.Control(id);

    [Fact]
    public void EveryControlReportsItsLoadWithTheRowsOfItsTable()
    {
        StartTitle();
        CClient client = CSingleton<CClient>.Instance;

        Assert.Equal(20, client.ControlList.Count);
        Assert.True(client.IsLoadDefaultSettingComplete());
        Assert.True(client.IsControlLoadComplete());

        var items = Control<CItemControl>(CControl.EControlID.CI_ITEM_CONTROL);
        Assert.Equal("item_table_Weapon_Name_2", items.GetItemInfo(2).name);
        Assert.Equal(CItemInfo.e_Part.armor, items.GetItemInfo(100003).partType);
        Assert.Equal("stage_table_stage_Name_2", Control<CMapControl>(CControl.EControlID.CI_MAP_CONTROL).GetMapInfo(2).sz_Name);
        Assert.Equal("Map/stage_3", Control<CMapControl>(CControl.EControlID.CI_MAP_CONTROL).GetMapInfo(3).szMapFile);

        var units = Control<CUnitControl>(CControl.EControlID.CI_UNIT_CONTROL);
        Assert.Equal(CUnitControl.e_Rank.E, units.GetRank(150));        // rank rows: 100 → 1, 300 → 2
        Assert.Equal(5, units.GetRankBonus(CUnitControl.e_Rank.E));
        Assert.Equal(2, units.GetPVPClass(300, 2).m_nClass);              // player_table PVPClass 2 (MaxPoint 300, Chapter 2)

        var shop = Control<CShopControl>(CControl.EControlID.CI_SHOP_CONTROL);
        Assert.Equal(5000, shop.GetShopGold(2).m_iCount);
        Assert.Equal(10, shop.GetShopLife(2).m_iCount);

        var visual = Control<CVisualControl>(CControl.EControlID.CI_VISUAL_CONTROL);
        Assert.Equal(CAnimatorController.e_State.Walk, visual.GetAnimAtString("walk"));
        Assert.NotNull(visual.GetAnimInfo(3));

        var sound = Control<CSoundControl>(CControl.EControlID.CI_SOUND_CONTROL);
        Assert.Equal("fx_mon_001_die", sound.GetMotionSound(1001, "사망"));
        Assert.Equal("voice_woman_hit", sound.GetMotionSound(1, "피격"));

        Assert.Equal("comment_min3_1", Control<CEventControl>(CControl.EControlID.CI_EVENT_CONTROL).GetCommentInfo(3).m_strComment);
        Assert.Equal(500, Control<CDailyControl>(CControl.EControlID.CI_DAILY_CONTROL).GetDailyReward(1, 1).grantValue);
        Assert.Equal(10002, Control<CSkillControl>(CControl.EControlID.CI_SKILL_CONTROL).GetSkillInfo(300001)._S_iMissile);

        var cards = Control<CCardControl>(CControl.EControlID.CI_CARD_CONTROL);
        Assert.Equal("monster_table_monster_Name_1002", cards.GetCardInfo(1002).strName);
        Assert.Equal(4, cards.GetCardInfo(1003).nAnimationIndex);

        var quests = Control<CQuestControl>(CControl.EControlID.CI_QUEST_CONTROL);
        Assert.Equal("quests_table_quests_Name_61", quests.QuestProcessList[61].Name);

        var loading = Control<CLoadingControl>(CControl.EControlID.CI_LOADING_CONTROL);
        Assert.StartsWith("Texture/loading_bg_0", loading.GetLoadingBG());
        Assert.NotEmpty(loading.GetLoadingText());

        Assert.Equal(2, CSingleton<Table.CTableForbiddenNames>.Instance.CheckForibbdenNames("xAdminx", out string word));
        Assert.Equal(0, CSingleton<Table.CTableForbiddenNames>.Instance.CheckForibbdenNames("archer", out word));
        Assert.Equal("Guest", CLocalization.Get("script_name_guest"));   // the screen's CLocalization.Initialize: English
    }

    // On a device whose language writes decimals with a comma, the game started at the title still reads the unit
    // control's balance table's dot decimals as written (arrow_num_table fItem_Factor="1.5", fPvPDamage="0.25").
    [Fact]
    public void BalanceTableDecimalsReadAsWrittenUnderACommaCulture()
    {
        CultureInfo culture = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            new PlayerRun("Title");
            Assert.True(CSingleton<CClient>.Instance.IsControlLoadComplete());
        }
        finally { CultureInfo.CurrentCulture = culture; }

        Assert.Equal(1.5f, CUnitControl.fScaleBase);
        Assert.Equal(0.25f, CUnitControl.fPvPDamage);
    }

    [Fact]
    public void EveryManagerReportsItsLoadWithTheSelectedStage()
    {
        StartTitle();
        // The mission screen's start button: the stage, its map type and scene.
        stMapInfo stage = Control<CMapControl>(CControl.EControlID.CI_MAP_CONTROL).GetMapInfo(1);
        CSingleton<CClient>.Instance.GameMode.m_nStageID = stage.i_MapIdx;
        CSingleton<CClient>.Instance.GameMode.SetMapType(stage.en_MapType, stage.i_PVPMaxUser, false);
        Assert.Equal("GamePlay", stage.sz_MapScene);

        // The GamePlay scene as the player builds it: CGamePlay and its screen, whose Start loads the managers.
        EngineHost.SceneLoader = PlayerScenes.Build;
        LeaveScene();
        Application.LoadLevel(stage.sz_MapScene);
        EngineHost.RunFrame(0.02f);
        var play = (CGamePlay)UnityEngine.Object.FindObjectOfType(typeof(CGamePlay));

        var main = (CGameMain)play.Manager(CManager.EManagerID.MI_GAME_MAIN);
        Assert.Equal(15, main.ManagerList.Count);
        Assert.True(main.IsManagerLoadComplete());

        var map = (CMapManager)play.Manager(CManager.EManagerID.MI_MAP_MANAGER);
        Assert.Equal(CMapCondition.e_Condition.destroy, map.GetMapCondition(2).mCondition);   // stage_1: kill, then action 3
        Assert.Equal(new[] { 3 }, map.GetMapCondition(2).mlstNextScript);
        Assert.NotNull(map.GetMapAction(2));                                            // its wave action
        Assert.Single(map.GetlstMapRegen("w1"));                                        // the wave's regen point
        Assert.True(map.WaveInfo.ContainsKey(1));
        var missiles = (CMissileManager)play.Manager(CManager.EManagerID.MI_MISSILE_MANAGER);
        Assert.Equal("Prefabs/Missile/arrow_001", missiles.GetMissileInfo(10000).strModel);
        Assert.Equal(8f, missiles.GetMissileInfo(2).fSpeed);
        // The stage's wave brings monster 1002 (monster_table), whose missile 1 (missile_table) is loaded ahead too.
        Assert.NotNull(GameObject.Find("ModelPlayer").transform.Find("mon_002(Clone)"));
        Assert.NotNull(GameObject.Find("ModelMissile").transform.Find("mon_arrow_001(Clone)"));
    }
}
