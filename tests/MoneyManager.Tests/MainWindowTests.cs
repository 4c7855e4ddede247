/*
 * Tests the main window's file handling and its account list. This covers saving and opening with
 * and without a password and compression, failures that keep the open data, conversion of a
 * version 2 file, the remembered last file, and opening each account type's screen. Each test gets
 * a new window with a temp ini file, and Dispose closes the window and deletes that file.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace MoneyManager.Tests
{
	public class MainWindowTests : IDisposable
	{
		private frmMain main;

		public MainWindowTests()
		{
			mmEnvironmentSettings.iniFile = UI.TempFile(".ini");
			main = new frmMain();
			main.Show();
		}

		public void Dispose()
		{
			main.Close();
			File.Delete(mmEnvironmentSettings.iniFile);
		}

		private Control Screen()
		{
			return UI.Find<Panel>(main, "panelContent").Controls[0];
		}

		/// <summary>
		/// Creates one account of each type. The list shows them sorted by name, so Wallet, the
		/// checking account holding 100, lands on row 3.
		/// </summary>
		private MoneyMgr SampleData()
		{
			MoneyMgr mgr = new MoneyMgr();
			UI.NewAccount(mgr, "Wallet", "Checking", "100");
			UI.NewAccount(mgr, "Savings", "Deposits", "0");
			UI.NewAccount(mgr, "Stocks", "Portfolio", "0");
			return mgr;
		}

		[Fact]
		public void StartShowsEmptyAccountListOfNewDataSet()
		{
			SourceGrid2.Grid list = (SourceGrid2.Grid)Screen();
			Assert.Equal(1, list.RowsCount);
			Assert.Equal("Account Name", list[0, 0].Value);
			Assert.StartsWith("Money Manager - New File", main.Text);
		}

		[Theory]
		[InlineData("", false)]
		[InlineData("secret1", false)]
		[InlineData("", true)]
		[InlineData("secret1", true)]
		public void SavedFileOpensAgainWithItsAccountsAndBalances(string password, bool compress)
		{
			string file = UI.TempFile(".xml");
			// Encryption is enabled only when the password is non-empty, and the open must use the
			// same password and compression flag.
			Assert.True(SampleData().Save(file, password != "", password, compress));

			Assert.True(main.OpenFile(file, password, compress));

			SourceGrid2.Grid list = (SourceGrid2.Grid)Screen();
			Assert.Equal(new[] {"Savings", "Stocks", "Wallet"}, Enumerable.Range(1, 3).Select(r => list[r, 0].Value.ToString()));
			Assert.Equal("Checking", list[3, 1].Value);
			Assert.Equal("Open", list[3, 2].Value);
			Assert.Equal("100.00", list[3, 3].Value);
			Assert.Contains(file, main.Text);
			File.Delete(file);
		}

		[Fact]
		public void WrongPasswordOrMissingFileGivesMessageAndKeepsOpenData()
		{
			string file = UI.TempFile(".xml");
			// Opening the file makes it the current file, which the later SaveFile calls write to.
			SampleData().Save(file, true, "secret1", true);
			main.OpenFile(file, "secret1", true);

			Assert.Single(UI.Messages(() => Assert.False(main.OpenFile(file, "wrongpw", true))));
			// A one-letter password gives a weak DES key, which cannot save.
			Assert.Single(UI.Messages(() => Assert.False(main.SaveFile(file, "s", true))));
			// The failed open let go of the file, so Save writes it.
			Assert.Empty(UI.Messages(() => Assert.True(main.SaveFile(file, "secret1", true))));
			// A missing file also fails with one message. After all of this the list still shows
			// the header plus three accounts, and the title still names the file.
			Assert.Single(UI.Messages(() => Assert.False(main.OpenFile(file + ".missing", "", false))));

			Assert.Equal(4, ((SourceGrid2.Grid)Screen()).RowsCount);
			Assert.Contains(file, main.Text);
			File.Delete(file);
		}

		[Fact]
		public void VersionTwoFileEncryptedAndCompressedOpensConvertedAndIsLeftAsItWas()
		{
			MoneyMgr old = SampleData();
			// Marks the data as version 2 and rewrites the saved schema's double types as float,
			// written as UTF-16. The result is then loaded and saved encrypted and compressed.
			old.GetVersionInfoTableRow()["DataVersion"] = 2;
			string plain = UI.TempFile(".xml"), file = UI.TempFile(".xml");
			old.Save(plain, false, "", false);
			File.WriteAllText(plain, File.ReadAllText(plain).Replace("xs:double", "xs:float"), System.Text.Encoding.Unicode);
			new MoneyMgr(plain, true, false, "", false).Save(file, true, "secret1", true);
			byte[] saved = File.ReadAllBytes(file);

			// Opening the file twice gives no message either time. The data comes up as version 3
			// with the 100.00 balance, while the file's bytes stay unchanged.
			Assert.Empty(UI.Messages(() => Assert.True(main.OpenFile(file, "secret1", true))));
			Assert.Empty(UI.Messages(() => Assert.True(main.OpenFile(file, "secret1", true))));

			Assert.Equal("100.00", ((SourceGrid2.Grid)Screen())[3, 3].Value);
			Assert.Equal(3, UI.Manager(main).GetVersionInfoForFile());
			Assert.Equal(saved, File.ReadAllBytes(file));
			File.Delete(plain);
			File.Delete(file);
			// Also deletes the backup beside the file, whose name ends in _bak.xml.
			File.Delete(Path.ChangeExtension(file, null) + "_bak.xml");
		}

		[Fact]
		public void LastFileIsKeptInSettingsBetweenRunsInANewSettingsFolder()
		{
			string file = UI.TempFile(".xml");
			Assert.True(main.SaveFile(file, "", false));
			// The ini path moves to a folder that does not exist yet before the window closes.
			// Reading LastFile from that path afterwards shows that closing created the folder and
			// wrote the last saved file name.
			mmEnvironmentSettings.iniFile = Path.Combine(UI.TempFile(""), "MoneyManager.ini");
			main.Close();

			Assert.Equal(file, new mmIniManager(mmEnvironmentSettings.iniFile, false).getKeyValue("LastFile"));
			File.Delete(file);
		}

		[Fact]
		public void AccountLinkOpensTheScreenOfItsType()
		{
			string file = UI.TempFile(".xml");
			SampleData().Save(file, false, "", false);
			main.OpenFile(file, "", false);

			// Each account type opens its own screen class in the content panel.
			main.ShowAccountScreen("Wallet");
			Assert.IsType<mmCheckingRegister>(Screen());
			main.ShowAccountScreen("Savings");
			Assert.IsType<mmDepositScreen>(Screen());
			main.ShowAccountScreen("Stocks");
			Assert.IsType<mmPortfolioScreen>(Screen());
			File.Delete(file);
		}
	}
}
