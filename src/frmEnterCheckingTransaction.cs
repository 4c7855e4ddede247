/*
 * Enters or edits one transaction of a checking account: a withdrawal (W), deposit (D) or transfer
 * (T). The Load handler sets defaults and, when editing, reads the stored row back into the
 * controls. Changing the type refills the payee list with plain payees or with other accounts.
 * buttonOK_Click works out the From and To payee ids, deletes both sides of a transfer being
 * edited and enters it afresh, fills the row and updates the account's balance. The static
 * getPayeeId and setCategory helpers add a missing payee and turn "Category : Sub" text into ids.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace MoneyManager
{
	/// <summary>
	/// Dialog for entering or editing a withdrawal, deposit or transfer of a checking account.
	/// </summary>
	public class frmEnterCheckingTransaction : System.Windows.Forms.Form
	{
		private MoneyMgr mgr;
		private string acctName;
		private int addEdit;	// 0 for inserting, 1 for editing
		/// <summary>
		/// Id of the transaction row that is read back and changed when editing.
		/// </summary>
		private int transID;
		private System.Windows.Forms.Label labelType;
		private TD.SandBar.FlatComboBox flatComboBoxTransType;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Label labelPayee;
		private TD.SandBar.FlatComboBox flatComboBoxPayee;
		private System.Windows.Forms.Label labelAmount;
		private System.Windows.Forms.TextBox textBoxAmount;
		private System.Windows.Forms.Label labelNumber;
		private System.Windows.Forms.TextBox textBoxNumber;
		private System.Windows.Forms.Label labelCategory;
		private System.Windows.Forms.TextBox textBoxCategory;
		private System.Windows.Forms.Button buttonCategory;
		private System.Windows.Forms.Label labelNotes;
		private System.Windows.Forms.TextBox textBoxNotes;
		private System.Windows.Forms.Label labelDate;
		private System.Windows.Forms.DateTimePicker dateTimePicker;
		private System.Windows.Forms.Label labelStatus;
		private TD.SandBar.FlatComboBox flatComboBoxStatus;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;

		public frmEnterCheckingTransaction(MoneyMgr Mgr, string AcctName, int AddEdit, int TransID)
		{
			InitializeComponent();
			mgr = Mgr;
			acctName = AcctName;
			addEdit = AddEdit;
			transID = TransID;
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Places a label and its field on one row inside groupBox1. The field sits 80 pixels right
		/// of the label, and the label sits 4 pixels lower to line up text. For example, x 424 and
		/// y 24 put the label at (424, 28) and the field at (504, 24).
		/// </summary>
		private void addField(Label label, Control field, string text, int x, int y, int width)
		{
			label.Location = new System.Drawing.Point(x, y + 4);
			label.Size = new System.Drawing.Size(72, 16);
			label.Text = text;
			field.Location = new System.Drawing.Point(x + 80, y);
			field.Size = new System.Drawing.Size(width, 20);
			this.groupBox1.Controls.Add(label);
			this.groupBox1.Controls.Add(field);
		}

		private void InitializeComponent()
		{
			this.labelType = new System.Windows.Forms.Label();
			this.flatComboBoxTransType = new TD.SandBar.FlatComboBox();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.labelPayee = new System.Windows.Forms.Label();
			this.flatComboBoxPayee = new TD.SandBar.FlatComboBox();
			this.labelAmount = new System.Windows.Forms.Label();
			this.textBoxAmount = new System.Windows.Forms.TextBox();
			this.labelNumber = new System.Windows.Forms.Label();
			this.textBoxNumber = new System.Windows.Forms.TextBox();
			this.labelCategory = new System.Windows.Forms.Label();
			this.textBoxCategory = new System.Windows.Forms.TextBox();
			this.buttonCategory = new System.Windows.Forms.Button();
			this.labelNotes = new System.Windows.Forms.Label();
			this.textBoxNotes = new System.Windows.Forms.TextBox();
			this.labelDate = new System.Windows.Forms.Label();
			this.dateTimePicker = new System.Windows.Forms.DateTimePicker();
			this.labelStatus = new System.Windows.Forms.Label();
			this.flatComboBoxStatus = new TD.SandBar.FlatComboBox();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// labelType, flatComboBoxTransType
			// 
			this.labelType.Location = new System.Drawing.Point(16, 8);
			this.labelType.Size = new System.Drawing.Size(96, 16);
			this.labelType.Text = "Transaction Type:";
			this.flatComboBoxTransType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.flatComboBoxTransType.Items.AddRange(new object[] {"Withdrawal", "Deposit", "Transfer"});
			this.flatComboBoxTransType.Location = new System.Drawing.Point(112, 8);
			this.flatComboBoxTransType.Name = "flatComboBoxTransType";
			this.flatComboBoxTransType.Size = new System.Drawing.Size(152, 21);
			this.flatComboBoxTransType.TabIndex = 0;
			this.flatComboBoxTransType.SelectedIndexChanged += new System.EventHandler(this.flatComboBoxTransType_SelectedIndexChanged);
			// 
			// groupBox1
			// 
			this.groupBox1.Location = new System.Drawing.Point(8, 32);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(608, 152);
			this.groupBox1.TabIndex = 1;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Details";
			this.flatComboBoxPayee.Name = "flatComboBoxPayee";
			this.textBoxAmount.Name = "textBoxAmount";
			this.textBoxNumber.Name = "textBoxNumber";
			this.textBoxCategory.Name = "textBoxCategory";
			this.textBoxCategory.ReadOnly = true;
			this.textBoxNotes.Name = "textBoxNotes";
			this.flatComboBoxStatus.Name = "flatComboBoxStatus";
			this.flatComboBoxStatus.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.flatComboBoxStatus.Items.AddRange(new object[] {"", "Reconciled", "Void"});
			addField(this.labelPayee, this.flatComboBoxPayee, "Payee", 8, 24, 320);
			addField(this.labelAmount, this.textBoxAmount, "Amount", 8, 56, 320);
			addField(this.labelCategory, this.textBoxCategory, "Category", 8, 88, 280);
			addField(this.labelNotes, this.textBoxNotes, "Notes", 8, 120, 320);
			addField(this.labelDate, this.dateTimePicker, "Date", 424, 24, 96);
			addField(this.labelNumber, this.textBoxNumber, "Number", 424, 56, 96);
			addField(this.labelStatus, this.flatComboBoxStatus, "Status", 424, 88, 96);
			this.dateTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Short;
			// 
			// buttonCategory
			// 
			this.buttonCategory.BackColor = System.Drawing.Color.SlateGray;
			this.buttonCategory.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.buttonCategory.ForeColor = System.Drawing.Color.Cornsilk;
			this.buttonCategory.Location = new System.Drawing.Point(368, 86);
			this.buttonCategory.Name = "buttonCategory";
			this.buttonCategory.Size = new System.Drawing.Size(40, 24);
			this.buttonCategory.Text = "...";
			this.buttonCategory.Click += new System.EventHandler(this.buttonCategory_Click);
			this.groupBox1.Controls.Add(this.buttonCategory);
			// 
			// buttonOK
			// 
			this.buttonOK.BackColor = System.Drawing.Color.SlateGray;
			this.buttonOK.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.buttonOK.ForeColor = System.Drawing.Color.Cornsilk;
			this.buttonOK.Location = new System.Drawing.Point(456, 192);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.TabIndex = 2;
			this.buttonOK.Text = "OK";
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			// 
			// buttonCancel
			// 
			this.buttonCancel.BackColor = System.Drawing.Color.SlateGray;
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.buttonCancel.ForeColor = System.Drawing.Color.Cornsilk;
			this.buttonCancel.Location = new System.Drawing.Point(536, 192);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.TabIndex = 3;
			this.buttonCancel.Text = "Cancel";
			// 
			// frmEnterCheckingTransaction
			// 
			this.AcceptButton = this.buttonOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.SystemColors.InactiveCaptionText;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(624, 222);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
				this.labelType,
				this.flatComboBoxTransType,
				this.groupBox1,
				this.buttonOK,
				this.buttonCancel});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmEnterCheckingTransaction";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Enter Checking Transaction";
			this.Load += new System.EventHandler(this.frmEnterCheckingTransaction_Load);
			this.groupBox1.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		private void frmEnterCheckingTransaction_Load(object sender, System.EventArgs e)
		{
			// Setting the index raises SelectedIndexChanged, which fills the payee list before any
			// payee text is set.
			flatComboBoxTransType.SelectedIndex = 0;
			flatComboBoxStatus.SelectedIndex = 0;
			dateTimePicker.Value = DateTime.Today;
			if (addEdit == 0)
			{
				this.Text = "Enter New Checking Transaction";
				return;
			}

			this.Text = "Modify Checking Transaction";
			DataRow transRow = mgr.GetCheckingDataRow(acctName, transID);
			string code = transRow["TransCode"].ToString();
			// Setting the index here refills the payee list for the stored type before Payee text
			// is set. Any code other than T or D shows as Withdrawal.
			flatComboBoxTransType.SelectedIndex = (code == "T") ? 2 : (code == "D") ? 1 : 0;
			// For a transfer the box shows the other account, whichever side this account is on.
			if (code == "T")
				flatComboBoxPayee.Text = otherAccount(transRow);
			else
				flatComboBoxPayee.Text = mgr.GetPayeeName(Convert.ToInt32(transRow["From"]));
			dateTimePicker.Value = Convert.ToDateTime(transRow["Date"]);
			textBoxAmount.Text = mmUtility.mmGetStringFromNumber(Convert.ToDouble(transRow["Trans Amount"]));
			textBoxNumber.Text = transRow["Trans Number"].ToString();
			textBoxNotes.Text = transRow["Notes"].ToString();
			string status = transRow["C"].ToString();
			// Stored status R maps to Reconciled and V to Void; anything else shows blank.
			flatComboBoxStatus.SelectedIndex = (status == "R") ? 1 : (status == "V") ? 2 : 0;
			// Category and sub category are shown joined as "Category : Sub", the same form
			// setCategory parses on OK.
			if (transRow["Category"] != System.DBNull.Value)
			{
				textBoxCategory.Text = mgr.GetCategName(Convert.ToInt32(transRow["Category"]), "CategoryTable", "Category Name", "Category ID");
				if (transRow["Sub Category"] != System.DBNull.Value)
					textBoxCategory.Text += " : " + mgr.GetCategName(Convert.ToInt32(transRow["Sub Category"]), "SubCategoryTable", "SubCategory Name", "SubCateg ID");
			}
		}

		/// <summary>
		/// The account on the other side of a transfer row, seen from this account.
		/// </summary>
		private string otherAccount(DataRow transRow)
		{
			// If this account is the From side, the other account is To; otherwise it is From. For
			// example, a row with From = Checking and To = Savings, viewed from Savings, gives
			// Checking.
			string fromName = mgr.GetPayeeName(Convert.ToInt32(transRow["From"]));
			return (fromName == acctName) ? mgr.GetPayeeName(Convert.ToInt32(transRow["To"])) : fromName;
		}

		/// <summary>
		/// A withdrawal or deposit names a payee that is no account; a transfer names another
		/// checking account.
		/// </summary>
		private void flatComboBoxTransType_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			bool transfer = flatComboBoxTransType.SelectedIndex == 2;
			flatComboBoxPayee.Items.Clear();
			// A transfer must name an existing account, so the list is fixed; for a withdrawal or
			// deposit a new payee name may be typed.
			flatComboBoxPayee.DropDownStyle = transfer ? ComboBoxStyle.DropDownList : ComboBoxStyle.DropDown;
			labelPayee.Text = transfer ? "Account" : "Payee";
			foreach (DataRow payeeRow in mgr.GetDataTable("PayeeTable").Rows)
			{
				string name = payeeRow["PayeeName"].ToString();
				// For a transfer, the list holds payees that are accounts, minus this one;
				// otherwise it holds payees for which GetAccountType returns null.
				if (transfer ? (mgr.IsPayeeAnAccount(name) && name != acctName) : (mgr.GetAccountType(name) == null))
					flatComboBoxPayee.Items.Add(name);
			}
		}

		private void buttonCategory_Click(object sender, System.EventArgs e)
		{
			frmCategories categories = new frmCategories(mgr, true);
			categories.ShowDialog();
			// A null selectedCategory leaves the current category text unchanged.
			if (categories.selectedCategory != null)
				textBoxCategory.Text = categories.selectedCategory;
		}

		private void buttonOK_Click(object sender, System.EventArgs e)
		{
			if (!mmUtility.mmIsStringDouble(textBoxAmount.Text, "Amount is blank or invalid", true))
				return;
			bool transfer = flatComboBoxTransType.SelectedIndex == 2;
			string payee = flatComboBoxPayee.Text.Trim();
			if (transfer && payee == "")
			{
				mmUtility.showMessageBox("Please choose the account to transfer to.");
				return;
			}

			// By default this account is From and To is 0. A withdrawal or deposit puts the
			// payee's id in From instead, or 0 when no payee is given.
			int thisId = mgr.GetPayeeId(acctName);
			int fromId = thisId;
			int toId = 0;
			DataRow transRow = (addEdit == 1) ? mgr.GetCheckingDataRow(acctName, transID) : null;
			if (transfer)
			{
				toId = mgr.GetPayeeId(payee);
				// A transfer into this account keeps its direction when it is edited.
				if (transRow != null && transRow["TransCode"].ToString() == "T" && Convert.ToInt32(transRow["To"]) == thisId)
				{
					// Swap so the chosen account is From and this account stays To.
					toId = thisId;
					fromId = mgr.GetPayeeId(payee);
				}
			}
			else if (payee != "")
			{
				// A payee name not yet in PayeeTable is added there by getPayeeId.
				fromId = getPayeeId(mgr, payee);
			}
			else
			{
				fromId = 0;
			}

			// A change that touches a transfer removes both of its sides; the transaction is then
			// entered anew, with its other side, in the account it is paid from.
			if (transRow != null && (transfer || transRow["TransCode"].ToString() == "T"))
			{
				mgr.DeleteCheckingDataRow(acctName, transID, false);
				// Clearing transRow makes the steps below build and add a fresh row.
				transRow = null;
			}
			// The row goes into the table of the account that pays. For an incoming transfer that
			// is the other account; otherwise it is this one. For example, an incoming transfer
			// from Savings is re-entered in Savings' table.
			string fromAcct = (transfer && fromId != thisId) ? payee : acctName;
			bool isNew = (transRow == null);
			// An edited withdrawal or deposit is changed in place; only a fresh row needs
			// AddCheckingRow.
			if (isNew)
				transRow = mgr.GetDataTable(fromAcct).NewRow();

			// Only the date part is stored, with no time of day.
			transRow["Date"] = dateTimePicker.Value.Date;
			transRow["From"] = fromId;
			transRow["To"] = toId;
			transRow["TransCode"] = transfer ? "T" : (flatComboBoxTransType.SelectedIndex == 1) ? "D" : "W";
			transRow["Trans Amount"] = mmUtility.mmGetDouble(textBoxAmount.Text);
			transRow["Trans Number"] = textBoxNumber.Text;
			transRow["C"] = (flatComboBoxStatus.SelectedIndex == 1) ? "R" : (flatComboBoxStatus.SelectedIndex == 2) ? "V" : "";
			transRow["Notes"] = textBoxNotes.Text;
			setCategory(mgr, transRow, textBoxCategory.Text);
			if (isNew)
				mgr.AddCheckingRow(fromAcct, transRow);

			// Recomputes this account's balance after the change.
			mgr.UpdateBalanceOnCheckingAccount(acctName);
			this.DialogResult = DialogResult.OK;
		}

		/// <summary>
		/// The id of a payee in PayeeTable; a name that is not there yet is added.
		/// </summary>
		public static int getPayeeId(MoneyMgr mgr, string payeeName)
		{
			// GetPayeeId returns -1 for an unknown name; the new id is then read from the row
			// after AddPayeeTableRow has added it.
			int payeeId = mgr.GetPayeeId(payeeName);
			if (payeeId == -1)
			{
				DataRow payeeRow = mgr.GetDataTable("PayeeTable").NewRow();
				payeeRow["PayeeName"] = payeeName;
				mgr.AddPayeeTableRow(payeeRow);
				payeeId = Convert.ToInt32(payeeRow["Payee ID"]);
			}
			return payeeId;
		}

		/// <summary>
		/// Sets the Category and Sub Category ids of a row from "Category" or "Category : Sub";
		/// the sub category is looked up among that category's own sub categories. An unknown
		/// category leaves both empty.
		/// </summary>
		public static void setCategory(MoneyMgr mgr, DataRow transRow, string category)
		{
			// Both ids are cleared first, so a blank or unknown category, or an unmatched sub
			// category, leaves no earlier id behind.
			transRow["Category"] = System.DBNull.Value;
			transRow["Sub Category"] = System.DBNull.Value;
			if (category == null || category.Trim() == "")
				return;
			// For example, "Food : Dining" splits into "Food " and " Dining", each trimmed before
			// lookup; any text after a second colon is ignored.
			string[] names = category.Split(':');
			int categId = mgr.GetCategId(names[0].Trim(), "CategoryTable", "Category Name", "Category ID");
			if (categId == -1)
				return;
			transRow["Category"] = categId;
			if (names.Length < 2)
				return;
			// Sub category names are compared case-sensitively; if several match, the last one
			// wins.
			foreach (DataRow subRow in mgr.GetSubCategories(categId))
			{
				if (subRow["SubCategory Name"].ToString() == names[1].Trim())
					transRow["Sub Category"] = subRow["SubCateg ID"];
			}
		}
	}
}
