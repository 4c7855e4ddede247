/*
 * Shows a report of amounts per category and subcategory over a date range, for all accounts or
 * for one chosen account. The constructor stores the manager and sets the default date range. It
 * also fills the account list. Both the Load event and the Generate button call gridRefresh, which
 * rebuilds the grid from scratch on each call. For every category and subcategory, gridRefresh
 * asks the manager for an amount across the qualifying accounts and writes one row when that
 * amount passes the non-zero filter.
 */
namespace MoneyManager
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
	using System.Data;
	using SourceGrid2;

	public class mmReportCategs : System.Windows.Forms.UserControl
	{
		private MoneyManager.mmSourceGridClasses sgStyles;
		private System.Windows.Forms.GroupBox groupBox1;
		
		/// <summary>
		/// Source of the account list, the category tables, subcategories and amounts; every
		/// refresh queries it again.
		/// </summary>
		private MoneyManager.MoneyMgr mgr;
		private string acctName;
		private MoneyManager.frmMain mainForm;
		private System.Windows.Forms.Panel panel2;


		private SourceGrid2.Grid gridRegister;
		private SourceGrid2.Grid gridEntry;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.ToolTip toolTipReport;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.RadioButton radioButtonAll;
		private System.Windows.Forms.RadioButton radioButtonSpecify;
		private System.Windows.Forms.Button buttonGenerate;
		private TD.SandBar.FlatComboBox flatComboBoxAccount;
		private System.Windows.Forms.DateTimePicker dateTimePickerFrom;
		private System.Windows.Forms.DateTimePicker dateTimePickerTo;
		private System.Windows.Forms.CheckBox checkBoxNonZero;

		private System.ComponentModel.IContainer components;

		public mmReportCategs(MoneyManager.MoneyMgr Mgr, string AcctName, MoneyManager.frmMain MainForm)
		{
			
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			mgr = Mgr;
			acctName = AcctName;
			mainForm = MainForm;

			sgStyles = new mmSourceGridClasses();

			dateTimePickerTo.Value = DateTime.Today;
			// The default range is the 30 days ending today, so the first report covers the last
			// month without user input.
			dateTimePickerFrom.Value = DateTime.Today.Subtract(new TimeSpan(30,0,0,0));

			flatComboBoxAccount.Items.Clear();
			DataTable dt = mgr.GetDataTable("AccountListTable");
			foreach (DataRow currentRow in dt.Rows)
			{
				// Lists only account-list rows that IsPayeeAnAccount accepts, which is the same
				// test gridRefresh applies, so every listed name can contribute to a report.
				if (mgr.IsPayeeAnAccount(currentRow["Account Name"].ToString()))
				{
					flatComboBoxAccount.Items.Add(currentRow["Account Name"].ToString());
				}
			}
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if (disposing)
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.flatComboBoxAccount = new TD.SandBar.FlatComboBox();
			this.radioButtonSpecify = new System.Windows.Forms.RadioButton();
			this.radioButtonAll = new System.Windows.Forms.RadioButton();
			this.label2 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.dateTimePickerTo = new System.Windows.Forms.DateTimePicker();
			this.dateTimePickerFrom = new System.Windows.Forms.DateTimePicker();
			this.buttonGenerate = new System.Windows.Forms.Button();
			this.panel2 = new System.Windows.Forms.Panel();
			this.gridRegister = new SourceGrid2.Grid();
			this.gridEntry = new SourceGrid2.Grid();
			this.panel1 = new System.Windows.Forms.Panel();
			this.toolTipReport = new System.Windows.Forms.ToolTip(this.components);
			this.checkBoxNonZero = new System.Windows.Forms.CheckBox();
			this.groupBox1.SuspendLayout();
			this.panel2.SuspendLayout();
			this.gridRegister.SuspendLayout();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBox1
			// 
			this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right) 
				| System.Windows.Forms.AnchorStyles.Bottom)));
			this.groupBox1.BackColor = System.Drawing.SystemColors.InactiveCaptionText;
			this.groupBox1.Controls.Add(this.checkBoxNonZero);
			this.groupBox1.Controls.Add(this.flatComboBoxAccount);
			this.groupBox1.Controls.Add(this.radioButtonSpecify);
			this.groupBox1.Controls.Add(this.radioButtonAll);
			this.groupBox1.Controls.Add(this.label2);
			this.groupBox1.Controls.Add(this.label1);
			this.groupBox1.Controls.Add(this.dateTimePickerTo);
			this.groupBox1.Controls.Add(this.dateTimePickerFrom);
			this.groupBox1.Controls.Add(this.buttonGenerate);
			this.groupBox1.Location = new System.Drawing.Point(0, 488);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(672, 88);
			this.groupBox1.TabIndex = 4;
			this.groupBox1.TabStop = false;
			// 
			// flatComboBoxAccount
			// 
			this.flatComboBoxAccount.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.flatComboBoxAccount.ForeColor = System.Drawing.SystemColors.ControlDark;
			this.flatComboBoxAccount.Location = new System.Drawing.Point(344, 48);
			this.flatComboBoxAccount.Name = "flatComboBoxAccount";
			this.flatComboBoxAccount.Size = new System.Drawing.Size(184, 21);
			this.flatComboBoxAccount.TabIndex = 13;
			// 
			// radioButtonSpecify
			// 
			this.radioButtonSpecify.Location = new System.Drawing.Point(184, 48);
			this.radioButtonSpecify.Name = "radioButtonSpecify";
			this.radioButtonSpecify.Size = new System.Drawing.Size(144, 24);
			this.radioButtonSpecify.TabIndex = 12;
			this.radioButtonSpecify.Text = "Specify Account";
			// 
			// radioButtonAll
			// 
			this.radioButtonAll.Checked = true;
			this.radioButtonAll.Location = new System.Drawing.Point(184, 24);
			this.radioButtonAll.Name = "radioButtonAll";
			this.radioButtonAll.Size = new System.Drawing.Size(144, 24);
			this.radioButtonAll.TabIndex = 11;
			this.radioButtonAll.TabStop = true;
			this.radioButtonAll.Text = "All Accounts";
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(8, 48);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(32, 23);
			this.label2.TabIndex = 10;
			this.label2.Text = "To";
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 24);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(40, 23);
			this.label1.TabIndex = 9;
			this.label1.Text = "From";
			// 
			// dateTimePickerTo
			// 
			this.dateTimePickerTo.Format = System.Windows.Forms.DateTimePickerFormat.Short;
			this.dateTimePickerTo.Location = new System.Drawing.Point(56, 48);
			this.dateTimePickerTo.Name = "dateTimePickerTo";
			this.dateTimePickerTo.Size = new System.Drawing.Size(104, 20);
			this.dateTimePickerTo.TabIndex = 8;
			// 
			// dateTimePickerFrom
			// 
			this.dateTimePickerFrom.Format = System.Windows.Forms.DateTimePickerFormat.Short;
			this.dateTimePickerFrom.Location = new System.Drawing.Point(56, 24);
			this.dateTimePickerFrom.Name = "dateTimePickerFrom";
			this.dateTimePickerFrom.Size = new System.Drawing.Size(104, 20);
			this.dateTimePickerFrom.TabIndex = 7;
			// 
			// buttonGenerate
			// 
			this.buttonGenerate.BackColor = System.Drawing.Color.SlateGray;
			this.buttonGenerate.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.buttonGenerate.ForeColor = System.Drawing.Color.Cornsilk;
			this.buttonGenerate.Location = new System.Drawing.Point(544, 16);
			this.buttonGenerate.Name = "buttonGenerate";
			this.buttonGenerate.Size = new System.Drawing.Size(112, 23);
			this.buttonGenerate.TabIndex = 0;
			this.buttonGenerate.Text = "Generate Report";
			this.toolTipReport.SetToolTip(this.buttonGenerate, "Select a bill or deposit to enter into your account");
			this.buttonGenerate.Click += new System.EventHandler(this.buttonGenerate_Click);
			// 
			// panel2
			// 
			this.panel2.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.panel2.BackColor = System.Drawing.SystemColors.InactiveCaptionText;
			this.panel2.Controls.Add(this.gridRegister);
			this.panel2.Location = new System.Drawing.Point(8, 40);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(648, 424);
			this.panel2.TabIndex = 0;
			// 
			// gridRegister
			// 
			this.gridRegister.AutoSizeMinHeight = 10;
			this.gridRegister.AutoSizeMinWidth = 30;
			this.gridRegister.AutoStretchColumnsToFitWidth = true;
			this.gridRegister.AutoStretchRowsToFitHeight = false;
			this.gridRegister.BackColor = System.Drawing.SystemColors.Window;
			this.gridRegister.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.gridRegister.ContextMenuStyle = SourceGrid2.ContextMenuStyle.None;
			this.gridRegister.Controls.AddRange(new System.Windows.Forms.Control[] {
																							   this.gridEntry});
			this.gridRegister.CustomSort = false;
			this.gridRegister.Dock = System.Windows.Forms.DockStyle.Fill;
			this.gridRegister.GridToolTipActive = true;
			this.gridRegister.Name = "gridRegister";
			this.gridRegister.Size = new System.Drawing.Size(648, 424);
			this.gridRegister.SpecialKeys = ((SourceGrid2.GridSpecialKeys)(((((((((SourceGrid2.GridSpecialKeys.Ctrl_C | SourceGrid2.GridSpecialKeys.Ctrl_V) 
				| SourceGrid2.GridSpecialKeys.Ctrl_X) 
				| SourceGrid2.GridSpecialKeys.Delete) 
				| SourceGrid2.GridSpecialKeys.Enter) 
				| SourceGrid2.GridSpecialKeys.Arrows) 
				| SourceGrid2.GridSpecialKeys.Tab) 
				| SourceGrid2.GridSpecialKeys.PageDownUp) 
				| SourceGrid2.GridSpecialKeys.Escape)));
			this.gridRegister.TabIndex = 0;
			// 
			// gridEntry
			// 
			this.gridEntry.AutoSizeMinHeight = 10;
			this.gridEntry.AutoSizeMinWidth = 10;
			this.gridEntry.AutoStretchColumnsToFitWidth = false;
			this.gridEntry.AutoStretchRowsToFitHeight = false;
			this.gridEntry.ContextMenuStyle = SourceGrid2.ContextMenuStyle.None;
			this.gridEntry.CustomSort = false;
			this.gridEntry.GridToolTipActive = true;
			this.gridEntry.Location = new System.Drawing.Point(96, 144);
			this.gridEntry.Name = "gridEntry";
			this.gridEntry.Size = new System.Drawing.Size(592, 56);
			this.gridEntry.SpecialKeys = ((SourceGrid2.GridSpecialKeys)(((((((((SourceGrid2.GridSpecialKeys.Ctrl_C | SourceGrid2.GridSpecialKeys.Ctrl_V) 
				| SourceGrid2.GridSpecialKeys.Ctrl_X) 
				| SourceGrid2.GridSpecialKeys.Delete) 
				| SourceGrid2.GridSpecialKeys.Enter) 
				| SourceGrid2.GridSpecialKeys.Arrows) 
				| SourceGrid2.GridSpecialKeys.Tab) 
				| SourceGrid2.GridSpecialKeys.PageDownUp) 
				| SourceGrid2.GridSpecialKeys.Escape)));
			this.gridEntry.TabIndex = 1;
			// 
			// panel1
			// 
			this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.panel1.BackColor = System.Drawing.SystemColors.InactiveCaptionText;
			this.panel1.Controls.Add(this.panel2);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(672, 488);
			this.panel1.TabIndex = 2;
			// 
			// checkBoxNonZero
			// 
			this.checkBoxNonZero.Location = new System.Drawing.Point(544, 48);
			this.checkBoxNonZero.Name = "checkBoxNonZero";
			this.checkBoxNonZero.Size = new System.Drawing.Size(104, 32);
			this.checkBoxNonZero.TabIndex = 14;
			this.checkBoxNonZero.Text = "Show non-zero amounts";
			// 
			// mmReportCategs
			// 
			this.BackColor = System.Drawing.SystemColors.InactiveCaptionText;
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.groupBox1);
			this.Name = "mmReportCategs";
			this.Size = new System.Drawing.Size(672, 576);
			this.Load += new System.EventHandler(this.mmReportCategs_Load);
			this.groupBox1.ResumeLayout(false);
			this.panel2.ResumeLayout(false);
			this.gridRegister.ResumeLayout(false);
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void mmReportCategs_Load(object sender, System.EventArgs e)
		{
			// Builds the report once with the default settings as soon as the control loads.
			gridRegister.Selection.BorderMode = SourceGrid2.SelectionBorderMode.None;			

			gridRefresh();
			
		}

		private void Selection_FocusRowEntered(object sender, SourceGrid2.RowEventArgs e)
		{
			int rowIndex = e.Row.Index;
			// Index -1 is the header row.
			if (rowIndex==-1)
			{
				// Header row.
				return;
			}
		}

		private void updateRowInfo(int rowIndex) 
		{
		}

		/// <summary>
		/// Clears the old rows, writes the two column headers, then appends one row per category
		/// followed by its subcategories. Each row is added by growing the grid by one row and
		/// filling it at currentRowIndex.
		/// </summary>
		private void gridRefresh() 
		{
			this.SuspendLayout();

			// Row 0 is the header, so this keeps it and removes all data rows; with only the
			// header present there is nothing to remove.
			if (gridRegister.RowsCount > 1)
			{
				gridRegister.Rows.RemoveRange(1, gridRegister.RowsCount - 1);
			}

		
			WantedReportBehavior wantedReportBehavior = new WantedReportBehavior(this);

			int currentRowIndex = 1;

			// Resets the grid to the header row and two columns; data rows are added later one at
			// a time, starting at row 1.
			gridRegister.Redim(1, 2);			
			gridRegister.FixedRows = 1;
			gridRegister.Selection.SelectionMode = SourceGrid2.GridSelectionMode.Row;			
			gridRegister.AutoStretchColumnsToFitWidth = true;

			gridRegister[0, 0] = new SourceGrid2.Cells.Real.ColumnHeader("Category");
			gridRegister[0,0].VisualModel = sgStyles.visualFlatHeader;
			
			gridRegister[0, 1] = new SourceGrid2.Cells.Real.ColumnHeader("Amount");
			gridRegister[0,1].VisualModel = sgStyles.visualFlatHeaderNumber;
				

			// Read once so every category and account in this run uses the same range.
			DateTime dateTo = dateTimePickerTo.Value;
			DateTime dateFrom = dateTimePickerFrom.Value;

			foreach (DataRow currentRow in mgr.GetDataTable("CategoryTable").Rows)
			{
				// Output category
				string category = currentRow["Category Name"].ToString();
				int categoryID = Convert.ToInt32(currentRow["Category ID"]);
				// Reset for each category and passed by ref to the call for every qualifying
				// account, so whatever one call leaves in it carries into the next.
				double amount = 0;

				foreach (DataRow drAccounts in mgr.GetDataTable("AccountListTable").Rows)
				{
					// With Specify Account checked, only the account whose name equals the combo
					// text is summed; otherwise all qualifying accounts are summed.
					if (radioButtonSpecify.Checked && drAccounts["Account Name"].ToString() != flatComboBoxAccount.Text)
						continue;
					if (!mgr.IsPayeeAnAccount(drAccounts["Account Name"].ToString()))
						continue;

					mgr.GetCategoryAmount(categoryID, -1, drAccounts["Account Name"].ToString(), dateFrom, dateTo, ref amount);

				}

				// Unchecked, every category gets a row. Checked, only amounts whose absolute value
				// exceeds 0.0005 are shown, so 0.0004 is hidden and -0.01 is shown.
				if ((checkBoxNonZero.Checked == false) || (Math.Abs(amount) > 0.0005 && checkBoxNonZero.Checked))
				{
					gridRegister.Redim(gridRegister.Rows.Count + 1, 2);
					gridRegister[currentRowIndex, 0] = new SourceGrid2.Cells.Real.Cell(category, typeof(string));
					gridRegister[currentRowIndex, 0].VisualModel = sgStyles.visualNoBorder;

					// Uses default ToString formatting, so no fixed number of decimals is applied.
					gridRegister[currentRowIndex, 1] = new SourceGrid2.Cells.Real.Cell(amount.ToString(), typeof(string));
					gridRegister[currentRowIndex, 1].VisualModel = sgStyles.visualNoBorderNumber;					

					currentRowIndex++;
				}

				// Output Subcategories, if any
				DataRow[] subCategs = mgr.GetSubCategories(((int)currentRow["Category ID"]));
				// A null result means the category has no subcategories.
				if (subCategs != null)
					for (int j = 0; j < subCategs.Length; j++)
					{
						string subCategory = subCategs[j]["SubCategory Name"].ToString();
						int subCategoryID = Convert.ToInt32(subCategs[j]["SubCateg ID"]);
						double subAmount = 0;

						foreach (DataRow drAccounts in mgr.GetDataTable("AccountListTable").Rows)
						{
							if (radioButtonSpecify.Checked && drAccounts["Account Name"].ToString() != flatComboBoxAccount.Text)
								continue;
							if (!mgr.IsPayeeAnAccount(drAccounts["Account Name"].ToString()))
								continue;

							// Passes the parent category ID together with the subcategory ID, and
							// uses the same account filtering as the category total.
							mgr.GetCategoryAmount(categoryID, subCategoryID, drAccounts["Account Name"].ToString(), dateFrom, dateTo, ref subAmount);

						}

						if ((checkBoxNonZero.Checked == false) || (Math.Abs(subAmount) > 0.0005 && checkBoxNonZero.Checked))
						{
							gridRegister.Redim(gridRegister.Rows.Count + 1, 2);
							// Subcategory rows are labelled "Category : Subcategory" so they read
							// under their parent.
							gridRegister[currentRowIndex, 0] = new SourceGrid2.Cells.Real.Cell(category 
								+ " : " + subCategory, typeof(string));
							gridRegister[currentRowIndex, 0].VisualModel = sgStyles.visualNoBorder;

							gridRegister[currentRowIndex, 1] = new SourceGrid2.Cells.Real.Cell(subAmount.ToString(), typeof(string));
							gridRegister[currentRowIndex, 1].VisualModel = sgStyles.visualNoBorderNumber;

							currentRowIndex++;
						}
					}
			}

			gridRegister.AutoStretchColumnsToFitWidth = true;			
			gridRegister.AutoStretchRowsToFitHeight = false;

			// Sizes the columns to their content and then the grid, after all rows exist.
			gridRegister.Columns.AutoSize(true);			
			gridRegister.Selection.EnableMultiSelection = false;
			gridRegister.AutoSize();

			gridRegister.Refresh();

			this.ResumeLayout();
		
			
		}
		

		/// <summary>
		/// Behavior model for report cells that holds a reference to the owning control. Only
		/// OnKeyDown has logic: on Return it reads the row and stops early on the header row.
		/// CanReceiveFocus returns true, and every other handler is empty.
		/// </summary>
		public class WantedReportBehavior : SourceGrid2.BehaviorModels.IBehaviorModel
		{
			private mmReportCategs regControl;
			
			public WantedReportBehavior(mmReportCategs RegControl)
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
				if (e.KeyEventArgs.KeyCode == Keys.Return)
				{
					int rowIndex = e.Position.Row;
					if (rowIndex==-1)
					{
						// Header row.
						return;
					}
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
			
			public void OnEditStarting( PositionCancelEventArgs e )
			{
			}
			public void OnEditEnded( PositionCancelEventArgs e )
			{
			}
			
			/// <summary>
			/// Always true, so cells using this behavior can take focus.
			/// </summary>
			public bool CanReceiveFocus
			{
				get
				{
					return true;
				}
			}
		}

		/// <summary>
		/// Rebuilds the report using whatever dates, account choice and non-zero setting are
		/// currently selected.
		/// </summary>
		private void buttonGenerate_Click(object sender, System.EventArgs e)
		{
			gridRefresh();
		}
	}
}
