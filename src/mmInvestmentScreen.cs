/*
 * Shows one investment account's transactions in a SourceGrid2 grid, one row per data-table row,
 * sorted by date. The New, Edit and Update Price buttons, the context menu and double-click each
 * open a modal frmEnterInvTransaction dialog with a mode value: 0 for new, 1 with a transaction id
 * for edit, and 2 for Update Price. After every dialog or delete, gridRefresh rebuilds the whole
 * grid from mgr.GetDataTable(acctName), so the table stays the single source of the data. Each
 * row's transaction id is kept in the Tag of its first cell, and editRow and deleteRow read it
 * back from there. The Load handler wires the selection and context menu, then fills the grid.
 */
namespace MoneyManager
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;
	using System.Data;

	public class mmInvestmentScreen : System.Windows.Forms.UserControl
	{
        /// <summary>
        /// Source of the account's transaction table and target of delete and summary updates.
        /// </summary>
        private MoneyMgr mgr;
        /// <summary>
        /// Key used for every mgr lookup and passed to each dialog.
        /// </summary>
        private string acctName;
        private frmMain frmMain;
        /// <summary>
        /// Passed to the dialogs and to UpdateInvestmentSummary alongside the account name.
        /// </summary>
        private string portfolioName;
        /// <summary>
        /// Supplies the shared header, row-colour and editor models assigned to every cell in
        /// gridRefresh.
        /// </summary>
        private mmSourceGridClasses sgStyles;

        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel panel2;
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
        private System.Windows.Forms.Button buttonUpdate;
        
		/// <summary>
		/// Designer container; Dispose releases it when it is non-null.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Only stores context here; the grid stays empty until the Load handler calls gridRefresh.
		/// </summary>
		public mmInvestmentScreen(MoneyMgr Mgr, string currentAcctName, frmMain FormMain, string PortfolioName)
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

            mgr = Mgr;
            acctName = currentAcctName;
            frmMain = FormMain;
            portfolioName = PortfolioName;
            sgStyles = new mmSourceGridClasses();
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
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
		/// Methode pour la prise en charge du Concepteur - ne modifiez pas
		/// le contenu de cette methode avec l'éditeur de code.
		/// </summary>
		private void InitializeComponent()
		{
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.gridRegister = new SourceGrid2.Grid();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.buttonUpdate = new System.Windows.Forms.Button();
            this.textBoxInvInfo = new System.Windows.Forms.TextBox();
            this.buttonDelete = new System.Windows.Forms.Button();
            this.buttonEdit = new System.Windows.Forms.Button();
            this.buttonNew = new System.Windows.Forms.Button();
            this.contextMenu2 = new System.Windows.Forms.ContextMenu();
            this.menuItemNew = new System.Windows.Forms.MenuItem();
            this.menuItemEdit = new System.Windows.Forms.MenuItem();
            this.menuItemDel = new System.Windows.Forms.MenuItem();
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
                                                                                 this.panel2});
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(672, 512);
            this.panel1.TabIndex = 3;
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
            this.gridRegister.SpecialKeys = ((SourceGrid2.GridSpecialKeys)((((((SourceGrid2.GridSpecialKeys.Arrows | SourceGrid2.GridSpecialKeys.Tab) 
            | SourceGrid2.GridSpecialKeys.PageDownUp) 
            | SourceGrid2.GridSpecialKeys.Enter) 
            | SourceGrid2.GridSpecialKeys.Escape) 
            | SourceGrid2.GridSpecialKeys.Control)));
            this.gridRegister.TabIndex = 0;
            this.gridRegister.DoubleClick += new System.EventHandler(this.gridRegister_DoubleClick);
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.BackColor = System.Drawing.SystemColors.InactiveCaptionText;
            this.groupBox1.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                                    this.buttonUpdate,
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
            // buttonUpdate
            // 
            this.buttonUpdate.BackColor = System.Drawing.Color.SlateGray;
            this.buttonUpdate.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonUpdate.ForeColor = System.Drawing.Color.Cornsilk;
            this.buttonUpdate.Location = new System.Drawing.Point(184, 16);
            this.buttonUpdate.Name = "buttonUpdate";
            this.buttonUpdate.Size = new System.Drawing.Size(104, 23);
            this.buttonUpdate.TabIndex = 7;
            this.buttonUpdate.Text = "Update Price";
            this.buttonUpdate.Click += new System.EventHandler(this.buttonUpdate_Click);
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
            this.textBoxInvInfo.Text = "Add a new Buy/Sell or Update Price transaction by clicking the \"New\" Button or by r" +
                "ight clicking on the window and choosing \"New Transaction\"";
            // 
            // buttonDelete
            // 
            this.buttonDelete.BackColor = System.Drawing.Color.SlateGray;
            this.buttonDelete.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonDelete.ForeColor = System.Drawing.Color.Cornsilk;
            this.buttonDelete.Location = new System.Drawing.Point(296, 16);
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
                                                                                         this.menuItemNew,
                                                                                         this.menuItemEdit,
                                                                                         this.menuItemDel});
            // 
            // menuItemNew
            // 
            this.menuItemNew.Index = 0;
            this.menuItemNew.Text = "New Transaction";
            this.menuItemNew.Click += new System.EventHandler(this.menuItemNew_Click);
            // 
            // menuItemEdit
            // 
            this.menuItemEdit.Index = 1;
            this.menuItemEdit.Text = "EditTransaction";
            this.menuItemEdit.Click += new System.EventHandler(this.menuItemEdit_Click);
            // 
            // menuItemDel
            // 
            this.menuItemDel.Index = 2;
            this.menuItemDel.Text = "Delete Transaction";
            this.menuItemDel.Click += new System.EventHandler(this.menuItemDel_Click);
            // 
            // mmInvestmentScreen
            // 
            this.BackColor = System.Drawing.SystemColors.InactiveCaptionText;
            this.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                           this.groupBox1,
                                                                           this.panel1});
            this.Name = "mmInvestmentScreen";
            this.Size = new System.Drawing.Size(672, 576);
            this.Load += new System.EventHandler(this.mmInvestmentScreen_Load);
            this.panel1.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
		#endregion

        private void mmInvestmentScreen_Load(object sender, System.EventArgs e)
        {
            gridRegister.ContextMenu = contextMenu2;

            gridRegister.Selection.BorderMode = SourceGrid2.SelectionBorderMode.None;
            gridRegister.Selection.FocusRowEntered += new SourceGrid2.RowEventHandler(Selection_FocusRowEntered);
            // FromArgb with alpha 150 keeps the configured colour's RGB but makes the selection
            // partly transparent over the row colours.
            gridRegister.Selection.FocusBackColor = Color.FromArgb(150, mmColorSettings.dataGridSelBackColor);
            gridRegister.Selection.BackColor = Color.FromArgb(150, mmColorSettings.dataGridSelBackColor);

            gridRefresh();
        }

        private void Selection_FocusRowEntered(object sender, SourceGrid2.RowEventArgs e)
        {
            int row = e.Row.Index;

            if (row == -1)
                return;
        }

        /// <summary>
        /// Rebuilds the grid from scratch: it clears the data rows, resizes the grid, writes the
        /// headers, fills one row per table row in date order, then selects the last row.
        /// </summary>
        private void gridRefresh()
        {
            SuspendLayout();

            // Row 0 is the header, so everything from index 1 on is removed; with zero or one rows
            // there is nothing to clear.
            if (gridRegister.RowsCount > 1)
                gridRegister.Rows.RemoveRange(1, gridRegister.RowsCount - 1);

            // One behavior instance is created per refresh and attached to every data cell below.
            WantedBehaviorIS transBehavior = new WantedBehaviorIS(this);

            // One extra row holds the header: a table with 3 transactions gives 4 rows by 5
            // columns.
            gridRegister.Redim(mgr.GetDataTable(acctName).Rows.Count + 1, 5);

            // Keeps header row 0 fixed in place when the grid scrolls.
            gridRegister.FixedRows = 1;
            gridRegister.Selection.SelectionMode = SourceGrid2.GridSelectionMode.Row;
            gridRegister.AutoStretchColumnsToFitWidth = true;
            gridRegister.Columns[0].Width = 300;
            gridRegister.Columns[0].AutoSizeMode = SourceGrid2.AutoSizeMode.EnableStretch;

            gridRegister.Columns[1].Width = 250;

            gridRegister.Columns[2].AutoSizeMode = SourceGrid2.AutoSizeMode.EnableStretch;
            gridRegister.Columns[2].Width = 100;


            gridRegister[0, 0] = new SourceGrid2.Cells.Real.ColumnHeader("Date");
            gridRegister[0, 0].VisualModel = sgStyles.visualFlatHeader;

            gridRegister[0, 1] = new SourceGrid2.Cells.Real.ColumnHeader("Transaction Type");
            gridRegister[0, 1].VisualModel = sgStyles.visualFlatHeader;

            gridRegister[0, 2] = new SourceGrid2.Cells.Real.ColumnHeader("Number of Shares");
            gridRegister[0, 2].VisualModel = sgStyles.visualFlatHeaderNumber;

            gridRegister[0, 3] = new SourceGrid2.Cells.Real.ColumnHeader("Price per Share");
            gridRegister[0, 3].VisualModel = sgStyles.visualFlatHeaderNumber;

            gridRegister[0, 4] = new SourceGrid2.Cells.Real.ColumnHeader("Amount");
            gridRegister[0, 4].VisualModel = sgStyles.visualFlatHeaderNumber;
            
            // An empty filter selects every row; Select returns them as a new array ordered by
            // Date ascending, independent of the table's own order.
            string selectString = "";
            string sortString = "Date ASC";

            DataRow[] rows = mgr.GetDataTable(acctName).Select(selectString, sortString);
            
            // Data rows start at 1, just below the header; i advances only for rows that are
            // written.
            int i = 1;
            foreach(DataRow row in rows)
            {
                if (row.ItemArray[0] != null)
                {
                    gridRegister[i, 0] = new SourceGrid2.Cells.Real.Cell(row["Date"], typeof(DateTime));
                    gridRegister[i, 0].VisualModel = sgStyles.modelAlternateRowColor;
                    gridRegister[i, 0].DataModel = sgStyles.dateCellEditor;
                    gridRegister[i, 0].Behaviors.Add(transBehavior);
                    // The transaction id rides on the first cell; editRow and deleteRow convert it
                    // with Convert.ToInt32.
                    gridRegister[i, 0].Tag = row["Trans ID"];

                    gridRegister[i, 1] = new SourceGrid2.Cells.Real.Cell(row["TransCode"], typeof(string));
                    gridRegister[i, 1].VisualModel = sgStyles.modelAlternateRowColor;
                    gridRegister[i, 1].DataModel = sgStyles.stringCellEditor;
                    gridRegister[i, 1].Behaviors.Add(transBehavior);

                    string numString = "";
                    if (row["Num Shares"] != System.DBNull.Value)
                        numString = mmUtility.mmGetStringFromNumber(Convert.ToDouble(row["Num Shares"]));
                    gridRegister[i, 2] = new SourceGrid2.Cells.Real.Cell(numString, typeof(string));
                    gridRegister[i, 2].VisualModel = sgStyles.modelAlternateRowColorNumbers;
                    gridRegister[i, 2].DataModel = sgStyles.doubleCellEditor;
                    gridRegister[i, 2].Behaviors.Add(transBehavior);

                    gridRegister[i, 3] = new SourceGrid2.Cells.Real.Cell(mmUtility.mmGetStringFromNumber(Convert.ToDouble(row["Price Per Share"])), typeof(string));
                    gridRegister[i, 3].VisualModel = sgStyles.modelAlternateRowColorNumbers;
                    gridRegister[i, 3].DataModel = sgStyles.doubleCellEditor;
                    gridRegister[i, 3].Behaviors.Add(transBehavior);

                    // The Amount cell is filled only when Num Shares is present, so a row with no
                    // share count shows a blank amount.
                    numString = "";
                    if (row["Num Shares"] != System.DBNull.Value)
                        numString = mmUtility.mmGetStringFromNumber(Convert.ToDouble(row["Amount"]));
                    gridRegister[i, 4] = new SourceGrid2.Cells.Real.Cell(numString, typeof(string));
                    gridRegister[i, 4].VisualModel = sgStyles.modelAlternateRowColorNumbers;
                    gridRegister[i, 4].DataModel = sgStyles.doubleCellEditor;
                    gridRegister[i, 4].Behaviors.Add(transBehavior);


                    i++;
                }
            } 


            gridRegister.AutoStretchColumnsToFitWidth = true;
            gridRegister.AutoStretchRowsToFitHeight = false;
            gridRegister.Columns.AutoSize(true);
            gridRegister.Selection.EnableMultiSelection = false;
            gridRegister.AutoSize();
            
            gridRegister.Refresh();

            // The rows are sorted by ascending date, so the last row holds the latest transaction;
            // selecting and focusing it sets the default target for Edit and Delete. With 4 rows,
            // Rows[3] is chosen; a grid holding only the header selects nothing.
            int rowCount = gridRegister.RowsCount;
            if (rowCount > 1)
            {
                gridRegister.Rows[rowCount-1].Select = true;
                gridRegister.Rows[rowCount-1].Focus();
            }

            ResumeLayout();

            
        }

        /// <summary>
        /// Mode 0 with id 0; ShowDialog blocks until the form closes, and the grid is refreshed
        /// however the dialog ended.
        /// </summary>
        private void buttonNew_Click(object sender, System.EventArgs e)
        {
            frmEnterInvTransaction form = new frmEnterInvTransaction(mgr, acctName, portfolioName, 0, 0);
            form.ShowDialog();
            form.Dispose();
            gridRefresh();
        }

        private void buttonEdit_Click(object sender, System.EventArgs e)
        {
            // FocusPosition.Row is -1 when no cell has focus, and then nothing happens.
            int row = gridRegister.Selection.FocusPosition.Row;

            if (row == -1)
                return;

            editRow(row);
        }

        /// <summary>
        /// Takes a grid row index, not a table index, and opens the dialog in mode 1 for the id
        /// stored in that row's first cell.
        /// </summary>
        public void editRow(int row)
        {
            frmEnterInvTransaction form = new frmEnterInvTransaction(mgr, acctName, portfolioName, 1,
                Convert.ToInt32(gridRegister[row, 0].Tag));
            form.ShowDialog();
            form.Dispose();
            gridRefresh();
        }

        private void buttonDelete_Click(object sender, System.EventArgs e)
        {
            int row = gridRegister.Selection.FocusPosition.Row;

            if (row == -1)
                return;

            deleteRow(row);
        }

        /// <summary>
        /// Nothing changes unless the user answers Yes in the confirmation box.
        /// </summary>
        private void deleteRow(int row)
        {
            if (DialogResult.Yes ==
                MessageBox.Show(mmTextStrings.messageBoxDeleteTransConfirm,
                mmTextStrings.messageBoxConfirm, MessageBoxButtons.YesNo,
                MessageBoxIcon.Question))
            {
                mgr.DeleteStockInvestmentTransactionRow(acctName, Convert.ToInt32(gridRegister[row, 0].Tag));
                // Runs after the row is deleted so the summary is built without it; the grid
                // refresh comes last so it shows both changes.
                mgr.UpdateInvestmentSummary(acctName, portfolioName);
                gridRefresh();
            }
        }
        /// <summary>
        /// Same flow as the New button: mode 0, id 0, then a refresh.
        /// </summary>
        private void menuItemNew_Click(object sender, System.EventArgs e)
        {
            frmEnterInvTransaction form = new frmEnterInvTransaction(mgr, acctName, portfolioName, 0, 0);
            form.ShowDialog();
            form.Dispose();
            gridRefresh();
        }

        private void menuItemEdit_Click(object sender, System.EventArgs e)
        {
            int row = gridRegister.Selection.FocusPosition.Row;

            if (row == -1)
                return;

            editRow(row);
        }

        private void menuItemDel_Click(object sender, System.EventArgs e)
        {
            int row = gridRegister.Selection.FocusPosition.Row;

            if (row == -1)
                return;

            deleteRow(row);
        }
        /// <summary>
        /// Mode 2 with id 0, then a refresh.
        /// </summary>
        private void buttonUpdate_Click(object sender, System.EventArgs e)
        {
            frmEnterInvTransaction form = new frmEnterInvTransaction(mgr, acctName, portfolioName, 2, 0);
            form.ShowDialog();
            form.Dispose();
            gridRefresh();

        }

        /// <summary>
        /// With no focused row a double-click starts a new transaction; otherwise it edits the
        /// focused one.
        /// </summary>
        private void gridRegister_DoubleClick(object sender, System.EventArgs e)
        {
            int row = gridRegister.Selection.FocusPosition.Row;

            frmEnterInvTransaction form;

            if (row == -1)
            {
                form = new frmEnterInvTransaction(mgr, acctName, portfolioName, 0, 0);
                form.ShowDialog();
                form.Dispose();
                gridRefresh();
                return;
            }
            editRow(row);
            // editRow has already refreshed, so this rebuilds the grid a second time.
            gridRefresh();
        }

        private void buttonDelAccount_Click(object sender, System.EventArgs e)
        {
           }

		/// <summary>
		/// Visual model that paints cell backgrounds by row parity, using the base BackColor or
		/// BackColor2.
		/// </summary>
		private class CommonAlternate : SourceGrid2.VisualModels.Common
        {
            public CommonAlternate() : this(false)
            {}
            /// <summary>
            /// Default colour for the alternate rows until BackColor2 is set.
            /// </summary>
            private Color m_BackColor2 = Color.Gray;

            public CommonAlternate(bool p_bReadOnly) : base(p_bReadOnly)
            {
            }


            /// <summary>
            /// Copy constructor; the base copies its own settings, and this copies BackColor2 so
            /// clones keep the alternate colour.
            /// </summary>
            public CommonAlternate(CommonAlternate p_Source, bool p_bReadOnly) : base(p_Source, p_bReadOnly)
            {
                m_BackColor2 = p_Source.m_BackColor2;
            }

            public Color BackColor2
            {
                get
                {
                    return m_BackColor2;
                }
                set
                {
                    m_BackColor2 = value;
                }
            }

            /// <summary>
            /// Even row indices, including header row 0 if this model is used there, get BackColor2
            /// and odd ones get BackColor: row 2 is drawn in BackColor2 and row 3 in BackColor.
            /// </summary>
            protected override void DrawCell_Background(SourceGrid2.Cells.ICellVirtual p_Cell, SourceGrid2.Position p_CellPosition, PaintEventArgs e, Rectangle p_ClientRectangle)
            {
                Color realBackColor = this.BackColor;

                if (p_CellPosition.Row % 2 == 0)
                    realBackColor = this.BackColor2;

                using (SolidBrush br = new SolidBrush(realBackColor))
                {
                    e.Graphics.FillRectangle(br, p_ClientRectangle);
                }
            }

            #region IVisualModel Members

            /// <summary>
            /// Clones through the copy constructor, so BackColor2 is carried over along with the
            /// base settings.
            /// </summary>
            public override object Clone(bool p_bReadOnly)
            {
                return new CommonAlternate(this, p_bReadOnly);
            }

            #endregion
        }

    }
}
