/*
 * Exercises the online features against a backend store given to Game as JSON, made of classes and
 * an optional session. The features covered are name-and-password and Facebook login, the login
 * prompt, leaderboards, news and competitions. Tests read back what the game wrote with
 * game.Stored(className). They wait for asynchronous replies with game.WaitFor. The competition
 * test runs a CompetitionServer on a free loopback port and points the game at it. The server is
 * stopped in a finally block, so a failing assert does not leave it running.
 */
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Parse;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class OnlineTests
{
    /// <summary>
    /// One user with password, birth year and gender but no session, so the game starts logged out.
    /// </summary>
    public const string UserStore = "{\"classes\": {\"_User\": [{\"objectId\": \"u1\", \"username\": \"ann\", \"password\": \"pw\", \"birthYear\": 1990, \"gender\": \"female\"}]}}";
    /// <summary>
    /// A JSON fragment that begins with a comma so it can be spliced after the _User array. It
    /// holds two Move This highscores; the second has a 21-character name that the leaderboard
    /// shortens.
    /// </summary>
    const string Rivals = ", \"Highscore\": [{\"objectId\": \"h1\", \"level\": \"Move This\", \"username\": \"bob\", \"score\": 500000}, {\"objectId\": \"h2\", \"level\": \"Move This\", \"username\": \"averyveryverylongname\", \"score\": 400000}]";
    /// <summary>
    /// The session is set to the user's objectId, so the game starts with that user logged in, and
    /// the rival scores are included.
    /// </summary>
    public const string LoggedInStore = "{\"session\": \"u1\", \"classes\": {\"_User\": [{\"objectId\": \"u1\", \"username\": \"ann\", \"password\": \"pw\"}]" + Rivals + "}}";

    /// <summary>
    /// Fills in the form and submits it. It then waits until either the login screen closes on
    /// success or the alert opens on failure, so callers can assert either outcome.
    /// </summary>
    static void LogIn(Game game, string password)
    {
        game.Run("type UsernameField ann", "type PasswordField " + password, "click LoginSubmit");
        game.WaitFor(() => !Game.Active("LoginScreen") || Game.Active("AlertScreen"));
    }

    [Fact]
    public void LoginWithNameAndPasswordThenLogout()
    {
        using var game = new Game(store: UserStore);
        Assert.True(Game.Active("LoginButton"));
        Assert.False(Game.Active("LogoutButton"));
        game.Run("click LoginButton");
        Assert.True(Game.Active("LoginScreen"));
        LogIn(game, "pw");
        Assert.False(Game.Active("LoginScreen"));
        Assert.True(Game.Active("LogoutButton"));
        Assert.False(Game.Active("LoginButton"));
        Assert.Equal("ann", ParseUser.CurrentUser.Username);
        // A successful login passes the stored birth year and gender to analytics, with the gender
        // written as Female.
        Assert.True(game.Logged("Analytics.SetUserBirthYear 1990"));
        Assert.True(game.Logged("Analytics.SetUserGender Female"));
        game.Run("click LogoutButton");
        Assert.Null(ParseUser.CurrentUser);
        Assert.True(Game.Active("LoginButton"));
    }

    [Fact]
    public void AWrongPasswordShowsTheAlertAndSubmitClosesIt()
    {
        using var game = new Game(store: UserStore);
        game.Run("click LoginButton");
        LogIn(game, "nope");
        Assert.True(Game.Active("AlertScreen"));
        Assert.Equal("Wrong username or password.", Game.Text("AlertText"));
        Assert.Null(ParseUser.CurrentUser);
        // Return closes the alert. Pressed again on the login form, it resubmits with the
        // corrected password.
        game.Run("key Return");
        Assert.False(Game.Active("AlertScreen"));
        game.Run("type PasswordField pw", "key Return");
        game.WaitFor(() => !Game.Active("LoginScreen"));
        Assert.Equal("ann", ParseUser.CurrentUser.Username);
    }

    [Fact]
    public void FacebookLoginCreatesTheLinkedUser()
    {
        // facebookUser 42 lets the Facebook login succeed, and the created user is named fb
        // followed by that id.
        using var game = new Game(facebookUser: "42");
        game.Run("click LoginButton", "click FacebookButton");
        game.WaitFor(() => !Game.Active("LoginScreen"));
        Assert.Equal("fb42", ParseUser.CurrentUser.Username);
        Assert.False(Game.Active("LoginScreen"));
    }

    [Fact]
    public void ACancelledFacebookLoginLeavesTheScreenOpen()
    {
        using var game = new Game();
        // Without a facebookUser the Facebook login never completes, so after half a second no
        // user is set and the screen stays open.
        game.Run("click LoginButton", "click FacebookButton", "wait 0.5");
        Assert.Null(ParseUser.CurrentUser);
        Assert.True(Game.Active("LoginScreen"));
    }

    [Fact]
    public void LoginPromptSlidesInAfterCompletionsAndBacksOffWhenDismissed()
    {
        using var game = new Game();
        var prompt = (RectTransform)Game.Object("LoginPrompt").transform;
        // Invokes the frame-completed callback count times directly, then waits one second for the
        // prompt to move.
        void Completions(int count)
        {
            for (int i = 0; i < count; i++) QuantumMoves.MainLoop.onframeCompleted();
            game.Run("wait 1");
        }
        // After four completions the prompt is still away from its resting spot. The fifth brings
        // it to anchored position zero, at screen point 640 by 360, and dims the background.
        Completions(4);
        Assert.NotEqual(Vector2.zero, prompt.anchoredPosition);
        Completions(1);
        Assert.Equal(Vector2.zero, prompt.anchoredPosition);
        Assert.Equal(new Vector2(640, 360), (Vector2)Camera.main.WorldToScreenPoint(prompt.position));
        Assert.True(Game.Active("DimmedBackground"));
        // Dismissing slides the prompt away and removes the dimming. The count then starts over:
        // four completions still leave it away, and the fifth brings it back.
        game.Run("click PromptDismissButton", "wait 1");
        Assert.NotEqual(Vector2.zero, prompt.anchoredPosition);
        Assert.False(Game.Active("DimmedBackground"));
        Completions(4);
        Assert.NotEqual(Vector2.zero, prompt.anchoredPosition);
        Completions(1);
        Assert.Equal(Vector2.zero, prompt.anchoredPosition);
    }

    [Fact]
    public void LeaderboardKeepsTheBestScoreAndMarksANewHighscore()
    {
        using var game = new Game(store: LoggedInStore);
        game.StartLevel();
        // Delivering at the target wins. The leaderboard then fills to three rows: the player's
        // score plus the two rivals.
        game.Deliver(Game.TARGET_X);
        game.WaitFor(() => Game.Object("Leaderboard").transform.childCount == 3);
        // The saved highscore record for the player matches the local Move This_HIGHSCORE.
        var mine = game.Stored("Highscore").Single(h => (string)h["username"] == "ann");
        Assert.Equal(PlayerPrefs.GetInt("Move This_HIGHSCORE"), (int)mine["score"]);
        Text[] rows = Game.Object("Leaderboard").GetComponentsInChildren<ParseHighscoreEntry>().Select(e => e.nameText).ToArray();
        // Rows are ordered by score, with the player's winning score on top. A long name is cut to
        // ten characters plus three dots, so the 21-character name becomes its first 10
        // characters.
        Assert.Equal(new[] { "ann", "bob", "averyveryv..." }, rows.Select(r => r.text));
        Assert.True(Game.Active("NewHighscore"));
        Assert.False(Game.Active("LoginHighscoreButton"));
    }

    [Fact]
    public void AGuestScoreIsNotSavedAndLoginFromTheScoreScreenSavesIt()
    {
        // Replaces the closing ]}} of UserStore to splice in the rivals. The guest sees the two
        // rival scores but has no session.
        using var game = new Game(store: UserStore.Replace("]}}", "]" + Rivals + "}}"));
        game.StartLevel();
        game.Deliver(Game.TARGET_X);
        game.WaitFor(() => Game.Object("Leaderboard").transform.childCount == 2);
        // As a guest, nothing is saved and only two rows show. Logging in from the score screen
        // then saves the score and adds a third row.
        Assert.DoesNotContain(game.Stored("Highscore"), h => (string)h["username"] == "ann");
        Assert.Equal(2, Game.Object("Leaderboard").transform.childCount);
        game.Run("click LoginHighscoreButton");
        Assert.True(Game.Active("LoginScreen"));
        LogIn(game, "pw");
        game.WaitFor(() => Game.Object("Leaderboard").transform.childCount == 3);
        Assert.Contains(game.Stored("Highscore"), h => (string)h["username"] == "ann");
        Assert.Contains("ann", Game.Object("Leaderboard").GetComponentsInChildren<ParseHighscoreEntry>().Select(e => e.nameText.text));
    }

    /// <summary>
    /// There are three news items, and the hidden one is skipped, so paging alternates between
    /// First and Second. First carries a url and Second carries a level.
    /// </summary>
    const string NewsStore = "{\"classes\": {\"NewsBox\": [" +
        "{\"objectId\": \"n1\", \"title\": \"First\", \"content\": \"Read on\", \"url\": \"https://news.example/first\"}," +
        "{\"objectId\": \"n2\", \"title\": \"Hidden\", \"content\": \"-\", \"hidden\": true}," +
        "{\"objectId\": \"n3\", \"title\": \"Second\", \"content\": \"Play it\", \"level\": \"Bring Home Water\"}]}}";

    [Fact]
    public void NewsPagesWithWrapAroundAndOpensLinksAndLevels()
    {
        using var game = new Game(store: NewsStore);
        game.WaitFor(() => Game.Text("NewsTitle") == "First");
        Assert.Equal("First", Game.Text("NewsTitle"));
        // Each page change is given 0.3 seconds. Next from the last visible item wraps to the
        // first, and Previous from the first wraps to the last.
        game.Run("click NewsNext", "wait 0.3");
        Assert.Equal("Second", Game.Text("NewsTitle"));
        game.Run("click NewsNext", "wait 0.3");
        Assert.Equal("First", Game.Text("NewsTitle"));
        // The content button opens the item's url, or starts the item's level when the item has
        // one.
        game.Run("click NewsContentButton");
        Assert.True(game.Logged("Application.OpenURL: https://news.example/first"));
        game.Run("click NewsPrevious", "wait 0.3");
        Assert.Equal("Second", Game.Text("NewsTitle"));
        game.Run("click NewsContentButton");
        Assert.Equal("Bring Home Water", LevelManager.currentLevel.GetName());
    }

    static int FreePort()
    {
        // Port 0 lets the OS choose a free port. The listener is stopped right away so the
        // competition server can bind that port.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    [Fact]
    public void CompetitionJoinStatusScoreAndLeave()
    {
        int port = FreePort();
        string file = Path.GetTempFileName();
        // The temp config holds an API key and one active competition with id 7, a description and
        // pin 1234.
        File.WriteAllText(file, "{\"apiKey\": \"test-key\", \"competitions\": [{\"id\": 7, \"parse_game_id\": \"quantum-moves\", \"active\": true, \"description\": \"Spring cup\", \"pin\": 1234}]}");
        var server = new CompetitionServer.Server(port, file);
        server.Start();
        try
        {
            using var game = new Game(competitionUrl: $"http://127.0.0.1:{port}/");
            // The compete button only shows once the competition server has been reached.
            game.WaitFor(() => Game.Active("CompeteButton"));
            game.Run("click CompeteButton");
            Assert.True(Game.Active("JoinPanel"));
            Assert.Equal("Spring cup", Game.Text("CompetitionDescription"));
            // Sending without a nickname, and sending a two-digit PIN, both keep the join panel
            // open with no loader shown.
            game.Run("type PinField 1234", "click JoinSend", "type PinField 12", "type NicknameField Ann", "click JoinSend", "wait 0.3");
            Assert.True(Game.Active("JoinPanel"));
            Assert.False(Game.Active("CompetitionLoader"));
            // A well-formed but wrong PIN gets a server reply of WRONG PIN with a TRY AGAIN
            // button.
            game.Run("type PinField 9999", "click JoinSend");
            game.WaitFor(() => Game.Active("StatusPanel"));
            Assert.Equal("WRONG PIN", Game.Text("StatusHeader"));
            Assert.Equal("TRY AGAIN", Game.Text("StatusButtonText"));
            // StatusButton closes the status panel. The right PIN welcomes the nickname and saves
            // competition id 7 under COMPETITION_ID.
            game.Run("click StatusButton", "type PinField 1234", "click JoinSend");
            game.WaitFor(() => Game.Active("StatusPanel"));
            Assert.Equal("WELCOME Ann", Game.Text("StatusHeader"));
            Assert.Equal(7, PlayerPrefs.GetInt("COMPETITION_ID"));
            game.Run("click StatusButton");
            Assert.False(Game.Active("StatusPanel"));

            // While joined, the compete button opens the status panel with a leave option instead
            // of the join form.
            game.Run("click CompeteButton");
            Assert.Equal("LEAVE COMPETITON", Game.Text("LeaveButtonText"));
            game.Run("click StatusButton");
            game.StartLevel();
            game.Deliver(Game.TARGET_X);
            // A winning delivery posts exactly one score to the server, tagged with the level id
            // move_this.
            game.WaitFor(() => server.scores.Count > 0);
            var score = Assert.Single(server.scores);
            Assert.Equal("move_this", score.level);

            // Leaving removes COMPETITION_ID and closes the status panel.
            game.Run("key Escape", "click CompeteButton", "click LeaveButton");
            game.WaitFor(() => !Game.Active("StatusPanel"));
            Assert.False(PlayerPrefs.HasKey("COMPETITION_ID"));
            Assert.False(Game.Active("StatusPanel"));
        }
        finally { server.Stop(); }
    }

    [Fact]
    public void ACompetitionServiceThatCannotBeReachedShowsTheError()
    {
        using var game = new Game();
        // Without a competitionUrl there is no server to reach. Calling join directly shows ERROR
        // with TRY AGAIN.
        CompetitionManager.instance.joinCompetition(1234, "Ann");
        game.WaitFor(() => Game.Active("StatusPanel"));
        Assert.Equal("ERROR", Game.Text("StatusHeader"));
        Assert.Equal("TRY AGAIN", Game.Text("StatusButtonText"));
    }
}
