// Stand-in for the SourceGrid2 grid control (see Grid.cs): its cells, visual models, data models
// and behavior interface, with only the members that Money Manager calls.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace SourceGrid2.Cells
{
	public interface ICellVirtual
	{
		object GetValue(Position position);
	}
}

namespace SourceGrid2.Cells.Real
{
	public class Cell : ICellVirtual
	{
		private static VisualModels.Common defaultModel = new VisualModels.Common();

		public Cell(object value, Type type)
		{
			Value = value;
			VisualModel = defaultModel;
			Behaviors = new List<BehaviorModels.IBehaviorModel>();
		}

		public object Value { get; set; }
		public object Tag { get; set; }
		public VisualModels.Common VisualModel { get; set; }
		public DataModels.EditorBase DataModel { get; set; }
		public List<BehaviorModels.IBehaviorModel> Behaviors { get; private set; }

		public object GetValue(Position position)
		{
			return Value;
		}

		/// <summary>The text painted for the value: through the data model when there is one.</summary>
		public string GetDisplayText()
		{
			if (DataModel != null)
				return DataModel.ValueToDisplayString(Value);
			return Convert.ToString(Value);
		}

		internal Font Font(Control grid)
		{
			return VisualModel.Font != null ? VisualModel.Font : grid.Font;
		}
	}

	public class ColumnHeader : Cell
	{
		public ColumnHeader(string text) : base(text, typeof(string)) {}
	}

	/// <summary>A cell that raises Click when the user clicks it.</summary>
	public class Link : Cell
	{
		public Link(object value) : base(value, typeof(string)) {}

		public event PositionEventHandler Click;

		internal void OnClick(PositionEventArgs e)
		{
			if (Click != null)
				Click(this, e);
		}
	}
}

namespace SourceGrid2.VisualModels
{
	/// <summary>How a cell looks: background, text colour, font and alignment.</summary>
	public class Common
	{
		public Common() : this(false) {}

		public Common(bool p_bReadOnly)
		{
			ReadOnly = p_bReadOnly;
			BackColor = SystemColors.Window;
			ForeColor = SystemColors.WindowText;
			TextAlignment = ContentAlignment.MiddleLeft;
		}

		public Common(Common p_Source, bool p_bReadOnly)
		{
			ReadOnly = p_bReadOnly;
			BackColor = p_Source.BackColor;
			ForeColor = p_Source.ForeColor;
			TextAlignment = p_Source.TextAlignment;
			Font = p_Source.Font;
		}

		public bool ReadOnly { get; private set; }
		public Color BackColor { get; set; }
		public Color ForeColor { get; set; }
		public Font Font { get; set; }
		public ContentAlignment TextAlignment { get; set; }

		public virtual object Clone(bool p_bReadOnly)
		{
			return new Common(this, p_bReadOnly);
		}

		protected virtual void DrawCell_Background(Cells.ICellVirtual p_Cell, Position p_CellPosition, PaintEventArgs e, Rectangle p_ClientRectangle)
		{
			using (SolidBrush brush = new SolidBrush(BackColor))
				e.Graphics.FillRectangle(brush, p_ClientRectangle);
		}

		/// <summary>Paints the background, then the selection colour when it is not Empty, then the text.</summary>
		public void DrawCell(Cells.Real.Cell p_Cell, Position p_CellPosition, PaintEventArgs e, Rectangle p_ClientRectangle, Color selection)
		{
			DrawCell_Background(p_Cell, p_CellPosition, e, p_ClientRectangle);
			if (selection != Color.Empty)
				using (SolidBrush brush = new SolidBrush(selection))
					e.Graphics.FillRectangle(brush, p_ClientRectangle);
			TextFormatFlags flags = TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix;
			if (TextAlignment == ContentAlignment.MiddleRight || TextAlignment == ContentAlignment.TopRight || TextAlignment == ContentAlignment.BottomRight)
				flags |= TextFormatFlags.Right;
			else if (TextAlignment == ContentAlignment.MiddleCenter || TextAlignment == ContentAlignment.TopCenter || TextAlignment == ContentAlignment.BottomCenter)
				flags |= TextFormatFlags.HorizontalCenter;
			Rectangle textRect = Rectangle.Inflate(p_ClientRectangle, -3, 0);
			TextRenderer.DrawText(e.Graphics, p_Cell.GetDisplayText(), Font != null ? Font : Control.DefaultFont, textRect, ForeColor, flags);
		}
	}
}

namespace SourceGrid2.DataModels
{
	/// <summary>Turns a cell's value into the text shown: a date as a short date.</summary>
	public class EditorBase
	{
		public EditorBase(Type type)
		{
		}

		public virtual string ValueToDisplayString(object value)
		{
			if (value is DateTime)
				return ((DateTime)value).ToShortDateString();
			return Convert.ToString(value);
		}
	}
}

namespace SourceGrid2.BehaviorModels
{
	/// <summary>Gets the events of the cells it is added to.</summary>
	public interface IBehaviorModel
	{
		void OnClick(PositionEventArgs e);
		void OnDoubleClick(PositionEventArgs e);
		void OnKeyDown(PositionKeyEventArgs e);
	}
}
