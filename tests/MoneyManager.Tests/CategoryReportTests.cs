/*
 * Checks the category dialog and the category report through their controls. xUnit builds a new
 * instance for each test, so each test gets a fresh MoneyMgr, whose dialog list starts with 16
 * categories. The report test adds transactions through AddTransaction, presses Generate, and
 * reads the report grid back as name=amount lines through Lines.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace MoneyManager.Tests
{
	public class CategoryReportTests
	{
		private MoneyMgr mgr = new MoneyMgr();

		/// <summary>
		/// Each row is dated today, so moving the report's end date to yesterday later leaves every
		/// row out. setCategory turns the "Category : Sub" text into the row's category ids before
		/// the row is added to the account.
		/// </summary>
		private void AddTransaction(string account, string code, double amount, string category)
		{
			DataRow row = mgr.GetDataTable(account).NewRow();
			row["Date"] = DateTime.Today;
			row["TransCode"] = code;
			row["Trans Amount"] = amount;
			frmEnterCheckingTransaction.setCategory(mgr, row, category);
			mgr.AddCheckingRow(account, row);
		}

		/// <summary>
		/// Skips row 0, the header, and joins the first two columns of each row, for example
		/// "Food=-70". A grid with only its header gives an empty array.
		/// </summary>
		private string[] Lines(SourceGrid2.Grid grid)
		{
			return Enumerable.Range(1, grid.RowsCount - 1).Select(r => grid[r, 0].Value + "=" + grid[r, 1].Value).ToArray();
		}

		[Fact]
		public void OrganizeCategoriesAddsRefusesDuplicatesIgnoresEmptyAndDeletes()
		{
			frmCategories dialog = new frmCategories(mgr, false);
			dialog.Show();
			Assert.NotNull(dialog.Icon);
			ListBox categories = UI.Find<ListBox>(dialog, "lstCateg");
			Assert.Equal(16, categories.Items.Count);

			UI.Set(dialog, "txtCategory", "Food");
			// An existing name shows exactly one message and adds nothing, while an empty name is
			// ignored without any message.
			Assert.Equal(new[] {"Category already exists!"}, UI.Messages(() => UI.Click(dialog, "btnAddCateg")));
			UI.Set(dialog, "txtCategory", "");
			Assert.Empty(UI.Messages(() => UI.Click(dialog, "btnAddCateg")));
			UI.Set(dialog, "txtCategory", "Pets");
			UI.Click(dialog, "btnAddCateg");
			// After adding, the new category is selected, and the sub-category buttons below act
			// on that selection.
			Assert.Equal("Pets", categories.SelectedItem);
			UI.Set(dialog, "txtSubCategory", "Vet");
			UI.Click(dialog, "btnAddSubCateg");
			UI.Set(dialog, "txtSubCategory", "Vet");
			Assert.Equal(new[] {"Sub Category already exists!"}, UI.Messages(() => UI.Click(dialog, "btnAddSubCateg")));
			Assert.Equal(new object[] {"Vet"}, UI.Find<ListBox>(dialog, "lstSubCateg").Items.Cast<object>());

			// Deletes the selected sub-category "Vet", which empties the sub-category list before
			// its parent is deleted.
			UI.Click(dialog, "btnDelSubCateg");
			Assert.Empty(UI.Find<ListBox>(dialog, "lstSubCateg").Items);
			categories.SelectedItem = "Pets";
			UI.Click(dialog, "btnDelCateg");
			Assert.Equal(-1, mgr.GetCategId("Pets", "CategoryTable", "Category Name", "Category ID"));
			// The count is back to 16, so "Pets" was the only category added and the only one
			// removed.
			Assert.Equal(16, categories.Items.Count);
		}

		[Fact]
		public void UseSelectedGivesCategoryAndSubCategory()
		{
			frmCategories dialog = new frmCategories(mgr, true);
			dialog.Show();
			UI.Find<ListBox>(dialog, "lstCateg").SelectedItem = "Food";
			UI.Find<ListBox>(dialog, "lstSubCateg").SelectedItem = "Groceries";
			UI.Click(dialog, "buttonUseSelected");
			Assert.Equal("Food : Groceries", dialog.selectedCategory);
		}

		[Fact]
		public void ReportSumsCategoriesOverAllOrOneAccount()
		{
			UI.NewAccount(mgr, "Bank", "Checking", "0");
			UI.NewAccount(mgr, "Cash", "Checking", "0");
			AddTransaction("Bank", "W", 50, "Food : Groceries");
			AddTransaction("Bank", "D", 200, "Income : Salary");
			AddTransaction("Cash", "W", 20, "Food : Dining out");
			AddTransaction("Cash", "V", 99, "Food");

			// Withdrawals count negative and deposits positive, and each category line sums its
			// sub-categories: Food = -50 + -20 = -70. The 99 row with code V appears in no total.
			mmReportCategs report = UI.Host(new mmReportCategs(mgr, null, new frmMain()));
			UI.Find<CheckBox>(report, "checkBoxNonZero").Checked = true;
			UI.Click(report, "buttonGenerate");
			SourceGrid2.Grid grid = UI.Find<SourceGrid2.Grid>(report, "gridRegister");
			Assert.Equal(new[] {"Food=-70", "Food : Groceries=-50", "Food : Dining out=-20", "Income=200", "Income : Salary=200"}, Lines(grid));

			// Limiting the report to Cash leaves only the -20 dining row and its Food total.
			UI.Find<RadioButton>(report, "radioButtonSpecify").Checked = true;
			UI.Find<ComboBox>(report, "flatComboBoxAccount").SelectedItem = "Cash";
			UI.Click(report, "buttonGenerate");
			Assert.Equal(new[] {"Food=-20", "Food : Dining out=-20"}, Lines(grid));

			// With the end date set to yesterday, every row falls outside the range, because all
			// rows are dated today.
			UI.Find<DateTimePicker>(report, "dateTimePickerTo").Value = DateTime.Today.AddDays(-1);
			UI.Click(report, "buttonGenerate");
			Assert.Empty(Lines(grid));
		}
	}
}
