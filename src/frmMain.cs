/*
 * Runs the main window: a menu bar over a docked panel that holds one screen at a time. showScreen
 * disposes whatever the panel holds, docks the new control and stores a delegate that builds that
 * same screen again, so actions such as the stock price update can redraw whatever is shown. Every
 * screen and dialog gets the MoneyMgr held in mgr, which newFile and a successful OpenFile replace
 * with a new instance. The name, password and compression flag of the last successful open or save
 * are kept for plain Save. The last file path goes into the ini manager, which is saved to the ini
 * file when the window closes.
 */
using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace MoneyManager
{
	/// <summary>
	/// Main window: the menus, and one screen at a time in the content area, starting with the
	/// account list.
	/// </summary>
	public class frmMain : System.Windows.Forms.Form
	{
		/// <summary>
		/// The data model handed to every screen and dialog. newFile and a successful OpenFile
		/// replace it, and each then rebuilds the account list, so no screen built on the old
		/// instance stays shown.
		/// </summary>
		private MoneyMgr mgr;
		private mmSourceGridClasses sgStyles;
		private mmIniManager iniManager;
		/// <summary>
		/// Null until a file has been opened or saved; while it is null, Save goes through Save As.
		/// </summary>
		private string fileName;
		/// <summary>
		/// Used by plain Save together with fileCompress. Only a successful open or save sets them.
		/// </summary>
		private string filePassword;
		private bool fileCompress;
		// Shows the current screen again, so it can be refreshed after the data changed.
		private EventHandler showCurrentScreen;

		private System.Windows.Forms.Panel panelContent;
		private System.Windows.Forms.MainMenu mainMenu;
		private System.Windows.Forms.MenuItem menuItemFile;
		private System.Windows.Forms.MenuItem menuItemNew;
		private System.Windows.Forms.MenuItem menuItemOpen;
		private System.Windows.Forms.MenuItem menuItemSave;
		private System.Windows.Forms.MenuItem menuItemSaveAs;
		private System.Windows.Forms.MenuItem menuItemSep1;
		private System.Windows.Forms.MenuItem menuItemExportCSV;
		private System.Windows.Forms.MenuItem menuItemExportHTML;
		private System.Windows.Forms.MenuItem menuItemImportQIF;
		private System.Windows.Forms.MenuItem menuItemSep2;
		private System.Windows.Forms.MenuItem menuItemExit;
		private System.Windows.Forms.MenuItem menuItemAccounts;
		private System.Windows.Forms.MenuItem menuItemNewAccount;
		private System.Windows.Forms.MenuItem menuItemAccountList;
		private System.Windows.Forms.MenuItem menuItemTools;
		private System.Windows.Forms.MenuItem menuItemCategories;
		private System.Windows.Forms.MenuItem menuItemReportCategs;
		private System.Windows.Forms.MenuItem menuItemUpdateStocks;
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Windows Forms needs a single-threaded apartment on the UI thread, for example for the
		/// common file dialogs.
		/// </summary>
		[STAThread]
		static void Main()
		{
			Application.Run(new frmMain());
		}

		public frmMain()
		{
			// InitializeComponent must run first because newFile shows a screen in panelContent.
			// sgStyles must exist before newFile, because the account list takes its visual models
			// from it.
			InitializeComponent();
			sgStyles = new mmSourceGridClasses();
			iniManager = new mmIniManager(mmEnvironmentSettings.iniFile, false);
			newFile();
		}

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

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.panelContent = new System.Windows.Forms.Panel();
			this.mainMenu = new System.Windows.Forms.MainMenu();
			this.menuItemFile = new System.Windows.Forms.MenuItem();
			this.menuItemNew = new System.Windows.Forms.MenuItem();
			this.menuItemOpen = new System.Windows.Forms.MenuItem();
			this.menuItemSave = new System.Windows.Forms.MenuItem();
			this.menuItemSaveAs = new System.Windows.Forms.MenuItem();
			this.menuItemSep1 = new System.Windows.Forms.MenuItem();
			this.menuItemExportCSV = new System.Windows.Forms.MenuItem();
			this.menuItemExportHTML = new System.Windows.Forms.MenuItem();
			this.menuItemImportQIF = new System.Windows.Forms.MenuItem();
			this.menuItemSep2 = new System.Windows.Forms.MenuItem();
			this.menuItemExit = new System.Windows.Forms.MenuItem();
			this.menuItemAccounts = new System.Windows.Forms.MenuItem();
			this.menuItemNewAccount = new System.Windows.Forms.MenuItem();
			this.menuItemAccountList = new System.Windows.Forms.MenuItem();
			this.menuItemTools = new System.Windows.Forms.MenuItem();
			this.menuItemCategories = new System.Windows.Forms.MenuItem();
			this.menuItemReportCategs = new System.Windows.Forms.MenuItem();
			this.menuItemUpdateStocks = new System.Windows.Forms.MenuItem();
			this.SuspendLayout();
			// 
			// panelContent
			// 
			this.panelContent.BackColor = System.Drawing.SystemColors.InactiveCaptionText;
			this.panelContent.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelContent.Name = "panelContent";
			this.panelContent.TabIndex = 0;
			// 
			// mainMenu
			// 
			this.mainMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
				this.menuItemFile,
				this.menuItemAccounts,
				this.menuItemTools});
			this.menuItemFile.Index = 0;
			this.menuItemFile.Text = "&File";
			this.menuItemFile.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
				this.menuItemNew,
				this.menuItemOpen,
				this.menuItemSave,
				this.menuItemSaveAs,
				this.menuItemSep1,
				this.menuItemExportCSV,
				this.menuItemExportHTML,
				this.menuItemImportQIF,
				this.menuItemSep2,
				this.menuItemExit});
			this.menuItemNew.Index = 0;
			this.menuItemNew.Text = "&New";
			this.menuItemNew.Click += new System.EventHandler(this.menuItemNew_Click);
			this.menuItemOpen.Index = 1;
			this.menuItemOpen.Text = "&Open...";
			this.menuItemOpen.Click += new System.EventHandler(this.menuItemOpen_Click);
			this.menuItemSave.Index = 2;
			this.menuItemSave.Text = "&Save";
			this.menuItemSave.Click += new System.EventHandler(this.menuItemSave_Click);
			this.menuItemSaveAs.Index = 3;
			this.menuItemSaveAs.Text = "Save &As...";
			this.menuItemSaveAs.Click += new System.EventHandler(this.menuItemSaveAs_Click);
			this.menuItemSep1.Index = 4;
			this.menuItemSep1.Text = "-";
			this.menuItemExportCSV.Index = 5;
			this.menuItemExportCSV.Text = "Export to CSV...";
			this.menuItemExportCSV.Click += new System.EventHandler(this.menuItemExportCSV_Click);
			this.menuItemExportHTML.Index = 6;
			this.menuItemExportHTML.Text = "Export to HTML...";
			this.menuItemExportHTML.Click += new System.EventHandler(this.menuItemExportHTML_Click);
			this.menuItemImportQIF.Index = 7;
			this.menuItemImportQIF.Text = "Import QIF...";
			this.menuItemImportQIF.Click += new System.EventHandler(this.menuItemImportQIF_Click);
			this.menuItemSep2.Index = 8;
			this.menuItemSep2.Text = "-";
			this.menuItemExit.Index = 9;
			this.menuItemExit.Text = "E&xit";
			this.menuItemExit.Click += new System.EventHandler(this.menuItemExit_Click);
			this.menuItemAccounts.Index = 1;
			this.menuItemAccounts.Text = "&Accounts";
			this.menuItemAccounts.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
				this.menuItemNewAccount,
				this.menuItemAccountList});
			this.menuItemNewAccount.Index = 0;
			this.menuItemNewAccount.Text = "New Account...";
			this.menuItemNewAccount.Click += new System.EventHandler(this.menuItemNewAccount_Click);
			this.menuItemAccountList.Index = 1;
			this.menuItemAccountList.Text = "Account List";
			this.menuItemAccountList.Click += new System.EventHandler(this.menuItemAccountList_Click);
			this.menuItemTools.Index = 2;
			this.menuItemTools.Text = "&Tools";
			this.menuItemTools.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
				this.menuItemCategories,
				this.menuItemReportCategs,
				this.menuItemUpdateStocks});
			this.menuItemCategories.Index = 0;
			this.menuItemCategories.Text = "Organize Categories...";
			this.menuItemCategories.Click += new System.EventHandler(this.menuItemCategories_Click);
			this.menuItemReportCategs.Index = 1;
			this.menuItemReportCategs.Text = "Categories Report";
			this.menuItemReportCategs.Click += new System.EventHandler(this.menuItemReportCategs_Click);
			this.menuItemUpdateStocks.Index = 2;
			this.menuItemUpdateStocks.Text = "Update Stock Prices";
			this.menuItemUpdateStocks.Click += new System.EventHandler(this.menuItemUpdateStocks_Click);
			// 
			// frmMain
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.SystemColors.InactiveCaptionText;
			this.ClientSize = new System.Drawing.Size(672, 576);
			this.Controls.Add(this.panelContent);
			this.Menu = this.mainMenu;
			this.Name = "frmMain";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Money Manager";
			this.Closed += new System.EventHandler(this.frmMain_Closed);
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// Puts a screen in the content area in place of the one shown.
		/// </summary>
		private void showScreen(Control screen, EventHandler showAgain)
		{
			// Disposing a child control also removes it from the panel, so this loop ends once the
			// panel is empty. The old screen is thrown away, and showing it again always builds a
			// new one.
			while (panelContent.Controls.Count > 0)
			{
				panelContent.Controls[0].Dispose();
			}
			screen.Dock = DockStyle.Fill;
			panelContent.Controls.Add(screen);
			// Callers pass a delegate that calls their own Show method with the same arguments.
			// After the constructor's newFile, this field is never null.
			showCurrentScreen = showAgain;
		}

		/// <summary>
		/// The home screen: every account with its type, status and balance; an account's name
		/// opens its screen.
		/// </summary>
		public void ShowAccountListScreen()
		{
			// The grid has one header row plus one row per account, in four columns. For example,
			// 3 accounts give Redim(4, 4).
			DataTable accounts = mgr.GetDataTable("AccountListTable");
			SourceGrid2.Grid gridAccounts = new SourceGrid2.Grid();
			gridAccounts.Name = "gridAccounts";
			gridAccounts.BorderStyle = BorderStyle.FixedSingle;
			gridAccounts.Redim(accounts.Rows.Count + 1, 4);
			gridAccounts.FixedRows = 1;
			gridAccounts.AutoStretchColumnsToFitWidth = true;
			// An alpha of 150 out of 255 makes the selection colour partly transparent.
			gridAccounts.Selection.FocusBackColor = Color.FromArgb(150, mmColorSettings.dataGridSelBackColor);
			gridAccounts.Selection.BackColor = Color.FromArgb(150, mmColorSettings.dataGridSelBackColor);

			string[] headers = {"Account Name", "Account Type", "Account Status", "Balance"};
			for (int i = 0; i < headers.Length; i++)
			{
				gridAccounts[0, i] = new SourceGrid2.Cells.Real.ColumnHeader(headers[i]);
				// Only column 3, Balance, gets the numeric header style.
				gridAccounts[0, i].VisualModel = (i == 3) ? sgStyles.visualFlatHeaderNumber : sgStyles.visualFlatHeader;
			}

			int row = 1;
			// An empty filter selects all rows; the sort orders them by account name.
			foreach (DataRow accountRow in accounts.Select("", "Account Name ASC"))
			{
				string name = accountRow["Account Name"].ToString();
				// The link's value is the account name, which accountLink_Click reads back to
				// choose the screen to open.
				SourceGrid2.Cells.Real.Link link = new SourceGrid2.Cells.Real.Link(name);
				link.VisualModel = sgStyles.visualNoBorderLink;
				link.Click += new SourceGrid2.PositionEventHandler(accountLink_Click);
				gridAccounts[row, 0] = link;
				gridAccounts[row, 1] = new SourceGrid2.Cells.Real.Cell(accountRow["Account Type"], typeof(string));
				gridAccounts[row, 1].VisualModel = sgStyles.modelAlternateRowColor;
				gridAccounts[row, 2] = new SourceGrid2.Cells.Real.Cell(accountRow["Account Status"], typeof(string));
				gridAccounts[row, 2].VisualModel = sgStyles.modelAlternateRowColor;
				// The balance is asked from mgr for each account rather than read from the list
				// table.
				gridAccounts[row, 3] = new SourceGrid2.Cells.Real.Cell(mmUtility.mmGetStringFromNumber(mgr.GetAccountBalance(name)), typeof(string));
				gridAccounts[row, 3].VisualModel = sgStyles.modelAlternateRowColorNumbers;
				row++;
			}
			showScreen(gridAccounts, delegate { ShowAccountListScreen(); });
			gridAccounts.AutoSize();
		}

		private void accountLink_Click(object sender, SourceGrid2.PositionEventArgs e)
		{
			// The clicked cell is the account's link, so its value is the account name.
			ShowAccountScreen(Convert.ToString(e.Cell.GetValue(e.Position)));
		}

		/// <summary>
		/// Opens an account's own screen, chosen by its type.
		/// </summary>
		public void ShowAccountScreen(string acctName)
		{
			// A type that matches no case leaves the current screen and the refresh delegate
			// unchanged.
			switch (mgr.GetAccountType(acctName))
			{
				case "Checking":
					showScreen(new mmCheckingRegister(mgr, acctName, this), delegate { ShowAccountScreen(acctName); });
					break;
				case "Deposits":
					showScreen(new mmDepositScreen(mgr, acctName, this), delegate { ShowAccountScreen(acctName); });
					break;
				case "Portfolio":
					showScreen(new mmPortfolioScreen(mgr, acctName, this), delegate { ShowAccountScreen(acctName); });
					break;
			}
		}

		public void ShowInvestmentScreen(string investmentName, string portfolioName)
		{
			showScreen(new mmInvestmentScreen(mgr, investmentName, this, portfolioName), delegate { ShowInvestmentScreen(investmentName, portfolioName); });
		}

		private void newFile()
		{
			// A new empty model. fileName is cleared so the title shows New File and the next Save
			// asks for a name.
			mgr = new MoneyMgr();
			fileName = null;
			updateTitle();
			ShowAccountListScreen();
		}

		private void updateTitle()
		{
			this.Text = "Money Manager - " + (fileName == null ? "New File" : fileName);
		}

		private void rememberFile()
		{
			// Stored under LastFile so the Open dialog can start at this file.
			iniManager.addKeyValue("LastFile", fileName);
			updateTitle();
		}

		/// <summary>
		/// Opens a data file; a missing file, a wrong password or a damaged file gives a message
		/// and keeps the data that was open.
		/// </summary>
		public bool OpenFile(string name, string password, bool compress)
		{
			try
			{
				// The third argument is true only for a non-empty password. mgr is assigned only
				// when the constructor returns, so on an exception the data that was open stays in
				// place.
				mgr = new MoneyMgr(name, false, password != "", password, compress);
			}
			catch (Exception ex)
			{
				mmUtility.showMessageBox("Unable to open " + name + ": the file is missing or damaged, or the password is wrong.\n" + ex.Message);
				return false;
			}
			// The file state changes only after a successful open.
			fileName = name;
			filePassword = password;
			fileCompress = compress;
			rememberFile();
			ShowAccountListScreen();
			return true;
		}

		public bool SaveFile(string name, string password, bool compress)
		{
			// On failure fileName, filePassword and fileCompress keep their old values, so a later
			// Save still targets the previous file.
			if (mgr.Save(name, password != "", password, compress) == false)
			{
				mmUtility.showMessageBox("Unable to save the file " + name + ".");
				return false;
			}
			fileName = name;
			filePassword = password;
			fileCompress = compress;
			rememberFile();
			return true;
		}

		private void menuItemNew_Click(object sender, System.EventArgs e)
		{
			newFile();
		}

		private void menuItemOpen_Click(object sender, System.EventArgs e)
		{
			OpenFileDialog dialog = new OpenFileDialog();
			dialog.Filter = "Money Manager files (*.xml)|*.xml|All files (*.*)|*.*";
			// Fills in the dialog from the last opened or saved file when one is stored.
			string lastFile = iniManager.getKeyValue("LastFile");
			if (lastFile != null)
			{
				dialog.InitialDirectory = Path.GetDirectoryName(lastFile);
				dialog.FileName = Path.GetFileName(lastFile);
			}
			if (dialog.ShowDialog() != DialogResult.OK)
				return;
			// Asks for the password and compression. Cancelling either dialog leaves everything as
			// it was.
			frmFileOptions options = new frmFileOptions();
			if (options.ShowDialog() != DialogResult.OK)
				return;
			OpenFile(dialog.FileName, options.Password, options.Compress);
		}

		private void menuItemSave_Click(object sender, System.EventArgs e)
		{
			// With no file yet, Save acts as Save As and asks for a name and options.
			if (fileName == null)
			{
				menuItemSaveAs_Click(sender, e);
				return;
			}
			SaveFile(fileName, filePassword, fileCompress);
		}

		private void menuItemSaveAs_Click(object sender, System.EventArgs e)
		{
			SaveFileDialog dialog = new SaveFileDialog();
			dialog.Filter = "Money Manager files (*.xml)|*.xml|All files (*.*)|*.*";
			if (dialog.ShowDialog() != DialogResult.OK)
				return;
			frmFileOptions options = new frmFileOptions();
			if (options.ShowDialog() != DialogResult.OK)
				return;
			SaveFile(dialog.FileName, options.Password, options.Compress);
		}

		private string askExportFile(string filter)
		{
			SaveFileDialog dialog = new SaveFileDialog();
			dialog.Filter = filter;
			// Null means the user cancelled, and both export handlers then do nothing.
			if (dialog.ShowDialog() != DialogResult.OK)
				return null;
			return dialog.FileName;
		}

		private void menuItemExportCSV_Click(object sender, System.EventArgs e)
		{
			string exportFile = askExportFile("CSV files (*.csv)|*.csv");
			if (exportFile != null)
				mgr.ExportCSV(exportFile, true, "", true, DateTime.MinValue, DateTime.MaxValue);
		}

		private void menuItemExportHTML_Click(object sender, System.EventArgs e)
		{
			string exportFile = askExportFile("HTML files (*.html)|*.html");
			if (exportFile != null)
				mgr.ExportHTML(exportFile, true, "", true, DateTime.MinValue, DateTime.MaxValue);
		}

		private void menuItemImportQIF_Click(object sender, System.EventArgs e)
		{
			// The import needs a shown checking register. The count check covers an empty panel,
			// and "as" gives null for any other screen type.
			mmCheckingRegister register = panelContent.Controls.Count > 0 ? panelContent.Controls[0] as mmCheckingRegister : null;
			if (register == null)
			{
				mmUtility.showMessageBox("Please open the register of the checking account to import into.");
				return;
			}
			OpenFileDialog dialog = new OpenFileDialog();
			dialog.Filter = "QIF files (*.qif)|*.qif|All files (*.*)|*.*";
			if (dialog.ShowDialog() == DialogResult.OK)
				register.importQIF(dialog.FileName);
		}

		private void menuItemExit_Click(object sender, System.EventArgs e)
		{
			Close();
		}

		private void menuItemNewAccount_Click(object sender, System.EventArgs e)
		{
			new frmCheckingAccountDetails(mgr, null, null).ShowDialog();
		}

		private void menuItemAccountList_Click(object sender, System.EventArgs e)
		{
			ShowAccountListScreen();
		}

		private void menuItemCategories_Click(object sender, System.EventArgs e)
		{
			new frmCategories(mgr, false).ShowDialog();
		}

		private void menuItemReportCategs_Click(object sender, System.EventArgs e)
		{
			// The stored delegate calls this handler again, so a refresh builds a new report
			// screen.
			showScreen(new mmReportCategs(mgr, null, this), delegate { menuItemReportCategs_Click(sender, e); });
		}

		private void menuItemUpdateStocks_Click(object sender, System.EventArgs e)
		{
			// Only Portfolio accounts are updated. The loop stops at the first update that returns
			// false, and later portfolios are skipped.
			foreach (DataRow accountRow in mgr.GetDataTable("AccountListTable").Rows)
			{
				if (accountRow["Account Type"].ToString() == "Portfolio" &&
					mgr.updateStockPricesFromWeb(accountRow["Account Name"].ToString()) == false)
				{
					break;
				}
			}
			// Rebuilds the screen on show so it picks up the new prices.
			showCurrentScreen(this, e);
		}

		private void frmMain_Closed(object sender, System.EventArgs e)
		{
			// Creates the ini file's folder if it is missing, before the ini manager saves into
			// it.
			Directory.CreateDirectory(Path.GetDirectoryName(mmEnvironmentSettings.iniFile));
			iniManager.save(mmEnvironmentSettings.iniFile);
		}
	}
}
