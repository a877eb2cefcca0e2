/*
 * Runs a grid puzzle in which the player moves a single marker by knight steps onto board cells
 * that are still free. LoadLevel or Deserialize builds the cells grid. Tap checks a tapped cell
 * through CheckMove and IsKnightMove, and MoveTo logs the step in history and moves the current
 * position. CountCells then recomputes the free, reachable and finish counts, and GetResult turns
 * them into -1, 0 or 1. Undo pops the history log to reverse steps, and Serialize writes the board
 * and log out as tags.
 */
using System.Collections.Generic;
using System;
using System.Text;
namespace App
{
	sealed class PegBoardGame: LevelResult
    {
        /// <summary>
        /// Board indexed [row, column]; LoadLevel and Deserialize replace the whole array, and each
        /// cell carries a Kind (NotCell, KindNormal or KindFinish) and a Mark (MarkFree,
        /// MarkCurrent or another value).
        /// </summary>
        private ProgressSpinner[,] cells;
        private DefaultPuzzleRecord record;
        /// <summary>
        /// One text entry per move, oldest first, formatted by MoveTo as from row, from column, to
        /// row, to column and the target's prior kind; Undo removes the last one.
        /// </summary>
        private List<string> history;
        private int notCellCode;
        /// <summary>
        /// Position of the current cell, or -1 and -1 when none is known; IsKnightMove treats -1,-1
        /// as allowing any open cell.
        /// </summary>
        private int currentRow;
        private int currentColumn;
        private int normalCode;
        private int finishCode;
        private int indexBase;
        private int minimumStep;
        private int startOffset;
        private int stepSize;
        private int seedValue;
        private int multiplier;
        private int divisor;
        private int heightLimit;
        private int enabledState;
        /// <summary>
        /// freeCells, reachableCells and finishCells change only in CountCells, so GetResult and
        /// GetTitle read the values from its last run.
        /// </summary>
        private int freeCells;
        private int counterA;
        private int counterB;
        private int reachableCells;
        private int finishCells;
        private int counterC;
        /// <summary>
        /// Set by LoadLevel when any grid digit is 2; Deserialize leaves it unchanged.
        /// </summary>
        private bool hasFinish;

        public PegBoardGame() : base()
        {
            IsValid();
            Reset();
        }
	
        public PegBoardGame( PuzzleRecordBase source )
            : base()
        {
            IsValid();
            Reset();
            LoadLevel( source );
	    }

        /// <summary>
        /// Kind and Mark codes compared with cell values; a kind of -1 marks a grid position that
        /// is not part of the board.
        /// </summary>
        private static int NotCell = -1;
        private static int KindNormal = 0;
        private static int KindFinish = 1;
        private static int MarkFree = 0;
        private static int MarkCurrent = 2;

        public override string ToString()
        {
            return record.ToString();
        }

        /// <summary>
        /// Clears name, size, position, copied parameters, counters and history, but not cells,
        /// record or hasFinish, so LoadLevel sets hasFinish itself and rebuilds cells after calling
        /// this.
        /// </summary>
        private void Reset()
        {
            Name = Title = "";
            RowCount = ColumnCount = 0;
            currentRow = currentColumn = -1;

            notCellCode = normalCode = finishCode = 0;

            indexBase = minimumStep = startOffset = stepSize = seedValue = multiplier = divisor = heightLimit = 0;
  
            freeCells = counterA = counterB = reachableCells = MoveCount = finishCells = counterC = 0;

            history = new List<string>();
        }
        
        /// <summary>
        /// Only re-derives currentRow and currentColumn through FindCurrent; the return value is
        /// always true.
        /// </summary>
        public override bool IsValid()
        {
            FindCurrent();
            return true;
        }

        /// <summary>
        /// Reverses the last logged move; with an empty history nothing changes and false is
        /// returned.
        /// </summary>
        public override bool Undo()
        {
            int fromRow, fromColumn, toRow, toColumn;
            int count = history.Count;
            if (count > 0)
            {
                int kind;
                // The entry is split on a separator from the string pool and must yield at least
                // five numeric parts.
                List<string> parts = TextHelper.SplitString(history[count - 1], StringPool.ReadPackedString(2223));                
                // Every cell whose Status is 1 is reset before the move is reversed.
                for (int row = 0; row < RowCount; row++)
                {
                    for (int column = 0; column < ColumnCount; column++)
                    {
                        if (cells[row, column].Status == 1)
                        {
                            cells[row, column].ResetStatus();
                        }
                    }
                }
                fromRow = Convert.ToInt32(parts[0]);
                fromColumn = Convert.ToInt32(parts[1]);
                toRow = Convert.ToInt32(parts[2]);
                toColumn = Convert.ToInt32(parts[3]);
                kind = Convert.ToInt32(parts[4]);
                // With a real origin the origin cell becomes current again; for a first move
                // (origin -1,-1) no cell is set current and the position returns to -1,-1.
                if (fromRow != -1 && fromColumn != -1)
                {
                    cells[toRow, toColumn].Kind = KindNormal;
                    cells[fromRow, fromColumn].SetCurrent();
                }
                currentRow = fromRow;
                currentColumn = fromColumn;
                // The target gets back the kind logged when it was entered, e.g. a finish cell
                // logged with 1 returns to KindFinish; a logged -1 falls back to KindNormal.
                cells[toRow, toColumn].Kind = kind != -1 ? kind : KindNormal;
                cells[toRow, toColumn].SetFree();
                history.RemoveAt(count - 1);
                MoveCount--;
            }
            return count > 0;
        }

        /// <summary>
        /// With no free cells the result is 1, unless the level has finish cells and the count is
        /// not exactly one. With free cells left it is -1 when the level has finish cells but none
        /// are counted, 0 when at least one free cell is reachable, else -1; e.g. 3 free and 0
        /// reachable gives -1.
        /// </summary>
        public override int GetResult()
        {
            if (freeCells == 0)
            {
                if (hasFinish && finishCells != 1)
                {
                    return -1;
                }
                return 1;
            }
            else if (freeCells > 0)
            {
                if (hasFinish && finishCells == 0)
                {
                    return -1;
                }
                if (reachableCells > 0)
                {
                    return 0;
                }
            }
            return -1;
        }

        /// <summary>
        /// Free cells are board cells with MarkFree, reachable cells are the free ones CheckMove
        /// accepts from the current position, and finish cells are every KindFinish cell whatever
        /// its mark. The return value is always 0.
        /// </summary>
        public override int CountCells()
        {
            freeCells = counterA = counterB = reachableCells = finishCells = counterC = 0;
            int row, column, mark;
            for (row = 0; row < RowCount; row++)
            {
                for (column = 0; column < ColumnCount; column++)
                {
                    if (cells[row, column].Kind != NotCell)
                    {
                        mark = cells[row, column].Mark;
                        if (mark == MarkFree)
                        {
                            freeCells++;
                            if (CheckMove(row, column) > 0)
                            {
                                reachableCells++;
                            }
                        }
                        if (cells[row, column].Kind == KindFinish)
                        {
                            finishCells++;
                        }
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// Logs the move before changing any cell so Undo can restore the target's prior kind;
        /// returns 1 after a move and 0 when CanMoveTo rejects the cell.
        /// </summary>
        private int MoveTo( int row, int column ) 
        {
            if (CanMoveTo(row, column) > 0)
            {
                System.Text.StringBuilder entry = new System.Text.StringBuilder();
                int kind = cells[row, column].Kind;
                entry.AppendFormat(StringPool.ReadPackedString(2226), currentRow, currentColumn, row, column, kind);
                history.Add(entry.ToString());
                // On the first move there is no earlier cell to mark.
                if (currentRow != -1 && currentColumn != -1)
                {
                    cells[currentRow, currentColumn].SetVisited();
                }
                currentRow = row;
                currentColumn = column;
                cells[currentRow, currentColumn].SetCurrent();
                MoveCount++;
                return 1;
            }
            return 0;
        }

        private int CanMoveTo( int row, int column )
        {

            return CheckMove(row, column);
        }


        /// <summary>
        /// The bounds check comes first, so knight targets off the board, such as row -2, are
        /// rejected before the array is indexed.
        /// </summary>
        private bool IsOpenCell( int row, int column ) 
        {
            if (row < 0 || row >= RowCount || column < 0 || column >= ColumnCount)
            {
                return false;
            }
            return cells[row, column].Mark == MarkFree && !(cells[row, column].Kind == NotCell);
        }


        /// <summary>
        /// Scans the whole board; if several cells hold MarkCurrent the last one in row-major order
        /// wins, and none leaves -1,-1. The return value is always 1.
        /// </summary>
        private int FindCurrent()
        {
            currentRow = currentColumn = -1;
            for (int row = 0; row < RowCount; row++)
            {
                for (int column = 0; column < ColumnCount; column++)
                {
                        if (cells[row, column].Kind != NotCell && cells[row, column].Mark == MarkCurrent)
                        {
                            currentRow = row;
                            currentColumn = column;
                        }
                    }
                }
            
            return 1;
        }

        private int CheckMove(int row, int column)
        {
            
            if (!IsOpenCell(row, column))
            {
                return 0;
            }
            return IsKnightMove(row, column);
        }

        /// <summary>
        /// Zero goes through the negating branch and still yields 0.
        /// </summary>
        private int Abs( int value ) 
        {
            if (value <= 0)
            {
                return -value;
            }
            return value;
        }

        /// <summary>
        /// rowStep runs from -2 to 2 skipping 0 and columnStep = 3 - |rowStep|, giving the eight
        /// offsets (±2,±1) and (±1,±2). Example: current (3,3), rowStep -2 gives targetRow 5 and
        /// columnStep 1, so columns 2 and 4 are tried.
        /// </summary>
        private int IsKnightMove( int row, int column ) 
        {
            int rowStep = 0;
            int columnStep = 0;
            if (currentRow == -1 && currentColumn == -1)
            {
                return 1;
            }
            for (rowStep -= 2; rowStep <= 2; rowStep++)
            {
                if (rowStep != 0)
                {
                    int targetRow = currentRow - rowStep;
                    columnStep = 3 - Abs(rowStep);
                    int leftColumn = currentColumn - columnStep;
                    int rightColumn = currentColumn + columnStep;
                    // A candidate counts only if it is open and is exactly the requested cell.
                    if (IsOpenCell(targetRow, leftColumn) && targetRow == row && leftColumn == column)
                    {
                        return 1;
                    }
                    if (IsOpenCell(targetRow, rightColumn) && targetRow == row && rightColumn == column)
                    {
                        return 1;
                    }
                }
            }
            return 0;
        }

        public override string GetTitle()
        {
            // The FINISHON text is included only when the last CountCells found finish cells.
            return AppResources.HELP1 + StringPool.ReadPackedString(2265) + ((finishCells > 0) ? (AppResources.FINISHON) : "") + StringPool.ReadPackedString(2268) + AppResources.MENUHELP;
        }

        public override string GetNote()
        {
            System.Text.StringBuilder note = new System.Text.StringBuilder();
            note.AppendFormat(StringPool.ReadPackedString(2273), Name);
            // The state comes from the last counts, so the note pairs MoveCount with the text for
            // -1, 0 or 1.
            int state = GetResult();
            switch (state)
            {
                case 0: note.AppendFormat(AppResources.FLIPSTATE0, MoveCount); break;
                case -1: note.AppendFormat(AppResources.PEGSTATEM1, MoveCount); break;
                case 1: note.AppendFormat(AppResources.PEGSTATE1, MoveCount); break;
            }
            return note.ToString();
        }

        /// <summary>
        /// Only ProgressSpinner cells with Status 0 are handled; anything else returns 0, the same
        /// value GetResult uses for a game still under way. Counts and result are recomputed even
        /// when the move is rejected, but the sound plays only after a move.
        /// </summary>
        public override int Tap(SpinnerBase spinner)
        {
            int result = 0;
            bool moved = false;
            if (spinner is ProgressSpinner)
            {
                ProgressSpinner cell = spinner as ProgressSpinner;
                if (cell.Status == 0)
                {
                    int row = cell.Row;
                    int column = cell.Column;
                    if (CanMoveTo(row, column) > 0)
                    {
                        MoveTo(row, column);
                        moved = true;
                    }
                    CountCells();
                    result = GetResult();
                    if (moved)
                    {
                        Notifier.Notify(StringPool.ReadPackedString(2284), Volume, false);
                    }
                }
            }
            return result;
        }

        public override SpinnerBase GetCell( int row, int column ) 
        {
            return cells[row, column];
        }

        /// <summary>
        /// Only a DefaultPuzzleRecord builds a board; other sources return false after
        /// base.LoadLevel, with the earlier cells left in place.
        /// </summary>
        public override bool LoadLevel( PuzzleRecordBase source )
        {
            bool result = false;
            hasFinish = false;
            base.LoadLevel(source);
            if (source is DefaultPuzzleRecord)
            {
                record = source as DefaultPuzzleRecord;
                Reset();
                RowCount = record.GetRowCount();
                ColumnCount = record.GetColumnCount();
                cells = new ProgressSpinner[RowCount, ColumnCount];
                Name = source.GetName();
                Title = source.GetCultureLine();
                enabledState = 0;
                for (int row = 0; row < RowCount; row++)
                {
                    for (int column = 0; column < ColumnCount; column++)
                    {
                        ProgressSpinner cell = new ProgressSpinner(row, column);
                        // Grid digit 0 gives no cell, 1 a normal cell and 2 a finish cell; any
                        // other digit leaves the kind as constructed.
                        if (record.GetGridDigit(row, column) == 0)
                        {
                            cell.SetNotCell();
                        }
                        else if (record.GetGridDigit(row, column) == 1)
                        {
                            cell.SetKind(KindNormal);
                        }
                        else if (record.GetGridDigit(row, column) == 2)
                        {
                            cell.SetKind(KindFinish);
                            hasFinish = true;
                        }
                        // An alternate digit of 2 marks the starting cell as current; LoadLevel
                        // does not call FindCurrent, so currentRow and currentColumn stay at the
                        // -1 set by Reset.
                        if (record.GetAlternateGridDigit(row, column) == 2)
                        {
                            cell.SetCurrent();
                        }
                        else
                        {
                            cell.SetFree();
                        }
                        cells[row,column] = cell;
                    }
                }
                indexBase = record.IndexBase;
                minimumStep = record.MinimumStep;
                startOffset = record.StartOffset;
                stepSize = record.StepSize;
                seedValue = record.SeedValue;
                multiplier = record.Multiplier;
                divisor = record.Divisor;
                heightLimit = record.HeightLimit;
                CountCells();
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Writes a header, then the record title and subtitle only when a record is loaded. After
        /// that come the name and size, one tag per cell with kind and mark, the move count, the
        /// history count and each history entry by index.
        /// </summary>
        public override string Serialize()
        {
            StringBuilder text = new StringBuilder(StringPool.ReadPackedString(2325));
            if (record != null)
            {
                text.AppendFormat(StringPool.ReadPackedString(2350), record.GetTitle());
                text.AppendFormat(StringPool.ReadPackedString(2381), record.GetSubtitle());
            }
            text.AppendFormat(StringPool.ReadPackedString(2408), Name);
            text.AppendFormat(StringPool.ReadPackedString(2431), RowCount);
            text.AppendFormat(StringPool.ReadPackedString(2454), ColumnCount);
            int row, column, index;
            for (row = 0; row < RowCount; row++)
            {
                for (column = 0; column < ColumnCount; column++)
                {
                    text.AppendFormat(StringPool.ReadPackedString(2477), row, column, cells[row, column].Kind, cells[row, column].Mark);
                }
            }
            text.AppendFormat(StringPool.ReadPackedString(2546), MoveCount);
            text.AppendFormat(StringPool.ReadPackedString(2571), history.Count);
            for (index = 0; index < history.Count; index++)
            {
                text.AppendFormat(StringPool.ReadPackedString(2594), index, history[index]);
            }
            return text.ToString();
        }

        /// <summary>
        /// Requires positive rows and columns and a move count tag; a missing move count defaults
        /// to -1, so false is returned and the board is left untouched.
        /// </summary>
        public override bool Deserialize( List<string> tags )
        {
            int rows = 0;
            int columns = 0;
            int moveCount = 0;
            int historyCount = 0;
            bool result = false;
            rows = TextHelper.GetIntValue( tags, StringPool.ReadPackedString(2621), StringPool.ReadPackedString(1196), StringPool.ReadPackedString(1199), 0, true );
            columns = TextHelper.GetIntValue( tags, StringPool.ReadPackedString(2632), StringPool.ReadPackedString(1196), StringPool.ReadPackedString(1199), 0, true );
            moveCount = TextHelper.GetIntValue( tags, StringPool.ReadPackedString(2643), StringPool.ReadPackedString(1196), StringPool.ReadPackedString(1199), -1, true );
            historyCount = TextHelper.GetIntValue( tags, StringPool.ReadPackedString(2656), StringPool.ReadPackedString(1196), StringPool.ReadPackedString(1199), 0, true );
            if (rows > 0 && columns > 0 && moveCount > -1)
            {
                RowCount = rows;
                ColumnCount = columns;
                cells = new ProgressSpinner[RowCount, ColumnCount];
                MoveCount = moveCount;
                history = new List<string>();
                for (int row = 0; row < RowCount; row++)
                {
                    for (int column = 0; column < ColumnCount; column++)
                    {
                        ProgressSpinner cell = new ProgressSpinner(row, column);
                        System.Text.StringBuilder key = new System.Text.StringBuilder();
                        key.AppendFormat(StringPool.ReadPackedString(2667), row, column);
                        int kindValue = TextHelper.GetIntValue( tags, key.ToString(), StringPool.ReadPackedString(1196), StringPool.ReadPackedString(1199), 0, true );
                        // The mark tag's name differs from the kind tag's name only in its second
                        // character, which is overwritten with 't'.
                        key[1] = 't';
                        int markValue = TextHelper.GetIntValue( tags, key.ToString(), StringPool.ReadPackedString(1196), StringPool.ReadPackedString(1199), 0, true );
                        // A missing kind tag reads as 0, so the cell becomes a normal cell.
                        if (kindValue == NotCell)
                        {
                            cell.SetNotCell();
                        }
                        else if (kindValue == KindNormal)
                        {
                            cell.SetKind(KindNormal);
                        }
                        else if (kindValue == KindFinish)
                        {
                            cell.SetKind(KindFinish);
                        }
                        // Any mark other than current or free is restored as visited.
                        if (markValue == MarkCurrent)
                        {
                            cell.SetCurrent();
                        }
                        else if (markValue != MarkFree)
                        {
                            cell.SetVisited();
                        }
                        else
                        {
                            cell.SetFree();
                        }
                        cells[row,column] = cell;
                    }
                }
                history = new List<string>();
                for (int index = 0; index < historyCount; index++)
                {
                    System.Text.StringBuilder key = new System.Text.StringBuilder();
                    key.AppendFormat(StringPool.ReadPackedString(2690), index);
                    string entry = TextHelper.GetStringValue( tags, key.ToString(), StringPool.ReadPackedString(1196), StringPool.ReadPackedString(1199), true );
                    // Entries of length 0 or 1 are skipped, so history can come back shorter than
                    // historyCount.
                    if (entry.Length > 1)
                    {
                        history.Add( entry );
                    }
                }
                // Name, record and hasFinish are not restored here, and GetResult's value is
                // discarded.
                CountCells();
                GetResult();
                result = true;
            }
            return result;
        }
	}
}
