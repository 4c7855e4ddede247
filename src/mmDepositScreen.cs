/*
 * Shows one deposit record for the account named at construction, lets the user edit and save it,
 * delete the account, or open a dialog to edit the account. The constructor stores the data
 * manager, the account name and the main form, and every handler uses these three. Load copies the
 * account table's rows into the text boxes and date pickers. Update checks the three numeric
 * fields, writes them into the table's first row (adding the row through the manager only when the
 * table was empty), and then asks the main form for the account list. Delete does the same
 * hand-back, but only after the user confirms.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;

namespace MoneyManager
{
	/// <summary>
	/// mmDepositScreen - User Control for creating and editing deposits
	/// </summary>
	public class mmDepositScreen : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Button buttonDelAccount;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.TextBox holderName;
		private System.Windows.Forms.DateTimePicker depositDateTimePicker;
		private System.Windows.Forms.TextBox depAmt;
		private System.Windows.Forms.TextBox depIntRate;
		private System.Windows.Forms.TextBox depMaturityAmt;
		private System.Windows.Forms.DateTimePicker depMaturityDateTimePicker;
		private System.Windows.Forms.Button buttonUpdate;
		private System.Windows.Forms.Button buttonEditAccount;
		/// <summary>
		/// Dispose releases this container only when it is non-null.
		/// </summary>
		private System.ComponentModel.Container components = null;
        	/// <summary>
        	/// The key for every manager call here: it picks the account's table and the account to
        	/// delete or edit.
        	/// </summary>
        	private string currentAcctName;
        	/// <summary>
        	/// Used to go back to the account list after a save or a confirmed delete.
        	/// </summary>
        	private frmMain formMain;
        	private MoneyMgr mgr;

        	/// <summary>
        	/// constructor, inherits a reference to the data manager, name of the deposit, and a ref to the main screen form
        	/// </summary>
		public mmDepositScreen(MoneyMgr Mgr, string CurrentAcctName, frmMain FormMain)
		{
			// The controls must exist before the handlers wired here can run.
			InitializeComponent();
			// Load reads these fields, and it only fires once the control is shown, after the
			// constructor has set them.
			mgr = Mgr;
			currentAcctName = CurrentAcctName;
			formMain = FormMain;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// True when called through Dispose(); on the finalizer path, managed components are
			// not touched.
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
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.holderName = new System.Windows.Forms.TextBox();
            this.buttonUpdate = new System.Windows.Forms.Button();
            this.depAmt = new System.Windows.Forms.TextBox();
            this.depMaturityAmt = new System.Windows.Forms.TextBox();
            this.depIntRate = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.depositDateTimePicker = new System.Windows.Forms.DateTimePicker();
            this.depMaturityDateTimePicker = new System.Windows.Forms.DateTimePicker();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.buttonEditAccount = new System.Windows.Forms.Button();
            this.buttonDelAccount = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // holderName
            // 
            this.holderName.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.holderName.Location = new System.Drawing.Point(136, 56);
            this.holderName.Name = "holderName";
            this.holderName.Size = new System.Drawing.Size(184, 20);
            this.holderName.TabIndex = 2;
            this.holderName.Text = "";
            // 
            // buttonUpdate
            // 
            this.buttonUpdate.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonUpdate.ForeColor = System.Drawing.Color.Cornsilk;
            this.buttonUpdate.Location = new System.Drawing.Point(96, 224);
            this.buttonUpdate.Name = "buttonUpdate";
            this.buttonUpdate.Size = new System.Drawing.Size(112, 23);
            this.buttonUpdate.TabIndex = 0;
            this.buttonUpdate.Text = "Update Account";
            this.buttonUpdate.Click += new System.EventHandler(this.buttonUpdate_Click);
            // 
            // depAmt
            // 
            this.depAmt.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.depAmt.Location = new System.Drawing.Point(136, 120);
            this.depAmt.Name = "depAmt";
            this.depAmt.Size = new System.Drawing.Size(184, 20);
            this.depAmt.TabIndex = 4;
            this.depAmt.Text = "";
            // 
            // depMaturityAmt
            // 
            this.depMaturityAmt.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.depMaturityAmt.Location = new System.Drawing.Point(136, 184);
            this.depMaturityAmt.Name = "depMaturityAmt";
            this.depMaturityAmt.Size = new System.Drawing.Size(184, 20);
            this.depMaturityAmt.TabIndex = 6;
            this.depMaturityAmt.Text = "";
            // 
            // depIntRate
            // 
            this.depIntRate.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.depIntRate.Location = new System.Drawing.Point(136, 152);
            this.depIntRate.Name = "depIntRate";
            this.depIntRate.Size = new System.Drawing.Size(184, 20);
            this.depIntRate.TabIndex = 5;
            this.depIntRate.Text = "";
            // 
            // label1
            // 
            this.label1.BackColor = System.Drawing.Color.SlateGray;
            this.label1.Location = new System.Drawing.Point(16, 56);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(80, 24);
            this.label1.TabIndex = 9;
            this.label1.Text = "Holder Name";
            // 
            // depositDateTimePicker
            // 
            this.depositDateTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.depositDateTimePicker.Location = new System.Drawing.Point(136, 88);
            this.depositDateTimePicker.Name = "depositDateTimePicker";
            this.depositDateTimePicker.Size = new System.Drawing.Size(104, 20);
            this.depositDateTimePicker.TabIndex = 3;
            // 
            // depMaturityDateTimePicker
            // 
            this.depMaturityDateTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.depMaturityDateTimePicker.Location = new System.Drawing.Point(136, 216);
            this.depMaturityDateTimePicker.Name = "depMaturityDateTimePicker";
            this.depMaturityDateTimePicker.Size = new System.Drawing.Size(104, 20);
            this.depMaturityDateTimePicker.TabIndex = 7;
            // 
            // label2
            // 
            this.label2.BackColor = System.Drawing.Color.SlateGray;
            this.label2.Location = new System.Drawing.Point(16, 88);
            this.label2.Name = "label2";
            this.label2.TabIndex = 12;
            this.label2.Text = "Date of Deposit";
            // 
            // label3
            // 
            this.label3.BackColor = System.Drawing.Color.SlateGray;
            this.label3.Location = new System.Drawing.Point(16, 184);
            this.label3.Name = "label3";
            this.label3.TabIndex = 13;
            this.label3.Text = "Maturity Amount";
            // 
            // label4
            // 
            this.label4.BackColor = System.Drawing.Color.SlateGray;
            this.label4.Location = new System.Drawing.Point(16, 152);
            this.label4.Name = "label4";
            this.label4.TabIndex = 14;
            this.label4.Text = "Interest Rate";
            // 
            // label5
            // 
            this.label5.BackColor = System.Drawing.Color.SlateGray;
            this.label5.Location = new System.Drawing.Point(16, 216);
            this.label5.Name = "label5";
            this.label5.TabIndex = 15;
            this.label5.Text = "Date of Maturity";
            // 
            // label6
            // 
            this.label6.BackColor = System.Drawing.Color.SlateGray;
            this.label6.Location = new System.Drawing.Point(16, 120);
            this.label6.Name = "label6";
            this.label6.TabIndex = 16;
            this.label6.Text = "Deposit Amount";
            // 
            // buttonEditAccount
            // 
            this.buttonEditAccount.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonEditAccount.BackColor = System.Drawing.Color.SlateGray;
            this.buttonEditAccount.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonEditAccount.ForeColor = System.Drawing.Color.Cornsilk;
            this.buttonEditAccount.Location = new System.Drawing.Point(96, 8);
            this.buttonEditAccount.Name = "buttonEditAccount";
            this.buttonEditAccount.Size = new System.Drawing.Size(120, 24);
            this.buttonEditAccount.TabIndex = 0;
            this.buttonEditAccount.Text = "Edit Account";
            this.buttonEditAccount.Click += new System.EventHandler(this.buttonEditAccount_Click);
            // 
            // buttonDelAccount
            // 
            this.buttonDelAccount.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonDelAccount.BackColor = System.Drawing.Color.SlateGray;
            this.buttonDelAccount.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonDelAccount.ForeColor = System.Drawing.Color.Cornsilk;
            this.buttonDelAccount.Location = new System.Drawing.Point(216, 8);
            this.buttonDelAccount.Name = "buttonDelAccount";
            this.buttonDelAccount.Size = new System.Drawing.Size(120, 24);
            this.buttonDelAccount.TabIndex = 1;
            this.buttonDelAccount.Text = "Delete Account";
            this.buttonDelAccount.Click += new System.EventHandler(this.buttonDelAccount_Click);
            // 
            // panel1
            // 
            this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right)));
            this.panel1.BackColor = System.Drawing.Color.SlateGray;
            this.panel1.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                                 this.buttonUpdate});
            this.panel1.Location = new System.Drawing.Point(8, 40);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(328, 256);
            this.panel1.TabIndex = 19;
            // 
            // mmDepositScreen
            // 
            this.BackColor = System.Drawing.SystemColors.InactiveCaptionText;
            this.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                           this.buttonEditAccount,
                                                                           this.buttonDelAccount,
                                                                           this.label6,
                                                                           this.label5,
                                                                           this.label4,
                                                                           this.label3,
                                                                           this.label2,
                                                                           this.depMaturityDateTimePicker,
                                                                           this.depositDateTimePicker,
                                                                           this.label1,
                                                                           this.depIntRate,
                                                                           this.depMaturityAmt,
                                                                           this.depAmt,
                                                                           this.holderName,
                                                                           this.panel1});
            this.Name = "mmDepositScreen";
            this.Size = new System.Drawing.Size(344, 304);
            this.Load += new System.EventHandler(this.mmDepositScreen_Load);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
		#endregion

		#region EventHandlers

        		/// <summary>
        		/// Update the account with new info
        		/// </summary>
		    	private void buttonUpdate_Click(System.Object sender, System.EventArgs e)
		    	{
		    	    // Only the first row of the account's table is used. A row is created only
		    	    // when the table is empty, and it is not added until every check below has
		    	    // passed.
		    	    int rowSize = mgr.GetDataTable(currentAcctName).Rows.Count;
		    	    
		    	    // Both branches below assign this, so it is never null after the if.
		    	    DataRow myNewRow = null;
		    	    if (rowSize > 0)
		    	    {
		    	        // A reference into the table, so the assignments below change the stored
		    	        // row directly.
		    	        myNewRow = mgr.GetDataTable(currentAcctName).Rows[0];
		    	    }
		    	    else
		    	    {
		    	        // NewRow gives a detached row with the table's columns; it stays outside
		    	        // the table until AddDepositsRow below.
		    	        myNewRow = mgr.GetDataTable(currentAcctName).NewRow();
		    	    }
                    // Checks stop at the first blank or invalid field, and the screen stays open
                    // so the user can correct it. No field of the row is changed before they pass.
                    if (mmUtility.mmIsStringDouble(depAmt.Text, "Deposit Amount is blank or invalid", true) == false)
                    {
                        // Returning here leaves the table untouched, including any detached row,
                        // which is simply dropped.
                        return;
                    }
                    if (mmUtility.mmIsStringDouble(depIntRate.Text, "Deposit Interest Rate is blank or invalid", true) == false)
                    {
                        return;
                    }

                    if (mmUtility.mmIsStringDouble(depMaturityAmt.Text, "Deposit Maturity Amount is blank or invalid", true) == false)
                    {
                        return;
                    }
		    	    myNewRow["Holder Name"]     = holderName.Text;
		    	    // Dates are stored as the picker's text in the short date pattern, and Load
		    	    // puts that date back into the picker.
		    	    myNewRow["Date of Deposit"] = depositDateTimePicker.Text;
                    // "{0:F}" stores the value as text with two decimals in the current culture,
                    // so 1234.5 is saved as "1234.50".
                    myNewRow["Deposit Amount"]  = string.Format("{0:F}", mmUtility.mmGetDouble(depAmt.Text));
                    // With two decimals, an entered 7 is stored as "7.00" and 7.255 is rounded to
                    // two places.
                    myNewRow["Interest Rate"]   = string.Format("{0:F}", mmUtility.mmGetDouble(depIntRate.Text));     
		    	    myNewRow["Maturity Amount"] = string.Format("{0:F}", mmUtility.mmGetDouble(depMaturityAmt.Text));
                    myNewRow["Maturity Date"]   = depMaturityDateTimePicker.Text;
		    	    // An existing row was edited in place and is already in the table. Only a new
		    	    // row has to be added.
		    	    if (rowSize == 0)
		    	    {
		    		// Adds the row to this account's table through the manager.
		    		mgr.AddDepositsRow(currentAcctName,myNewRow);
		    	    }
		    	    // Called only on the success path, so an invalid field keeps the user on this
		    	    // screen.
		    	    formMain.ShowAccountListScreen();
		    	}
		    	
		    	/// <summary>
		    	/// Entry point for deleting this account
		    	/// </summary>
		    	private void buttonDelAccount_Click(System.Object sender, System.EventArgs e)
		    	{
		            // Blocks until the user picks a button and returns which one was chosen.
		            DialogResult dr = MessageBox.Show("Are you sure you want to delete this account?",
		            	"Delete Confirmation Screen",
		            	MessageBoxButtons.YesNoCancel,
		            	MessageBoxIcon.Question);
		            // Only Yes deletes the account. No and Cancel leave it unchanged.
		            if (dr == DialogResult.Yes)
		            {
		            	// The account is deleted before the list is requested.
		            	mgr.DeleteAccount(currentAcctName);
		            	formMain.ShowAccountListScreen();
		            }
                }
		    	
		    	/// <summary>
		    	/// Load info about this account in the screen
		    	/// </summary>
		    	private void mmDepositScreen_Load(object sender, System.EventArgs e)
                {
		    	    // With zero rows, the fields keep their designer state: empty text boxes and
		    	    // pickers at their default date.
		    	    int rowSize = mgr.GetDataTable(currentAcctName).Rows.Count;
		    	    
		    	    if (rowSize > 0)
		    	    {
		                // Every row is copied into the same fields, so when the table holds more
		                // than one row, the last row's values are what show.
		                foreach (DataRow row in mgr.GetDataTable(currentAcctName).Rows)
		                {
		    		    holderName.Text           = row["Holder Name"].ToString();
		    		    // Convert.ToDateTime parses the stored text with the current culture and
		    		    // throws a FormatException if the text is not a date.
		    		    depositDateTimePicker.Value= Convert.ToDateTime(row["Date of Deposit"]);
		    		    // A stored "1234.50" becomes 1234.5 here, and mmGetStringFromNumber then
		    		    // gives the text shown to the user.
		    		    depAmt.Text               = mmUtility.mmGetStringFromNumber(Convert.ToDouble(row["Deposit Amount"]));
		    		    depIntRate.Text           = mmUtility.mmGetStringFromNumber(Convert.ToDouble(row["Interest Rate"]));
		    		    depMaturityAmt.Text       = mmUtility.mmGetStringFromNumber(Convert.ToDouble(row["Maturity Amount"]));
		    		    depMaturityDateTimePicker.Value = Convert.ToDateTime(row["Maturity Date"]);
		                }
		    	    }
		    	}
		    	
		    	/// <summary>
		    	/// Entry point for editing the name of this account
		    	/// </summary>
		    	private void buttonEditAccount_Click(object sender, System.EventArgs e)
		    	{
		    		// The account's type is looked up from the manager and passed to the dialog
		    		// with the name.
		    		frmCheckingAccountDetails ckDetails = new frmCheckingAccountDetails(mgr, currentAcctName, mgr.GetAccountType(currentAcctName));
		    		// Modal: this handler waits here until the dialog closes.
		    		ckDetails.ShowDialog();
		    		// A form closed after ShowDialog is hidden, not disposed, so it is disposed
		    		// here.
		    		ckDetails.Dispose();
		    	}
		    #endregion
		}
}
