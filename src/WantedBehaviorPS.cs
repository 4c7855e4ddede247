/*
 * Supplies a SourceGrid2 behavior model for grid cells on an mmPortfolioScreen; the grid calls one
 * of these handlers per cell event. Apart from reading the row in OnKeyDown, the handlers take no
 * action, and CanReceiveFocus reports that the cells accept focus.
 */
using System.Windows.Forms;
using SourceGrid2;
using SourceGrid2.BehaviorModels;

namespace MoneyManager
{
	public class WantedBehaviorPS: IBehaviorModel
	{
		/// <summary>
		/// Set only by the constructor, from the screen the caller passes in.
		/// </summary>
		mmPortfolioScreen regControl = null;
		public WantedBehaviorPS(mmPortfolioScreen RegControl)
		{
			regControl = RegControl;
		}
		public void OnClick(PositionEventArgs e)
		{
		}
		public void OnMouseDown(PositionMouseEventArgs e)
		{
		}

		public void OnMouseUp(PositionMouseEventArgs e)
		{
		}

		public void OnKeyDown(PositionKeyEventArgs e)
		{
			// Only the Enter key is examined; every other key leaves the handler with no effect.
			if (e.KeyEventArgs.KeyCode == Keys.Enter)
			{
				int nRowNum = e.Position.Row;
				// A row of -1 is the grid's empty position, meaning no cell, so the handler
				// returns at once.
				if (nRowNum == -1) return;
			}
		}

		public void OnKeyUp(PositionKeyEventArgs e)
		{
		}

		public void OnMouseEnter(PositionEventArgs e)
		{
		}

		public void OnMouseMove(PositionMouseEventArgs e)
		{
		}

		public void OnContextMenuPopUp(PositionContextMenuEventArgs e)
		{
		}

		public void OnValueChanged(PositionEventArgs e)
		{
		}

		public void OnMouseLeave(PositionEventArgs e)
		{
		}

		public void OnDoubleClick(PositionEventArgs e)
		{
		}

		public void OnKeyPress(PositionKeyPressEventArgs e)
		{
		}

		public void OnFocusEntering(PositionCancelEventArgs e)
		{
		}

		public void OnFocusEntered(PositionEventArgs e)
		{
		}

		public void OnFocusLeaving(PositionCancelEventArgs e)
		{
		}

		public void OnFocusLeft(PositionEventArgs e)
		{
		}

		public void OnEditStarting(PositionCancelEventArgs e)
		{
		}

		public void OnEditEnded(PositionCancelEventArgs e)
		{
		}

		public bool CanReceiveFocus
		{
			// Always true, so every cell using this behavior may take focus.
			get{return true;}
		}
	}
}
