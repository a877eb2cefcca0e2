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
        this.Win = StringPool.ReadPackedString(2167);
        this.Lost = StringPool.ReadPackedString(2194);
        this.Message = StringPool.ReadPackedString(31);
        this.Stage = 0;
    }
    protected int Score;
    protected int Moves;
    protected int MaxAttempts;
    protected float Progress;
    public PuzzleRecordBase Opponent;
    protected int Stage;
    private string winImage;
    public string Win
    {
    get
    {
    return (winImage);
    }
    set
    {
    winImage = value;
    }
    }
    protected string Hint;
    protected string Title;
    protected string Message;
    private string lostImage;
    public string Lost
    {
    get
    {
    return (lostImage);
    }
    set
    {
    lostImage = value;
    }
    }
    public virtual int GetScore()
    {
    return (Score);
    }
    public virtual int GetMoves()
    {
    return (Moves);
    }
    public virtual string GetNote()
    {
    return ("");
    }
    public virtual string GetHint()
    {
    return (Hint);
    }
    public virtual string GetStatusMessage()
    {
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
    public virtual bool HasMoreSteps()
    {
    return (false);
    }
    public virtual void RunUntilDone()
    {
    do { } while (HasMoreSteps());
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
    public virtual int RankOf(SpinnerBase spinner)
    {
    return (0);
    }
    public virtual SpinnerBase CreateSlot(int row, int column)
    {
    return (null);
    }
    public virtual string GetDescription()
    {
    return ("");
    }
    public virtual bool IsValid()
    {
    return (true);
    }
    public virtual bool CheckTags(System.Collections.Generic.List<string> tags)
    {
    return (false);
    }
    public virtual bool CopyOpponent(PuzzleRecordBase record)
    {
    Message = record.Notes;
    Opponent = record;
    return (false);
    }
    public virtual void Reset()
    {
    }
    public void BuildReport()
    {
    if (Opponent != null)
    {
    System.Text.StringBuilder nextKey = new System.Text.StringBuilder();
    System.Text.StringBuilder currentKey = new System.Text.StringBuilder();
    nextKey.AppendFormat(StringPool.ReadPackedString(1594), Opponent.GetTitle(), Opponent.GetSubtitle(), Opponent.GetLevel() + 1);
    currentKey.AppendFormat(StringPool.ReadPackedString(1594), Opponent.GetTitle(), Opponent.GetSubtitle(), Opponent.GetLevel());
    if (AppSettings.GetValue<int>(nextKey.ToString(), -1) < 1)
    {
    AppSettings.SetValue<int>(nextKey.ToString(), 0);
    }
    AppSettings.SetValue<int>(currentKey.ToString(), MaxAttempts);
    }
    }
    public virtual bool IsReady()
    {
    this.Initialize();
    return (GetErrorCount() == 0);
    }
    public virtual int GetErrorCount()
    {
    return (0);
    }
    public virtual int Initialize()
    {
    return (0);
    }
    public virtual void SetProgress(int progress)
    {
    Progress = progress;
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
