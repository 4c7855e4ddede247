using System;
using System.Drawing;
using System.Windows.Forms;

namespace MoneyManager
{
	/// <summary>
	/// The looks and data models that the grid screens give their cells: flat headers, plain and
	/// link cells, rows in two alternating colours, numbers aligned right.
	/// </summary>
	public class mmSourceGridClasses
	{
		public SourceGrid2.VisualModels.Common visualFlatHeader;
		public SourceGrid2.VisualModels.Common visualFlatHeaderNumber;
		public SourceGrid2.VisualModels.Common visualNoBorder;
		public SourceGrid2.VisualModels.Common visualNoBorderNumber;
		public SourceGrid2.VisualModels.Common visualNoBorderLink;
		public SourceGrid2.VisualModels.Common modelAlternateRowColor;
		public SourceGrid2.VisualModels.Common modelAlternateRowColorNumbers;
		public SourceGrid2.DataModels.EditorBase stringCellEditor;
		public SourceGrid2.DataModels.EditorBase doubleCellEditor;
		public SourceGrid2.DataModels.EditorBase dateCellEditor;

		public mmSourceGridClasses()
		{
			visualFlatHeader = new SourceGrid2.VisualModels.Common(true);
			visualFlatHeader.BackColor = Color.SlateGray;
			visualFlatHeader.ForeColor = Color.Cornsilk;
			visualFlatHeader.Font = new Font(Control.DefaultFont, FontStyle.Bold);
			visualFlatHeaderNumber = (SourceGrid2.VisualModels.Common)visualFlatHeader.Clone(true);
			visualFlatHeaderNumber.TextAlignment = ContentAlignment.MiddleRight;

			visualNoBorder = new SourceGrid2.VisualModels.Common(true);
			visualNoBorderNumber = (SourceGrid2.VisualModels.Common)visualNoBorder.Clone(true);
			visualNoBorderNumber.TextAlignment = ContentAlignment.MiddleRight;
			visualNoBorderLink = new AlternateRowColor();
			visualNoBorderLink.ForeColor = Color.Blue;
			visualNoBorderLink.Font = new Font(Control.DefaultFont, FontStyle.Underline);

			modelAlternateRowColor = new AlternateRowColor();
			modelAlternateRowColorNumbers = new AlternateRowColor();
			modelAlternateRowColorNumbers.TextAlignment = ContentAlignment.MiddleRight;

			stringCellEditor = new SourceGrid2.DataModels.EditorBase(typeof(string));
			doubleCellEditor = new SourceGrid2.DataModels.EditorBase(typeof(double));
			dateCellEditor = new SourceGrid2.DataModels.EditorBase(typeof(DateTime));
		}

		/// <summary>
		/// Odd rows in the model's BackColor, even rows in Lavender.
		/// </summary>
		private class AlternateRowColor : SourceGrid2.VisualModels.Common
		{
			public AlternateRowColor() : base(true)
			{
			}

			protected override void DrawCell_Background(SourceGrid2.Cells.ICellVirtual p_Cell, SourceGrid2.Position p_CellPosition, PaintEventArgs e, Rectangle p_ClientRectangle)
			{
				using (SolidBrush brush = new SolidBrush(p_CellPosition.Row % 2 == 0 ? Color.Lavender : BackColor))
					e.Graphics.FillRectangle(brush, p_ClientRectangle);
			}
		}
	}
}
