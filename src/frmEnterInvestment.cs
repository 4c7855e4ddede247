/*
 * Adds an investment to a portfolio, or edits an existing investment's fund name and symbol. For a
 * new one, OK rejects a blank or already used name. It then creates the investment's own table
 * through AddStockInvestmentTable and adds a row for it to the portfolio's table. For an existing
 * one the name is read-only, and only Fund Name and Symbol are written back to its row.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace MoneyManager
{
	/// <summary>
	/// Dialog for adding an investment to a portfolio or editing one; Open closes it with
	/// DialogResult.Retry so that the portfolio screen opens the investment.
	/// </summary>
	public class frmEnterInvestment : System.Windows.Forms.Form
	{
		private MoneyMgr mgr;
		private string portfolioName;
		private bool isNew;
		private int investmentID;
		private System.Windows.Forms.Label labelName;
		private System.Windows.Forms.Label labelFund;
		private System.Windows.Forms.Label labelSymbol;
		private System.Windows.Forms.TextBox textBoxName;
		private System.Windows.Forms.TextBox textBoxFund;
		private System.Windows.Forms.TextBox textBoxSymbol;
		private System.Windows.Forms.Button buttonOpen;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;

		public frmEnterInvestment(MoneyMgr Mgr, string PortfolioName, bool IsNew, int InvestmentID)
		{
			InitializeComponent();
			mgr = Mgr;
			portfolioName = PortfolioName;
			isNew = IsNew;
			investmentID = InvestmentID;

			if (isNew)
			{
				this.Text = "New Investment";
				// Open is hidden for a new investment.
				buttonOpen.Visible = false;
				return;
			}
			DataRow row = mgr.GetPortfolioInvestmentRow(portfolioName, investmentID);
			textBoxName.Text = row["Account Name"].ToString();
			textBoxName.ReadOnly = true;
			textBoxFund.Text = row["Fund Name"].ToString();
			textBoxSymbol.Text = row["Symbol"].ToString();
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.labelName = new System.Windows.Forms.Label();
			this.labelFund = new System.Windows.Forms.Label();
			this.labelSymbol = new System.Windows.Forms.Label();
			this.textBoxName = new System.Windows.Forms.TextBox();
			this.textBoxFund = new System.Windows.Forms.TextBox();
			this.textBoxSymbol = new System.Windows.Forms.TextBox();
			this.buttonOpen = new System.Windows.Forms.Button();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// labels and text boxes
			// 
			this.labelName.Location = new System.Drawing.Point(8, 16);
			this.labelName.Size = new System.Drawing.Size(104, 20);
			this.labelName.Text = "Investment Name";
			this.textBoxName.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.textBoxName.Location = new System.Drawing.Point(112, 12);
			this.textBoxName.Name = "textBoxName";
			this.textBoxName.Size = new System.Drawing.Size(280, 20);
			this.textBoxName.TabIndex = 0;
			this.labelFund.Location = new System.Drawing.Point(8, 44);
			this.labelFund.Size = new System.Drawing.Size(104, 20);
			this.labelFund.Text = "Fund Name";
			this.textBoxFund.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.textBoxFund.Location = new System.Drawing.Point(112, 40);
			this.textBoxFund.Name = "textBoxFund";
			this.textBoxFund.Size = new System.Drawing.Size(280, 20);
			this.textBoxFund.TabIndex = 1;
			this.labelSymbol.Location = new System.Drawing.Point(8, 72);
			this.labelSymbol.Size = new System.Drawing.Size(104, 20);
			this.labelSymbol.Text = "Symbol";
			this.textBoxSymbol.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.textBoxSymbol.Location = new System.Drawing.Point(112, 68);
			this.textBoxSymbol.Name = "textBoxSymbol";
			this.textBoxSymbol.Size = new System.Drawing.Size(120, 20);
			this.textBoxSymbol.TabIndex = 2;
			// 
			// buttonOpen
			// 
			this.buttonOpen.BackColor = System.Drawing.Color.SlateGray;
			this.buttonOpen.DialogResult = System.Windows.Forms.DialogResult.Retry;
			this.buttonOpen.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.buttonOpen.ForeColor = System.Drawing.Color.Cornsilk;
			this.buttonOpen.Location = new System.Drawing.Point(8, 104);
			this.buttonOpen.Name = "buttonOpen";
			this.buttonOpen.TabIndex = 5;
			this.buttonOpen.Text = "Open";
			// 
			// buttonOK
			// 
			this.buttonOK.BackColor = System.Drawing.Color.SlateGray;
			this.buttonOK.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.buttonOK.ForeColor = System.Drawing.Color.Cornsilk;
			this.buttonOK.Location = new System.Drawing.Point(232, 104);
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
			this.buttonCancel.Location = new System.Drawing.Point(316, 104);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.TabIndex = 4;
			this.buttonCancel.Text = "Cancel";
			// 
			// frmEnterInvestment
			// 
			this.AcceptButton = this.buttonOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.SystemColors.InactiveCaptionText;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(400, 136);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
				this.labelName, this.textBoxName,
				this.labelFund, this.textBoxFund,
				this.labelSymbol, this.textBoxSymbol,
				this.buttonOpen, this.buttonOK, this.buttonCancel});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmEnterInvestment";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Edit Investment";
			this.ResumeLayout(false);
		}
		#endregion

		private void buttonOK_Click(object sender, System.EventArgs e)
		{
			DataRow row;
			if (isNew)
			{
				string name = textBoxName.Text.Trim();
				if (name == "" || mgr.DoesInvestmentExist(name))
				{
					mmUtility.showMessageBox("Please enter an investment name that is not used yet.");
					return;
				}
				// The investment's table is created before its row is added to the portfolio.
				mgr.AddStockInvestmentTable(name);
				row = mgr.GetDataTable(portfolioName).NewRow();
				row["Account Name"] = name;
				mgr.GetDataTable(portfolioName).Rows.Add(row);
			}
			else
			{
				row = mgr.GetPortfolioInvestmentRow(portfolioName, investmentID);
			}
			row["Fund Name"] = textBoxFund.Text;
			// Symbol is trimmed, while the fund name is stored as typed.
			row["Symbol"] = textBoxSymbol.Text.Trim();
			this.DialogResult = DialogResult.OK;
		}
	}
}
