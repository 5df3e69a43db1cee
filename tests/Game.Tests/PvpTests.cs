using Xunit;

public class PvpTests
{
    // From the lobby: the egg opens PVP, the mission screen's PvP button registers (the wait panel, whose cancel takes
    // the registration back), and a lone registration is matched with the server's opponent: the PVP server's room,
    // the play scene with both players, the opponent's card and the first turn; the opponent never answers, so the
    // match falls to the bot, whose shots hit the player as its pet carries it along the map's defender path. The
    // player's shots in the attack turns (where the attack stick shows in place of the dodge set) bring the bot down,
    // which ends the match with the player, who has the more HP left, the winner: the result screen shows the win, and
    // the game server's reply the account's new totals.
    [Fact]
    public void TheEggOpensPvpWhoseSearchMeetsAnOpponentThenTheMatchIsPlayedToItsResult()
    {
        using var servers = new StandInServers();
        var run = new PlayerRun("Title");
        run.ToLobby();
        run.OpenEgg();
        run.Do("click Btt_select_mission");
        run.WaitUntil(() => run.Shows("Btt_PvP"));
        run.Do("click Btt_PvP", "click Btt_play_ready");
        run.WaitUntil(() => run.Text("txt_pvp_wait_contents") == "Searching for an opponent...");
        run.Do("click Btt_pvp_wait_ok");
        run.WaitUntil(() => run.Text("txt_popup_set_ok_contents9999") == "The search was canceled.");

        run.Do("click Btt_popup_set_ok9999", "click Btt_PvP", "click Btt_play_ready");
        run.WaitUntil(() => run.Text("player_name01") == "Rival");
        run.WaitUntil(() => CSingleton<CState>.Instance.curState == CState.E_EVENT_STATES.ESTATE_PLAYING && run.Shows("Btt_avoid_sel_1"));

        var units = (CUnitManager)CSingletonMono<CGamePlay>.Instance.Manager(CManager.EManagerID.MI_UNIT_MANAGER);
        CUnit bot = units.GetOtherUserUnit(CSingleton<CClient>.Instance.GameUser.AccountID);
        Assert.Equal(2001, bot.lUnitServerIndex);
        Assert.Equal(CGameMode.e_TurnType.ready_defense, CSingleton<CClient>.Instance.GameMode.m_eCurrTurn);
        Assert.True(CSingleton<CClient>.Instance.GameMode.NeedPVPNetWork());

        CUnit player = units.GetUserUnit();
        run.WaitUntil(() => player.UnitInfo.CUR_HP < player.UnitInfo.MaxHP, 25);
        Assert.True(CSingleton<CClient>.Instance.GameMode.GetBotGame());
        Assert.Equal(CGameMode.e_TurnType.defense, CSingleton<CClient>.Instance.GameMode.m_eCurrTurn);
        Assert.Equal(20f, player.Move.m_Position.z, 1);
        // The attack stick is faded out through the defense half, the dodge set through the attack half.
        float Alpha(string name)
        {
            UnityEngine.Transform widget = run.Player.Find(name).transform;
            float alpha = widget.GetComponent<UIWidget>().color.a;
            for (UnityEngine.Transform t = widget; t != null; t = t.parent)
                foreach (UIPanel panel in t.GetComponents<UIPanel>())
                    alpha *= panel.alpha;
            return alpha;
        }
        Assert.Equal((0f, 1f), (Alpha("Joystick_attack0"), Alpha("Btt_avoid_sel_1")));

        // Each attack turn: the aim dragged onto the bot, then shots until the turn ends or the bot falls.
        CGameMode mode = CSingleton<CClient>.Instance.GameMode;
        while (bot.UnitInfo.CUR_HP > 0)
        {
            run.WaitUntil(() => mode.m_eCurrTurn == CGameMode.e_TurnType.attack, 30);
            run.Do("wait 1", "drag 640 360 902 582");
            Assert.Equal((1f, 0f), (Alpha("Joystick_attack0"), Alpha("Btt_avoid_sel_1")));
            while (mode.m_eCurrTurn == CGameMode.e_TurnType.attack && bot.UnitInfo.CUR_HP > 0)
                run.Do("press Joystick_attack0", "wait 0.6", "release Joystick_attack0");
        }
        // The fallen bot's HP bar goes a second later, before the result.
        run.WaitUntil(() => run.Player.Find("hp_bar_fillboss") == null || UnityEngine.Application.loadedLevelName != "GamePlay", 20);
        Assert.Equal("GamePlay", UnityEngine.Application.loadedLevelName);
        run.WaitUntil(() => UnityEngine.Application.loadedLevelName == "result" && run.Shows("result_pvp_win"), 20);
        CUserInfo user = CSingleton<CClient>.Instance.GameUser.User_Info;
        run.WaitUntil(() => user.WinCount == 1, 10);
        Assert.Equal((330, 5120, 0, 1020, 15), (user.Exp, user.Gold, user.LoseCount, user.Rating, user.Point));
    }

    // The random draws all take their last choice: the direct bot match opens on the player's attack half.
    class LastDraw : System.Random
    {
        public override int Next(int maxValue) => System.Math.Max(0, maxValue - 1);
    }

    // A direct bot match (the room's isFriend) builds the bot from the player's own level, with one equipped item of
    // each equipment part and a pet, and its card shows its name. Opened on the player's attack half, the match offers
    // the dodge pick in its defense half all the same, and a press takes it.
    [Fact]
    public void TheDirectBotMatchShowsTheBotAndTakesTheDodgePickAfterAnAttackFirst()
    {
        using var servers = new StandInServers(TestSetup.Data("\"isFriend\": false", "\"isFriend\": true"));
        var run = TestSetup.Lobby();
        run.OpenEgg();
        run.Do("click Btt_select_mission");
        run.WaitUntil(() => run.Shows("Btt_PvP"));
        CDefine.RANDOM = new LastDraw();
        run.Do("click Btt_PvP", "click Btt_play_ready");
        run.WaitUntil(() => UnityEngine.Application.loadedLevelName != "select_mission_re");
        CDefine.RANDOM = new System.Random();
        CGameMode mode = CSingleton<CClient>.Instance.GameMode;
        Assert.Equal(CGameMode.e_TurnType.ready_attack, mode.m_eCurrTurn);
        run.WaitUntil(() => run.Text("player_name01") == "Bot");

        var units = (CUnitManager)CSingletonMono<CGamePlay>.Instance.Manager(CManager.EManagerID.MI_UNIT_MANAGER);
        CUser bot = units.GetOtherUserUnit(CSingleton<CClient>.Instance.GameUser.AccountID).cUser;
        for (var part = CItemInfo.e_Part.weapon; part < CItemInfo.e_Part.accessory; part++)
            Assert.NotNull(bot.User_Info.GetItemParts(part));
        Assert.NotNull(bot.User_Info.GetItemParts(CItemInfo.e_Part.pet));

        run.WaitUntil(() => mode.m_eCurrTurn == CGameMode.e_TurnType.ready_defense);
        run.Do("press Btt_avoid_sel_1", "release Btt_avoid_sel_1");
        Assert.Equal(CGameMode.e_TurnType.ready_defense, mode.m_eCurrTurn);
        Assert.False(run.Player.Find("Btt_avoid_sel_1").GetComponent<UnityEngine.Collider>().enabled);
    }
}
