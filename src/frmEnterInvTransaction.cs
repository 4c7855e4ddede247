/*
 * Implements a dialog that records one stock investment transaction (Buy, Sell or Update Price)
 * for the account acctName, in one of three modes chosen by addEditUpd. On Load, the form sets its
 * title and fills the controls for that mode. Changing the transaction-type combo calls
 * updateControlsForTransType to show or hide the fields that type uses. OK validates the inputs
 * into a fresh row of the account's table and derives Amount. It then either copies that row into
 * the stored transaction (edit) or appends it (new or price update), and finally asks mgr to
 * refresh the portfolio's investment summary.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;

namespace MoneyManager
{
	public class frmEnterInvTransaction : System.Windows.Forms.Form
	{
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.DateTimePicker dateTimePicker;
		private System.Windows.Forms.TextBox textBoxNotes;
		private TD.SandBar.FlatComboBox flatComboBoxTransType;
		/// <summary>
		/// Shared manager that supplies every table and row this form reads or writes.
		/// </summary>
		private MoneyMgr mgr;
		private string acctName;
		private int addEditUpd;	// 0 for inserting, 1 for editing, 2 for update price
		private int transID;
		private string portfolioName;
		/// <summary>
		/// Filled only by buttonDownloadWeb_Click and kept across clicks, so a symbol found once
		/// stays set.
		/// </summary>
		private string stockSymbol;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.TextBox textBoxAmount;
		private System.Windows.Forms.Label labelTo;
		private System.Windows.Forms.TextBox textBoxPPS;
		private System.Windows.Forms.TextBox textBoxNumber;
		private System.Windows.Forms.TextBox textBoxCommission;
		private System.Windows.Forms.Label labelNumber;
		private System.Windows.Forms.Label labelCommission;
		private System.Windows.Forms.Label labelAmount;
		private System.Windows.Forms.Label labelNotes;
		private System.Windows.Forms.Button buttonDownloadWeb;
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Only stores the arguments; nothing reads them until the Load event, so the form must be
		/// shown before any mode logic runs.
		/// </summary>
		public frmEnterInvTransaction(MoneyMgr Mgr, string AcctName, string PortfolioName, int AddEditUpd, int TransID)
		{
			InitializeComponent();
			mgr = Mgr;
			acctName = AcctName;
			addEditUpd = AddEditUpd;
			transID = TransID;
			portfolioName = PortfolioName;			
		}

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
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(frmEnterInvTransaction));
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.textBoxCommission = new System.Windows.Forms.TextBox();
			this.textBoxPPS = new System.Windows.Forms.TextBox();
			this.textBoxNumber = new System.Windows.Forms.TextBox();
			this.textBoxAmount = new System.Windows.Forms.TextBox();
			this.textBoxNotes = new System.Windows.Forms.TextBox();
			this.labelNotes = new System.Windows.Forms.Label();
			this.labelCommission = new System.Windows.Forms.Label();
			this.labelAmount = new System.Windows.Forms.Label();
			this.dateTimePicker = new System.Windows.Forms.DateTimePicker();
			this.label5 = new System.Windows.Forms.Label();
			this.labelTo = new System.Windows.Forms.Label();
			this.labelNumber = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.flatComboBoxTransType = new TD.SandBar.FlatComboBox();
			this.buttonDownloadWeb = new System.Windows.Forms.Button();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// buttonOK
			// 
			this.buttonOK.BackColor = System.Drawing.Color.SlateGray;
			this.buttonOK.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.buttonOK.ForeColor = System.Drawing.Color.Cornsilk;
			this.buttonOK.Location = new System.Drawing.Point(456, 192);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.TabIndex = 3;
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
			this.buttonCancel.TabIndex = 4;
			this.buttonCancel.Text = "Cancel";
			this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.AddRange(new System.Windows.Forms.Control[] {
																					this.textBoxCommission,
																					this.textBoxPPS,
																					this.textBoxNumber,
																					this.textBoxAmount,
																					this.textBoxNotes,
																					this.labelNotes,
																					this.labelCommission,
																					this.labelAmount,
																					this.dateTimePicker,
																					this.label5,
																					this.labelTo,
																					this.labelNumber});
			this.groupBox1.Location = new System.Drawing.Point(8, 32);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(608, 152);
			this.groupBox1.TabIndex = 2;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Details";
			// 
			// textBoxCommission
			// 
			this.textBoxCommission.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.textBoxCommission.Location = new System.Drawing.Point(104, 88);
			this.textBoxCommission.Name = "textBoxCommission";
			this.textBoxCommission.Size = new System.Drawing.Size(320, 20);
			this.textBoxCommission.TabIndex = 2;
			this.textBoxCommission.Text = "";
			// 
			// textBoxPPS
			// 
			this.textBoxPPS.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.textBoxPPS.Location = new System.Drawing.Point(104, 56);
			this.textBoxPPS.Name = "textBoxPPS";
			this.textBoxPPS.Size = new System.Drawing.Size(320, 20);
			this.textBoxPPS.TabIndex = 1;
			this.textBoxPPS.Text = "";
			// 
			// textBoxNumber
			// 
			this.textBoxNumber.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.textBoxNumber.Location = new System.Drawing.Point(104, 24);
			this.textBoxNumber.Name = "textBoxNumber";
			this.textBoxNumber.Size = new System.Drawing.Size(320, 20);
			this.textBoxNumber.TabIndex = 0;
			this.textBoxNumber.Text = "";
			// 
			// textBoxAmount
			// 
			this.textBoxAmount.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.textBoxAmount.Enabled = false;
			this.textBoxAmount.Location = new System.Drawing.Point(496, 45);
			this.textBoxAmount.Name = "textBoxAmount";
			this.textBoxAmount.TabIndex = 5;
			this.textBoxAmount.Text = "";
			// 
			// textBoxNotes
			// 
			this.textBoxNotes.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.textBoxNotes.Location = new System.Drawing.Point(104, 120);
			this.textBoxNotes.Name = "textBoxNotes";
			this.textBoxNotes.Size = new System.Drawing.Size(320, 20);
			this.textBoxNotes.TabIndex = 3;
			this.textBoxNotes.Text = "";
			// 
			// labelNotes
			// 
			this.labelNotes.AutoSize = true;
			this.labelNotes.Location = new System.Drawing.Point(8, 120);
			this.labelNotes.Name = "labelNotes";
			this.labelNotes.Size = new System.Drawing.Size(34, 13);
			this.labelNotes.TabIndex = 13;
			this.labelNotes.Text = "Notes";
			// 
			// labelCommission
			// 
			this.labelCommission.AutoSize = true;
			this.labelCommission.Location = new System.Drawing.Point(8, 88);
			this.labelCommission.Name = "labelCommission";
			this.labelCommission.Size = new System.Drawing.Size(67, 13);
			this.labelCommission.TabIndex = 10;
			this.labelCommission.Text = "Commission";
			// 
			// labelAmount
			// 
			this.labelAmount.AutoSize = true;
			this.labelAmount.Location = new System.Drawing.Point(440, 48);
			this.labelAmount.Name = "labelAmount";
			this.labelAmount.Size = new System.Drawing.Size(43, 13);
			this.labelAmount.TabIndex = 8;
			this.labelAmount.Text = "Amount";
			// 
			// dateTimePicker
			// 
			this.dateTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Short;
			this.dateTimePicker.Location = new System.Drawing.Point(496, 16);
			this.dateTimePicker.Name = "dateTimePicker";
			this.dateTimePicker.Size = new System.Drawing.Size(96, 20);
			this.dateTimePicker.TabIndex = 4;
			this.dateTimePicker.Value = new System.DateTime(2005, 2, 12, 0, 0, 0, 0);
			// 
			// label5
			// 
			this.label5.AutoSize = true;
			this.label5.Location = new System.Drawing.Point(440, 24);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(28, 13);
			this.label5.TabIndex = 6;
			this.label5.Text = "Date";
			// 
			// labelTo
			// 
			this.labelTo.AutoSize = true;
			this.labelTo.Location = new System.Drawing.Point(8, 56);
			this.labelTo.Name = "labelTo";
			this.labelTo.Size = new System.Drawing.Size(84, 13);
			this.labelTo.TabIndex = 4;
			this.labelTo.Text = "Price Per Share";
			// 
			// labelNumber
			// 
			this.labelNumber.AutoSize = true;
			this.labelNumber.Location = new System.Drawing.Point(8, 24);
			this.labelNumber.Name = "labelNumber";
			this.labelNumber.Size = new System.Drawing.Size(96, 13);
			this.labelNumber.TabIndex = 11;
			this.labelNumber.Text = "Number of Shares";
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(16, 8);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(96, 16);
			this.label1.TabIndex = 0;
			this.label1.Text = "Transaction Type:";
			// 
			// flatComboBoxTransType
			// 
			this.flatComboBoxTransType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.flatComboBoxTransType.Items.AddRange(new object[] {
																	   "Buy",
																	   "Sell",
																	   "Update Price"});
			this.flatComboBoxTransType.Location = new System.Drawing.Point(112, 8);
			this.flatComboBoxTransType.Name = "flatComboBoxTransType";
			this.flatComboBoxTransType.Size = new System.Drawing.Size(152, 21);
			this.flatComboBoxTransType.TabIndex = 1;
			this.flatComboBoxTransType.SelectedIndexChanged += new System.EventHandler(this.flatComboBoxTransType_SelectedIndexChanged);
			// 
			// buttonDownloadWeb
			// 
			this.buttonDownloadWeb.BackColor = System.Drawing.Color.SlateGray;
			this.buttonDownloadWeb.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.buttonDownloadWeb.ForeColor = System.Drawing.Color.Cornsilk;
			this.buttonDownloadWeb.Location = new System.Drawing.Point(280, 8);
			this.buttonDownloadWeb.Name = "buttonDownloadWeb";
			this.buttonDownloadWeb.Size = new System.Drawing.Size(136, 23);
			this.buttonDownloadWeb.TabIndex = 5;
			this.buttonDownloadWeb.Text = "Download From Web";
			this.buttonDownloadWeb.Click += new System.EventHandler(this.buttonDownloadWeb_Click);
			// 
			// frmEnterInvTransaction
			// 
			this.AcceptButton = this.buttonOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.SystemColors.InactiveCaptionText;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(624, 222);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.buttonDownloadWeb,
																		  this.flatComboBoxTransType,
																		  this.groupBox1,
																		  this.buttonCancel,
																		  this.buttonOK,
																		  this.label1});
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmEnterInvTransaction";
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Enter Investment Transaction";
			this.Load += new System.EventHandler(this.frmEnterInvTransaction_Load);
			this.groupBox1.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		/// <summary>
		/// Validation failures return early, leaving the form open; the half-filled transRow was
		/// never added to a table, so it is simply dropped.
		/// </summary>
		private void buttonOK_Click(object sender, System.EventArgs e)
		{
			// Save the data to the row first
			DataRow transRow = mgr.GetDataTable(acctName).NewRow();
			
			transRow["Date"] = dateTimePicker.Value;
			if (textBoxNotes.Text != "")
			{
				transRow["Notes"] = textBoxNotes.Text;
			}

			// Check PPS and Number of Shares value
			int sel = flatComboBoxTransType.SelectedIndex;

			// Index 2 is Update Price, which has no share count, so "Num Shares" stays DBNull in
			// the new row.
			if (sel != 2)
			{
				if (!mmUtility.mmIsStringDouble(textBoxNumber.Text, "Number of shares is blank or invalid", true))
					return;

				transRow["Num Shares"] = Convert.ToDouble(textBoxNumber.Text);
			}

			// Price per share is required for every transaction type, unlike commission, which is
			// optional.
			if (!mmUtility.mmIsStringDouble(textBoxPPS.Text, "Price Per Share is blank or invalid", true))
				return;

			transRow["Price Per Share"] = Convert.ToDouble(textBoxPPS.Text);

			// Validate commision
			if (textBoxCommission.Text != "")
			{
				if (!mmUtility.mmIsStringDouble(textBoxCommission.Text, "Commission is invalid", true))
					return;

				transRow["Commission"] = Convert.ToDouble(textBoxCommission.Text);
			}

			// Check Amount (If applicable)
			if (sel == 0)
			{	
				transRow["TransCode"] = "Buy";

				// Commission is read back from the row, so the value used is the one already
				// stored there. For example, 10 shares at 25.5 with commission 7 gives Amount 262
				// for a Buy and 248 for a Sell.
				double com = 0.0;
				if(textBoxCommission.Text != "")
				{
					 com = Convert.ToDouble(transRow["Commission"]);
				}
				transRow["Amount"] = Convert.ToDouble(textBoxNumber.Text) * 
									 Convert.ToDouble(textBoxPPS.Text) +
									 com;
			}
			else if (sel == 1)
			{
				transRow["TransCode"] = "Sell";

				double com = 0.0;
				if(textBoxCommission.Text != "")
				{
					com = Convert.ToDouble(transRow["Commission"]);
				}
				transRow["Amount"] = Convert.ToDouble(textBoxNumber.Text) * 
									 Convert.ToDouble(textBoxPPS.Text) -
									com;
			}
			else if (sel == 2)
			{
				// An Update row gets no Amount, so that column stays DBNull.
				transRow["TransCode"] = "Update";
			} 

			// Get relevant TransactionTable dataTable

			if (addEditUpd == 1) // Editing
			{
				// Every column is copied, DBNull included, so a field left blank in the dialog
				// clears the stored value rather than keeping the old one.
				DataRow storedRow = mgr.GetStockInvestmentTransactionRow(acctName, transID);
				storedRow["Date"] = transRow["Date"];
				storedRow["TransCode"] = transRow["TransCode"];
				storedRow["Num Shares"] = transRow["Num Shares"];
				storedRow["Price Per Share"] = transRow["Price Per Share"];
				storedRow["Commission"] = transRow["Commission"];				
				storedRow["Amount"] = transRow["Amount"];
				storedRow["Notes"] = transRow["Notes"];
			}
			else // Only other times are new entries
			{
				// Add it to datatable
				mgr.GetDataTable(acctName).Rows.Add(transRow);
			}		

			// Runs after both the edit and the insert paths, so the summary reflects the changed
			// rows before the dialog closes.
			mgr.UpdateInvestmentSummary(acctName, portfolioName);
			this.Close();
		}

		private void frmEnterInvTransaction_Load(object sender, System.EventArgs e)
		{
			// Setting the index raises SelectedIndexChanged, which lays out the Buy controls; the
			// edit and update branches below may then pick a different type.
			flatComboBoxTransType.SelectedIndex = 0;
			if (addEditUpd == 0) // New Entry
			{
				this.Text = "Enter New Investment Transaction";
				dateTimePicker.Text = (DateTime.Now).ToShortDateString();
				// Populate
				DataTable payeeTable = mgr.GetDataTable("PayeeTable");
				foreach (DataRow rowPayee in payeeTable.Rows)
				{
					mgr.IsPayeeAnAccount(rowPayee["PayeeName"].ToString());
				}
			}
			else if (addEditUpd == 1) // Edit Entry
			{
				this.Text = "Modify Investment Transaction";
				// The TransCode tests leave the combo on Buy if the stored code matches none of
				// the three strings.
				DataRow transRow = mgr.GetCheckingDataRow(acctName, transID);
				if (transRow["TransCode"].ToString() == "Buy")
				{
					flatComboBoxTransType.SelectedIndex = 0;
				}
				else if ( transRow["TransCode"].ToString() == "Sell")
				{
					flatComboBoxTransType.SelectedIndex = 1;
				}
				else if (transRow["TransCode"].ToString() == "Update")
				{
					flatComboBoxTransType.SelectedIndex = 2;
				}
				
				// Price per share is converted without a DBNull check, unlike the optional fields
				// below, so the stored row must hold a price.
				textBoxPPS.Text = mmUtility.mmGetStringFromNumber(Convert.ToDouble(transRow["Price Per Share"]));
				if (transRow["Num Shares"] != System.DBNull.Value)
					textBoxNumber.Text = mmUtility.mmGetStringFromNumber(Convert.ToDouble(transRow["Num Shares"]));
				if (transRow["Commission"] != System.DBNull.Value)
					textBoxCommission.Text = mmUtility.mmGetStringFromNumber(Convert.ToDouble(transRow["Commission"]));
				textBoxNotes.Text = transRow["Notes"].ToString();
				dateTimePicker.Value = Convert.ToDateTime(transRow["Date"]);
				if (transRow["Amount"] != System.DBNull.Value)
					textBoxAmount.Text =mmUtility.mmGetStringFromNumber(Convert.ToDouble(transRow["Amount"]));

				// Populate
				DataTable payeeTable = mgr.GetDataTable("PayeeTable");
				foreach (DataRow rowPayee in payeeTable.Rows)
				{
					mgr.IsPayeeAnAccount(rowPayee["PayeeName"].ToString());
				}
			}
			else if (addEditUpd == 2) // Update Price Entry
			{
				this.Text = "Update Price Transaction";
				dateTimePicker.Text = (DateTime.Now).ToShortDateString();
				// Choosing index 2 hides the share, commission and amount fields and shows the
				// download button through updateControlsForTransType.
				flatComboBoxTransType.SelectedIndex = 2;
			}
		}

		private void flatComboBoxTransType_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			updateControlsForTransType();
		}

		/// <summary>
		/// Any index other than 0, 1 or 2 (such as -1 with nothing selected) leaves every control
		/// as it is.
		/// </summary>
		private void updateControlsForTransType()
		{
			int sel = flatComboBoxTransType.SelectedIndex;
			if (sel == 0) // Buy
			{
				textBoxAmount.Enabled = false;
				textBoxCommission.Enabled = true;
				textBoxNotes.Enabled = true;
				textBoxNumber.Enabled = true;
				textBoxPPS.Enabled = true;
				dateTimePicker.Enabled = true;

				textBoxAmount.Visible = true;
				textBoxCommission.Visible = true;
				textBoxNotes.Visible = true;
				textBoxNumber.Visible = true;
				textBoxPPS.Visible = true;
				dateTimePicker.Visible = true;
				labelAmount.Visible = true;
				labelCommission.Visible = true;
				labelNumber.Visible = true;

				buttonDownloadWeb.Visible = false;
			}
			else if (sel == 1) // Sell
			{
				textBoxAmount.Enabled = false;
				textBoxCommission.Enabled = true;
				textBoxNotes.Enabled = true;
				textBoxNumber.Enabled = true;
				textBoxPPS.Enabled = true;
				dateTimePicker.Enabled = true;

				textBoxAmount.Visible = true;
				textBoxCommission.Visible = true;
				textBoxNotes.Visible = true;
				textBoxNumber.Visible = true;
				textBoxPPS.Visible = true;
				dateTimePicker.Visible = true;
				labelAmount.Visible = true;
				labelCommission.Visible = true;
				labelNumber.Visible = true;

				buttonDownloadWeb.Visible = false;
			}
			else if (sel == 2) // Update Price
			{
				// The date picker is not touched in this branch, so it keeps whatever enabled and
				// visible state it already had.
				textBoxAmount.Enabled = false;
				textBoxCommission.Enabled = false;
				textBoxNotes.Enabled = true;
				textBoxNumber.Enabled = false;
				textBoxPPS.Enabled = true;

				textBoxAmount.Visible = false;
				textBoxCommission.Visible = false;				
				textBoxNumber.Visible = false;
				labelAmount.Visible = false;
				labelCommission.Visible = false;
				labelNumber.Visible = false;
				textBoxNotes.Visible = true;
				textBoxPPS.Visible = true;
				
				buttonDownloadWeb.Visible = true;
			}
		}

		private void buttonCancel_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		/// <summary>
		/// Looks up the first portfolio row whose "Account Name" equals acctName to get the ticker
		/// symbol; if no row matches and no symbol was found earlier, the click does nothing.
		/// </summary>
		private void buttonDownloadWeb_Click(object sender, System.EventArgs e)
		{
			// Find the symbol
			DataTable portTable = mgr.GetDataTable(portfolioName);
			foreach (DataRow portR in portTable.Rows)
			{
				if (portR["Account Name"].ToString() == acctName)
				{
					stockSymbol = portR["Symbol"].ToString();
					break;
				}
			}
			if (stockSymbol == null)
			{
				return;
			}

			// Any failure while downloading or formatting shows one generic message and leaves the
			// price box unchanged.
			try
			{
				textBoxPPS.Text = mmUtility.mmGetStringFromNumber(mgr.GetStockPriceFromWeb(stockSymbol));
			}
			catch
			{
				mmUtility.showMessageBox("Unknown error when trying to download updates from web!");
			}
		}
	}
}
