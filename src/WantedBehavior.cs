/*
 * Turns Enter and Delete presses on a SourceGrid2 grid cell into edit and delete requests on the
 * register control given at construction. Every other grid event is accepted and ignored.
 */
using SourceGrid2;
using System.Windows.Forms;

namespace MoneyManager
{
	public class WantedBehavior: SourceGrid2.BehaviorModels.IBehaviorModel
	{
		mmCheckingRegister regControl;
		
		public WantedBehavior(mmCheckingRegister RegControl)
		{
			regControl = RegControl;
		}
		#region IBehaviorModel Members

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
			int focusedRow;
			if (e.KeyEventArgs.KeyCode ==  Keys.Enter ) {
				focusedRow = e.Position.Row;
				// A row of -1 is not passed on, so the register is never asked to edit it.
				if (focusedRow == -1){return;}
				regControl.editRow(focusedRow);
			}
			
			
			// This check is separate from the Enter check, but a key press has only one key code,
			// so at most one of the two calls runs.
			if (e.KeyEventArgs.KeyCode == Keys.Delete) {
				focusedRow = e.Position.Row;
				if (focusedRow == -1){return;}
				regControl.deleteRow(focusedRow);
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

		/// <summary>
		/// Cells using this behavior always report that they can take focus.
		/// </summary>
		public bool CanReceiveFocus
		{
			get
			{
				return true;
			}
		}

		#endregion
	}
}
