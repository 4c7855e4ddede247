/*
 * Checks the deposit screen's Update button. A number that is blank or fails to parse stops the
 * save with one message, and a valid form stores a single row in the deposit account. Reopening
 * the screen on the same account loads that row back.
 */
using System;
using System.Data;
using System.Windows.Forms;
using Xunit;

namespace MoneyManager.Tests
{
	public class DepositTests
	{
		[Fact]
		public void UpdateStoresTheDepositAndBlankOrInvalidNumbersGiveTheMessage()
		{
			MoneyMgr mgr = new MoneyMgr();
			UI.NewAccount(mgr, "Fund", "Deposits", "0");
			mmDepositScreen screen = UI.Host(new mmDepositScreen(mgr, "Fund", new frmMain()));
			// "1,000.00" with a group separator is accepted, as the stored balance of 1000 later
			// shows, while the empty interest rate blocks this first save.
			UI.Set(screen, "holderName", "Ann");
			UI.Set(screen, "depAmt", "1,000.00");
			UI.Set(screen, "depIntRate", "");
			UI.Set(screen, "depMaturityAmt", "1050");
			Assert.Equal(new[] {"Deposit Interest Rate is blank or invalid"}, UI.Messages(() => UI.Click(screen, "buttonUpdate")));
			Assert.Equal(0, mgr.GetDataTable("Fund").Rows.Count);

			UI.Set(screen, "depIntRate", "5");
			UI.Click(screen, "buttonUpdate");

			DataRow row = mgr.GetDataTable("Fund").Rows[0];
			Assert.Equal("Ann", row["Holder Name"]);
			Assert.Equal(1050.0, row["Maturity Amount"]);
			Assert.Equal(1000, mgr.GetAccountBalance("Fund"));

			// A bad amount is refused, and the stored row stays as it was, so the holder is still
			// Ann and not Bob.
			UI.Set(screen, "holderName", "Bob");
			UI.Set(screen, "depAmt", "abc");
			Assert.Single(UI.Messages(() => UI.Click(screen, "buttonUpdate")));
			Assert.Equal("Ann", row["Holder Name"]);

			// A new screen on the same account shows the stored amount with grouping and the saved
			// deposit date, which is today.
			mmDepositScreen reopened = UI.Host(new mmDepositScreen(mgr, "Fund", new frmMain()));
			Assert.Equal("1,000.00", UI.Find<TextBox>(reopened, "depAmt").Text);
			Assert.Equal(DateTime.Today, UI.Find<DateTimePicker>(reopened, "depositDateTimePicker").Value.Date);
		}
	}
}
