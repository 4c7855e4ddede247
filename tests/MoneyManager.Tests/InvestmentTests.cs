/*
 * Drives the portfolio and investment screens inside a shown main window. The screens read the
 * data the window holds, so ShowPortfolio saves the fresh MoneyMgr to a temp XML file and opens it
 * in the window. After that, mgr is replaced by the window's own instance so the asserts see its
 * changes. ShowPortfolio adds two investments, and the asserts read Soft in grid row 2.
 * Transaction type indexes 0, 1 and 2 act as buy, sell and price update.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using Xunit;

namespace MoneyManager.Tests
{
	public class InvestmentTests : IDisposable
	{
		private MoneyMgr mgr = new MoneyMgr();
		private frmMain main;
		private string file = UI.TempFile(".xml");

		/// <summary>
		/// Points the settings at a temp ini file before creating the window. Each test gets its
		/// own window, which Dispose closes along with deleting the data file.
		/// </summary>
		public InvestmentTests()
		{
			mmEnvironmentSettings.iniFile = UI.TempFile(".ini");
			main = new frmMain();
			main.Show();
			UI.NewAccount(mgr, "Stocks", "Portfolio", "0");
		}

		public void Dispose()
		{
			main.Close();
			File.Delete(file);
		}

		/// <summary>
		/// The main window shows its current screen as the first child of its content panel.
		/// </summary>
		private Control Screen()
		{
			return UI.Find<Panel>(main, "panelContent").Controls[0];
		}

		private void NewInvestment(string name, string symbol)
		{
			UI.WithDialog<frmEnterInvestment>(dialog =>
			{
				UI.Set(dialog, "textBoxName", name);
				UI.Set(dialog, "textBoxSymbol", symbol);
				UI.Click(dialog, "buttonOK");
			}, () => UI.Click(Screen(), "buttonNew"));
		}

		private void EnterTransaction(string button, int type, string shares, string price, string commission)
		{
			UI.WithDialog<frmEnterInvTransaction>(dialog =>
			{
				UI.Find<ComboBox>(dialog, "flatComboBoxTransType").SelectedIndex = type;
				UI.Set(dialog, "textBoxNumber", shares);
				UI.Set(dialog, "textBoxPPS", price);
				UI.Set(dialog, "textBoxCommission", commission);
				UI.Click(dialog, "buttonOK");
			}, () => UI.Click(Screen(), button));
		}

		/// <summary>Opens the data in the main window and shows the portfolio with two investments.</summary>
		private SourceGrid2.Grid ShowPortfolio()
		{
			// Saving and then opening moves the account into the window's MoneyMgr. Later calls
			// must use that instance, which is why mgr is reassigned.
			mgr.Save(file, false, "", false);
			main.OpenFile(file, "", false);
			mgr = UI.Manager(main);
			main.ShowAccountScreen("Stocks");
			NewInvestment("Soft", "MSFT");
			NewInvestment("Blue", "NONE");
			return UI.Find<SourceGrid2.Grid>(Screen(), "gridRegister");
		}

		private string[] Row(SourceGrid2.Grid grid, int row)
		{
			return Enumerable.Range(0, grid.Columns.Count).Select(c => grid[row, c].GetDisplayText()).ToArray();
		}

		[Fact]
		public void BuySellAndPriceUpdateGiveThePortfolioItsTotals()
		{
			SourceGrid2.Grid portfolio = ShowPortfolio();
			// Clicking column 0 of row 2 opens Soft's investment screen in place of the portfolio.
			UI.ClickCell(portfolio, 2, 0);
			Assert.IsType<mmInvestmentScreen>(Screen());
			// Buy 10 at 25 with a commission of 5 gives 255, sell 4 at 30 with a blank commission
			// gives 120, and the update sets the price to 32. The portfolio row then holds 10 - 4
			// = 6 shares at 32 = 192.
			EnterTransaction("buttonNew", 0, "10", "25", "5");
			EnterTransaction("buttonNew", 1, "4", "30", "");
			EnterTransaction("buttonUpdate", 2, "", "32", "");

			SourceGrid2.Grid investment = UI.Find<SourceGrid2.Grid>(Screen(), "gridRegister");
			Assert.Equal(new[] {"Buy", "10.00", "25.00", "255.00"}, Row(investment, 1).Skip(1));
			Assert.Equal(new[] {"Sell", "4.00", "30.00", "120.00"}, Row(investment, 2).Skip(1));
			Assert.Equal(new[] {"Update", "", "32.00", ""}, Row(investment, 3).Skip(1));

			main.ShowAccountScreen("Stocks");
			portfolio = UI.Find<SourceGrid2.Grid>(Screen(), "gridRegister");
			Assert.Equal(new[] {"Soft", "", "MSFT", "6.00", "32.00", "192.00"}, Row(portfolio, 2));
		}

		[Fact]
		public void EditingABlankCommissionOrPriceUpdateOpensAndKeepsTheNewType()
		{
			SourceGrid2.Grid portfolio = ShowPortfolio();
			UI.ClickCell(portfolio, 2, 0);
			EnterTransaction("buttonNew", 0, "10", "25", "");
			EnterTransaction("buttonUpdate", 2, "", "27", "");
			SourceGrid2.Grid investment = UI.Find<SourceGrid2.Grid>(Screen(), "gridRegister");

			// Editing the price update opens with a blank share count rather than a zero.
			investment.Rows[2].Focus();
			string shares = null;
			UI.WithDialog<frmEnterInvTransaction>(dialog =>
			{
				shares = UI.Find<TextBox>(dialog, "textBoxNumber").Text;
				dialog.Close();
			}, () => UI.Click(Screen(), "buttonEdit"));
			Assert.Equal("", shares);

			investment.Rows[1].Focus();
			// Retyping the buy as a sell of 10 at 25 keeps the new type. The row shows Sell with
			// 250, and total shares become -10 from that single sell.
			EnterTransaction("buttonEdit", 1, "10", "25", "");
			Assert.Equal(new[] {"Sell", "10.00", "25.00", "250.00"}, Row(investment, 1).Skip(1));
			Assert.Equal(-10, mgr.GetTotalShares("Soft"));
		}

		[Fact]
		public void PriceTheConversionRefusesGivesTheMessage()
		{
			ShowPortfolio();
			frmEnterInvTransaction dialog = new frmEnterInvTransaction(mgr, "Soft", "Stocks", 2, 0);
			dialog.Show();
			// The price conversion refuses a value in parentheses, which gives one message and
			// adds no row.
			UI.Set(dialog, "textBoxPPS", "(20)");
			Assert.Equal(new[] {"Price Per Share is blank or invalid"}, UI.Messages(() => UI.Click(dialog, "buttonOK")));
			Assert.Equal(0, mgr.GetDataTable("Soft").Rows.Count);
		}

		[Fact]
		public void NewInvestmentWithEmptyOrUsedNameGivesMessage()
		{
			ShowPortfolio();
			// An empty name, an existing investment name and the portfolio's own account name are
			// each refused with one message, and Stocks still holds only its two investments.
			foreach (string name in new[] {"", "Soft", "Stocks"})
			{
				frmEnterInvestment dialog = new frmEnterInvestment(mgr, "Stocks", true, 0);
				dialog.Show();
				UI.Set(dialog, "textBoxName", name);
				Assert.Single(UI.Messages(() => UI.Click(dialog, "buttonOK")));
			}
			Assert.Equal(2, mgr.GetDataTable("Stocks").Rows.Count);
		}

		[Fact]
		public void InvestmentOpensFromOpenButtonAndFromTheEditDialog()
		{
			SourceGrid2.Grid portfolio = ShowPortfolio();
			// Focusing a row and pressing Open shows an investment screen. The Edit dialog's own
			// Open button does the same, after its fund text has been stored in column 1.
			portfolio.Rows[1].Focus();
			UI.Click(Screen(), "buttonOpen");
			Assert.IsType<mmInvestmentScreen>(Screen());

			main.ShowAccountScreen("Stocks");
			portfolio = UI.Find<SourceGrid2.Grid>(Screen(), "gridRegister");
			portfolio.Rows[2].Focus();
			UI.WithDialog<frmEnterInvestment>(dialog =>
			{
				UI.Set(dialog, "textBoxFund", "Software Fund");
				UI.Click(dialog, "buttonOK");
			}, () => UI.Click(Screen(), "buttonEdit"));
			Assert.Equal("Software Fund", portfolio[2, 1].Value);
			UI.WithDialog<frmEnterInvestment>(dialog => UI.Click(dialog, "buttonOpen"), () => UI.Click(Screen(), "buttonEdit"));
			Assert.IsType<mmInvestmentScreen>(Screen());
		}

		[Fact]
		public void StockPricesComeFromTheQuoteServer()
		{
			// Binding to port 0 lets the system pick a free port, which is then released so the
			// quote server can take it. The stub serves prices from a one-line CSV file.
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			string prices = UI.TempFile(".txt");
			File.WriteAllText(prices, "MSFT,415.20\n");
			string server = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../stubs/quotes/quoteserver.py"));
			Process quotes = Process.Start(new ProcessStartInfo("python3", server + " " + port + " " + prices) {UseShellExecute = false});
			try
			{
				mmEnvironmentSettings.stockQuoteUrl = "http://127.0.0.1:" + port + "/d/quotes.csv?s=";
				ShowPortfolio();
				// Waits up to 50 × 100 ms = 5 s for the server to accept connections before any
				// download is tried.
				for (int i = 0; i < 50 && !Connects(port); i++)
					System.Threading.Thread.Sleep(100);

				frmEnterInvTransaction dialog = new frmEnterInvTransaction(mgr, "Soft", "Stocks", 2, 0);
				dialog.Show();
				UI.Click(dialog, "buttonDownloadWeb");
				Assert.Equal("415.20", UI.Find<TextBox>(dialog, "textBoxPPS").Text);

				main.ShowAccountScreen("Stocks");
				// This menu item, pressed on the portfolio screen, updates prices from the server.
				// Soft's price column becomes 415.20, and Blue, whose symbol the price file does
				// not list, still has no rows.
				main.Menu.MenuItems[2].MenuItems[2].PerformClick();
				SourceGrid2.Grid portfolio = UI.Find<SourceGrid2.Grid>(Screen(), "gridRegister");
				Assert.Equal("415.20", portfolio[2, 4].Value);
				Assert.Equal(0, mgr.GetDataTable("Blue").Rows.Count);
				// Reading the quote must not depend on the current culture: under a comma culture,
				// 415.20 still reads as 415.2.
				UI.InCommaCulture(() => Assert.Equal(415.2, mgr.GetStockPriceFromWeb("MSFT")));
			}
			finally
			{
				// Runs even when an assert fails, so the server process does not outlive the test.
				quotes.Kill();
				File.Delete(prices);
			}
		}

		/// <summary>
		/// Returns true once a TCP connection succeeds. A refused connection throws SocketException
		/// and gives false.
		/// </summary>
		private static bool Connects(int port)
		{
			try { new TcpClient("127.0.0.1", port).Close(); return true; }
			catch (SocketException) { return false; }
		}
	}
}
