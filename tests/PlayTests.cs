/*
 * Plays levels through the Game harness by dragging the on-screen dragger, which starts the
 * simulation frame and moves the well. Checks cover scoring, saved stars and highscores, and the
 * SUCCESSES and FAILS counters. They also cover stored Hit and Run records, the in-game menu, the
 * help box, ads and the end screen. Game.Deliver drags to a screen x and releases. Game.TARGET_X
 * wins Move This, while x 600, or a second argument of 600, fails. Several tests set the static
 * DragFidelity.maxFidelity directly, so star and victory rules can be checked without playing.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlayTests
{
    [Fact]
    public void PressingTheDraggerStartsTheSimulationAndDraggingMovesTheWell()
    {
        using var game = new Game();
        game.StartLevel();
        // The frame stays idle until the dragger is pressed.
        QFrame frame = QuantumMoves.Frame.qFrame;
        Assert.False(frame.running());
        game.Drag(860);
        Assert.True(frame.running());
        // Dragging to screen x 860 puts the well at physics x 74 to 77, with the mean position
        // between 70 and 80. Fidelity, timer, data console and fidelity bar have all updated.
        Assert.InRange(frame.getCurrentPointPhysics().x, 74, 77);
        Assert.InRange(frame.getXMean(), 70, 80);
        Assert.NotEqual("0.00%", Game.Text("FidelityPercent"));
        Assert.NotEqual("20:00", Game.Text("Timer"));
        Assert.Contains(Game.Object("DataConsole").GetComponentsInChildren<Text>().Skip(1), t => t.text.Length > 0);
        Assert.True(QuantumMoves.Frame.dragFidelity.rightBar.fillAmount > 0);
        Assert.Equal(3, QuantumMoves.Frame.dragFidelity.GetComponentsInChildren<BarBorderController>().Length);
        // The dragger follows the pointer to x 860 within one pixel, and the target sits at world
        // x 3.6.
        Assert.Equal(860, Game.DraggerScreen.x, 1);
        Assert.Equal(3.6f, Game.Object("Target").transform.position.x, 2);
        // The graph's line is a private field, so it is read by reflection; its first point must
        // lie between 120 and 170.
        var graph = (Vectrosity.VectorLine)typeof(XMeanGraph).GetField("lineObject", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Object.FindObjectOfType<XMeanGraph>());
        Assert.InRange(graph.points2[0].x, 120, 170);
    }

    [Fact]
    public void PressingBesideTheDraggerStartsNothing()
    {
        using var game = new Game();
        game.StartLevel();
        Vector2 dragger = Game.DraggerScreen;
        // A press 200 pixels to the right of the dragger does not start the frame.
        game.Run($"press {dragger.x + 200} {dragger.y}");
        Assert.False(QuantumMoves.Frame.qFrame.running());
    }

    [Fact]
    public void SteadyDeliverySavesStarsScoreAndHit()
    {
        // FAILS starts at 2, so its reset to 0 on success is visible.
        using var game = new Game("{\"FAILS\": 2}");
        game.StartLevel();
        game.Deliver(Game.TARGET_X);
        // A steady delivery earns at least one star and a highscore over 800000. It sets SUCCESSES
        // to 1 and FAILS to 0, raises the menu with Next enabled, and logs a FrameDelivery event.
        Assert.True(PlayerPrefs.GetInt("Move This_STARS") >= 1);
        int highscore = PlayerPrefs.GetInt("Move This_HIGHSCORE");
        Assert.True(highscore > 800000);
        Assert.Equal(1, PlayerPrefs.GetInt("SUCCESSES"));
        Assert.Equal(0, PlayerPrefs.GetInt("FAILS"));
        Assert.Equal(IngameMenuController.Placement.up, QuantumMoves.InGameMenu.placement);
        Assert.True(QuantumMoves.InGameMenu.nextButton.interactable);
        Assert.True(game.Logged("Analytics.CustomEvent FrameDelivery levelName=Move This"));
        // After 6 seconds the score text shows the highscore in 000,000 format, so 912345 reads
        // 912,345.
        game.Run("wait 6");
        Assert.Equal(highscore.ToString("000,000"), Game.Text("ScoreText"));
        // One Hit is stored with more than 50 path points, pointing to the objectId of the single
        // Run record.
        var hit = game.Stored("Hit").Single();
        Assert.Equal("move_this", (string)hit["levelId"]);
        Assert.True(hit["points"].AsArray().Count > 50);
        Assert.Equal((string)game.Stored("Run").Single()["objectId"], (string)hit["run"]["objectId"]);
        Assert.False(QuantumMoves.Frame.qFrame.running());
    }

    [Fact]
    public void AJerkFailsCountsTheFailAndResetsTheLevel()
    {
        // A fail drops SUCCESSES from 3 to 0; a low highscore is seeded as well.
        using var game = new Game("{\"SUCCESSES\": 3, \"Move This_HIGHSCORE\": 5}");
        game.StartLevel();
        Vector2 start = Game.DraggerScreen;
        game.Deliver(Game.TARGET_X, 600);
        Assert.Equal(0, PlayerPrefs.GetInt("Move This_STARS"));
        Assert.Equal(1, PlayerPrefs.GetInt("FAILS"));
        Assert.Equal(0, PlayerPrefs.GetInt("SUCCESSES"));
        Assert.False(game.Logged("FrameDelivery"));
        Assert.NotEqual(IngameMenuController.Placement.up, QuantumMoves.InGameMenu.placement);
        // The level resets after the fail: the dragger returns to its start x, no star or delivery
        // event appears, and the menu stays down. A Hit is still stored.
        Assert.Equal(start.x, Game.DraggerScreen.x, 1);
        Assert.Single(game.Stored("Hit"));
    }

    [Fact]
    public void AReleaseShortOfTheTargetFails()
    {
        using var game = new Game();
        game.StartLevel();
        // Releasing at x 600, short of the target, counts as a fail.
        game.Deliver(600);
        Assert.Equal(1, PlayerPrefs.GetInt("FAILS"));
        Assert.Equal(0, PlayerPrefs.GetInt("Move This_STARS"));
    }

    [Fact]
    public void AHigherHighscoreIsKept()
    {
        // A saved highscore of 999999 and 3 stars both survive a winning delivery.
        using var game = new Game("{\"Move This_HIGHSCORE\": 999999, \"Move This_STARS\": 3}");
        game.StartLevel();
        game.Deliver(Game.TARGET_X);
        Assert.Equal(999999, PlayerPrefs.GetInt("Move This_HIGHSCORE"));
        Assert.Equal(3, PlayerPrefs.GetInt("Move This_STARS"));
    }

    [Fact]
    public void VictoryStarsAndScoreRules()
    {
        using var game = new Game();
        game.StartLevel();
        IQMLevel level = LevelManager.currentLevel;
        QFrame frame = QuantumMoves.Frame.qFrame;
        // Fidelity 0.5 earns 1 star but no victory, 0.85 wins with 2 stars, and 0.96 gives 3.
        DragFidelity.maxFidelity = 0.5f;
        Assert.False(level.CheckVictoryConditions(frame));
        Assert.Equal(1, level.GetStarsEarned(frame));
        DragFidelity.maxFidelity = 0.85f;
        Assert.True(level.CheckVictoryConditions(frame));
        Assert.Equal(2, level.GetStarsEarned(frame));
        DragFidelity.maxFidelity = 0.96f;
        Assert.Equal(3, level.GetStarsEarned(frame));
        // The expected totals are written as two summed parts: 300000 for the arguments 10 and
        // 0.5, and 1000000 for 25 and 1.
        Assert.Equal(100000 + 200000, (int)QuantumMoves.ScoreScreen.CalculateTotalScore(10, 0.5, level));
        Assert.Equal(200000 + 800000, (int)QuantumMoves.ScoreScreen.CalculateTotalScore(25, 1, level));
        // For this frame state the quadratic system awards between 737200 and 737300.
        Assert.InRange(new QuadraticScaledScoreSystem(level).AwardScore(frame), 737200, 737300);
    }

    [Fact]
    public void StarsAreOnlyEverRaised()
    {
        using var game = new Game();
        LevelManager levels = QuantumMoves.LevelManager;
        // SaveStarEarned returns true only when it raises the saved count. Saving 2 over none
        // succeeds; saving 1 or 2 afterwards fails and leaves 2.
        Assert.True(levels.SaveStarEarned("Move This", 2));
        Assert.False(levels.SaveStarEarned("Move This", 1));
        Assert.False(levels.SaveStarEarned("Move This", 2));
        Assert.Equal(2, levels.GetStarEarned("Move This"));
    }

    [Fact]
    public void InGameMenuMovesAndNavigates()
    {
        using var game = new Game("{\"Move This_STARS\": 1}");
        game.StartLevel();
        var menu = QuantumMoves.InGameMenu;
        // The menu starts in the middle, and a press and release low on screen at y 100 lowers it.
        // Up returns it to the middle, and a press at y 600 leaves it there. A second Up raises it
        // fully, which disables the top button and shows a fun fact and a zero score.
        Assert.Equal(IngameMenuController.Placement.middle, menu.placement);
        game.Run("press 640 100", "release");
        Assert.Equal(IngameMenuController.Placement.down, menu.placement);
        game.Run("click MenuUpButton");
        Assert.Equal(IngameMenuController.Placement.middle, menu.placement);
        game.Run("press 640 600", "release");
        Assert.Equal(IngameMenuController.Placement.middle, menu.placement);
        game.Run("click MenuUpButton");
        Assert.Equal(IngameMenuController.Placement.up, menu.placement);
        Assert.False(menu.topButton.interactable);
        Assert.NotEqual("", Game.Text("FunFact"));
        Assert.Equal("000,000", Game.Text("ScoreText"));

        // Next and Previous switch level, each given 0.6 seconds. Next is disabled on Bring Home
        // Water.
        game.Run("click NextLevelButton", "wait 0.6");
        Assert.Equal("Bring Home Water", LevelManager.currentLevel.GetName());
        Assert.False(menu.nextButton.interactable);
        game.Run("click PreviousLevelButton", "wait 0.6");
        Assert.Equal("Move This", LevelManager.currentLevel.GetName());
        game.Run("click PlayAgainButton");
        // Learn More opens the science panel. Home from a fresh level shows the tracks panel and
        // hides the frame.
        game.Run("click LearnMoreButton");
        Assert.True(Game.Active("SciencePanel"));
        game.StartLevel();
        game.Run("click HomeButton");
        Assert.True(Game.Active("TracksPanel"));
        Assert.False(QuantumMoves.Frame.gameObject.activeSelf);
    }

    [Fact]
    public void NextLevelNeedsAStarOnTheCurrentOne()
    {
        using var game = new Game();
        game.StartLevel();
        // With no star on level one, the raised menu keeps Next disabled, and calling NextLevel
        // directly leaves the level unchanged.
        game.Run("click MenuUpButton", "click MenuUpButton");
        Assert.False(QuantumMoves.InGameMenu.nextButton.interactable);
        QuantumMoves.InGameMenu.NextLevel();
        Assert.Equal("Move This", LevelManager.currentLevel.GetName());
    }

    [Fact]
    public void HelpBoxOpensForNewPlayersAndWrapsAround()
    {
        using var game = new Game();
        game.StartLevel();
        // A first fail opens the help box at full scale with three dots, the first opaque.
        // Previous wraps to the third dot, Next wraps back to the first, and Close scales the box
        // to zero.
        game.Deliver(600);
        Image[] dots = Game.Object("HelpDots").GetComponentsInChildren<Image>();
        Assert.Equal(3, dots.Length);
        Assert.Equal(Vector3.one, Game.Object("HelpBoxPanel").transform.localScale);
        Assert.Equal(1, dots[0].color.a, 2);
        game.Run("click HelpPrevious", "wait 0.5");
        Assert.Equal(1, dots[2].color.a, 2);
        Assert.Equal(0, dots[0].color.a, 2);
        game.Run("click HelpNext", "wait 0.5");
        Assert.Equal(1, dots[0].color.a, 2);
        game.Run("click HelpClose", "wait 0.5");
        Assert.Equal(Vector3.zero, Game.Object("HelpBoxPanel").transform.localScale);
    }

    [Fact]
    public void HelpBoxOpensAgainAfterManyFails()
    {
        // Even after 9 successes, a fail reopens help, and FAILS reads 1 rather than 10.
        using var game = new Game("{\"SUCCESSES\": 9, \"FAILS\": 9, \"Move This_STARS\": 1}");
        game.StartLevel();
        game.Deliver(600);
        Assert.Equal(1, PlayerPrefs.GetInt("FAILS"));
        Assert.Equal(Vector3.one, Game.Object("HelpBoxPanel").transform.localScale);
    }

    [Fact]
    public void AWonLateLevelShowsAnUnopenedAdOncePerSession()
    {
        // One ad key is already set, so the win shows the other ad. Opening it sets that ad's key
        // to 1, logs its link and hides the canvas.
        using var game = new Game("{\"AD_Atom Builder\": 1}");
        game.StartLevel();
        game.Deliver(Game.TARGET_X);
        Assert.True(Game.Active("AdsCanvas"));
        Assert.Equal("Quantum Puzzles", Game.Text("AdTitle"));
        game.Run("click AdOpenLink");
        Assert.False(Game.Active("AdsCanvas"));
        Assert.Equal(1, PlayerPrefs.GetInt("AD_Quantum Puzzles"));
        Assert.True(game.Logged("Application.OpenURL: https://games.example/quantum-puzzles"));
        // A second win in the same session shows no ad.
        game.Run("click PlayAgainButton");
        game.Deliver(Game.TARGET_X);
        Assert.False(Game.Active("AdsCanvas"));
    }

    [Fact]
    public void AdDismissCloses()
    {
        using var game = new Game();
        // Dismissing a shown ad sets neither ad key.
        InGameAds.Instance.ShowAd();
        game.Run("click AdDismiss");
        Assert.False(Game.Active("AdsCanvas"));
        Assert.False(PlayerPrefs.HasKey("AD_Quantum Puzzles") || PlayerPrefs.HasKey("AD_Atom Builder"));
    }

    /// <summary>Bring Home Water: over at the start depth, down into the well, and home deep.</summary>
    static void BringHomeWater(Game game)
    {
        QFrame frame = QuantumMoves.Frame.qFrame;
        // Converts the physics point at x 75, y -700 to screen space to locate the well.
        Vector2 well = Camera.main.WorldToScreenPoint(new Vector3(frame.worldAxis.physicsXToUnity(75), frame.worldAxis.physicsYToUnity(-700)));
        Vector2 home = Game.DraggerScreen;
        game.Drag(well.x);
        // Descends at the well's x in 30 steps until the drag target is reached.
        for (int i = 1; i <= 30; i++) game.Run($"drag {well.x} {home.y + (well.y - home.y) * i / 30}");
        Assert.True(Object.FindObjectOfType<DragTarget>().isReached);
        // Returns to the home x at well depth in 90 steps, then releases and waits for the result.
        for (int i = 1; i <= 90; i++) game.Run($"drag {well.x + (home.x - well.x) * i / 90} {well.y}");
        game.Run("wait 0.3", "release", "wait 4");
    }

    [Fact]
    public void BringingTheWaterHomeWinsTheLastLevelAndShowsTheEndScreenOnce()
    {
        // Both ad keys are set, so no ad appears during the run.
        using var game = new Game("{\"AD_Atom Builder\": 1, \"AD_Quantum Puzzles\": 1}");
        game.StartLevel();
        game.Deliver(Game.TARGET_X);
        game.Run("click NextLevelButton", "wait 1");
        BringHomeWater(game);
        Assert.True(PlayerPrefs.GetInt("Bring Home Water_STARS") >= 1);
        Assert.True(Game.Active("EndScreen"));
        // The first win of the level shows the end screen and sets endScreenShown to 1. A second
        // win does not show it again.
        Assert.Equal(1, PlayerPrefs.GetInt("endScreenShown"));
        game.Run("click EndScreenButton", "click PlayAgainButton");
        Assert.False(Game.Active("EndScreen"));
        BringHomeWater(game);
        Assert.False(Game.Active("EndScreen"));
    }

    [Fact]
    public void TheMousePositionRuleNeedsTheDragTarget()
    {
        using var game = new Game("{\"Move This_STARS\": 1}");
        game.StartLevel(2);
        DragFidelity.maxFidelity = 0.99f;
        // Even at 0.99 fidelity the victory check fails until the DragTarget is marked reached.
        Assert.False(LevelManager.currentLevel.CheckVictoryConditions(QuantumMoves.Frame.qFrame));
        Object.FindObjectOfType<DragTarget>().isReached = true;
        Assert.True(LevelManager.currentLevel.CheckVictoryConditions(QuantumMoves.Frame.qFrame));
    }
}
