/*
 * A WinForms user control that lists the investments of one portfolio account in a SourceGrid2
 * grid and lets the user add, edit, delete and open them. On Load it sets up the grid's context
 * menu and selection colours, then calls gridRefresh, which rebuilds every data row from the
 * manager's table for the account, sorted by account name. Each row's first cell is a link whose
 * Tag holds the investment ID. editRow and deleteRow read that Tag to find the record, while the
 * open actions pass the link's text to frmMain. Dialog-driven actions run modally and then usually
 * call gridRefresh so the grid matches the manager's data.
 */
using System;
using System.Data;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using SourceGrid2;
using Cells = SourceGrid2.Cells;
using SourceGrid2.VisualModels;
using SourceGrid2.BehaviorModels;

namespace MoneyManager
{
	/// <summary>
	/// Investment portfolio screen.
	/// </summary>
	public class mmPortfolioScreen : System.Windows.Forms.UserControl
	{

		#region Private Member Variables
		/// <summary>
		/// Data manager shared by every action; it supplies the account's table, deletes
		/// investments and accounts, and reports the account type.
		/// </summary>
		private MoneyMgr mgr;
		/// <summary>
		/// The portfolio account this screen shows; it is passed to every dialog and to frmMain
		/// when navigating.
		/// </summary>
		private String		acctName;
		/// <summary>
		/// Visual and data models reused for all grid cells; created once in the constructor.
		/// </summary>
		private mmSourceGridClasses sgStyles;
		/// <summary>
		/// Main form used to switch to the investment screen or back to the account list.
		/// </summary>
		private frmMain frmMain;
		#endregion

		#region Public Functions
		/// <summary>
		/// InitializeComponent runs first so the designer controls exist; the grid is not filled
		/// until the Load event.
		/// </summary>
		public mmPortfolioScreen(MoneyMgr Mgr,String currentAcctName, frmMain FormMain)
		{ 
			InitializeComponent();

			mgr           = Mgr;
			acctName      = currentAcctName;
			this.frmMain  = FormMain;

			sgStyles = new mmSourceGridClasses();
		}
		#endregion

		/// <summary>
		/// Visual model that paints even-numbered rows with BackColor2 and all other rows with
		/// BackColor, giving alternating row colours.
		/// </summary>
		private class CommonAlternate : SourceGrid2.VisualModels.Common 
		{
			private Color m_BackColor2 = Color.Gray;

			public CommonAlternate():this(false)
			{}
			public CommonAlternate(bool p_bReadOnly):base(p_bReadOnly)
			{}
			/// <summary>
			/// Copy constructor; it carries BackColor2 across so a cloned model keeps the same
			/// alternation.
			/// </summary>
			public CommonAlternate(CommonAlternate p_Source , bool p_bReadOnly):base(p_Source,p_bReadOnly)
			{
				m_BackColor2 = p_Source.m_BackColor2;
			}

			public Color BackColor2
			{
				get{return m_BackColor2;}
				set{m_BackColor2 = value;}
			}

			/// <summary>
			/// For example, rows 0, 2 and 4 are filled with BackColor2 and rows 1 and 3 with
			/// BackColor; the brush is disposed after each fill.
			/// </summary>
			protected override void DrawCell_Background(SourceGrid2.Cells.ICellVirtual p_Cell,
				SourceGrid2.Position p_CellPosition,
				System.Windows.Forms.PaintEventArgs e, System.Drawing.Rectangle p_ClientRectangle)
			{
				Color	realbackcolor = BackColor;
				if(p_CellPosition.Row % 2 == 0)
					realbackcolor = BackColor2;

				using(SolidBrush brush = new SolidBrush(realbackcolor))  
					e.Graphics.FillRectangle(brush, p_ClientRectangle);
			}

		
			/// <summary>
			/// Returns a CommonAlternate rather than the base type, so a copy made with a different
			/// read-only flag still draws alternating colours.
			/// </summary>
			public override System.Object Clone(bool p_bReadOnly)
			{
				return new CommonAlternate(this,p_bReadOnly);
			}
		}
		
		#region Windows Forms designer generated code
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Button buttonEditAccount;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.Button buttonDelAccount;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Button buttonDelete;
		private System.Windows.Forms.Button buttonNew;
		private SourceGrid2.Grid gridRegister;
		private System.Windows.Forms.Button buttonEdit;
		private System.Windows.Forms.ContextMenu contextMenu2;
		private System.Windows.Forms.MenuItem menuItemNew;
		private System.Windows.Forms.MenuItem menuItemEdit;
		private System.Windows.Forms.MenuItem menuItemDel;
		private System.Windows.Forms.TextBox textBoxInvInfo;
		private System.Windows.Forms.Button buttonOpen;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem menuItemOpen;
		private System.Windows.Forms.ToolTip toolTipPort;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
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
			this.panel1 = new System.Windows.Forms.Panel();
			this.buttonEditAccount = new System.Windows.Forms.Button();
			this.panel2 = new System.Windows.Forms.Panel();
			this.gridRegister = new SourceGrid2.Grid();
			this.buttonDelAccount = new System.Windows.Forms.Button();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.buttonOpen = new System.Windows.Forms.Button();
			this.textBoxInvInfo = new System.Windows.Forms.TextBox();
			this.buttonDelete = new System.Windows.Forms.Button();
			this.buttonEdit = new System.Windows.Forms.Button();
			this.buttonNew = new System.Windows.Forms.Button();
			this.contextMenu2 = new System.Windows.Forms.ContextMenu();
			this.menuItemOpen = new System.Windows.Forms.MenuItem();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.menuItemNew = new System.Windows.Forms.MenuItem();
			this.menuItemEdit = new System.Windows.Forms.MenuItem();
			this.menuItemDel = new System.Windows.Forms.MenuItem();
			this.toolTipPort = new System.Windows.Forms.ToolTip(this.components);
			this.panel1.SuspendLayout();
			this.panel2.SuspendLayout();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// panel1
			// 
			this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.panel1.BackColor = System.Drawing.SystemColors.InactiveCaptionText;
			this.panel1.Controls.AddRange(new System.Windows.Forms.Control[] {
																				  this.buttonEditAccount,
																				  this.panel2,
																				  this.buttonDelAccount});
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(672, 512);
			this.panel1.TabIndex = 3;
			// 
			// buttonEditAccount
			// 
			this.buttonEditAccount.Anchor = (System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right));
			this.buttonEditAccount.BackColor = System.Drawing.Color.SlateGray;
			this.buttonEditAccount.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.buttonEditAccount.ForeColor = System.Drawing.Color.Cornsilk;
			this.buttonEditAccount.Location = new System.Drawing.Point(416, 8);
			this.buttonEditAccount.Name = "buttonEditAccount";
			this.buttonEditAccount.Size = new System.Drawing.Size(120, 24);
			this.buttonEditAccount.TabIndex = 6;
			this.buttonEditAccount.Text = "Edit Account";
			this.toolTipPort.SetToolTip(this.buttonEditAccount, "Edit the portfolio account");
			this.buttonEditAccount.Click += new System.EventHandler(this.buttonEditAccount_Click);
			// 
			// panel2
			// 
			this.panel2.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.panel2.BackColor = System.Drawing.Color.SlateGray;
			this.panel2.Controls.AddRange(new System.Windows.Forms.Control[] {
																				 this.gridRegister});
			this.panel2.Location = new System.Drawing.Point(8, 40);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(648, 448);
			this.panel2.TabIndex = 0;
			// 
			// gridRegister
			// 
			this.gridRegister.AutoSizeMinHeight = 10;
			this.gridRegister.AutoSizeMinWidth = 10;
			this.gridRegister.AutoStretchColumnsToFitWidth = false;
			this.gridRegister.AutoStretchRowsToFitHeight = false;
			this.gridRegister.ContextMenuStyle = SourceGrid2.ContextMenuStyle.None;
			this.gridRegister.CustomSort = false;
			this.gridRegister.Dock = System.Windows.Forms.DockStyle.Fill;
			this.gridRegister.GridToolTipActive = true;
			this.gridRegister.Name = "gridRegister";
			this.gridRegister.Size = new System.Drawing.Size(648, 448);
			this.gridRegister.SpecialKeys = ((SourceGrid2.GridSpecialKeys)((((((((((((SourceGrid2.GridSpecialKeys.Ctrl_C | SourceGrid2.GridSpecialKeys.Ctrl_X) 
				| SourceGrid2.GridSpecialKeys.Ctrl_V) 
				| SourceGrid2.GridSpecialKeys.Delete) 
				| SourceGrid2.GridSpecialKeys.Arrows) 
				| SourceGrid2.GridSpecialKeys.Tab) 
				| SourceGrid2.GridSpecialKeys.PageDownUp) 
				| SourceGrid2.GridSpecialKeys.Enter) 
				| SourceGrid2.GridSpecialKeys.Escape) 
				| SourceGrid2.GridSpecialKeys.Control) 
				| SourceGrid2.GridSpecialKeys.Shift))));
			this.gridRegister.TabIndex = 0;
			this.gridRegister.DoubleClick += new System.EventHandler(this.gridRegister_DoubleClick);
			// 
			// buttonDelAccount
			// 
			this.buttonDelAccount.Anchor = (System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right));
			this.buttonDelAccount.BackColor = System.Drawing.Color.SlateGray;
			this.buttonDelAccount.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.buttonDelAccount.ForeColor = System.Drawing.Color.Cornsilk;
			this.buttonDelAccount.Location = new System.Drawing.Point(536, 8);
			this.buttonDelAccount.Name = "buttonDelAccount";
			this.buttonDelAccount.Size = new System.Drawing.Size(120, 24);
			this.buttonDelAccount.TabIndex = 5;
			this.buttonDelAccount.Text = "Delete Account";
			this.toolTipPort.SetToolTip(this.buttonDelAccount, "Delete the portfolio account");
			this.buttonDelAccount.Click += new System.EventHandler(this.buttonDelAccount_Click);
			// 
			// groupBox1
			// 
			this.groupBox1.Anchor = (System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.groupBox1.BackColor = System.Drawing.SystemColors.InactiveCaptionText;
			this.groupBox1.Controls.AddRange(new System.Windows.Forms.Control[] {
																					this.buttonOpen,
																					this.textBoxInvInfo,
																					this.buttonDelete,
																					this.buttonEdit,
																					this.buttonNew});
			this.groupBox1.Location = new System.Drawing.Point(0, 504);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(672, 72);
			this.groupBox1.TabIndex = 5;
			this.groupBox1.TabStop = false;
			// 
			// buttonOpen
			// 
			this.buttonOpen.BackColor = System.Drawing.Color.SlateGray;
			this.buttonOpen.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.buttonOpen.ForeColor = System.Drawing.Color.Cornsilk;
			this.buttonOpen.Location = new System.Drawing.Point(184, 16);
			this.buttonOpen.Name = "buttonOpen";
			this.buttonOpen.Size = new System.Drawing.Size(96, 23);
			this.buttonOpen.TabIndex = 7;
			this.buttonOpen.Text = "Open...";
			this.buttonOpen.Click += new System.EventHandler(this.buttonOpen_Click);
			// 
			// textBoxInvInfo
			// 
			this.textBoxInvInfo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.textBoxInvInfo.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.textBoxInvInfo.Location = new System.Drawing.Point(392, 16);
			this.textBoxInvInfo.Multiline = true;
			this.textBoxInvInfo.Name = "textBoxInvInfo";
			this.textBoxInvInfo.ReadOnly = true;
			this.textBoxInvInfo.Size = new System.Drawing.Size(272, 48);
			this.textBoxInvInfo.TabIndex = 6;
			this.textBoxInvInfo.Text = "Add a new investment by clicking the \"New\" Button or by right clicking on the win" +
				"dow and choosing \"New Investment\"";
			// 
			// buttonDelete
			// 
			this.buttonDelete.BackColor = System.Drawing.Color.SlateGray;
			this.buttonDelete.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.buttonDelete.ForeColor = System.Drawing.Color.Cornsilk;
			this.buttonDelete.Location = new System.Drawing.Point(288, 16);
			this.buttonDelete.Name = "buttonDelete";
			this.buttonDelete.Size = new System.Drawing.Size(72, 23);
			this.buttonDelete.TabIndex = 3;
			this.buttonDelete.Text = "Delete";
			this.buttonDelete.Click += new System.EventHandler(this.buttonDelete_Click);
			// 
			// buttonEdit
			// 
			this.buttonEdit.BackColor = System.Drawing.Color.SlateGray;
			this.buttonEdit.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.buttonEdit.ForeColor = System.Drawing.Color.Cornsilk;
			this.buttonEdit.Location = new System.Drawing.Point(96, 16);
			this.buttonEdit.Name = "buttonEdit";
			this.buttonEdit.Size = new System.Drawing.Size(80, 23);
			this.buttonEdit.TabIndex = 1;
			this.buttonEdit.Text = "Edit";
			this.buttonEdit.Click += new System.EventHandler(this.buttonEdit_Click);
			// 
			// buttonNew
			// 
			this.buttonNew.BackColor = System.Drawing.Color.SlateGray;
			this.buttonNew.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.buttonNew.ForeColor = System.Drawing.Color.Cornsilk;
			this.buttonNew.Location = new System.Drawing.Point(16, 16);
			this.buttonNew.Name = "buttonNew";
			this.buttonNew.Size = new System.Drawing.Size(72, 23);
			this.buttonNew.TabIndex = 0;
			this.buttonNew.Text = "New";
			this.buttonNew.Click += new System.EventHandler(this.buttonNew_Click);
			// 
			// contextMenu2
			// 
			this.contextMenu2.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						 this.menuItemOpen,
																						 this.menuItem1,
																						 this.menuItemNew,
																						 this.menuItemEdit,
																						 this.menuItemDel});
			// 
			// menuItemOpen
			// 
			this.menuItemOpen.Index = 0;
			this.menuItemOpen.Text = "Open Investment";
			this.menuItemOpen.Click += new System.EventHandler(this.menuItemOpen_Click);
			// 
			// menuItem1
			// 
			this.menuItem1.Index = 1;
			this.menuItem1.Text = "-";
			// 
			// menuItemNew
			// 
			this.menuItemNew.Index = 2;
			this.menuItemNew.Text = "New Investment";
			this.menuItemNew.Click += new System.EventHandler(this.menuItemNew_Click);
			// 
			// menuItemEdit
			// 
			this.menuItemEdit.Index = 3;
			this.menuItemEdit.Text = "Edit Investment";
			this.menuItemEdit.Click += new System.EventHandler(this.menuItemEdit_Click);
			// 
			// menuItemDel
			// 
			this.menuItemDel.Index = 4;
			this.menuItemDel.Text = "Delete Investment";
			this.menuItemDel.Click += new System.EventHandler(this.menuItemDel_Click);
			// 
			// mmPortfolioScreen
			// 
			this.BackColor = System.Drawing.SystemColors.InactiveCaptionText;
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.groupBox1,
																		  this.panel1});
			this.Name = "mmPortfolioScreen";
			this.Size = new System.Drawing.Size(672, 576);
			this.Load += new System.EventHandler(this.mmPortfolioScreen_Load);
			this.panel1.ResumeLayout(false);
			this.panel2.ResumeLayout(false);
			this.groupBox1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
		#endregion

		#region Events
		/// <summary>
		/// Attaches the context menu and selection styling before the first fill; alpha 150 makes
		/// the selection colour semi-transparent so cell text stays visible.
		/// </summary>
		private void mmPortfolioScreen_Load(object sender, System.EventArgs e)
		{		
			this.gridRegister.ContextMenu = this.contextMenu2;
			this.gridRegister.Selection.BorderMode = SelectionBorderMode.None;
			this.gridRegister.Selection.FocusRowEntered += new RowEventHandler(this.Selection_FocusRowEntered); 
			this.gridRegister.Selection.FocusBackColor    = Color.FromArgb(150,mmColorSettings.dataGridSelBackColor);
			this.gridRegister.Selection.BackColor         = Color.FromArgb(150,mmColorSettings.dataGridSelBackColor);
			gridRefresh();
		}
		private void Selection_FocusRowEntered(object sender, RowEventArgs e)
		{
			int row = e.Row.Index;
			if(row == -1)
				return;
		}
		/// <summary>
		/// Rebuilds the grid from scratch: it remembers the focused row, drops all data rows,
		/// resizes to one row per table row plus the header, fills the cells, then restores a
		/// selection.
		/// </summary>
		private void gridRefresh()
		{
			this.SuspendLayout();
			// save off last selected row
			int lastSelRow;
			// Captured before rows are removed; it is -1 when nothing is focused.
			lastSelRow = gridRegister.Selection.FocusPosition.Row;
			// Row 0 is the header, so only rows 1 and up are removed.
			if (gridRegister.RowsCount > 1)
				gridRegister.Rows.RemoveRange(1,gridRegister.RowsCount-1);

			IBehaviorModel behavior;
			// A single behavior instance is shared by every editable cell created in this refresh.
			behavior	= new WantedBehaviorPS(this);
			
			// start fill grid with new values 
			gridRegister.Redim(mgr.GetDataTable(acctName).Rows.Count+1,6);
			// Row 0 stays fixed as the header; the six columns match the headers set below.
			gridRegister.FixedRows = 1;
			gridRegister.Selection.SelectionMode = SourceGrid2.GridSelectionMode.Row;
			gridRegister.AutoStretchColumnsToFitWidth = true;
			gridRegister.Columns[0].Width = 300;
			gridRegister.Columns[0].AutoSizeMode = SourceGrid2.AutoSizeMode.MinimumSize;
			gridRegister.Columns[1].Width = 250;
			gridRegister.Columns[2].AutoSizeMode = SourceGrid2.AutoSizeMode.MinimumSize;
			gridRegister.Columns[2].Width = 100;
	
			gridRegister[0,0] = new Cells.Real.ColumnHeader("Account Name");
			gridRegister[0,0].VisualModel = sgStyles.visualFlatHeader;
			gridRegister[0,1] = new Cells.Real.ColumnHeader("Fund Name");
			gridRegister[0,1].VisualModel = sgStyles.visualFlatHeader;
			gridRegister[0,2] = new Cells.Real.ColumnHeader("Symbol");
			gridRegister[0,2].VisualModel = sgStyles.visualFlatHeader;
			gridRegister[0,3] = new Cells.Real.ColumnHeader("Total Shares");
			gridRegister[0,3].VisualModel = sgStyles.visualFlatHeaderNumber;
			gridRegister[0,4] = new Cells.Real.ColumnHeader("Current Price");
			gridRegister[0,4].VisualModel = sgStyles.visualFlatHeaderNumber;
			gridRegister[0,5] = new Cells.Real.ColumnHeader("Current Value");
			gridRegister[0,5].VisualModel = sgStyles.visualFlatHeaderNumber;

			// An empty filter selects every row, and the sort makes grid order follow account name
			// rather than table order.
			String filterstr	= "";
			String sortstr		= "Account Name ASC";
			DataRow[] results;
			results = mgr.GetDataTable(acctName).Select(filterstr,sortstr);
			int newRowIndex = 1;
			// copy in correct balances
			foreach(DataRow r in results)
			{
				// A row whose first item is null is skipped without advancing newRowIndex.
				if(r.ItemArray[0] == null)
					continue;

				// The link shows the account name, its Tag keeps the Investment ID that editRow
				// and deleteRow convert to an int, and clicking it opens the investment screen.
				gridRegister[newRowIndex,0] = new Cells.Real.Link(r["Account Name"]);
				gridRegister[newRowIndex,0].VisualModel = sgStyles.visualNoBorderLink;
				gridRegister[newRowIndex,0].Tag = r["Investment ID"];
				((Cells.Real.Link)gridRegister[newRowIndex,0]).Click += new PositionEventHandler(CellLink_Click);

				gridRegister[newRowIndex,1] = new Cells.Real.Cell(r["Fund Name"],typeof(String));
				gridRegister[newRowIndex,1].VisualModel = sgStyles.modelAlternateRowColor;
				gridRegister[newRowIndex,1].DataModel = sgStyles.stringCellEditor;
				gridRegister[newRowIndex,1].Behaviors.Add(behavior);
				
				gridRegister[newRowIndex,2] = new Cells.Real.Cell(r["Symbol"],typeof(String));
				gridRegister[newRowIndex,2].VisualModel = sgStyles.modelAlternateRowColor;
				gridRegister[newRowIndex,2].DataModel = sgStyles.stringCellEditor;
				gridRegister[newRowIndex,2].Behaviors.Add(behavior);

				// Shares and price are converted to double and then formatted by
				// mmGetStringFromNumber, so these cells hold text rather than numbers.
				gridRegister[newRowIndex,3] = new Cells.Real.Cell(mmUtility.mmGetStringFromNumber(System.Convert.ToDouble(r["Total Shares"])),typeof(String));
				gridRegister[newRowIndex,3].VisualModel = sgStyles.modelAlternateRowColorNumbers;
				gridRegister[newRowIndex,3].DataModel = sgStyles.doubleCellEditor;
				gridRegister[newRowIndex,3].Behaviors.Add(behavior);

				gridRegister[newRowIndex,4] = new Cells.Real.Cell(mmUtility.mmGetStringFromNumber(System.Convert.ToDouble(r["Current Price"])),typeof(String));
				gridRegister[newRowIndex,4].VisualModel = sgStyles.modelAlternateRowColorNumbers;
				gridRegister[newRowIndex,4].DataModel = sgStyles.doubleCellEditor;
				gridRegister[newRowIndex,4].Behaviors.Add(behavior);

				// The value is computed from the raw fields, not from the formatted text; for
				// example, price 12.5 times 40 shares gives 500.
				double cv = (Convert.ToDouble(r["Current Price"]) * Convert.ToDouble(r["Total Shares"]));
				gridRegister[newRowIndex,5] = new Cells.Real.Cell(mmUtility.mmGetStringFromNumber(cv),typeof(String));
				gridRegister[newRowIndex,5].VisualModel = sgStyles.modelAlternateRowColorNumbers;
				gridRegister[newRowIndex,5].DataModel = sgStyles.doubleCellEditor;
				gridRegister[newRowIndex,5].Behaviors.Add(behavior);

				newRowIndex++;
			}
			
			gridRegister.AutoStretchColumnsToFitWidth = true;
			gridRegister.AutoStretchRowsToFitHeight = false;
			gridRegister.Selection.EnableMultiSelection = false;
			// Column and grid sizes are recalculated only after all cells exist, so widths fit the
			// new content.
			gridRegister.Columns.AutoSize(true);
			gridRegister.AutoSize();
			gridRegister.Refresh();

			// restore last selected row
			int cntRows = gridRegister.RowsCount;
			// Selection is restored only when at least one data row exists. A saved row beyond the
			// end is clamped, so row 7 in a grid of 4 rows becomes row 3. The header row 0 is
			// never reselected, and with no previous focus the last row is chosen.
			if(cntRows > 1)
			{
				if(lastSelRow != -1)
				{
					if(lastSelRow >= cntRows)
						lastSelRow = cntRows -1;
					if(lastSelRow > 0)
					{
						this.gridRegister.Rows[lastSelRow].Select = true;
						this.gridRegister.Rows[lastSelRow].Focus();
					}
				}
				else
				{
					// default to last row
					lastSelRow = cntRows -1;
					this.gridRegister.Rows[lastSelRow].Select = true;
					this.gridRegister.Rows[lastSelRow].Focus();
				}
			}
			this.ResumeLayout();
		}
		/// <summary>
		/// Reads the clicked link's displayed account name and opens the investment screen for that
		/// name within this portfolio.
		/// </summary>
		private void CellLink_Click(object sender, PositionEventArgs e)
		{
			String name = System.Convert.ToString(e.Cell.GetValue(e.Position));
			this.frmMain.ShowInvestmentScreen(name,acctName);
		}

		/// <summary>
		/// Opens the entry dialog with true and 0, then refreshes whatever the dialog returned.
		/// </summary>
		private void buttonNew_Click(object sender, System.EventArgs e)
		{
			frmEnterInvestment frmTemp = new frmEnterInvestment(mgr,acctName,true,0);
			frmTemp.ShowDialog();
			frmTemp.Dispose();
			gridRefresh();
		}

		/// <summary>
		/// A focused row of -1 means nothing is selected, so there is nothing to edit.
		/// </summary>
		private void buttonEdit_Click(object sender, System.EventArgs e)
		{
			int row = this.gridRegister.Selection.FocusPosition.Row;
			if(row == -1)
				return;
			editRow(row);
		}
		/// <summary>
		/// Opens the entry dialog for the investment whose ID is in the row's first-cell Tag. If
		/// the dialog returns Retry, it navigates to that investment's screen instead of
		/// refreshing; otherwise the grid is rebuilt.
		/// </summary>
		public void editRow(int row)
		{
			frmEnterInvestment frmTemp;
			frmTemp = new frmEnterInvestment(mgr,acctName,false,System.Convert.ToInt32(this.gridRegister[row,0].Tag));
			if(frmTemp.ShowDialog() == DialogResult.Retry)
			{
				this.frmMain.ShowInvestmentScreen(gridRegister[row,0].Value.ToString(),acctName);
			}
			else
			{
				this.gridRefresh();
			}
			frmTemp.Dispose();
		}

		private void buttonDelete_Click(object sender, System.EventArgs e)
		{
			// get what row we are editing
			int row = this.gridRegister.Selection.FocusPosition.Row;
			if(row == -1)
				return;

			deleteRow(row);
		}
		/// <summary>
		/// Asks for confirmation; on Yes it deletes by account and investment ID and rebuilds the
		/// grid, and on No nothing changes.
		/// </summary>
		private void deleteRow(int row)
		{
			if(DialogResult.Yes == MessageBox.Show(mmTextStrings.messageBoxDeleteInvConfirm,
				mmTextStrings.messageBoxConfirm,
				MessageBoxButtons.YesNo,
				MessageBoxIcon.Question))
			{
				mgr.DeletePortfolioInvestmentRow(acctName,System.Convert.ToInt32(gridRegister[row,0].Tag));
				gridRefresh();
			}
		}

		/// <summary>
		/// Same flow as the New button: modal entry dialog, then refresh.
		/// </summary>
		private void menuItemNew_Click(object sender, System.EventArgs e)
		{
			frmEnterInvestment frmTemp = new frmEnterInvestment(mgr,acctName,true,0);
			frmTemp.ShowDialog();
			frmTemp.Dispose();
			gridRefresh();
		}

		private void menuItemEdit_Click(object sender, System.EventArgs e)
		{
			int row = this.gridRegister.Selection.FocusPosition.Row;
			if(row == -1)
				return;
			editRow(row);
		}

		private void menuItemDel_Click(object sender, System.EventArgs e)
		{
			int row = this.gridRegister.Selection.FocusPosition.Row;
			if(row == -1)
				return;
			deleteRow(row);
		}

		/// <summary>
		/// Opens the investment named by the focused row's first-cell text.
		/// </summary>
		private void buttonOpen_Click(object sender, System.EventArgs e)
		{
			int currRow = gridRegister.Selection.FocusPosition.Row;
			if(currRow == -1)
				return;

			this.frmMain.ShowInvestmentScreen(gridRegister[currRow,0].Value.ToString(),acctName);
		}

		private void menuItemOpen_Click(object sender, System.EventArgs e)
		{
			int row = this.gridRegister.Selection.FocusPosition.Row;
			if(row == -1)
				return;
			this.frmMain.ShowInvestmentScreen(gridRegister[row,0].Value.ToString(),acctName);
		}

		/// <summary>
		/// With no focused row, a double-click starts a new investment instead. Otherwise editRow
		/// runs and gridRefresh is called again here, so the grid is rebuilt even after a Retry
		/// navigation.
		/// </summary>
		private void gridRegister_DoubleClick(object sender, System.EventArgs e)
		{
			int row = this.gridRegister.Selection.FocusPosition.Row;
			if(row == -1)
			{
				frmEnterInvestment frmTemp = new frmEnterInvestment(mgr,acctName,true,0);
				frmTemp.ShowDialog();
				frmTemp.Dispose();
				gridRefresh();
				return;
			}
			editRow(row);
			gridRefresh();
		}

		/// <summary>
		/// On Yes the account is deleted through the manager and the main form switches to the
		/// account list; this control is not refreshed.
		/// </summary>
		private void buttonDelAccount_Click(object sender, System.EventArgs e)
		{
			DialogResult res;
			res = MessageBox.Show(mmTextStrings.messageBoxDeletePortfolioAccount,
				mmTextStrings.messageBoxConfirm,
				MessageBoxButtons.YesNo,
				MessageBoxIcon.Question );

			if(res == DialogResult.Yes)
			{
				mgr.DeleteAccount(acctName);
				frmMain.ShowAccountListScreen();
				return;
			}
		}

		/// <summary>
		/// Opens the account details dialog with the type the manager reports for this account; the
		/// grid is not refreshed afterwards.
		/// </summary>
		private void buttonEditAccount_Click(object sender, System.EventArgs e)
		{
			frmCheckingAccountDetails frmTemp = new frmCheckingAccountDetails(mgr,acctName,mgr.GetAccountType(acctName));
			frmTemp.ShowDialog();
			frmTemp.Dispose();
		}
		#endregion
	}
}
