/*
 * Tests that call the game classes directly, without the host. Level builds a board, Tap and Play
 * feed it squares as row and column and return the game's state, and Mark reads a cell's mark. As
 * the tests assert, the state is 1 after a win, -1 after a loss and 0 otherwise. A mark is 2 on
 * the knight's square, 0 on a free square and nonzero on a visited one.
 */
using System.Collections.Generic;
using System.IO.IsolatedStorage;
using App;
using Xunit;

// The knight's-tour rules that PegBoardGame holds, on levels that MenuTree loads from the app's level data and
// BoardView lays out, tapped as BoardView taps them; the level-file readers they rest on, the records' order and the error log.
public class RulesTests
{
    /// <summary>
    /// Creates one App2 for the class, before any test loads a level.
    /// </summary>
    static RulesTests()
    {
        new App2();
    }

    static PegBoardGame Level(int index)
    {
        MenuTree tree = new MenuTree();
        List<MenuTile> tiles = tree.LoadChildItems("Knight's Tour", "Classic");
        // The game is found by the label of the tile at the given index among the Classic levels,
        // then laid out so that GetCell can return its cells.
        PegBoardGame game = (PegBoardGame) tree.FindTarget("Knight's Tour", "Classic", tiles[index].Label);
        new BoardView().BuildGrid(game);
        return game;
    }

    static int Tap(PegBoardGame game, int row, int column)
    {
        // Tapping a game that is not ready, such as after a win, fails the test here.
        Assert.True(game.IsReady());
        return game.Tap(game.GetCell(row, column));
    }

    static int Mark(PegBoardGame game, int row, int column)
    {
        return ((ProgressSpinner) game.GetCell(row, column)).Mark;
    }

    /// <summary>
    /// The squares come in pairs of row and column. The result is the state after the last tap, or
    /// 0 when no squares are given.
    /// </summary>
    static int Play(PegBoardGame game, params int[] squares)
    {
        int state = 0;
        for (int i = 0; i < squares.Length; i += 2)
        {
            state = Tap(game, squares[i], squares[i + 1]);
        }
        return state;
    }

    [Fact]
    public void FirstMoveGoesAnywhereThenOnlyKnightJumpsToFreeSquares()
    {
        PegBoardGame game = Level(0);
        // The first tap may go to any square. Here 1,2 is next to the knight, not a jump away, so
        // it stays free.
        Tap(game, 1, 1);
        Assert.Equal(2, Mark(game, 1, 1));
        Tap(game, 1, 2);
        Assert.Equal(0, Mark(game, 1, 2));
        Tap(game, 0, 3);
        // 0,3 is one row up and two columns over from 1,1, so it is a jump. 1,1 is then visited,
        // so tapping it again does nothing.
        Assert.Equal(2, Mark(game, 0, 3));
        Assert.NotEqual(0, Mark(game, 1, 1));
        Tap(game, 1, 1);
        Assert.Equal(2, Mark(game, 0, 3));
    }

    [Fact]
    public void VisitingEverySquareWinsAndNoFreeSquareInReachLoses()
    {
        PegBoardGame game = Level(0);
        Assert.Equal(1, Play(game, 0, 0, 1, 2, 2, 0, 0, 1, 1, 3, 2, 1, 0, 2, 2, 3, 1, 1, 0, 3, 2, 2, 1, 0));
        Assert.Contains("12", game.GetNote());
        Assert.False(game.IsReady());

        game = Level(0);
        // The same dead end as in the host tests: from 1,2 the only jumps lead to 0,0 and 2,0, and
        // both are visited.
        Assert.Equal(-1, Play(game, 0, 0, 2, 1, 1, 3, 0, 1, 2, 0, 1, 2));
    }

    [Fact]
    public void UndoTakesBackOneMoveEach()
    {
        PegBoardGame game = Level(0);
        Play(game, 0, 0, 2, 1);
        Assert.True(game.Undo());
        Assert.Equal(2, Mark(game, 0, 0));
        Assert.Equal(0, Mark(game, 2, 1));
        Assert.True(game.Undo());
        Assert.Equal(0, Mark(game, 0, 0));
        // Once every move has been taken back, Undo returns false and the next tap counts as a
        // first move again.
        Assert.False(game.Undo());
        Tap(game, 1, 1);
        Assert.Equal(2, Mark(game, 1, 1));
    }

    [Fact]
    public void TheTourWinsOnlyWhenItEndsOnTheFinishSquare()
    {
        PegBoardGame game = Level(1);
        // Level 1's tour must end on its finish square, 2,3.
        Assert.Equal(1, Play(game, 0, 0, 1, 2, 2, 0, 0, 1, 1, 3, 2, 1, 0, 2, 1, 0, 2, 2, 0, 3, 1, 1, 2, 3));

        game = Level(1);
        Assert.Equal(0, Play(game, 0, 2, 2, 3));
        // From 1,1 the square 0,3 is still free, yet the game is lost, because the knight left the
        // finish square before every square was visited. Undo then makes the game ready again.
        Assert.Equal(-1, Tap(game, 1, 1));
        Assert.True(game.Undo());
        Assert.True(game.IsReady());
    }

    [Fact]
    public void HolesAreNoSquaresAndASetStartTakesTheFirstMove()
    {
        PegBoardGame game = Level(2);
        Tap(game, 2, 2);
        // 2,2 on level 2 is a hole, so not even a first move can land there.
        Assert.Equal(0, Mark(game, 2, 2));

        game = Level(3);
        // Level 3 starts with the knight on 0,0, so the first tap must already be a jump: 2,2 is
        // not one and 1,2 is.
        Assert.Equal(2, Mark(game, 0, 0));
        Tap(game, 2, 2);
        Assert.Equal(0, Mark(game, 2, 2));
        Tap(game, 1, 2);
        Assert.Equal(2, Mark(game, 1, 2));
    }

    [Fact]
    public void KeysMatchWholeAndAbsentValuesGiveTheDefault()
    {
        List<string> lines = new List<string> { "h10=5,6", "h1=3", "ck1_10=1", "ck1_1=-1" };
        // Keys match only as a whole, so h1 reads 3 and not the line of h10, and ck1_1 reads -1
        // and not ck1_10.
        Assert.Equal(3, TextHelper.GetIntValue(lines, "h1", "=", "\r", 0, true));
        Assert.Equal(-1, TextHelper.GetIntValue(lines, "ck1_1", "=", "\r", 0, true));
        Assert.Equal(7, TextHelper.GetIntValue(lines, "h2", "=", "\r", 7, true));
        // No line has the key h exactly, so the result is empty.
        Assert.Equal("", TextHelper.ExtractKey(lines, "h", "=", "\r", true));
        // The text x is not a number, so the default of -1 is returned.
        Assert.Equal(-1, TextHelper.ExtractNumber("launch=1\rversion=x\r", "version", "=", "\r", -1, 0));
        Assert.Equal("de-DE", TextHelper.ExtractString("name.de-DE=Springer", "name", ".", "="));
        // The text has no \r after the value, yet the whole rest, Springer, is returned.
        Assert.Equal("Springer", TextHelper.ExtractString("name.de-DE=Springer", "name", "=", "\r"));
    }

    [Fact]
    public void RecordsSortByTheNumberOfTheirLevel()
    {
        List<DefaultPuzzleRecord> records = new List<DefaultPuzzleRecord>();
        foreach (int level in new int[] { 10, 2, 1 })
        {
            DefaultPuzzleRecord record = new DefaultPuzzleRecord();
            record.SetLevel(level);
            records.Add(record);
        }
        records.Sort();
        // Levels sort as numbers, 1, 2 and 10, so 2 is second; sorting them as text would put 10
        // second.
        Assert.Equal(2, records[1].Level);
    }

    [Fact]
    public void TheErrorLogKeepsEachEntryAfterTheOnesBefore()
    {
        // The log is deleted first so that only this test's entries are in it. Each entry is added
        // after the earlier ones, followed by \n.
        IsolatedStorageFile.GetUserStoreForApplication().DeleteFile(LogFile.LogFileName);
        LogFile.LogException("first entry");
        LogFile.LogException("second");
        Assert.Equal("first entry\nsecond\n", LogFile.ReadLog());
    }

    [Fact]
    public void BuildGridRefusesRowsOfDifferentLengths()
    {
        DefaultPuzzleRecord record = new DefaultPuzzleRecord();
        record.Load("row=111");
        record.Load("row=11");
        // The rows have 3 and 2 squares, so BuildGrid returns 0.
        Assert.Equal(0, record.BuildGrid());
    }
}
