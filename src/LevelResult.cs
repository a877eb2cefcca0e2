/*
 * Holds the state of one puzzle level and gives subclasses virtual hooks for its grid, undo,
 * serialization and game events, most of which do nothing in this base. LoadLevel must run first:
 * it keeps the record as Opponent, which GetStatusMessage and SaveResult read. SaveResult writes
 * progress to AppSettings under keys built from that record, unlocking the next level and storing
 * the move count for the current one.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Xna.Framework;

namespace App
{
public class LevelResult
{
    public LevelResult()
    {
        this.WinSound = StringPool.ReadPackedString(2167);
        this.LostSound = StringPool.ReadPackedString(2194);
        this.Message = StringPool.ReadPackedString(31);
        this.Stage = 0;
    }
    protected int RowCount;
    protected int ColumnCount;
    protected int MoveCount;
    protected float Volume;
    public PuzzleRecordBase Opponent;
    protected int Stage;
    private string winSound;
    public string WinSound
    {
    get
    {
    return (winSound);
    }
    set
    {
    winSound = value;
    }
    }
    protected string Name;
    protected string Title;
    protected string Message;
    private string lostSound;
    public string LostSound
    {
    get
    {
    return (lostSound);
    }
    set
    {
    lostSound = value;
    }
    }
    public virtual int GetRowCount()
    {
    return (RowCount);
    }
    public virtual int GetColumnCount()
    {
    return (ColumnCount);
    }
    public virtual string GetNote()
    {
    return ("");
    }
    public virtual string GetName()
    {
    return (Name);
    }
    public virtual string GetStatusMessage()
    {
    // Opponent is read only when IsSaved is true, so it must be set by then; beyond level 15 a
    // saved game shows an empty message.
    if ((AppState.IsSaved == true) && (Opponent.Level > 15))
    {
    return ("");
    }
    return (Message);
    }
    public virtual string GetTitle()
    {
    return (Title);
    }
    public virtual bool Undo()
    {
    return (false);
    }
    public virtual void UndoAll()
    {
    // Repeats Undo until it returns false; the base Undo returns false at once, so the loop body
    // runs only once here.
    do { } while (Undo());
    }
    public virtual bool IsLocked()
    {
    return (false);
    }
    public virtual int GetStage()
    {
    return (Stage);
    }
    public virtual bool IsDraw()
    {
    return (false);
    }
    public virtual int Tap(SpinnerBase spinner)
    {
    return (0);
    }
    public virtual SpinnerBase GetCell(int row, int column)
    {
    return (null);
    }
    public virtual string Serialize()
    {
    return ("");
    }
    public virtual bool IsValid()
    {
    return (true);
    }
    public virtual bool Deserialize(System.Collections.Generic.List<string> tags)
    {
    return (false);
    }
    public virtual bool LoadLevel(PuzzleRecordBase record)
    {
    // The record's NextLevel text becomes the status message.
    Message = record.NextLevel;
    Opponent = record;
    return (false);
    }
    public virtual void Reset()
    {
    }
    public void SaveResult()
    {
    if (Opponent != null)
    {
    System.Text.StringBuilder nextKey = new System.Text.StringBuilder();
    System.Text.StringBuilder currentKey = new System.Text.StringBuilder();
    // Both keys share one format; for level 3 the next key is built with 4 and the current key
    // with 3.
    nextKey.AppendFormat(StringPool.ReadPackedString(1594), Opponent.GetTitle(), Opponent.GetSubtitle(), Opponent.GetLevel() + 1);
    currentKey.AppendFormat(StringPool.ReadPackedString(1594), Opponent.GetTitle(), Opponent.GetSubtitle(), Opponent.GetLevel());
    // The next level is set to 0 only when its value is missing (default -1) or below 1, so an
    // existing value of 1 or more is kept.
    if (AppSettings.GetValue<int>(nextKey.ToString(), -1) < 1)
    {
    AppSettings.SetValue<int>(nextKey.ToString(), 0);
    }
    // The current level's value is always overwritten with MoveCount.
    AppSettings.SetValue<int>(currentKey.ToString(), MoveCount);
    }
    }
    public virtual bool IsReady()
    {
    // CountCells runs for its effect on subclass state and its return value is ignored; readiness
    // means GetResult is 0.
    this.CountCells();
    return (GetResult() == 0);
    }
    public virtual int GetResult()
    {
    return (0);
    }
    public virtual int CountCells()
    {
    return (0);
    }
    public virtual void SetVolume(int volume)
    {
    // The int volume is stored as a float with no range check.
    Volume = volume;
    }
    public virtual void OnStart()
    {
    }
    public virtual void OnFinish()
    {
    }
    public virtual void OnWin()
    {
    }
    public virtual void OnLose()
    {
    }
    public virtual int GetBonus()
    {
    return (0);
    }
}
}
