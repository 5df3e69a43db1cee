/*
 * Starts a Listener in the test process and points the singleton game client at it. The handler
 * puts every packet it gets in a blocking queue and answers only the main-enter request, with a
 * fixed nick and gold and the error code the test has set. The second half sets that code, so the
 * client should flag the failed reply and send the same request again.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using GameServer;
using NetworkLibrary;
using NetworkLibrary.Server;
using Xunit;

// CNetClient's game client on loopback: the request its Send method builds reaches the server, and the
// server's reply comes back through ProcessPacket to the queue the screens read.
public class GameLinkTests
{
    /// <summary>
    /// Polls every 10 ms for up to 5 s and returns null on timeout, so a missing reply fails the
    /// type assertion after it instead of hanging.
    /// </summary>
    static T WaitFor<T>(Func<T> poll) where T : class
    {
        var clock = Stopwatch.StartNew();
        T value;
        while ((value = poll()) == null && clock.ElapsedMilliseconds < 5000)
            System.Threading.Thread.Sleep(10);
        return value;
    }

    [Fact]
    public void RequestReachesTheServerAndTheReplyIsQueuedAndAFailedOneIsResent()
    {
        GameTables.Control<CItemControl>(CControl.EControlID.CI_START_INIT);   // default settings
        var received = new BlockingCollection<Packet.PKS_PACKET>();
        Func<Packet.PKS_PACKET> next = () => received.TryTake(out var p, 5000) ? p : null;
        // The handler reads this each time it answers, so setting it later changes only the
        // replies that follow.
        short replyError = 0;
        var listener = new Listener(new CGamePacket(), 0, (link, request) =>
        {
            received.Add(request);
            if (request is CGamePacket.C_GS_MAIN_ENTER)
            {
                var reply = new CGamePacket.GS_C_MAIN_ENTER();
                reply.nick.str = "hero";
                reply.gold.n = 1234;
                reply.sError = replyError;
                link.SendPacket(reply, true);
            }
        });
        listener.Start();
        CNetClient net = CSingleton<CNetClient>.Instance;
        net.Init();
        var game = (CGameClient)net.GetClient(CNetClient.E_CLIENT.CLIENT_GAME);
        try
        {
            game.pConnectInfo.strIP = "127.0.0.1";
            game.pConnectInfo.iPort = listener.Port;
            game.pConnectInfo.lTryConnectTime = -10;   // no earlier attempt
            net.ConnectGameServer();

            Assert.IsType<CGamePacket.C_GS_REQ_LOGIN>(next());   // sent once linked
            game.SendC_GS_MAIN_ENTER("key");
            var sent = Assert.IsType<CGamePacket.C_GS_MAIN_ENTER>(next());
            Assert.Equal("key", sent.strDeviceID.str);
            var back = Assert.IsType<CGamePacket.GS_C_MAIN_ENTER>(WaitFor(() => game.GetPostProcessPacket()));
            Assert.Equal(("hero", 1234), (back.nick.str, back.gold.n));
            Assert.False(game.ExistsErrorPacket());

            replyError = 5;
            game.SendC_GS_MAIN_ENTER("again");
            // Takes the server's copy of this request off the queue, so the next call to next sees
            // the resent one.
            next();
            WaitFor(() => game.GetPostProcessPacket());
            Assert.True(game.ExistsErrorPacket());
            // The request that comes back still carries "again", so this resends the request that
            // failed rather than building a new one.
            Assert.True(game.SendC_GS_ErrorPacket());
            Assert.Equal("again", Assert.IsType<CGamePacket.C_GS_MAIN_ENTER>(next()).strDeviceID.str);
        }
        finally
        {
            // The client is a process-wide singleton, so it is cleared for the tests that follow
            // even when an assertion fails.
            net.Clear();
            listener.Stop();
        }
    }
}
