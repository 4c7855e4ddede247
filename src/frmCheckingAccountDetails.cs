/*
 * Edits one account's record in the MoneyMgr data. The constructor fills the Held At list from
 * HeldAtTable. For a new account (null name) it then sets defaults; otherwise it loads the stored
 * row and locks the type. On OK, buttonOK_Click checks the name and initial balance and rejects a
 * name another account already has. It then either adds a new row, or renames the account's table
 * and PayeeTable entry, before fillRow copies the fields in. A new Held At value is added to
 * HeldAtTable, and every open frmMain redraws its account list.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace MoneyManager
{
	/// <summary>
	/// Details of an account: creates one when the name given is null, else edits and renames it.
	/// </summary>
	public class frmCheckingAccountDetails : System.Windows.Forms.Form
	{
		/// <summary>
		/// Data manager passed in by the caller; every table this form reads or changes is reached
		/// through it.
		/// </summary>
		private MoneyMgr mgr;
		/// <summary>
		/// Name of the account being edited, or null for a new one. It picks the constructor's
		/// branch and OK's add-or-rename path, and it keeps the old name while a new one is typed.
		/// </summary>
		private string acctName;
		private System.Windows.Forms.Label labelName;
		private System.Windows.Forms.Label labelType;
		private System.Windows.Forms.Label labelNumber;
		private System.Windows.Forms.Label labelHeldAt;
		private System.Windows.Forms.Label labelWebsite;
		private System.Windows.Forms.Label labelContact;
		private System.Windows.Forms.Label labelAccess;
		private System.Windows.Forms.Label labelNotes;
		private System.Windows.Forms.Label labelStatus;
		private System.Windows.Forms.Label labelInitBal;
		private System.Windows.Forms.TextBox textBoxName;
		private TD.SandBar.FlatComboBox flatComboBoxType;
		private System.Windows.Forms.TextBox textBoxNumber;
		private TD.SandBar.FlatComboBox flatComboBoxHeldAt;
		private System.Windows.Forms.TextBox textBoxWebsite;
		private System.Windows.Forms.TextBox textBoxContact;
		private System.Windows.Forms.TextBox textBoxAccess;
		private System.Windows.Forms.TextBox textBoxNotes;
		private TD.SandBar.FlatComboBox flatComboBoxStatus;
		private System.Windows.Forms.TextBox textBoxInitBal;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;

		public frmCheckingAccountDetails(MoneyMgr Mgr, string AcctName, string AcctType)
		{
			InitializeComponent();
			mgr = Mgr;
			acctName = AcctName;

			foreach (DataRow heldAtRow in mgr.GetDataTable("HeldAtTable").Rows)
			{
				flatComboBoxHeldAt.Items.Add(heldAtRow["Held At"].ToString());
			}

			// A null name means a new account: type and status start at their first items
			// (Checking, Open), and the balance starts at zero, formatted the way a stored balance
			// is shown.
			if (acctName == null)
			{
				this.Text = "New Account";
				flatComboBoxType.SelectedIndex = 0;
				flatComboBoxStatus.SelectedIndex = 0;
				textBoxInitBal.Text = mmUtility.mmGetStringFromNumber(0);
				return;
			}

			DataRow row = mgr.GetAccountDetails(acctName);
			flatComboBoxType.Text = AcctType;
			// An existing account's type cannot be changed, so the combo box is disabled.
			flatComboBoxType.Enabled = false;
			textBoxName.Text = acctName;
			textBoxNumber.Text = row["Account #"].ToString();
			flatComboBoxHeldAt.Text = row["Held At"].ToString();
			textBoxWebsite.Text = row["Website"].ToString();
			textBoxContact.Text = row["Contact Info"].ToString();
			textBoxAccess.Text = row["Access Info"].ToString();
			textBoxNotes.Text = row["Notes"].ToString();
			flatComboBoxStatus.Text = row["Account Status"].ToString();
			textBoxInitBal.Text = mmUtility.mmGetStringFromNumber(Convert.ToDouble(row["Initial Balance"]));
		}

		#region Windows Form Designer generated code
		private void addField(Label label, Control field, string text, int line)
		{
			label.Location = new System.Drawing.Point(8, 16 + line * 28);
			label.Size = new System.Drawing.Size(96, 20);
			label.Text = text;
			field.Location = new System.Drawing.Point(112, 12 + line * 28);
			field.Size = new System.Drawing.Size(280, 20);
			field.TabIndex = line;
			this.Controls.Add(label);
			this.Controls.Add(field);
		}

		private void InitializeComponent()
		{
			this.labelName = new System.Windows.Forms.Label();
			this.labelType = new System.Windows.Forms.Label();
			this.labelNumber = new System.Windows.Forms.Label();
			this.labelHeldAt = new System.Windows.Forms.Label();
			this.labelWebsite = new System.Windows.Forms.Label();
			this.labelContact = new System.Windows.Forms.Label();
			this.labelAccess = new System.Windows.Forms.Label();
			this.labelNotes = new System.Windows.Forms.Label();
			this.labelStatus = new System.Windows.Forms.Label();
			this.labelInitBal = new System.Windows.Forms.Label();
			this.textBoxName = new System.Windows.Forms.TextBox();
			this.flatComboBoxType = new TD.SandBar.FlatComboBox();
			this.textBoxNumber = new System.Windows.Forms.TextBox();
			this.flatComboBoxHeldAt = new TD.SandBar.FlatComboBox();
			this.textBoxWebsite = new System.Windows.Forms.TextBox();
			this.textBoxContact = new System.Windows.Forms.TextBox();
			this.textBoxAccess = new System.Windows.Forms.TextBox();
			this.textBoxNotes = new System.Windows.Forms.TextBox();
			this.flatComboBoxStatus = new TD.SandBar.FlatComboBox();
			this.textBoxInitBal = new System.Windows.Forms.TextBox();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			this.flatComboBoxType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.flatComboBoxType.Items.AddRange(new object[] {"Checking", "Deposits", "Portfolio"});
			this.flatComboBoxStatus.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.flatComboBoxStatus.Items.AddRange(new object[] {"Open", "Closed"});
			this.textBoxName.Name = "textBoxName";
			this.flatComboBoxType.Name = "flatComboBoxType";
			this.flatComboBoxHeldAt.Name = "flatComboBoxHeldAt";
			this.flatComboBoxStatus.Name = "flatComboBoxStatus";
			this.textBoxInitBal.Name = "textBoxInitBal";
			addField(this.labelName, this.textBoxName, "Account Name", 0);
			addField(this.labelType, this.flatComboBoxType, "Account Type", 1);
			addField(this.labelNumber, this.textBoxNumber, "Account #", 2);
			addField(this.labelHeldAt, this.flatComboBoxHeldAt, "Held At", 3);
			addField(this.labelWebsite, this.textBoxWebsite, "Website", 4);
			addField(this.labelContact, this.textBoxContact, "Contact Info", 5);
			addField(this.labelAccess, this.textBoxAccess, "Access Info", 6);
			addField(this.labelNotes, this.textBoxNotes, "Notes", 7);
			addField(this.labelStatus, this.flatComboBoxStatus, "Account Status", 8);
			addField(this.labelInitBal, this.textBoxInitBal, "Initial Balance", 9);
			// 
			// buttonOK
			// 
			this.buttonOK.BackColor = System.Drawing.Color.SlateGray;
			this.buttonOK.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.buttonOK.ForeColor = System.Drawing.Color.Cornsilk;
			this.buttonOK.Location = new System.Drawing.Point(232, 296);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.TabIndex = 10;
			this.buttonOK.Text = "OK";
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			// 
			// buttonCancel
			// 
			this.buttonCancel.BackColor = System.Drawing.Color.SlateGray;
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.buttonCancel.ForeColor = System.Drawing.Color.Cornsilk;
			this.buttonCancel.Location = new System.Drawing.Point(316, 296);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.TabIndex = 11;
			this.buttonCancel.Text = "Cancel";
			// 
			// frmCheckingAccountDetails
			// 
			this.AcceptButton = this.buttonOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.SystemColors.InactiveCaptionText;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(400, 328);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.buttonCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmCheckingAccountDetails";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Account Details";
			this.ResumeLayout(false);
		}
		#endregion

		private void buttonOK_Click(object sender, System.EventArgs e)
		{
			string name = textBoxName.Text.Trim();
			if (name == "")
			{
				mmUtility.showMessageBox("Please enter a name for the account.");
				return;
			}
			// Stops here when the initial balance does not parse; the check is given the message
			// text to use.
			if (!mmUtility.mmIsStringDouble(textBoxInitBal.Text, "Initial Balance is blank or invalid", true))
				return;

			string nameUsed = "The name " + name + " is already used. Please choose another name.";
			foreach (DataRow accountRow in mgr.GetDataTable("AccountListTable").Rows)
			{
				// A row clashes when its name differs from the account being edited but matches
				// the new name ignoring case. So renaming "Savings" to "savings" passes, because
				// its own row is skipped. A new account named "savings" fails when "Savings"
				// exists, since acctName is null and every row is compared.
				if (accountRow["Account Name"].ToString() != acctName && String.Compare(accountRow["Account Name"].ToString(), name, true) == 0)
				{
					mmUtility.showMessageBox(nameUsed);
					return;
				}
			}
			DataRow row;
			if (acctName == null)
			{
				row = mgr.GetDataTable("AccountListTable").NewRow();
				row["Account Type"] = flatComboBoxType.Text;
				fillRow(row, name);
				// A false return from AddAccount is reported as a name clash too.
				if (mgr.AddAccount(row) == false)
				{
					mmUtility.showMessageBox(nameUsed);
					return;
				}
			}
			else
			{
				row = mgr.GetAccountDetails(acctName);
				// A rename must also rename the account's own table and its PayeeTable entry; an
				// existing table with the new name blocks it.
				if (name != acctName)
				{
					if (mgr.GetDataTable(name) != null)
					{
						mmUtility.showMessageBox(nameUsed);
						return;
					}
					// The table and the payee keep their ids, so transactions and transfers stay
					// with the account.
					mgr.GetDataTable(acctName).TableName = name;
					// Only PayeeTable names that exactly match the old name, case included, are
					// replaced.
					foreach (DataRow payeeRow in mgr.GetDataTable("PayeeTable").Rows)
					{
						if (payeeRow["PayeeName"].ToString() == acctName)
							payeeRow["PayeeName"] = name;
					}
				}
				fillRow(row, name);
			}

			string heldAt = flatComboBoxHeldAt.Text.Trim();
			// A non-blank Held At for which GetHeldAtId returns -1 is added to HeldAtTable, so the
			// constructor lists it the next time this form opens.
			if (heldAt != "" && mgr.GetHeldAtId(heldAt) == -1)
			{
				DataRow heldAtRow = mgr.GetDataTable("HeldAtTable").NewRow();
				heldAtRow["Held At"] = heldAt;
				mgr.AddHeldAtTableRow(heldAtRow);
			}

			// The dialog closes once this handler returns; before that, each open frmMain is told
			// to redraw its account list.
			this.DialogResult = DialogResult.OK;
			foreach (Form form in Application.OpenForms)
			{
				if (form is frmMain)
					((frmMain)form).ShowAccountListScreen();
			}
		}

		/// <summary>
		/// Copies every field except Account Type into row. It serves both add and edit, so the
		/// type is set separately and only for new rows. Held At is trimmed to match the value
		/// checked against HeldAtTable.
		/// </summary>
		private void fillRow(DataRow row, string name)
		{
			row["Account Name"] = name;
			row["Account #"] = textBoxNumber.Text;
			row["Held At"] = flatComboBoxHeldAt.Text.Trim();
			row["Website"] = textBoxWebsite.Text;
			row["Contact Info"] = textBoxContact.Text;
			row["Access Info"] = textBoxAccess.Text;
			row["Notes"] = textBoxNotes.Text;
			row["Account Status"] = flatComboBoxStatus.Text;
			row["Initial Balance"] = mmUtility.mmGetDouble(textBoxInitBal.Text);
		}
	}
}
