using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;
using Xunit;

static class GameTables
{
    static CClient s_client;

    // The client as the game starts it (a screen's Awake runs CClient.Init, which loads every control's table),
    // started again whenever another test has begun a fresh game.
    public static T Control<T>(CControl.EControlID id) where T : CControl
    {
        if (s_client == null || s_client != CSingleton<CClient>.Instance)
        {
            FreshGame.Start();
            new GameObject("UI Root").AddComponent<CUI>();
            CSingleton<CClient>.Instance.Init();
            s_client = CSingleton<CClient>.Instance;
        }
        return (T)CSingleton<CClient>.Instance.Control(id);
    }
}

public class GameRuleTests
{
    static CItemControl Items => GameTables.Control<CItemControl>(CControl.EControlID.CI_START_INIT);
    static CUnitControl Units => GameTables.Control<CUnitControl>(CControl.EControlID.CI_UNIT_CONTROL);

    // The shop, rewards and inventory make items with NewItem and show CalcItemPower.
    [Fact]
    public void NewItemTakesItsTableValuesAndItsPowerFollowsThePart()
    {
        CItem bow = Items.NewItem(0, 2);
        Assert.Equal((2, 2, 2, 1), (bow.ENHANCE, bow.ENHANCE_PLUS, bow.LEVEL, bow.Count));
        Assert.Equal(Units.GetItemAttack(2, 2, 2), Items.CalcItemPower(bow));
        Assert.True(Items.CalcItemPower(bow) > 0);

        CItem armor = Items.NewItem(0, 100002);
        Assert.Equal(Units.GetItemShield(2, 2, 2), Items.CalcItemPower(armor));
        Assert.Equal(0, Items.CalcItemPower(armor, 0));   // no magic count: no power
        Assert.Null(Items.NewItem(0, 424242));
    }

    // The upgrade screen asks CalcItemLevelup what the next step costs and gives.
    [Fact]
    public void LevelupMovesUpAChapterThenLevelsAndStopsAtTheMaximum()
    {
        int magic = 0, chapter = 0, level = 0, power = 0, price = 0;
        CItem bow = Items.NewItem(0, 1);
        int before = Items.CalcItemPower(bow);
        CItemPrice row = Items.GetItemPrice(bow.ENHANCE_PLUS, bow.ENHANCE, bow.LEVEL);

        Assert.True(Items.CalcItemLevelup(bow, 3, ref magic, ref chapter, ref level, ref power, ref price));
        Assert.Equal((2, 1), (chapter, magic));
        Assert.True(power >= before);
        Assert.True(level == 0 || Items.CalcItemPower(bow, 1, 2, level - 1) < before);  // the lowest level that keeps the power
        Assert.Equal(row.GetChapterup(CItemInfo.e_Part.weapon), price);

        Assert.True(Items.CalcItemLevelup(bow, 1, ref magic, ref chapter, ref level, ref power, ref price));
        Assert.Equal((1, 1, 2), (chapter, magic, level));
        Assert.Equal(Items.CalcItemPower(bow, 1, 1, 2), power);
        Assert.Equal(row.GetLevelup(CItemInfo.e_Part.weapon), price);

        bow.LEVEL = bow.Info.maxLevel;
        Assert.False(Items.CalcItemLevelup(bow, 1, ref magic, ref chapter, ref level, ref power, ref price));
    }

    // Results and the profile turn total experience into a level and the share of the level done.
    [Fact]
    public void ExperienceAndLevelAgree()
    {
        for (int level = 1; level <= 6; level++)
        {
            int start = Units.LevelToExp(level);
            Assert.Equal(Units.LevelNeedExp(level), Units.LevelToExp(level + 1) - start);
            Assert.Equal(level, Units.ExpToLevel(start));
            Assert.Equal(level, Units.ExpToLevel(start + Units.LevelNeedExp(level) - 1));
            Assert.Equal(0, Units.LevelToGainExp(start));
            Assert.Equal(5, Units.LevelToGainExp(start + 5));
        }
    }

    // Units and item power grow with level; a rune takes the gem factor where a weapon takes the item factor.
    [Fact]
    public void StatsGrowWithLevel()
    {
        for (int n = 1; n < 8; n++)
        {
            Assert.True(Units.GetHP(n + 1) > Units.GetHP(n));
            Assert.True(Units.GetAttack(n + 1) > Units.GetAttack(n));
            Assert.True(Units.GetShield(n + 1) > Units.GetShield(n));
            Assert.True(Units.GetItemAttack(1, 1, n + 1) > Units.GetItemAttack(1, 1, n));
        }
        Assert.Equal(Units.GetItemCoLevel(1, 2, 0), Units.GetItemCoLevel(1, 1, CUnitControl.iChapLevelIncrea));
        float ratio = (float)Units.GetRuneAttack(3, 3, 3) / Units.GetItemAttack(3, 3, 3);
        Assert.Equal(CItemPrice.m_fAccessoryBoxPriceMultiplier / CUnitControl.fScaleBase, ratio, 0.01);  // both truncated
    }

    // The bitmap-font label (Gulim12Text) builds a 12-pixel quad per glyph, each line 13 pixels below the one before;
    // a line break opens a line also at the start of the text or right after another break.
    [Fact]
    public void BitmapLabelOpensALineAtEachBreak()
    {
        var label = new GameObject("label").AddComponent<Gulim12Text>();
        label.verticalFontAlign = Gulim12Text.VerticalFontAlign.Top;
        label.material = (Material)Resources.Load("Resource Pack/Font/gulim_12pt", typeof(Material));
        label.material.mainTexture = new Texture2D(512, 256);   // the font's atlas (not among the Resources)

        label.Text = "\n12";
        Assert.Equal(-12f, label.GetComponent<MeshFilter>().sharedMesh.vertices[0].y);   // the top of the second line
        label.Text = "1\n\n2";
        Vector3[] quads = label.GetComponent<MeshFilter>().sharedMesh.vertices;
        Assert.Equal(2 * 13f, quads[0].y - quads[4].y);                                // 2 on the third line
    }

    // The nickname screens refuse a name that holds a listed word anywhere, in any case.
    [Fact]
    public void ForbiddenNameCheckFindsListedWordsInsideNames()
    {
        GameTables.Control<CItemControl>(CControl.EControlID.CI_START_INIT);
        var names = CSingleton<Table.CTableForbiddenNames>.Instance;

        Assert.Equal(2, names.CheckForibbdenNames("  xxAdMiNxx ", out string word));
        Assert.Equal("admin", word);
        Assert.Equal(2, names.CheckForibbdenNames("bigm", out word));   // a two-letter word at the end
        Assert.Equal("gm", word);
        Assert.Equal(0, names.CheckForibbdenNames("archer", out _));
        Assert.Equal(0, names.CheckForibbdenNames("g", out _));
    }

    // The lobby keeps the game server's event list (GS_C_EVENT_LIST); a gold, life or gem purchase's reply picks the
    // list's groups of its kind and takes their event item. A new list replaces the old one with the groups picked from it,
    // and each purchase picks only the groups of its own kind.
    [Fact]
    public void ANewEventListDropsTheGroupsPickedFromTheOldOne()
    {
        var events = GameTables.Control<CEventControl>(CControl.EControlID.CI_EVENT_CONTROL);
        GameServer.CGamePacket.GS_C_EVENT_LIST List(params (int group, E_EVENT_TYPE type)[] groups)
        {
            var list = new GameServer.CGamePacket.GS_C_EVENT_LIST();
            list.eventList.array = groups.Select(g =>
            {
                var item = new GameServer.CGamePacket.PackEvent();
                (item.index.n, item.detail.n, item.btnType.n) = (g.group, g.group * 10, (byte)g.type);
                (item.start_time.time, item.end_time.time) = (DateTime.Now.AddDays(-1), DateTime.Now.AddDays(1));
                return item;
            }).ToArray();
            return list;
        }

        events.SetEventList(List((1, E_EVENT_TYPE.gold_buy)));
        Assert.True(events.CheckEventEnable(E_EVENT_TYPE.gold_buy));
        Assert.Equal(10, events.GetEventItem().iIndex);
        events.SetEventList(List((2, E_EVENT_TYPE.life_buy)));
        Assert.True(events.CheckEventEnable(E_EVENT_TYPE.life_buy));
        Assert.Equal(20, events.GetEventItem().iIndex);

        events.SetEventList(List((1, E_EVENT_TYPE.gold_buy), (2, E_EVENT_TYPE.life_buy)));
        Assert.True(events.CheckEventEnable(E_EVENT_TYPE.gold_buy));
        Assert.True(events.CheckEventEnable(E_EVENT_TYPE.life_buy));
        Assert.Equal(20, events.GetEventItem().iIndex);
    }

    // The logout (CUI.ReStartGame on the logout button) resets the quests' progress; the next login's quest list
    // (GS_C_QUEST_LIST) links each quest to its prerequisite in the quest table again, so one whose prerequisite is
    // not done stays hidden.
    [Fact]
    public void AfterTheLogoutsResetAQuestStillWaitsForItsPrerequisite()
    {
        var quests = GameTables.Control<CQuestControl>(CControl.EControlID.CI_QUEST_CONTROL);
        quests.ResetQuest();
        quests.SetQuestProcess(new GameServer.CGamePacket.GS_C_QUEST_LIST());
        Assert.False(quests.QuestProcessList[1].HasPreviousQuest);
        Assert.True(quests.QuestProcessList[2].HasPreviousQuest);   // after quest 1
    }

    // AI skill choice and monster placement draw from the shared table at the server's seed.
    [Fact]
    public void RandomTableDrawsAtSeedPlusOffsetAndWraps()
    {
        GameTables.Control<CItemControl>(CControl.EControlID.CI_START_INIT);
        var table = CSingleton<CRandomTable>.Instance;
        int[] values = XDocument.Load(Application.streamingAssetsPath + "/randomTable.xml").Root
            .Elements().Select(e => int.Parse(e.Attributes().First().Value)).ToArray();

        table.SetRandomSeed(values.Length - 2);
        Assert.Equal(values[values.Length - 1] % 10 + 5, table.GetRandom(1, 5, 15));
        Assert.Equal(values[1] % 10 + 5, table.GetRandom(3, 5, 15));       // wraps past the end
        Assert.Equal(7, table.GetRandom(3, 7, 7));
        table.SetRandomSeed(0);
        Assert.Equal(values[0] * 0.01f % 4f - 2f, table.GetRandom(0, -2f, 2f), 2);

        int seed = table.CreateSeed();
        Assert.InRange(seed, 0, values.Length - 1);
        Assert.Equal(seed, table.GetRandomSeed());
    }
}

public class LotteryOddsTests
{
    static CItemControl Items => GameTables.Control<CItemControl>(CControl.EControlID.CI_START_INIT);

    // Bot gear (PVP bots, the lottery's normal pick) draws its magic count from the LotteryNormal
    // buckets: bucket k of n maps to 2k/(n-1) on a scale from 1 through the level to the cap.
    [Fact]
    public void MagicCountFollowsTheLotteryNormalBuckets()
    {
        int[] rates = Items.p_pLotteryNormalProb;          // cumulative 10, 40, 70, 90, 100
        int[] values = { 1, 4, 6, 9, 12 };                 // level 6, cap 12
        var counts = new int[values.Length];
        CDefine.RANDOM = new System.Random(3);
        const int draws = 5000;
        for (int i = 0; i < draws; i++)
            counts[Array.IndexOf(values, Items.PickBotEquipItem(CItemInfo.e_Part.weapon, 1, 6).ENHANCE_PLUS)]++;
        for (int k = 0; k < values.Length; k++)
            Assert.Equal((rates[k] - (k == 0 ? 0 : rates[k - 1])) / 100.0, counts[k] / (double)draws, 0.03);

        CSingleton<CClient>.Instance.GameMode.isReplay = true;   // a replay draws nothing
        try { Assert.Equal(1, Items.PickBotEquipItem(CItemInfo.e_Part.weapon, 1, 12).ENHANCE_PLUS); }
        finally { CSingleton<CClient>.Instance.GameMode.isReplay = false; }
    }

    // Shop and upgrade prices scale by part: weapon, armour and the three accessories each by their factor.
    [Fact]
    public void PricesScaleByPart()
    {
        CItemPrice row = Items.GetItemPrice(3);
        int Scaled(float factor) => (int)(row.Sell * factor) + 1;
        Assert.Equal(Scaled(CItemPrice.m_fWeaponBoxPriceMultiplier), row.GetSell(CItemInfo.e_Part.weapon));
        Assert.Equal(Scaled(CItemPrice.m_fArmorBoxPriceMultiplier), row.GetSell(CItemInfo.e_Part.armor));
        Assert.Equal(Scaled(CItemPrice.m_fAccessoryBoxPriceMultiplier), row.GetSell(CItemInfo.e_Part.ring));
        Assert.Equal(row.Sell, row.GetSell(CItemInfo.e_Part.pet));
    }
}
