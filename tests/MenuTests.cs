/*
 * Drives the menu screens end to end through a Game harness. Each test builds a fresh Game,
 * sometimes seeded with saved preferences as JSON or a backend store. It then feeds the game
 * scripted commands such as click, key, type and wait. Finally it asserts which named objects are
 * active, what texts read and what PlayerPrefs hold. Each Game lives in a using declaration and is
 * disposed when its test ends. Quitting cannot be observed in-process, so those tests use
 * Game.RunPlayer, which returns an exit code and the output.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    [Fact]
    public void GameStartsWithLogoThenLocalizedMainMenu()
    {
        // With no arguments there is no saved progress and no store. The asserts before the wait
        // read the state right at construction. After 3.5 seconds of game time the logo has given
        // way to the main menu.
        using var game = new Game();
        Assert.True(Game.Active("Logo"));
        Assert.NotNull(QuantumMoves.Frame);
        Assert.NotNull(QuantumMoves.ScoreScreen);
        // This is checked before any wait, so the label text is already set when the Game is
        // constructed.
        Assert.Equal("PLAY", Game.Text("PlayButtonText"));
        Assert.False(Game.Active("ExitButton"));
        Assert.False(Game.Active("InputCheats"));
        game.Run("wait 3.5");
        Assert.False(Game.Active("Logo"));
        Assert.True(Game.Active("MainMenu"));
        // Without a store, the news box shows the no-connection title, and both its next button
        // and the compete button stay hidden.
        Assert.Equal("NO CONNECTION", Game.Text("NewsTitle"));
        Assert.False(Game.Active("NewsNext"));
        Assert.False(Game.Active("CompeteButton"));
    }

    [Fact]
    public void LevelListLocksLevelsAfterOneWithoutStarsAndStartsAnUnlockedOne()
    {
        using var game = new Game();
        game.Run("click PlayButton");
        var entries = Object.FindObjectsOfType<LevelGridEntryBehaviour>();
        // There are two entries, numbered with two digits. With no stars saved, the second entry
        // is locked and not interactable.
        Assert.Equal(new[] { "01", "02" }, entries.Select(e => e.levelNumber.text));
        Assert.True(entries[1].lockedGraphic.activeSelf);
        Assert.False(entries[1].GetComponent<Button>().interactable);
        // Clicking the locked entry must start nothing, so no current level gets set.
        game.Run("click LevelEntry#2");
        Assert.Null(LevelManager.currentLevel);

        game.Run("click LevelEntry#1");
        Assert.Equal("Move This", LevelManager.currentLevel.GetName());
        Assert.False(Game.Active("TracksPanel"));
        Assert.Equal("Move This", Game.Text("LevelName"));
        // Starting the first level saves its index 0 under CURRENT_LEVEL.
        // ContinueStartsTheSavedLevel seeds this same key to pick a level.
        Assert.Equal(0, PlayerPrefs.GetInt("CURRENT_LEVEL"));
    }

    [Fact]
    public void EarnedStarsShowAndUnlockTheNextLevel()
    {
        // With 2 stars saved for Move This, star image child 1 is white and child 2 is black. Any
        // star on level one also removes the lock from level two.
        using var game = new Game("{\"Move This_STARS\": 2}");
        game.Run("click PlayButton");
        var entries = Object.FindObjectsOfType<LevelGridEntryBehaviour>();
        Assert.Equal(Color.white, entries[0].starContainer.GetChild(1).GetComponent<Image>().color);
        Assert.Equal(Color.black, entries[0].starContainer.GetChild(2).GetComponent<Image>().color);
        Assert.False(entries[1].lockedGraphic.activeSelf);
    }

    [Fact]
    public void ContinueStartsTheSavedLevel()
    {
        // CURRENT_LEVEL 1 makes Continue open the second level, Bring Home Water, and hide the
        // main menu.
        using var game = new Game("{\"CURRENT_LEVEL\": 1}");
        game.Run("click ContinueButton");
        Assert.Equal("Bring Home Water", LevelManager.currentLevel.GetName());
        Assert.False(Game.Active("MainMenu"));
    }

    [Fact]
    public void MainMenuPanelsSwitchAndBack()
    {
        using var game = new Game();
        game.Run("click PlayButton");
        Assert.True(Game.Active("TracksPanel"));
        Assert.False(Game.Active("MainMenu"));
        // The tab of the open panel is made non-interactable. Switching to Credits makes the
        // Tracks tab clickable again.
        Assert.False(Game.Object("TracksTab").GetComponent<Button>().interactable);
        game.Run("click CreditsTab");
        Assert.True(Game.Active("CreditsPanel"));
        Assert.False(Game.Active("TracksPanel"));
        Assert.True(Game.Object("TracksTab").GetComponent<Button>().interactable);
        game.Run("click BackButton");
        Assert.True(Game.Active("MainMenu"));
        Assert.False(Game.Active("MoreMenu"));
    }

    [Fact]
    public void ClearProgressVisitOnlineAndEscapeFromGame()
    {
        using var game = new Game("{\"Move This_STARS\": 3}");
        game.Run("click ClearProgressButton");
        // Clearing progress deletes the stars key rather than setting it to zero.
        Assert.False(PlayerPrefs.HasKey("Move This_STARS"));
        game.Run("click VisitOnlineButton");
        // Platform calls are recorded in the harness log, so opening the link is checked by its
        // logged line.
        Assert.True(game.Logged("Application.OpenURL: https://www.studio.example/"));
        game.StartLevel();
        game.Run("key Escape");
        Assert.True(Game.Active("MainMenu"));
        // Escape during a level returns to the main menu and deactivates the play frame.
        Assert.False(QuantumMoves.Frame.gameObject.activeSelf);
    }

    [Fact]
    public void ReleaseCheckOffersBringHomeWater()
    {
        // The store answers the checkrelease function with true. WaitFor polls until the offer
        // panel appears, because the answer is not there at construction.
        using var game = new Game(store: "{\"functions\": {\"checkrelease\": true}}");
        game.WaitFor(() => Game.Active("BringHomeWaterPanel"));
        game.Run("click BringHomeWaterButton");
        Assert.Equal("Bring Home Water", LevelManager.currentLevel.GetName());
    }

    [Fact]
    public void ReleaseCheckWithoutAnswerKeepsBringHomeWaterHidden()
    {
        using var game = new Game();
        // With no answer from a store, the panel is still hidden after one second.
        game.Run("wait 1");
        Assert.False(Game.Active("BringHomeWaterPanel"));
    }

    [Fact]
    public void QuitAndEscapeOnTheMainMenuEndTheProgram()
    {
        // Exit code 0 and the logged Application.Quit show that Quit ends the player. Escape on
        // the main menu does the same.
        var (code, output) = Game.RunPlayer("click QuitButton\nwait 5\n");
        Assert.Equal(0, code);
        Assert.Contains("Application.Quit", output);
        (code, output) = Game.RunPlayer("key Escape\nwait 5\n");
        Assert.Contains("Application.Quit", output);
    }

    [Fact]
    public void ScienceScreensPageWithEndsDisabledAndCloseReturns()
    {
        using var game = new Game();
        // Closing Science after reaching it through the Tracks tab returns to the main menu.
        game.Run("click PlayButton", "click ScienceTab", "click ScienceClose");
        Assert.True(Game.Active("MainMenu"));
        game.Run("click ScienceButton");
        Assert.True(Game.Active("ScienceScreen1"));
        // There are three screens. Previous is disabled on the first and Next on the third, and
        // two Next clicks reach the third.
        Assert.False(Game.Object("SciencePrevious").GetComponent<Button>().interactable);
        game.Run("click ScienceNext", "click ScienceNext");
        Assert.True(Game.Active("ScienceScreen3"));
        Assert.False(Game.Active("ScienceScreen1"));
        Assert.False(Game.Object("ScienceNext").GetComponent<Button>().interactable);
        game.Run("click SciencePrevious");
        Assert.True(Game.Active("ScienceScreen2"));
        game.Run("click ScienceClose");
        Assert.True(Game.Active("MainMenu"));
        // Home leaves no previous screen; the Science button sets it again for Back.
        game.StartLevel();
        game.Run("click HomeButton", "key Escape", "click ScienceButton", "click BackButton");
        Assert.True(Game.Active("MainMenu"));
    }

    [Fact]
    public void CreditsListEntriesThenTenQuickClicksWipeProgress()
    {
        using var game = new Game("{\"Move This_STARS\": 1}");
        game.Run("click CreditsButton");
        var list = Game.Object("CreditList").transform;
        // The list holds four children, with the team heading first and the CreditsEnd element
        // last.
        Assert.Equal(4, list.childCount);
        Assert.Equal("The Game Team", list.GetChild(0).GetComponentsInChildren<Text>()[0].text);
        Assert.Equal("CreditsEnd", list.GetChild(3).name);
        // Nine clicks leave progress in place; the tenth click deletes the stars key.
        for (int i = 0; i < 9; i++) game.Run("click CreditsEnd");
        Assert.True(PlayerPrefs.HasKey("Move This_STARS"));
        game.Run("click CreditsEnd");
        Assert.False(PlayerPrefs.HasKey("Move This_STARS"));
    }

    [Fact]
    public void TenCreditClicksLoggedInGiveOneStarPerLevel()
    {
        // When logged in, the same ten clicks give stars instead of wiping them. The level with
        // none gets 1, and the level already at 2 keeps 2.
        using var game = new Game("{\"Bring Home Water_STARS\": 2}", OnlineTests.LoggedInStore);
        game.Run("click CreditsButton");
        for (int i = 0; i < 10; i++) game.Run("click CreditsEnd");
        Assert.Equal(1, PlayerPrefs.GetInt("Move This_STARS"));
        Assert.Equal(2, PlayerPrefs.GetInt("Bring Home Water_STARS"));
    }

    [Fact]
    public void SmallComponentsTrackClicksAndRotate()
    {
        using var game = new Game();
        game.Run("click ContinueButton", "wait 1");
        // Each button click logs an analytics event named by the button. The decoration turns past
        // 4 degrees about y within one second.
        Assert.True(game.Logged("Analytics.CustomEvent ButtonClicked buttonName=ContinueButton"));
        Assert.True(Game.Object("Decoration").transform.eulerAngles.y > 4);
    }
}
