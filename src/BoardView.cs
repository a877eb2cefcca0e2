/*
 * Turns a LevelResult into a XAML Grid of SpinnerBase cells and turns finger gestures on those
 * cells into taps on the level. BuildGrid creates one Auto-sized row and column for each board row
 * and column, names and wires every cell, and keeps the level and grid for later calls.
 * ArrangeCells and RefreshLayout then size and repaint the cells, and ClearGrid detaches
 * everything. A completed gesture with no scaling is passed to LevelResult.Tap, and the result is
 * published through CellTapped, blocked while Pause is set.
 */
using System;
using System.Text;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace App
{
	/// <summary>
	/// Payload of BoardView.CellTapped, where State is the integer that LevelResult.Tap returned
	/// for the tapped cell and Source is the level that handled the tap.
	/// </summary>
	public sealed class CellTappedEventArgs
	{
		private int state;

		private LevelResult source;

		public CellTappedEventArgs(int state, LevelResult source)
		{
			this.State = state;
			this.Source = source;
		}

		public int State
		{
			get
			{
				return this.state;
			}
			private set
			{
				this.state = value;
			}
		}

		public LevelResult Source
		{
			get
			{
				return this.source;
			}
			private set
			{
				this.source = value;
			}
		}
	}

	public sealed class BoardView
	{
		public delegate void CellTappedHandler(object sender, CellTappedEventArgs e);

		private Grid grid;

		private LevelResult level;

		/// <summary>
		/// While this is true, both manipulation handlers return without touching the cell or the
		/// level.
		/// </summary>
		private bool pause;

		public event CellTappedHandler CellTapped;

		public bool Pause
		{
			get
			{
				return this.pause;
			}
			set
			{
				this.pause = value;
			}
		}

		public BoardView()
		{
			this.Pause = false;
		}

		/// <summary>
		/// Each SpinnerBase gets resetObjectReferences before the children are removed. Level and
		/// grid end up null, so ArrangeCells and RefreshLayout do nothing until BuildGrid runs
		/// again.
		/// </summary>
		public void ClearGrid()
		{
			if (this.grid != null)
			{
				foreach (UIElement current in this.grid.Children)
				{
					if (current is SpinnerBase)
					{
						SpinnerBase cell = current as SpinnerBase;
						cell.resetObjectReferences();
					}
				}
				this.grid.Children.Clear();
			}
			this.level = null;
			this.grid = null;
		}

		public Grid BuildGrid(LevelResult board)
		{
			this.level = board;
			this.grid = new Grid();
			// A fully transparent brush, rather than no background, keeps the empty areas of the
			// grid hit-testable while drawing nothing.
			this.grid.Background = new SolidColorBrush(Color.FromArgb(0, 0, 0, 0));
			board.IsValid();
			int rows = board.GetRowCount();
			int columns = board.GetColumnCount();
			this.grid.HorizontalAlignment = HorizontalAlignment.Center;
			this.grid.VerticalAlignment = VerticalAlignment.Center;
			for (int i = 0; i < rows; i++)
			{
				RowDefinition row = new RowDefinition();
				// Auto rows and columns take the size of their content, so the grid's overall size
				// follows the cell size that ArrangeCells later assigns.
				row.Height = new GridLength(1.0, GridUnitType.Auto);
				this.grid.RowDefinitions.Add(row);
			}
			for (int i = 0; i < columns; i++)
			{
				ColumnDefinition column = new ColumnDefinition();
				column.Width = new GridLength(1.0, GridUnitType.Auto);
				this.grid.ColumnDefinitions.Add(column);
			}
			for (int i = 0; i < rows; i++)
			{
				for (int j = 0; j < columns; j++)
				{
					StringBuilder nameBuilder = new StringBuilder();
					SpinnerBase cell = board.GetCell(i, j);
					// The name is the pooled format applied with the row index as argument 0 and
					// the column index as argument 1, so each position gets its own name.
					nameBuilder.AppendFormat(StringPool.ReadPackedString(2152), i, j);
					cell.Name = nameBuilder.ToString();
					cell.ManipulationStarted += new EventHandler<ManipulationStartedEventArgs>(this.OnCellManipulationStarted);
					cell.ManipulationCompleted += new EventHandler<ManipulationCompletedEventArgs>(this.OnCellManipulationCompleted);
					Grid.SetColumn(cell, j);
					Grid.SetRow(cell, i);
					cell.HorizontalAlignment = HorizontalAlignment.Stretch;
					cell.VerticalAlignment = VerticalAlignment.Stretch;
					// Every cell starts with an identity scale transform of 1.0 on both axes.
					ScaleTransform scaleTransform = new ScaleTransform();
					scaleTransform.ScaleX = 1.0;
					scaleTransform.ScaleY = 1.0;
					cell.RenderTransform = scaleTransform;
					this.grid.Children.Add(cell);
				}
			}
			// Reset is called only after every cell has been added to the grid.
			board.Reset();
			return this.grid;
		}

		private void OnCellManipulationCompleted(object sender, ManipulationCompletedEventArgs e)
		{
			if (sender is SpinnerBase)
			{
				if (!this.Pause)
				{
					// A gesture counts as a tap only when its total scale is exactly 0.0 on both
					// axes; any other gesture is ignored.
					if (e.TotalManipulation.Scale.X == 0.0)
					{
						if (e.TotalManipulation.Scale.Y == 0.0)
						{
							SpinnerBase cell = sender as SpinnerBase;
							if (cell != null)
							{
								// The drag offset for the whole gesture is stored before Tap runs,
								// and OnCellManipulationStarted zeroed it when the gesture began,
								// so it covers this gesture alone.
								cell.TranslationX = e.TotalManipulation.Translation.X;
								cell.TranslationY = e.TotalManipulation.Translation.Y;
								// A tap that arrives while IsReady is false is dropped, and
								// CellTapped is not raised.
								if (this.level.IsReady())
								{
									int val = this.level.Tap(cell);
									CellTappedEventArgs e2 = new CellTappedEventArgs(val, this.level);
									this.CellTapped(this, e2);
								}
							}
						}
					}
				}
			}
		}

		private void OnCellManipulationStarted(object sender, ManipulationStartedEventArgs e)
		{
			if (sender is SpinnerBase)
			{
				if (!this.Pause)
				{
					SpinnerBase cell = sender as SpinnerBase;
					if (cell != null)
					{
						cell.TranslationX = 0.0;
						cell.TranslationY = 0.0;
					}
				}
			}
		}

		/// <summary>
		/// Picks one square size for every cell by dividing the extent across the smaller count and
		/// then stepping down by one until the larger count also fits. Example: with 8 rows, 5
		/// columns, width 480 and height 600, the size starts at 480/5 = 96. Since 96*8 = 768
		/// exceeds 600, it steps down to 75, where 75*8 = 600 fits.
		/// </summary>
		public void ArrangeCells(double width, double height)
		{
			if (this.grid == null)
			{
				return;
			}
			int rows = Enumerable.Count<RowDefinition>(this.grid.RowDefinitions);
			int columns = Enumerable.Count<ColumnDefinition>(this.grid.ColumnDefinitions);
			double across;
			double along;
			double divisor;
			double count;
			if (columns > rows)
			{
				across = height;
				along = width;
				divisor = rows;
				count = columns;
			}
			else
			{
				across = width;
				along = height;
				divisor = columns;
				count = rows;
			}
			double size = across / divisor;
			while (size * count > along)
			{
				// Subtracting 1 keeps the fractional part, so with 7 columns across 480 the size
				// steps 68.57, 67.57 and so on.
				size--;
			}
			foreach (UIElement element in this.grid.Children)
			{
				if (element is SpinnerBase)
				{
					SpinnerBase cell = element as SpinnerBase;
					cell.setSize(size);
				}
			}
		}

		/// <summary>
		/// Every cell repaints through paintRelativeToEquippedFront first, and the forced
		/// UpdateLayout comes after all of them.
		/// </summary>
		public void RefreshLayout()
		{
			if (this.grid != null)
			{
				foreach (UIElement current in this.grid.Children)
				{
					if (current is SpinnerBase)
					{
						SpinnerBase cell = current as SpinnerBase;
						cell.paintRelativeToEquippedFront();
					}
				}
			}
			if (this.grid != null)
			{
				this.grid.UpdateLayout();
			}
		}
	}
}
