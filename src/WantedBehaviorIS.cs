/*
 * Supplies a SourceGrid2 behavior model for a grid on the investment screen. Nearly every event
 * handler is empty, so clicks, mouse moves, focus changes and edits pass through with no effect
 * here. Key-down is the only handler with code: it checks for the Enter key and reads the row at
 * the event position.
 */
using System.Windows.Forms;
using SourceGrid2;
using SourceGrid2.BehaviorModels;

namespace MoneyManager
{
	public class WantedBehaviorIS : IBehaviorModel
	{
        /// <summary>
        /// Set once by the constructor from the screen passed in.
        /// </summary>
        private mmInvestmentScreen regControl;

		public WantedBehaviorIS(mmInvestmentScreen RegControl)
        {
            this.regControl = RegControl;
        }
 
        #region Event Handling Implementation

		public void OnClick(PositionEventArgs e)
		{
		}

        public void OnMouseDown(PositionMouseEventArgs e)
        {
        }

        public void OnMouseUp(PositionMouseEventArgs e)
        {
        }

		//---Keys------
		public void OnKeyDown(PositionKeyEventArgs e)
		{
			// Keys other than Enter match no case and leave the method at once.
			switch (e.KeyEventArgs.KeyCode)
			{
				case Keys.Enter:
					int rid = e.Position.Row;      // row index of selected row
					if (rid == -1)
					{
						// No row was selected
						return;
					}

					break;
			}
		}

		public void OnKeyUp(PositionKeyEventArgs e)
		{
		}

		//----Mouse-----
		public void OnMouseEnter(PositionEventArgs e)
		{
		}
		public void OnMouseMove(PositionMouseEventArgs e)
		{
		}
		public void OnContextMenuPopUp(PositionContextMenuEventArgs e)
		{
		}

		/// <summary>
		/// A change to a cell's value triggers nothing in this model.
		/// </summary>
		public void OnValueChanged(PositionEventArgs e)
		{
		}

		public void OnMouseLeave(PositionEventArgs e)
		{
		}

		public void OnDoubleClick(PositionEventArgs e)
		{
		}

		//----Keys-----
		public void OnKeyPress(PositionKeyPressEventArgs e)
		{
		}

		//----Edit-----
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
        #endregion

		/// <summary>
		/// Return CanReceiveFocus = true
		/// </summary>
		public bool CanReceiveFocus
		{
			// Fixed at true, so the grid may always put focus on cells that use this model.
			get{return true;}
		}
	}
}
