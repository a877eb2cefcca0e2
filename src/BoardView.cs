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
	public sealed class CellTappedEventArgs
	{
		private int state;

		private LevelResult source;

		public CellTappedEventArgs(int val, LevelResult cell)
		{
			this.State = val;
			this.Source = cell;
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
			this.grid.Background = new SolidColorBrush(Color.FromArgb(0, 0, 0, 0));
			board.IsValid();
			int num = board.GetRowCount();
			int num2 = board.GetColumnCount();
			this.grid.HorizontalAlignment = HorizontalAlignment.Center;
			this.grid.VerticalAlignment = VerticalAlignment.Center;
			for (int i = 0; i < num; i++)
			{
				RowDefinition row = new RowDefinition();
				row.Height = new GridLength(1.0, GridUnitType.Auto);
				this.grid.RowDefinitions.Add(row);
			}
			for (int i = 0; i < num2; i++)
			{
				ColumnDefinition column = new ColumnDefinition();
				column.Width = new GridLength(1.0, GridUnitType.Auto);
				this.grid.ColumnDefinitions.Add(column);
			}
			for (int i = 0; i < num; i++)
			{
				for (int j = 0; j < num2; j++)
				{
					StringBuilder nameBuilder = new StringBuilder();
					SpinnerBase cell = board.GetCell(i, j);
					nameBuilder.AppendFormat(StringPool.ReadPackedString(2152), i, j);
					cell.Name = nameBuilder.ToString();
					cell.ManipulationStarted += new EventHandler<ManipulationStartedEventArgs>(this.OnCellManipulationStarted);
					cell.ManipulationCompleted += new EventHandler<ManipulationCompletedEventArgs>(this.OnCellManipulationCompleted);
					Grid.SetColumn(cell, j);
					Grid.SetRow(cell, i);
					cell.HorizontalAlignment = HorizontalAlignment.Stretch;
					cell.VerticalAlignment = VerticalAlignment.Stretch;
					ScaleTransform scaleTransform = new ScaleTransform();
					scaleTransform.ScaleX = 1.0;
					scaleTransform.ScaleY = 1.0;
					cell.RenderTransform = scaleTransform;
					this.grid.Children.Add(cell);
				}
			}
			board.Reset();
			return this.grid;
		}

		private void OnCellManipulationCompleted(object sender, ManipulationCompletedEventArgs e)
		{
			if (sender is SpinnerBase)
			{
				if (!this.Pause)
				{
					Point scale = e.TotalManipulation.Scale;
					if (scale.X == 0.0)
					{
						Point scale2 = e.TotalManipulation.Scale;
						if (scale2.Y == 0.0)
						{
							SpinnerBase cell = sender as SpinnerBase;
							if (cell != null)
							{
								cell.TranslationX = e.TotalManipulation.Translation.X;
								cell.TranslationY = e.TotalManipulation.Translation.Y;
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

		public void ArrangeCells(double width, double height)
		{
			if (this.grid == null)
			{
				return;
			}
			int num = Enumerable.Count<RowDefinition>(this.grid.RowDefinitions);
			int num2 = Enumerable.Count<ColumnDefinition>(this.grid.ColumnDefinitions);
			double num3;
			double num4;
			double divisor;
			double count;
			if (num2 > num)
			{
				num3 = height;
				num4 = width;
				divisor = num;
				count = num2;
			}
			else
			{
				num3 = width;
				num4 = height;
				divisor = num2;
				count = num;
			}
			double num5 = num3 / divisor;
			while (num5 * count > num4)
			{
				num5--;
			}
			foreach (UIElement uIElement in this.grid.Children)
			{
				if (uIElement is SpinnerBase)
				{
					SpinnerBase cell = uIElement as SpinnerBase;
					cell.setSize(num5);
				}
			}
		}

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
