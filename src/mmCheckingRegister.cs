/*
 * Shows one checking account's register: a balance line above a SourceGrid with a header row and
 * one row per transaction, ordered by date. gridRefresh rebuilds the whole grid from mgr; it runs
 * when the control loads and after every new, edit, delete or QIF import. Each grid row maps back
 * to its transaction through the Trans ID kept in the Tag of column 0. The buttons, the context
 * menu and a double-click share handlers that act on the focused row. Deleting the account sends
 * the main window back to the account list.
 */
namespace MoneyManager
{
	using System;
	using System.Data;
	using System.Drawing;
	using System.Windows.Forms;

	/// <summary>
	/// Register of a checking account: its transactions by date with the running balance.
	/// </summary>
	public class mmCheckingRegister : System.Windows.Forms.UserControl
	{
		private MoneyMgr mgr;
		private string acctName;
		/// <summary>
		/// Kept so deleting the account can switch the main window back to the account list.
		/// </summary>
		private frmMain frmMain;
		private mmSourceGridClasses sgStyles;

		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.Label labelBalance;
		private System.Windows.Forms.Button buttonEditAccount;
		private System.Windows.Forms.Button buttonDelAccount;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Button buttonDelete;
		private System.Windows.Forms.Button buttonNew;
		private System.Windows.Forms.Button buttonEdit;
		private SourceGrid2.Grid gridRegister;
		private System.Windows.Forms.ContextMenu contextMenu2;
		private System.Windows.Forms.MenuItem menuItemNew;
		private System.Windows.Forms.MenuItem menuItemEdit;
		private System.Windows.Forms.MenuItem menuItemDel;
		private System.ComponentModel.Container components = null;

		public mmCheckingRegister(MoneyMgr Mgr, string AcctName, frmMain FormMain)
		{
			InitializeComponent();

			mgr = Mgr;
			acctName = AcctName;
			frmMain = FormMain;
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
		private void InitializeComponent()
		{
			this.panel1 = new System.Windows.Forms.Panel();
			this.panel2 = new System.Windows.Forms.Panel();
			this.labelBalance = new System.Windows.Forms.Label();
			this.buttonEditAccount = new System.Windows.Forms.Button();
			this.buttonDelAccount = new System.Windows.Forms.Button();
			this.gridRegister = new SourceGrid2.Grid();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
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
																				  this.labelBalance,
																				  this.buttonEditAccount,
																				  this.buttonDelAccount,
																				  this.panel2});
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(672, 512);
			this.panel1.TabIndex = 3;
			// 
			// labelBalance
			// 
			this.labelBalance.Location = new System.Drawing.Point(8, 8);
			this.labelBalance.Name = "labelBalance";
			this.labelBalance.Size = new System.Drawing.Size(400, 24);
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
			this.buttonEditAccount.Click += new System.EventHandler(this.buttonEditAccount_Click);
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
			this.buttonDelAccount.Click += new System.EventHandler(this.buttonDelAccount_Click);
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
			this.gridRegister.Dock = System.Windows.Forms.DockStyle.Fill;
			this.gridRegister.Name = "gridRegister";
			this.gridRegister.Size = new System.Drawing.Size(648, 448);
			this.gridRegister.TabIndex = 0;
			this.gridRegister.DoubleClick += new System.EventHandler(this.gridRegister_DoubleClick);
			// 
			// groupBox1
			// 
			this.groupBox1.Anchor = (System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.groupBox1.BackColor = System.Drawing.SystemColors.InactiveCaptionText;
			this.groupBox1.Controls.AddRange(new System.Windows.Forms.Control[] {
																					this.buttonDelete,
																					this.buttonEdit,
																					this.buttonNew});
			this.groupBox1.Location = new System.Drawing.Point(0, 504);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(672, 72);
			this.groupBox1.TabIndex = 5;
			this.groupBox1.TabStop = false;
			// 
			// buttonDelete
			// 
			this.buttonDelete.BackColor = System.Drawing.Color.SlateGray;
			this.buttonDelete.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.buttonDelete.ForeColor = System.Drawing.Color.Cornsilk;
			this.buttonDelete.Location = new System.Drawing.Point(184, 16);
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
			this.menuItemNew.Index = 0;
			this.menuItemNew.Text = "New Transaction";
			this.menuItemNew.Click += new System.EventHandler(this.buttonNew_Click);
			this.menuItemEdit.Index = 1;
			this.menuItemEdit.Text = "Edit Transaction";
			this.menuItemEdit.Click += new System.EventHandler(this.buttonEdit_Click);
			this.menuItemDel.Index = 2;
			this.menuItemDel.Text = "Delete Transaction";
			this.menuItemDel.Click += new System.EventHandler(this.buttonDelete_Click);
			// 
			// mmCheckingRegister
			// 
			this.BackColor = System.Drawing.SystemColors.InactiveCaptionText;
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.groupBox1,
																		  this.panel1});
			this.Name = "mmCheckingRegister";
			this.Size = new System.Drawing.Size(672, 576);
			this.Load += new System.EventHandler(this.mmCheckingRegister_Load);
			this.panel1.ResumeLayout(false);
			this.panel2.ResumeLayout(false);
			this.groupBox1.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		private void mmCheckingRegister_Load(object sender, System.EventArgs e)
		{
			// The context menu items share the New, Edit and Delete button handlers.
			gridRegister.ContextMenu = contextMenu2;
			gridRegister.Selection.FocusBackColor = Color.FromArgb(150, mmColorSettings.dataGridSelBackColor);
			gridRegister.Selection.BackColor = Color.FromArgb(150, mmColorSettings.dataGridSelBackColor);
			gridRefresh();
		}

		/// <summary>
		/// Rebuilds the grid from the account's table, sorted by date; row 0 is the header and
		/// column 0's Tag holds each row's Trans ID.
		/// </summary>
		private void gridRefresh()
		{
			SuspendLayout();
			// Runs before the account table is read below; the value it returns is the balance
			// shown.
			double balance = mgr.UpdateBalanceOnCheckingAccount(acctName);
			labelBalance.Text = "Balance: " + mmUtility.mmGetStringFromNumber(balance) +
				"    Reconciled Balance: " + mmUtility.mmGetStringFromNumber(mgr.GetReconciledBalanceOnCheckingAccount(acctName));

			DataRow[] rows = mgr.GetDataTable(acctName).Select("", "Date ASC");
			// Shrinking to the header row first drops every old row, so the resize adds empty rows
			// instead of keeping cells from the last build.
			gridRegister.Redim(1, 8);
			gridRegister.Redim(rows.Length + 1, 8);
			gridRegister.FixedRows = 1;
			gridRegister.Selection.SelectionMode = SourceGrid2.GridSelectionMode.Row;
			gridRegister.AutoStretchColumnsToFitWidth = true;

			string[] headers = {"Date", "Number", "Payee", "Status", "Category", "Withdrawal", "Deposit", "Balance"};
			for (int c = 0; c < headers.Length; c++)
			{
				gridRegister[0, c] = new SourceGrid2.Cells.Real.ColumnHeader(headers[c]);
				// Columns 0 to 4 hold text. Withdrawal, Deposit and Balance get the numeric style.
				gridRegister[0, c].VisualModel = (c < 5) ? sgStyles.visualFlatHeader : sgStyles.visualFlatHeaderNumber;
			}

			// A single behavior instance is attached to every data cell.
			WantedBehavior transBehavior = new WantedBehavior(this);
			int i = 1;
			foreach (DataRow row in rows)
			{
				string payee = mgr.GetPayeeName(Convert.ToInt32(row["From"]));
				// Any code other than W or T is shown as a deposit. For a transfer, the direction
				// depends on whether this account is the From side. For example, a transfer From
				// "Checking" To "Savings" appears in Checking as a withdrawal with payee Savings.
				// In Savings it appears as a deposit with payee Checking.
				bool withdrawal = row["TransCode"].ToString() == "W";
				if (row["TransCode"].ToString() == "T")
				{
					withdrawal = (payee == acctName);
					if (withdrawal)
						payee = mgr.GetPayeeName(Convert.ToInt32(row["To"]));
				}
				// C holds R for reconciled and V for void; anything else shows blank.
				string status = (row["C"].ToString() == "R") ? "Reconciled" : (row["C"].ToString() == "V") ? "Void" : "";
				string category = "";
				if (row["Category"] != System.DBNull.Value)
				{
					category = mgr.GetCategName(Convert.ToInt32(row["Category"]), "CategoryTable", "Category Name", "Category ID");
					// A subcategory is shown only when a category is set, as "Category : Sub".
					if (row["Sub Category"] != System.DBNull.Value)
						category += " : " + mgr.GetCategName(Convert.ToInt32(row["Sub Category"]), "SubCategoryTable", "SubCategory Name", "SubCateg ID");
				}
				string amount = mmUtility.mmGetStringFromNumber(Convert.ToDouble(row["Trans Amount"]));
				// A row with a null Balance shows an empty cell.
				string balanceText = (row["Balance"] == System.DBNull.Value) ? "" : mmUtility.mmGetStringFromNumber(Convert.ToDouble(row["Balance"]));

				object[] values = {row["Date"], row["Trans Number"], payee, status, category,
									  withdrawal ? amount : "", withdrawal ? "" : amount, balanceText};
				for (int c = 0; c < values.Length; c++)
				{
					gridRegister[i, c] = new SourceGrid2.Cells.Real.Cell(values[c], (c == 0) ? typeof(DateTime) : typeof(string));
					gridRegister[i, c].VisualModel = (c < 5) ? sgStyles.modelAlternateRowColor : sgStyles.modelAlternateRowColorNumbers;
					// Column 0 gets the date editor, columns 1 to 4 the string editor, and the
					// amount columns the double editor.
					gridRegister[i, c].DataModel = (c == 0) ? sgStyles.dateCellEditor : (c < 5) ? sgStyles.stringCellEditor : sgStyles.doubleCellEditor;
					gridRegister[i, c].Behaviors.Add(transBehavior);
				}
				// editRow and deleteRow read this Trans ID to find the transaction behind a row.
				gridRegister[i, 0].Tag = row["Trans ID"];
				i++;
			}

			gridRegister.Selection.EnableMultiSelection = false;
			gridRegister.AutoSize();
			gridRegister.Refresh();

			// When there is at least one transaction, the last row is selected and focused, which
			// is the latest by date.
			if (gridRegister.RowsCount > 1)
			{
				gridRegister.Rows[gridRegister.RowsCount - 1].Select = true;
				gridRegister.Rows[gridRegister.RowsCount - 1].Focus();
			}
			ResumeLayout();
		}

		private void buttonNew_Click(object sender, System.EventArgs e)
		{
			// The grid is rebuilt after the dialog closes, whatever the user chose in it.
			new frmEnterCheckingTransaction(mgr, acctName, 0, 0).ShowDialog();
			gridRefresh();
		}

		private void buttonEdit_Click(object sender, System.EventArgs e)
		{
			int row = gridRegister.Selection.FocusPosition.Row;
			// A focus row of -1 means no row is focused, so nothing happens.
			if (row == -1)
				return;
			editRow(row);
		}

		private void gridRegister_DoubleClick(object sender, System.EventArgs e)
		{
			buttonEdit_Click(sender, e);
		}

		/// <summary>
		/// Opens the dialog for the transaction whose ID is in column 0's Tag.
		/// </summary>
		public void editRow(int row)
		{
			new frmEnterCheckingTransaction(mgr, acctName, 1, Convert.ToInt32(gridRegister[row, 0].Tag)).ShowDialog();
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
		/// Deletes the transaction of a row when the user answers Yes; a transfer loses both sides.
		/// </summary>
		public void deleteRow(int row)
		{
			if (DialogResult.Yes == MessageBox.Show(mmTextStrings.messageBoxDeleteTransConfirm,
				mmTextStrings.messageBoxConfirm, MessageBoxButtons.YesNo, MessageBoxIcon.Question))
			{
				mgr.DeleteCheckingDataRow(acctName, Convert.ToInt32(gridRegister[row, 0].Tag), false);
				gridRefresh();
			}
		}

		/// <summary>
		/// Adds the transactions of a QIF file to this account; a file that fails to parse or has
		/// no transaction adds nothing.
		/// </summary>
		public void importQIF(string fileName)
		{
			mmQIFImport qif = new mmQIFImport(fileName);
			try
			{
				// A parse that returns false and a file with zero transactions get the same
				// message. A parse exception shows its own message. In these cases no row is
				// added.
				if (qif.parseFile() == false || qif.transIndex == 0)
				{
					mmUtility.showMessageBox("The QIF file holds no transaction to import.");
					return;
				}
			}
			catch (Exception ex)
			{
				mmUtility.showMessageBox(ex.Message);
				return;
			}

			for (int i = 0; i < qif.transIndex; i++)
			{
				mmQIFImport.transactionDetails trans = qif.transList[i];
				// Each parsed transaction becomes a new row. Its payee name becomes an ID through
				// getPayeeId, and the category is set through setCategory. The grid is rebuilt
				// once, after all rows are added.
				DataRow row = mgr.GetDataTable(acctName).NewRow();
				row["Date"] = trans.date;
				row["Trans Amount"] = trans.amount;
				row["TransCode"] = trans.transType;
				if (trans.payee != null)
					row["From"] = frmEnterCheckingTransaction.getPayeeId(mgr, trans.payee);
				row["Trans Number"] = trans.transNumber;
				row["Notes"] = trans.notes;
				frmEnterCheckingTransaction.setCategory(mgr, row, trans.category);
				mgr.AddCheckingRow(acctName, row);
			}
			gridRefresh();
		}

		private void buttonDelAccount_Click(object sender, System.EventArgs e)
		{
			if (DialogResult.Yes == MessageBox.Show("Are you sure you want to delete this account?",
				mmTextStrings.messageBoxConfirm, MessageBoxButtons.YesNo, MessageBoxIcon.Question))
			{
				// Select returns a snapshot array, so deleting rows inside the loop does not
				// disturb it. Each transfer goes through DeleteCheckingDataRow, the same call a
				// single delete uses, before the account itself is removed.
				foreach (DataRow transferRow in mgr.GetDataTable(acctName).Select("TransCode = 'T'"))
					mgr.DeleteCheckingDataRow(acctName, (int)transferRow["Trans ID"], false);
				mgr.DeleteAccount(acctName);
				// The account is gone, so the main window shows the list, and showScreen disposes
				// this control.
				frmMain.ShowAccountListScreen();
			}
		}

		private void buttonEditAccount_Click(object sender, System.EventArgs e)
		{
			new frmCheckingAccountDetails(mgr, acctName, mgr.GetAccountType(acctName)).ShowDialog();
		}
	}
}
