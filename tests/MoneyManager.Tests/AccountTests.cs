using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace MoneyManager.Tests
{
	public class AccountTests
	{
		private MoneyMgr mgr = new MoneyMgr();

		private frmCheckingAccountDetails Edit(string name)
		{
			frmCheckingAccountDetails dialog = new frmCheckingAccountDetails(mgr, name, mgr.GetAccountType(name));
			dialog.Show();
			return dialog;
		}

		[Fact]
		public void NewAccountsOfEachTypeGetTheirTablesAndPayees()
		{
			UI.NewAccount(mgr, "Bank", "Checking", "250.5");
			UI.NewAccount(mgr, "Fund", "Deposits", "0");
			UI.NewAccount(mgr, "Stocks", "Portfolio", "0");

			Assert.Equal("Checking", mgr.GetAccountType("Bank"));
			Assert.Equal("Deposits", mgr.GetAccountType("Fund"));
			Assert.Equal("Portfolio", mgr.GetAccountType("Stocks"));
			Assert.Equal(250.5, mgr.GetAccountBalance("Bank"));
			Assert.NotEqual(-1, mgr.GetPayeeId("Stocks"));
		}

		[Fact]
		public void EmptyOrUsedNameGivesMessageAndAddsNothing()
		{
			UI.NewAccount(mgr, "Bank", "Checking", "0");
			Assert.Single(UI.Messages(() => UI.NewAccount(mgr, "bank", "Deposits", "0")));
			Assert.Single(UI.Messages(() => UI.NewAccount(mgr, "  ", "Checking", "0")));
			Assert.Single(UI.Messages(() => UI.NewAccount(mgr, "PayeeTable", "Checking", "0")));
			Assert.Equal(1, mgr.GetDataTable("AccountListTable").Rows.Count);
			Assert.Equal("Checking", mgr.GetAccountType("Bank"));
		}

		[Fact]
		public void RenameCarriesTransactionsTransfersAndBalance()
		{
			UI.NewAccount(mgr, "Bank", "Checking", "100");
			UI.NewAccount(mgr, "Cash", "Checking", "0");
			DataRow transfer = mgr.GetDataTable("Bank").NewRow();
			transfer["Date"] = DateTime.Today;
			transfer["From"] = mgr.GetPayeeId("Bank");
			transfer["To"] = mgr.GetPayeeId("Cash");
			transfer["TransCode"] = "T";
			transfer["Trans Amount"] = 40.0;
			mgr.AddCheckingRow("Bank", transfer);

			frmCheckingAccountDetails dialog = Edit("Bank");
			UI.Set(dialog, "textBoxName", "Main Bank");
			UI.Click(dialog, "buttonOK");

			Assert.Null(mgr.GetDataTable("Bank"));
			Assert.Equal(60, mgr.GetAccountBalance("Main Bank"));
			Assert.Equal(40, mgr.GetAccountBalance("Cash"));
			DataRow otherSide = mgr.GetDataTable("Cash").Rows[0];
			Assert.Equal("Main Bank", mgr.GetPayeeName(Convert.ToInt32(otherSide["From"])));
		}

		[Fact]
		public void RenameToAUsedNameIsRefused()
		{
			UI.NewAccount(mgr, "Bank", "Checking", "0");
			UI.NewAccount(mgr, "Cash", "Checking", "0");
			frmCheckingAccountDetails dialog = Edit("Bank");
			UI.Set(dialog, "textBoxName", "cash");
			Assert.Single(UI.Messages(() => UI.Click(dialog, "buttonOK")));
			Assert.Equal("Checking", mgr.GetAccountType("Bank"));
			Assert.Null(mgr.GetDataTable("cash"));
		}

		[Fact]
		public void EditedDetailsAreStoredAndANewHeldAtIsAdded()
		{
			UI.NewAccount(mgr, "Bank", "Checking", "0");
			frmCheckingAccountDetails dialog = Edit("Bank");
			UI.Set(dialog, "flatComboBoxHeldAt", "First Bank");
			UI.Find<ComboBox>(dialog, "flatComboBoxStatus").SelectedIndex = 1;
			UI.Set(dialog, "textBoxInitBal", "x");
			Assert.Equal(new[] {"Initial Balance is blank or invalid"}, UI.Messages(() => UI.Click(dialog, "buttonOK")));
			UI.Set(dialog, "textBoxInitBal", "75");
			UI.Click(dialog, "buttonOK");

			DataRow row = mgr.GetAccountDetails("Bank");
			Assert.Equal("Closed", row["Account Status"]);
			Assert.Equal("First Bank", row["Held At"]);
			Assert.NotEqual(-1, mgr.GetHeldAtId("First Bank"));
			Assert.Equal(75, mgr.GetAccountBalance("Bank"));
		}

		[Fact]
		public void DeleteAccountFromItsScreenReturnsToTheAccountList()
		{
			mmEnvironmentSettings.iniFile = UI.TempFile(".ini");
			frmMain main = new frmMain();
			main.Show();
			string file = UI.TempFile(".xml");
			UI.NewAccount(mgr, "Bank", "Checking", "0");
			UI.NewAccount(mgr, "Fund", "Deposits", "0");
			mgr.Save(file, false, "", false);
			main.OpenFile(file, "", false);

			main.ShowAccountScreen("Bank");
			mmCheckingRegister register = (mmCheckingRegister)UI.Find<Panel>(main, "panelContent").Controls[0];
			UI.Answering(DialogResult.Yes, () => UI.Click(register, "buttonDelAccount"));

			SourceGrid2.Grid list = (SourceGrid2.Grid)UI.Find<Panel>(main, "panelContent").Controls[0];
			Assert.Equal(2, list.RowsCount);
			Assert.Equal("Fund", list[1, 0].Value);
			main.Close();
			System.IO.File.Delete(file);
		}
	}
}
