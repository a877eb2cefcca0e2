/*
 * xUnit tests that drive the app through a PhoneSession. Each test sends text commands (tap, bar,
 * back, pinch, rotate, quit) and checks the screen text that the command prints. The constructor
 * clears the isolated store and starts a fresh session, so every test begins on the first level
 * with the default settings. Restart quits and starts again without clearing the store, which is
 * how the saved game and settings are checked. Tests run one at a time because the assembly
 * attribute turns off parallel runs, and they all share one store.
 */
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using PhoneHost;
using Xunit;

// The game page's jobs, the saved game, About and Settings: run as a user runs them, through the host.
public class GameTests : IDisposable
{
    /// <summary>
    /// A full knight's tour of the first level's 3x4 board, with cells named row x column. Each tap
    /// is a knight's jump from the one before (0x0 to 1x2 is one row and two columns), all twelve
    /// squares are visited once, and the tour ends on 1x0.
    /// </summary>
    static readonly string[] Tour = { "tap 0x0", "tap 1x2", "tap 2x0", "tap 0x1", "tap 1x3", "tap 2x1", "tap 0x2", "tap 2x3", "tap 1x1", "tap 0x3", "tap 2x2", "tap 1x0" };
    /// <summary>
    /// Six jumps that end on 1x2, whose only knight squares on the board, 0x0 and 2x0, are already
    /// visited, so the game is lost after 6 moves.
    /// </summary>
    static readonly string[] DeadEnd = { "tap 0x0", "tap 2x1", "tap 1x3", "tap 0x1", "tap 2x0", "tap 1x2" };

    PhoneSession phone;

    public GameTests()
    {
        PhoneSession.ClearStorage();
        phone = PhoneSession.Start();
    }

    public void Dispose()
    {
        // Some tests close the app themselves, and quit is sent only while the session is still
        // open.
        if (!phone.Closed)
        {
            phone.Run("quit");
        }
    }

    // Runs the lines; returns what the last one printed.
    string Run(params string[] lines)
    {
        // With no lines given, the result is the empty string.
        string screen = "";
        foreach (string line in lines)
        {
            screen = phone.Run(line);
        }
        return screen;
    }

    /// <summary>
    /// Quitting lets the app save its state, and the new session starts without ClearStorage,
    /// unlike the constructor, so the saved game and settings carry over.
    /// </summary>
    void Restart()
    {
        Run("quit");
        phone = PhoneSession.Start();
    }

    static string Cell(string screen, string name)
    {
        // The trailing space stops a name from matching a longer cell name that begins with it.
        // First throws if no cell by that name is on the screen, which fails the test.
        return screen.Split('\n').First(line => line.TrimStart().StartsWith("ProgressSpinner " + name + " "));
    }

    static bool Knight(string screen, string name)
    {
        // A cell holds the knight when its line shows monkey_normal.png.
        return Cell(screen, name).Contains("monkey_normal.png");
    }

    [Fact]
    public void StartShowsTheFirstLevelsBoardAndTheApplicationBar()
    {
        string screen = phone.Output;
        Assert.Contains("Grid rows=Auto(x3) cols=Auto(x4)", screen);
        Assert.Contains("ProgressSpinner 2x3", screen);
        Assert.DoesNotContain("splashImage", screen);
        Assert.DoesNotContain("busy", screen);
        Assert.Contains("appbar: levels | restart | undo | help\nmenu: settings | about", screen);
    }

    [Fact]
    public void ATapAKnightsJumpAwayMovesTheKnightWithItsSound()
    {
        string screen = Run("tap 0x0");
        Assert.Contains("sound: Audio/move.wav", screen);
        Assert.True(Knight(screen, "0x0"));
        // 0x1 is next to 0x0, not a knight's jump away, so the tap plays no sound and the knight
        // stays where it is.
        screen = Run("tap 0x1");
        Assert.DoesNotContain("sound:", screen);
        Assert.True(Knight(screen, "0x0"));
        screen = Run("tap 1x2");
        Assert.True(Knight(screen, "1x2"));
        Assert.False(Knight(screen, "0x0"));
        // The square the knight left stays marked as visited at half opacity.
        Assert.Contains("opacity=0.5", Cell(screen, "0x0"));
    }

    [Fact]
    public void AWinIsNotedRecordedAndUnlocksTheNextLevel()
    {
        string screen = Run(Tour);
        Assert.Contains("Solved in 12 moves", screen);
        Assert.Contains("sound: Audio/win.wav", screen);
        // Tapping the win note opens the next level, whose finish square 2x3 is drawn at opacity
        // 0.8, and its help now names the finish rule.
        screen = Run("tap Solved in 12 moves");
        Assert.Contains("opacity=0.8", Cell(screen, "2x3"));
        Assert.Contains("The tour must end on the marked finish square.", Run("bar help"));
        screen = Run("back", "bar levels");
        // The level list shows the record of 12 moves under level 0, and level 1 now has the open
        // tile instead of the lock.
        Assert.Contains("TextBlock \"0\"\n          TextBlock \"12 moves\"", screen);
        Assert.Contains("Image Images/tile.png\n          TextBlock \"1\"", screen);
    }

    [Fact]
    public void NoFreeSquareInReachLosesAndTheNoteResetsTheBoard()
    {
        string screen = Run(DeadEnd);
        Assert.Contains("No move left after 6 moves", screen);
        Assert.Contains("sound: Audio/lose.wav", screen);
        // Tapping the loss note empties the board: no knight and no visited squares are left.
        screen = Run("tap No move left");
        Assert.DoesNotContain("No move left", screen);
        Assert.DoesNotContain("monkey_normal.png", screen);
        Assert.DoesNotContain("opacity=0.5", screen);
    }

    [Fact]
    public void UndoTakesBackTheLastMove()
    {
        string screen = Run("tap 0x0", "tap 1x2", "bar undo");
        Assert.True(Knight(screen, "0x0"));
        Assert.False(Knight(screen, "1x2"));
    }

    [Fact]
    public void RestartAsksFirst()
    {
        string screen = Run("tap 0x0", "tap 1x2", "bar restart");
        Assert.Contains("Button confirmButton \"Restart\"", screen);
        // While the confirm panel is open, the application bar is hidden.
        Assert.DoesNotContain("appbar:", screen);
        screen = Run("tap Cancel");
        Assert.True(Knight(screen, "1x2"));
        screen = Run("bar restart", "tap Restart");
        Assert.DoesNotContain("monkey_normal.png", screen);
        Assert.DoesNotContain("confirmPanel", screen);
    }

    [Fact]
    public void HelpShowsTheRulesAndATapOrBackClosesIt()
    {
        string screen = Run("bar help");
        Assert.Contains("visit every square once", screen);
        Assert.DoesNotContain("finish square", screen);
        // Tapping the help text closes it, and the first level's help has no finish-square rule.
        Assert.DoesNotContain("visit every square", Run("tap levels: choose a level"));
        screen = Run("bar help", "back");
        Assert.DoesNotContain("visit every square", screen);
        // Back with help open closes only the help; it does not close the app.
        Assert.False(phone.Closed);
    }

    [Fact]
    public void TheLevelSelectorStartsOpenLevelsOnly()
    {
        string screen = Run("bar levels");
        // On a fresh store, levels 1 to 4 are locked and 5 is open; tapping a locked tile leaves
        // the selector open.
        Assert.Contains("Image Images/lock.png\n          TextBlock \"1\"", screen);
        Assert.Contains("Image Images/lock.png\n          TextBlock \"4\"", screen);
        Assert.Contains("Image Images/tile.png\n          TextBlock \"5\"", screen);
        Assert.Contains("MenuTile", Run("tap 1"));
        screen = Run("tap 5");
        Assert.DoesNotContain("MenuTile", screen);
        Assert.Contains("Grid rows=Auto(x5) cols=Auto(x5)", screen);
        screen = Run("bar levels", "back");
        Assert.DoesNotContain("MenuTile", screen);
        Assert.Contains("appbar: levels", screen);
    }

    [Fact]
    public void BackAsksToQuitAndQuittingClosesTheApp()
    {
        string screen = Run("back");
        Assert.Contains("Button confirmButton \"Quit\"", screen);
        screen = Run("tap Cancel");
        Assert.DoesNotContain("confirmPanel", screen);
        Assert.Contains("appbar: levels", screen);
        Assert.Contains("app closed", Run("back", "tap Quit"));
        Assert.True(phone.Closed);
    }

    [Fact]
    public void APinchOutwardsEnlargesTheBoardAndInwardsBringsItBack()
    {
        // A pinch scale of 2 grows the board only by a factor of 1.2, and the size after the
        // inward pinch is 566.4x950.4 divided by 1.2.
        Assert.Contains("Grid boardGrid bg=#01000000 size=566.4x950.4", Run("pinch 2"));
        Assert.Contains("Grid boardGrid bg=#01000000 size=472x792", Run("pinch 0.5"));
    }

    [Fact]
    public void TurningThePhoneMovesTheApplicationBarsRoomToTheSide()
    {
        // In landscape, the 90 units kept for the application bar move from the third row to the
        // third column.
        Assert.Contains("Grid rootGrid bg=#FF000000 rows=Auto,*,0 cols=0,*,90", Run("rotate landscape"));
        Assert.Contains("Grid rootGrid bg=#FF000000 rows=Auto,*,90 cols=0,*,0", Run("rotate portrait"));
    }

    [Fact]
    public void TheBackgroundStartsAndTheMusicStaysOffAsTheSettingsSay()
    {
        // With the default settings, the animated background runs and no music plays.
        Assert.Contains("ParticleField", phone.Output);
        Assert.DoesNotContain("music:", phone.Output);
    }

    [Fact]
    public void AGameLeftInTheMiddleComesBackAtTheNextStart()
    {
        Run("tap 0x0", "tap 1x2", "tap 2x0");
        // Three moves are made before quitting, so the restart finds a game in progress.
        Restart();
        string screen = phone.Output;
        Assert.True(Knight(screen, "2x0"));
        Assert.Contains("opacity=0.5", Cell(screen, "1x2"));
        // The move history survives the restart too, so undo goes back to 1x2.
        Assert.True(Knight(Run("bar undo"), "1x2"));
        // After the undo the knight is on 1x2, the tour's second square, so the rest of the tour
        // starts at its third tap.
        screen = Run(Tour.Skip(2).ToArray());
        Assert.Contains("Solved in 12 moves", screen);
        Assert.Contains("opacity=0.8", Cell(Run("tap Solved in 12 moves"), "2x3"));
    }

    [Fact]
    public void ASavedNextLevelThatTheLevelsLackGivesTheFirstLevel()
    {
        // One tap starts a game, so quitting has a game in progress to save in cur1.txt.
        Run(Tour[0]);
        Run("quit");
        using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
        {
            string saved;
            using (StreamReader reader = new StreamReader(store.OpenFile("cur1.txt", FileMode.Open)))
            {
                saved = reader.ReadToEnd();
            }
            using (StreamWriter writer = new StreamWriter(store.CreateFile("cur1.txt")))
            {
                // Lines in the saved file end with \r, and the replacement swaps the value 1 for a
                // name that no level has. If the exact text is missing, the file stays unchanged.
                writer.Write(saved.Replace("tokens=1\r", "tokens=bonus\r"));
            }
        }
        phone = PhoneSession.Start();
        Run(Tour.Skip(1).ToArray());
        // After the win, the note has to fall back to the first level's empty 3x4 board instead of
        // throwing, and no level 7 appears in the list.
        string screen = Run("tap Solved in 12 moves");
        Assert.DoesNotContain("unhandled exception", screen);
        Assert.Contains("Grid rows=Auto(x3) cols=Auto(x4)", screen);
        Assert.DoesNotContain("monkey_normal.png", screen);
        Assert.DoesNotContain("TextBlock \"7\"", Run("bar levels"));
    }

    [Fact]
    public void AboutShowsTheAppsInfoAndAsksForTheLaunchers()
    {
        string screen = Run("bar about");
        Assert.Contains("Knight's Tour", screen);
        Assert.Contains("Try our other games", screen);
        Assert.Contains("launcher: EmailComposeTask To=\"feedback@example.com\"", Run("bar feedback"));
        Assert.Contains("launcher: MarketplaceReviewTask", Run("bar review"));
        Assert.Contains("launcher: MarketplaceDetailTask", Run("tap /Images/tile.png"));
        Assert.Contains("ProgressSpinner 0x0", Run("back"));
    }

    [Fact]
    public void ASettingChangedIsSavedAndTakesEffectOnTheGamePage()
    {
        // The sound box starts checked. Each tap below toggles one setting, and back returns to
        // the game page.
        Assert.Contains("CheckBox soundBox [x] \"Sound\"", Run("bar settings"));
        string screen = Run("tap Sound", "tap Music", "tap Animated background", "tap Portrait", "back");
        Assert.Contains("music: Content/Audio/GameInit.wma", screen);
        Assert.DoesNotContain("ParticleField", screen);
        Assert.DoesNotContain("sound:", Run("tap 0x0"));
        // The Portrait setting keeps the portrait layout even when the phone turns to landscape.
        Assert.Contains("portrait", Run("rotate landscape"));
        // After a restart, music still plays and the background stays off, so the changed settings
        // were saved.
        Restart();
        Assert.Contains("music: Content/Audio/GameInit.wma", phone.Output);
        Assert.DoesNotContain("ParticleField", phone.Output);
    }
}
