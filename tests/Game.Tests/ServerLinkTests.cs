using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using GameServer;
using UnityEngine;
using Xunit;

// With the stand-in servers running, the client goes the game's own way: the version check hands it the game
// server, it logs in, enters the lobby with the account's data and asks for its items.
public class ServerLinkTests
{
    [Fact]
    public void VersionCheckLoginLobbyEntryAndItemRequestReachTheClientsQueue()
    {
        // Disposed at the end of the test, whether it passes or fails.
        using var servers = new StandInServers();
        FreshGame.Start();
        new GameObject("UI Root").AddComponent<CUI>();
        CSingleton<CClient>.Instance.Init();
        CNetClient net = CSingleton<CNetClient>.Instance;

        // Login moves forward only as the client's Update and engine frames run, so both are
        // pumped here, within a 20 s limit.
        RunFramesUntil(() => net.m_bComplete && net.LoginStart);
        var game = (CGameClient)net.GetClient(CNetClient.E_CLIENT.CLIENT_GAME);
        Assert.Equal("127.0.0.1", game.pConnectInfo.strIP);
        Assert.Equal(7002, game.pConnectInfo.iPort);
        Assert.Equal(1001, net.UserSeq);

        game.SendC_GS_MAIN_ENTER(net.ID);
        CGamePacket.GS_C_MAIN_ENTER enter = Next<CGamePacket.GS_C_MAIN_ENTER>(game);
        Assert.Equal((300, 5000, 100, 5), (enter.exp.n, enter.gold.n, enter.cash.n, enter.battery.n));

        game.SendC_GS_INVEN_ITEM();
        CGamePacket.GS_C_INVEN_ITEM items = Next<CGamePacket.GS_C_INVEN_ITEM>(game);
        // Checks the order of the item indexes in the reply as well as their values.
        Assert.Equal(new[] { 1, 100001, 2 }, items.itemList.array.Select(item => item.idx.n));
    }

    static void RunFramesUntil(Func<bool> done)
    {
        var clock = Stopwatch.StartNew();
        while (!done())
        {
            Assert.True(clock.Elapsed < TimeSpan.FromSeconds(20), "no login within 20 s");
            CSingleton<CClient>.Instance.Update();
            EngineHost.RunFrame(PlayerHost.FrameStep);
            Thread.Sleep(10);
        }
    }

    /// <summary>
    /// Polls every 10 ms for up to 10 s, passing over any packet of another type, and throws a
    /// TimeoutException naming T if none comes.
    /// </summary>
    static T Next<T>(CGameClient client) where T : class
    {
        var clock = Stopwatch.StartNew();
        while (clock.Elapsed < TimeSpan.FromSeconds(10))
        {
            if (client.GetPostProcessPacket() is T reply)
                return reply;
            Thread.Sleep(10);
        }
        throw new TimeoutException("no " + typeof(T).Name);
    }
}
