using System.IO;
using UnityEngine;
using Xunit;
using static TestSetup;

// The inventory, the shops, the event shop and the lottery board from the lobby, as a player uses them; the stand-in
// game server keeps the account (servers.json, seed 2) and answers each request from it.
public class ShopInventoryTests
{
    // The weapon tab's two bows and the armor: equip, detail, sell, upgrade, a failed rarity try, the other tab, the
    // list mode, a shop slot's long press, and a gem item dearer than the cash held, which opens the gem shop.
    [Fact]
    public void InventoryEquipsSellsUpgradesAndRaisesRarity()
    {
        using var servers = new StandInServers();
        var run = Lobby();
        run.OpenEgg();
        run.Do("click Btt_inventory");
        run.WaitUntil(() => run.Text("txt_item_title902") == "Hunter Bow");
        run.WaitUntil(() => run.Text("txt_slot_count") == "(1 of 3)");

        run.Do("click Btt_equip");
        run.WaitUntil(() => run.Shows("txt_equip901"));
        run.Do("click Btt_inven_info");
        Assert.Equal("Training Bow", run.Text("popup_item_name"));
        run.Do("click Btt_close_detail");

        run.Do("click Btt_inven_upgrade");
        Assert.Equal("151", run.Text("popup_txt_cost_num"));
        run.Do("click Btt_upgrade");
        run.WaitUntil(() => run.Text("gold_count") == "4,849" && run.Text("popup_item_after_Lv") == "Lv  +2 / 10");
        run.Player.Wait(2.5f);
        run.Do("click Btt_close_upgrade");
        Assert.False(run.Shows("Btt_upgrade"));

        run.Do("click Btt_inven_rarity");
        Assert.Equal(("201", "30%"), (run.Text("popup_txt_gold_num"), run.Text("popup_txt_Probability_of_success_gold")));
        run.Do("click Btt_rarity_up_gold");
        run.WaitUntil(() => run.Shows("popup_equipment_levelup_fail(Clone)"));
        Assert.Equal("4,648", run.Text("gold_count"));
        run.WaitUntil(() => run.Text("popup_txt_Probability_of_success_gold_add") == "+5%");
        run.Do("click Btt_close_upgrade");

        run.Do("click Btt_arrow_Right");
        run.WaitUntil(() => run.Text("txt_slot_count") == "(2 of 3)");
        run.Do("click Btt_inven902");
        Assert.Equal("91", run.Text("popup_txt_cost_num"));
        run.Do("click Btt_sell");
        run.WaitUntil(() => run.Text("gold_count") == "4,739");
        Assert.Equal("Sell your equipment and has obtained a 91gold.", run.Text("txt_popup_set_ok_contents9999"));
        run.Do("click Btt_popup_set_ok9999");

        run.Do("click Btt_inven_main_armor", "wait 1", "click Btt_sort");
        run.WaitUntil(() => run.Shows("seleted_tab_armor") && run.Text("txt_item_title901") == "Leather Armor");
        Assert.Equal("Inventory", run.Text("txt_sort_num"));

        run.Do("click Btt_inven_main_amulet");
        run.WaitUntil(() => run.Text("txt_item_title300001") == "Power Shot");
        run.Do("click Btt_arrow_Left");
        run.WaitUntil(() => run.Text("txt_slot_count") == "(1 of 2)");
        run.Do("press Btt_inven300001", "wait 1.2", "release Btt_inven300001");
        Assert.Equal("Lv.1 / 10", run.Text("popup_item_LvSetItemInfomation"));
        run.Do("click Btt_close_detailSetItemInfomation");
        Assert.False(run.Shows("popup_item_detail02_Panel(Clone)SetItemInfomation"));

        run.Do("click Btt_inven_main_next");
        run.WaitUntil(() => run.Shows("Btt_inven800001") && run.Shows("Btt_inven_buy"));
        // Until the tab's items have come and its current slot is set, the buy button still holds the last tab's item.
        run.Player.Wait(1f);
        run.Do("click Btt_inven_buy");
        run.WaitUntil(() => run.Text("popup_item_name_Shop_Popup") == "Gems");
    }

    // Upgrading an item of a lower chapter than the player's (the bow at chapter 0; stage 1 is chapter 1) asks first to
    // raise its chapter; OK sends the chapter-up, which the game server charges in gold.
    [Fact]
    public void UpgradeBelowThePlayersChapterSendsTheChapterUp()
    {
        using var servers = new StandInServers(Data("{ \"uidx\": 1, \"idx\": 1, \"kind\": 1, \"level\": 1,",
            "{ \"uidx\": 1, \"idx\": 1, \"kind\": 1, \"level\": 0,"));
        var run = Lobby();
        run.OpenEgg();
        run.Do("click Btt_inventory");
        run.WaitUntil(() => run.Text("txt_item_title902") == "Hunter Bow");
        run.Do("click Btt_inven_upgrade", "click Btt_upgrade");
        Assert.Equal("Chapter up", run.Text("txt_popup_set_ok_no_contents9999"));
        run.Do("click Btt_popup_set_ok_no_ok9999");
        run.WaitUntil(() => run.Text("gold_count") == "4,849");
        Assert.Contains("<- C_GS_RARITY_UP_ITEM", servers.Log);
    }

    // From the lottery's top bar: a gold pack, then a life pack; a gem pack the store leaves unpaid is refused with no
    // receipt, and one the test's store pays for is saved as a receipt, reported to the game server and deleted.
    [Fact]
    public void ShopsSellPacksAndTheStoreDecidesGems()
    {
        using var servers = new StandInServers();
        var run = Lobby();
        run.Do("click Btt_gacha", "wait 1", "key Escape");
        run.WaitUntil(() => run.Shows("Btt_pick"));

        run.Do("click Btt_gold_set");
        Assert.Equal(("Gold", "+1,000"), (run.Text("popup_item_name_Shop_Popup"), run.Text("txt_cost_count1")));
        run.Do("click Btt_inven1", "click Btt_shop_buy_item_buypopup");
        run.WaitUntil(() => run.Text("gold_count") == "6,000" && run.Text("cash_count") == "90");
        run.Do("click Btt_popup_set_ok9999", "click Btt_life_set", "click Btt_inven2");
        Assert.Equal("9", run.Text("popup_txt_cost_num_buypopup"));
        run.Do("click Btt_shop_buy_item_buypopup");
        run.WaitUntil(() => run.Text("life_count") == "x 16/7" && run.Text("cash_count") == "81");

        string receipt = Path.Combine(Application.persistentDataPath, "Shoot.rpt");
        run.Do("click Btt_popup_set_ok9999", "click Btt_cash_set");
        run.WaitUntil(() => run.Shows("Btt_inven1"));
        run.Do("click Btt_inven1", "click Btt_shop_buy_item_buypopup");
        run.WaitUntil(() => run.Text("txt_popup_set_ok_contents9999") == "The purchase failed.");
        Assert.Equal("81", run.Text("cash_count"));
        Assert.False(File.Exists(receipt));

        string unpaid = BillingPlugin.purchaseAnswer;
        BillingPlugin.purchaseAnswer = "{\"response\":0,\"developerPayload\":\"order/cash_pack_10\",\"purchaseToken\":\"token-1\","
            + "\"purchaseTime\":\"1\",\"productId\":\"cash_pack_10\",\"orderId\":\"order-1\"}";
        using var watcher = new FileSystemWatcher(Path.GetDirectoryName(receipt), Path.GetFileName(receipt));
        bool written = false;
        watcher.Created += (sender, e) => written = true;
        watcher.EnableRaisingEvents = true;
        try
        {
            run.Do("click Btt_popup_set_ok9999", "click Btt_cash_set");
            run.WaitUntil(() => run.Shows("Btt_inven1"));
            run.Do("click Btt_inven1", "click Btt_shop_buy_item_buypopup");
            run.WaitUntil(() => written && run.Text("cash_count") == "91");
            Assert.Contains("<- C_GS_SHOP_CASH", servers.Log);
            Assert.False(File.Exists(receipt));
            Assert.Equal("You bought 10 Gems.", run.Text("txt_popup_set_ok_contents9999"));
        }
        finally
        {
            BillingPlugin.purchaseAnswer = unpaid;
        }
    }

    // An event (GS_C_EVENT_SHOP) shows the lobby's event button; its shop offers the event's item at the event's
    // price, and buying it charges that price. The item's option (type 5, value 190) lies at 90% of its chapter's
    // lottery range (100 to 200), above the 80% that marks it rare.
    [Fact]
    public void EventShopSellsAtTheEventPrice()
    {
        using var servers = new StandInServers(Data("\"messages\": {",
            "\"messages\": { \"GS_C_EVENT_SHOP\": { \"eventFailIdx\": 1, \"getNum\": 3600, \"count\": [ 150 ],"
            + " \"eggs\": [ { \"idx\": 100002, \"kind\": 2, \"level\": 2, \"point\": 1, \"kindCount\": 1,"
            + " \"kill\": [ 327870 ] } ] },"));
        var run = Lobby();
        run.WaitUntil(() => run.Shows("Btt_event"));
        run.Do("click Btt_event");
        Assert.Equal(("Scale Armor", "150"), (run.Text("txt_item_title_event0"), run.Text("txt_cost_event0")));
        Assert.True(run.Shows("item_rare_event0"));
        run.Do("click Btt_inven_event0");
        Assert.Equal("150", run.Text("popup_txt_cost_num"));
        run.Do("click Btt_shop_buy_item");
        run.WaitUntil(() => run.Text("gold_count") == "4,850");
        Assert.Equal("You bought Scale Armor.", run.Text("txt_popup_set_ok_contents9999"));
    }

    // The board's three cards (a bow, 300 gold, 10 gems), a reset before a pick, a pick for gold that wins the gem
    // card, the reset refused after it, and the gold card bought for gems.
    [Fact]
    public void LotteryBoardDealsPicksResetsAndSellsACard()
    {
        using var servers = new StandInServers();
        var run = Lobby();
        run.Do("click Btt_gacha", "wait 1", "key Escape");
        run.WaitUntil(() => run.Shows("Btt_pick"));
        Assert.Equal(("Hunter Bow", "+300", "+10"), (run.Text("txt_item_title201"), run.Text("txt_cost_count301"), run.Text("txt_cost_count401")));
        Assert.Equal(("100", "500", "7"), (run.Text("price_pick_00"), run.Text("price_reset_00"), run.Text("txt_cost201")));

        run.Do("click Btt_reset_now_00", "wait 1", "key Escape");
        run.WaitUntil(() => run.Text("gold_count") == "4,500" && run.Shows("Btt_pick"));

        run.Do("click Btt_pick");
        run.WaitUntil(() => run.Text("gold_count") == "4,400");
        run.Do("wait 1", "key Escape");
        run.WaitUntil(() => run.Text("Label_Boom_TL") == "Win!!");
        run.WaitUntil(() => run.Shows("Btt_popup_set_ok_no_noWinning"));
        run.Do("click Btt_popup_set_ok_no_noWinning");
        Assert.Equal(("110", "200", "Rewarded"), (run.Text("cash_count"), run.Text("price_pick_00"), run.Text("txt_disable401")));

        int boards = servers.Log.Split("<- C_GS_GET_LOTTERYBOARD").Length;
        run.Do("click Btt_reset_now_00", "wait 1");
        Assert.Equal(boards, servers.Log.Split("<- C_GS_GET_LOTTERYBOARD").Length);
        Assert.Equal(("4,400", "200"), (run.Text("gold_count"), run.Text("price_pick_00")));

        run.Do("click Btt_inven301");
        Assert.Equal(("2", "Buy now"), (run.Text("popup_txt_cost_num_buypopup"), run.Text("popup_txt_message_buypopup")));
        run.Do("click Btt_shop_buy_item_buypopup");
        run.WaitUntil(() => run.Text("gold_count") == "4,700" && run.Text("cash_count") == "108");
        Assert.Equal("Rewarded", run.Text("txt_disable301"));
    }
}
