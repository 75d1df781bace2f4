/*
 * Tests a socket controller. The first test runs the player with SOCKET_ENABLED set to 1 and
 * checks that the licence check quits before any server starts. The second test gets past that
 * check by putting a connected loopback stream straight into the controller's private fields
 * through reflection. It then sends JSON requests line by line and checks each JSON reply and the
 * game state the request leaves behind.
 */
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text.Json.Nodes;
using Xunit;

public class SocketTests
{
    [Fact]
    public void SocketModeIsRefusedByTheLicenceCheckAndQuits()
    {
        var (code, output) = Game.RunPlayer("wait 5\n", ("SOCKET_ENABLED", "1"));
        Assert.Equal(0, code);
        Assert.Contains("it is false", output);
        Assert.Contains("Application.Quit", output);
        Assert.DoesNotContain("Server started", output);
    }

    /// <summary>Behind the licence check: SocketController is handed a connected loopback stream.</summary>
    [Fact]
    public void GoToLevelAndSetCursorPointAnswerWithJsonLines()
    {
        using var game = new Game();
        // Port 0 lets the system pick a free port. The listener is stopped once the single
        // connection is accepted.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        using var client = new TcpClient();
        client.Connect(IPAddress.Loopback, ((IPEndPoint)listener.LocalEndpoint).Port);
        NetworkStream stream = listener.AcceptTcpClient().GetStream();
        listener.Stop();
        SocketController socket = QuantumMoves.SocketController;
        socket.socketEnabled = true;
        // Writes private instance fields. The writer and reader share the accepted stream, so
        // whatever the controller writes reaches the client.
        void Set(string field, object value) => typeof(SocketController).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(socket, value);
        Set("theStream", stream);
        Set("theWriter", new StreamWriter(stream));
        Set("theReader", new StreamReader(stream));
        // Started only after all three fields are set.
        socket.StartCoroutine("receiveData");

        var writer = new StreamWriter(client.GetStream()) { AutoFlush = true };
        var reader = new StreamReader(client.GetStream());
        JsonNode Ask(string request)
        {
            writer.WriteLine(request);
            // Runs the game long enough for the coroutine to read the request and answer. ReadLine
            // then blocks until that reply line arrives.
            game.Run("wait 0.1");
            return JsonNode.Parse(reader.ReadLine());
        }

        var entered = Ask("{\"type\": \"GO_TO_LEVEL\", \"level\": 1}");
        Assert.Equal("ENTERED_LEVEL", (string)entered["type"]);
        Assert.Equal(70, (double)entered["targetAreaStart"], 3);
        Assert.Equal(90, (double)entered["targetAreaStop"], 3);
        Assert.Equal(100, (double)entered["xMax"]);
        Assert.Equal(0, (double)entered["yMax"]);
        Assert.Equal(-480, (double)entered["y"]);
        Assert.Equal(20, (double)entered["expectedAtomPosition"], 1);
        Assert.Equal("Move This", LevelManager.currentLevel.GetName());

        var moved = Ask("{\"type\": \"SET_CURSOR_POINT\", \"x\": 50, \"y\": -480}");
        Assert.Equal("MOVED_CURSOR_TO_POINT", (string)moved["type"]);
        // A cursor x of 50 lands on a physics x of 20 here.
        Assert.Equal(20, QuantumMoves.Frame.qFrame.getCurrentPointPhysics().x, 3);
        var movedAgain = Ask("{\"type\": \"SET_CURSOR_POINT\", \"x\": 22, \"y\": -480}");
        Assert.Equal(22, QuantumMoves.Frame.qFrame.getCurrentPointPhysics().x, 3);
        // One step a request, none in the frames between.
        Assert.True((double)moved["simulatedTime"] > 0);
        // simulatedTime is cumulative, so after two requests it is exactly twice the first reply's
        // value.
        Assert.Equal(2 * (double)moved["simulatedTime"], (double)movedAgain["simulatedTime"], 9);

        writer.WriteLine("{\"type\": \"GO_TO_LEVEL\", \"level\": 3}");
        game.Run("wait 0.1");
        Assert.True(game.Logged("Requested level is out of range: 3"));
        // The out-of-range level is only logged, and no reply line is written.
        Assert.False(client.GetStream().DataAvailable);
    }
}
