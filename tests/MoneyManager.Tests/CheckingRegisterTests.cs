/*
 * Exercises the checking register by pressing its buttons and keys and filling the transaction
 * dialog, then reads back grid cells and MoneyMgr balances. Each test starts with Bank holding
 * 1000 and Cash holding 0. The asserted text shows that type indexes 0, 1 and 2 act as withdrawal,
 * deposit and transfer, and status indexes 0, 1 and 2 as none, reconciled and void. Enter hands
 * the filler to WithDialog before pressing the button, because the dialog is modal and the click
 * returns only once it closes.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace MoneyManager.Tests
{
	public class CheckingRegisterTests
	{
		private MoneyMgr mgr = new MoneyMgr();
		private frmMain main = new frmMain();

		/// <summary>
		/// Runs before every test, because xUnit creates a new instance for each one, so every test
		/// starts with the same two accounts.
		/// </summary>
		public CheckingRegisterTests()
		{
			UI.NewAccount(mgr, "Bank", "Checking", "1000");
			UI.NewAccount(mgr, "Cash", "Checking", "0");
		}

		/// <summary>Presses New (or Edit) in the register and fills the transaction dialog.</summary>
		private void Enter(mmCheckingRegister register, string button, int type, string payee, string amount, string category, int status)
		{
			// The filler runs once the modal dialog is open. A null category leaves the category
			// box untouched, which the transfer entries rely on.
			UI.WithDialog<frmEnterCheckingTransaction>(dialog =>
			{
				UI.Find<ComboBox>(dialog, "flatComboBoxTransType").SelectedIndex = type;
				UI.Set(dialog, "flatComboBoxPayee", payee);
				UI.Set(dialog, "textBoxAmount", amount);
				if (category != null)
					UI.Set(dialog, "textBoxCategory", category);
				UI.Find<ComboBox>(dialog, "flatComboBoxStatus").SelectedIndex = status;
				UI.Click(dialog, "buttonOK");
			}, () => UI.Click(register, button));
		}

		private SourceGrid2.Grid Grid(mmCheckingRegister register)
		{
			return UI.Find<SourceGrid2.Grid>(register, "gridRegister");
		}

		/// <summary>
		/// Returns the display text of columns 1 to 7 of one row. The asserts show the payee
		/// second, the status third, the category fourth, the withdrawal and deposit fifth and
		/// sixth, and the running balance last.
		/// </summary>
		private string[] Row(mmCheckingRegister register, int row)
		{
			SourceGrid2.Grid grid = Grid(register);
			return Enumerable.Range(1, 7).Select(c => grid[row, c].GetDisplayText()).ToArray();
		}

		[Fact]
		public void WithdrawalDepositAndTransferGiveBothAccountsTheirBalances()
		{
			mmCheckingRegister register = UI.Host(new mmCheckingRegister(mgr, "Bank", main));
			Enter(register, "buttonNew", 0, "Grocer", "50", "Food : Groceries", 0);
			Enter(register, "buttonNew", 1, "Employer", "200", "Income : Salary", 0);
			Enter(register, "buttonNew", 2, "Cash", "100", null, 0);

			// The running balance goes 1000 - 50 = 950, then + 200 = 1150, and the transfer of 100
			// out of Bank gives 1050.
			Assert.Equal(new[] {"", "Grocer", "", "Food : Groceries", "50.00", "", "950.00"}, Row(register, 1));
			Assert.Equal(new[] {"", "Employer", "", "Income : Salary", "", "200.00", "1,150.00"}, Row(register, 2));
			Assert.Equal(new[] {"", "Cash", "", "", "100.00", "", "1,050.00"}, Row(register, 3));
			Assert.Equal(1050, mgr.GetAccountBalance("Bank"));
			Assert.Equal(100, mgr.GetAccountBalance("Cash"));
			Assert.Contains("Balance: 1,050.00", UI.Find<Label>(register, "labelBalance").Text);

			// The transfer created a matching deposit in Cash, whose payee is the other account,
			// Bank.
			mmCheckingRegister cash = UI.Host(new mmCheckingRegister(mgr, "Cash", main));
			Assert.Equal(new[] {"", "Bank", "", "", "", "100.00", "100.00"}, Row(cash, 1));
		}

		[Fact]
		public void EditReconcileAndVoidChangeBalances()
		{
			mmCheckingRegister register = UI.Host(new mmCheckingRegister(mgr, "Bank", main));
			Enter(register, "buttonNew", 0, "Grocer", "50", null, 0);
			Enter(register, "buttonNew", 1, "Employer", "200", null, 0);

			// Edit acts on the focused row, so the row is focused before each Edit.
			Grid(register).Rows[1].Focus();
			Enter(register, "buttonEdit", 0, "Grocer", "60", "Food", 1);
			Grid(register).Rows[2].Focus();
			Enter(register, "buttonEdit", 1, "Employer", "200", null, 2);

			// The edit raises the withdrawal to 60, so 1000 - 60 = 940. The voided deposit shows
			// no balance and adds nothing. With the only counted row reconciled, the reconciled
			// balance is also 940.
			Assert.Equal(new[] {"", "Grocer", "Reconciled", "Food", "60.00", "", "940.00"}, Row(register, 1));
			Assert.Equal(new[] {"", "Employer", "Void", "", "", "200.00", ""}, Row(register, 2));
			Assert.Equal(940, mgr.GetAccountBalance("Bank"));
			Assert.Equal(940, mgr.GetReconciledBalanceOnCheckingAccount("Bank"));
		}

		[Fact]
		public void EditingAnIncomingTransferKeepsItsDirectionAndBothSides()
		{
			mmCheckingRegister register = UI.Host(new mmCheckingRegister(mgr, "Bank", main));
			Enter(register, "buttonNew", 2, "Cash", "100", null, 0);
			mmCheckingRegister cash = UI.Host(new mmCheckingRegister(mgr, "Cash", main));
			// The transfer is edited from Cash, where it is incoming, to 80. It must still move
			// money out of Bank: Bank becomes 1000 - 80 = 920 and Cash 80, and Bank keeps a single
			// row rather than gaining a second side.
			Grid(cash).Rows[1].Focus();
			Enter(cash, "buttonEdit", 2, "Bank", "80", null, 0);

			Assert.Equal(920, mgr.GetAccountBalance("Bank"));
			Assert.Equal(80, mgr.GetAccountBalance("Cash"));
			Assert.Single(mgr.GetDataTable("Bank").Rows.Cast<DataRow>());
		}

		[Fact]
		public void DeleteKeyRemovesBothSidesOfATransferAfterYes()
		{
			mmCheckingRegister register = UI.Host(new mmCheckingRegister(mgr, "Bank", main));
			Enter(register, "buttonNew", 2, "Cash", "100", null, 0);
			Grid(register).Rows[1].Focus();

			// Answering No to the confirmation leaves the transfer in place. Answering Yes removes
			// it from both accounts and leaves only the header row in the grid.
			UI.Answering(DialogResult.No, () => UI.Key(Grid(register), Keys.Delete));
			Assert.Equal(1, mgr.GetDataTable("Cash").Rows.Count);
			UI.Answering(DialogResult.Yes, () => UI.Key(Grid(register), Keys.Delete));

			Assert.Equal(0, mgr.GetDataTable("Bank").Rows.Count);
			Assert.Equal(0, mgr.GetDataTable("Cash").Rows.Count);
			Assert.Equal(1, Grid(register).RowsCount);
		}

		[Fact]
		public void DeleteAccountRemovesItsTransfersFromTheOtherAccount()
		{
			mmCheckingRegister register = UI.Host(new mmCheckingRegister(mgr, "Bank", main));
			Enter(register, "buttonNew", 2, "Cash", "100", null, 0);
			Enter(register, "buttonNew", 0, "Grocer", "50", null, 0);
			mmCheckingRegister cash = UI.Host(new mmCheckingRegister(mgr, "Cash", main));

			// Deleting Cash removes its table and the transfer row in Bank. Bank keeps only the 50
			// withdrawal, so its balance is 1000 - 50 = 950.
			UI.Answering(DialogResult.Yes, () => UI.Click(cash, "buttonDelAccount"));

			Assert.Null(mgr.GetDataTable("Cash"));
			Assert.Single(mgr.GetDataTable("Bank").Rows.Cast<DataRow>());
			Assert.Equal(950, mgr.GetAccountBalance("Bank"));
		}

		[Fact]
		public void EnterKeyOpensTheFocusedTransaction()
		{
			mmCheckingRegister register = UI.Host(new mmCheckingRegister(mgr, "Bank", main));
			Enter(register, "buttonNew", 0, "Grocer", "50", null, 0);
			Grid(register).Rows[1].Focus();
			string amount = null;
			// Pressing Enter on the focused row opens the edit dialog filled from that row, which
			// shows here as the amount formatted to two decimals.
			UI.WithDialog<frmEnterCheckingTransaction>(dialog =>
			{
				amount = UI.Find<TextBox>(dialog, "textBoxAmount").Text;
				dialog.Close();
			}, () => UI.Key(Grid(register), Keys.Enter));
			Assert.Equal("50.00", amount);
		}

		[Fact]
		public void BlankOrInvalidAmountGivesMessageAndAddsNothing()
		{
			// The dialog is shown non-modally. Both "abc" and an empty amount give one message
			// each, and after the refusal the dialog stays visible and Bank gets no row.
			frmEnterCheckingTransaction dialog = new frmEnterCheckingTransaction(mgr, "Bank", 0, 0);
			dialog.Show();
			UI.Set(dialog, "textBoxAmount", "abc");
			Assert.Equal(new[] {"Amount is blank or invalid"}, UI.Messages(() => UI.Click(dialog, "buttonOK")));
			UI.Set(dialog, "textBoxAmount", "");
			Assert.Single(UI.Messages(() => UI.Click(dialog, "buttonOK")));
			Assert.True(dialog.Visible);
			Assert.Equal(0, mgr.GetDataTable("Bank").Rows.Count);
		}

		[Fact]
		public void PayeeListHoldsPayeesForWithdrawalsAndOtherCheckingAccountsForTransfers()
		{
			// A Deposits account is added so the test can show that the transfer list holds only
			// the other checking account.
			UI.NewAccount(mgr, "Fund", "Deposits", "0");
			mmCheckingRegister register = UI.Host(new mmCheckingRegister(mgr, "Bank", main));
			Enter(register, "buttonNew", 0, "Grocer", "50", null, 0);
			frmEnterCheckingTransaction dialog = new frmEnterCheckingTransaction(mgr, "Bank", 0, 0);
			dialog.Show();
			ComboBox payees = UI.Find<ComboBox>(dialog, "flatComboBoxPayee");
			Assert.Equal(new object[] {"Grocer"}, payees.Items.Cast<object>());
			// Switching the type to transfer replaces the payees with the checking accounts other
			// than Bank, so neither Fund nor Bank appears.
			UI.Find<ComboBox>(dialog, "flatComboBoxTransType").SelectedIndex = 2;
			Assert.Equal(new object[] {"Cash"}, payees.Items.Cast<object>());
		}

		[Fact]
		public void CategoryIdsComeFromTheChosenCategorysOwnSubcategories()
		{
			// setCategory splits "Category : Sub" and stores ids. The sub-category id must come
			// from the named category's own subcategories, not from just any subcategory named
			// "Others".
			DataRow row = mgr.GetDataTable("Bank").NewRow();
			frmEnterCheckingTransaction.setCategory(mgr, row, "Taxes : Others");
			int taxes = mgr.GetCategId("Taxes", "CategoryTable", "Category Name", "Category ID");
			Assert.Equal(taxes, row["Category"]);
			Assert.Equal("Others", mgr.GetCategName((int)row["Sub Category"], "SubCategoryTable", "SubCategory Name", "SubCateg ID"));
			Assert.Contains(mgr.GetSubCategories(taxes), sub => sub["SubCateg ID"].Equals(row["Sub Category"]));

			// An unknown category, written here without spaces around the colon, sets Category to
			// DBNull.
			frmEnterCheckingTransaction.setCategory(mgr, row, "Unknown:Thing");
			Assert.Equal(DBNull.Value, row["Category"]);
		}
	}
}
