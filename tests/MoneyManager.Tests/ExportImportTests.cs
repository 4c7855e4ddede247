/*
 * Tests CSV and HTML export of every account type, and QIF import into a checking register. The
 * constructor gives each test a Bank checking account holding 1000, an empty Fund deposit account
 * and an empty Stocks portfolio. Files go to unique temp paths. Unlocked then opens a file with no
 * sharing, which throws if the code under test still holds it open.
 */
using System;
using System.Data;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace MoneyManager.Tests
{
	public class ExportImportTests
	{
		private MoneyMgr mgr = new MoneyMgr();

		public ExportImportTests()
		{
			UI.NewAccount(mgr, "Bank", "Checking", "1000");
			UI.NewAccount(mgr, "Fund", "Deposits", "0");
			UI.NewAccount(mgr, "Stocks", "Portfolio", "0");
		}

		[Fact]
		public void ExportWritesEveryAccountToCsvAndStyledHtml()
		{
			// The withdrawal of 1234.5 brings Bank to 1000 - 1234.5 = -234.5. The notes hold a
			// comma and quotes to exercise CSV quoting.
			DataRow row = mgr.GetDataTable("Bank").NewRow();
			row["Date"] = new DateTime(2026, 12, 1);
			row["From"] = frmEnterCheckingTransaction.getPayeeId(mgr, "Grocer");
			row["TransCode"] = "W";
			row["Trans Amount"] = 1234.5;
			row["C"] = "R";
			row["Notes"] = "milk, \"bio\" eggs";
			frmEnterCheckingTransaction.setCategory(mgr, row, "Food : Groceries");
			mgr.AddCheckingRow("Bank", row);
			DataRow deposit = mgr.GetDataTable("Fund").NewRow();
			deposit["Holder Name"] = "Ann";
			deposit["Date of Deposit"] = deposit["Maturity Date"] = new DateTime(2026, 1, 1);
			deposit["Deposit Amount"] = deposit["Interest Rate"] = deposit["Maturity Amount"] = 5.0;
			mgr.AddDepositsRow("Fund", deposit);
			// A second deposit row copies the first, so the Fund balance of 10.00 asserted below
			// is the two deposit amounts of 5 added together.
			DataRow second = mgr.GetDataTable("Fund").NewRow();
			second.ItemArray = deposit.ItemArray;
			mgr.AddDepositsRow("Fund", second);
			string csv = UI.TempFile(".csv"), html = UI.TempFile(".html");

			mgr.ExportCSV(csv, true, "", true, DateTime.MinValue, DateTime.MaxValue);
			mgr.ExportHTML(html, true, "", true, DateTime.MinValue, DateTime.MaxValue);

			string csvText = File.ReadAllText(csv);
			Assert.Contains("Checking Account Transactions: Bank Balance: -234.50", csvText);
			// CSV wraps a field that contains a comma in quotes and doubles the quotes inside it.
			// Status R is written as Reconciled, and the withdrawal as a negative amount.
			Assert.Contains(new DateTime(2026, 12, 1).ToShortDateString() + ",Grocer,-1234.50,,Reconciled,Food : Groceries,\"milk, \"\"bio\"\" eggs\"", csvText);
			Assert.Contains("Deposit Account: Fund Balance: 10.00", csvText);
			Assert.Contains("Ann," + new DateTime(2026, 1, 1).ToShortDateString() + ",5.00,5.00,5.00,", csvText);
			Assert.Contains("Portfolio Account: Stocks", csvText);
			string htmlText = File.ReadAllText(html);
			// The HTML head embeds the style block inline, and the style header file must no
			// longer be held open afterwards.
			Assert.Matches("<style[^>]*>[^<]*td.accthdr[^<]*</style></head>", htmlText);
			Assert.Contains("<td>Grocer</td><td>-1,234.50</td>", htmlText);
			Assert.Contains("Deposit Account: Fund", htmlText);
			Unlocked(mmEnvironmentSettings.htmlStyleHeader);
			File.Delete(csv);
			File.Delete(html);
		}

		/// <summary>
		/// Joins the lines with CRLF and ends with one more, writing the QIF text to a new temp
		/// path.
		/// </summary>
		private string Qif(params string[] lines)
		{
			string file = UI.TempFile(".qif");
			File.WriteAllText(file, string.Join("\r\n", lines) + "\r\n");
			return file;
		}

		[Fact]
		public void QifTransactionsBecomeRowsOfTheShownRegister()
		{
			mmCheckingRegister register = UI.Host(new mmCheckingRegister(mgr, "Bank", new frmMain()));
			// Two QIF records, each ending with ^, carrying date, amount, payee, number, memo and
			// category lines. The negative amount becomes a W row of 25.5 and the positive one a D
			// row. "Food:Groceries" maps to the existing sub-category, while "Paycheck" matches no
			// category and leaves Category empty.
			string file = Qif("!Type:Bank", "D12/01/2026", "T-25.50", "PGrocer", "N101", "MWeekly shop", "LFood:Groceries", "^",
				"D12/02/2026", "T1,000.00", "PEmployer", "LPaycheck", "^");

			register.importQIF(file);

			DataRow[] rows = mgr.GetDataTable("Bank").Select("", "Date ASC");
			Assert.Equal(2, rows.Length);
			Assert.Equal(new object[] {new DateTime(2026, 12, 1), 25.5, "W", "Grocer", "101", "Weekly shop"},
				new[] {rows[0]["Date"], rows[0]["Trans Amount"], rows[0]["TransCode"], mgr.GetPayeeName((int)rows[0]["From"]), rows[0]["Trans Number"], rows[0]["Notes"]});
			Assert.Equal("Groceries", mgr.GetCategName((int)rows[0]["Sub Category"], "SubCategoryTable", "SubCategory Name", "SubCateg ID"));
			Assert.Equal("D", rows[1]["TransCode"]);
			Assert.Equal(DBNull.Value, rows[1]["Category"]);
			// 1000 - 25.50 + 1000.00 = 1974.50, and the register label shows it, so the shown
			// register refreshed after the import.
			Assert.Contains("Balance: 1,974.50", UI.Find<Label>(register, "labelBalance").Text);
			Unlocked(file);
			File.Delete(file);
		}

		/// <summary>Nothing holds the file open any more.</summary>
		private static void Unlocked(string file)
		{
			new FileStream(file, FileMode.Open, FileAccess.ReadWrite, FileShare.None).Close();
		}

		[Fact]
		public void QifNumbersKeepTheirDotDecimalsUnderACommaCulture()
		{
			// An account header with name, type and balance comes before the bank transaction. The
			// parse runs under a culture whose decimal separator is a comma, yet both numbers must
			// still read with dot decimals: 1234567.89, and 25.5 stored as a positive amount.
			string file = Qif("!Account", "NBank", "TBank", "$1234567.89", "^", "!Type:Bank", "D12/01/2026", "T-25.50", "^");
			mmQIFImport qif = new mmQIFImport(file);

			UI.InCommaCulture(() => Assert.True(qif.parseFile()));

			Assert.Equal(new[] {1234567.89, 25.5}, new[] {qif.accountInfo.balance, qif.transList[0].amount});
			File.Delete(file);
		}

		[Fact]
		public void QifFileThatFailsToParseOrHasNoTransactionAddsNothing()
		{
			mmCheckingRegister register = UI.Host(new mmCheckingRegister(mgr, "Bank", new frmMain()));
			// Each of the three files gives exactly one message and adds no rows: an unknown line
			// letter, a transaction without its closing ^, and an investment-type file.
			string bad = Qif("!Type:Bank", "D12/01/2026", "T-25.50", "^", "Xbad line", "^");
			string empty = Qif("!Type:Bank", "D12/01/2026");
			string investments = Qif("!Type:Invst", "D12/01/2026", "T-25.50", "^");

			Assert.Single(UI.Messages(() => register.importQIF(bad)));
			Assert.Single(UI.Messages(() => register.importQIF(empty)));
			Assert.Single(UI.Messages(() => register.importQIF(investments)));
			Assert.Equal(0, mgr.GetDataTable("Bank").Rows.Count);
			Unlocked(bad);
			Unlocked(investments);
			File.Delete(bad);
			File.Delete(empty);
			File.Delete(investments);
		}

		[Fact]
		public void ImportWithNoRegisterShownSaysToOpenOne()
		{
			// Points the settings at a new temp file before the main window is created.
			mmEnvironmentSettings.iniFile = UI.TempFile(".ini");
			frmMain main = new frmMain();
			main.Show();
			// The item at index 7 of the first menu, pressed while only the account list is shown,
			// gives one message.
			Assert.Single(UI.Messages(() => main.Menu.MenuItems[0].MenuItems[7].PerformClick()));
		}
	}
}
