/*
 * Keeps a whole personal-finance book in one ADO.NET DataSet and moves it between memory, disk,
 * CSV and HTML reports and a web price feed. The default constructor builds the built-in tables
 * (account list, one version row, payees, held-at names, categories with a default list, scheduled
 * transactions and their pending occurrences). The other constructor reads a file whose XML
 * carries its own schema, optionally through DES decryption and then raw inflate, and converts
 * format 2 data; Save writes the same layers in reverse order. Each account has a table named
 * after it and a payee row of the same name, so a transfer stores payee IDs in From and To and is
 * mirrored into the other account's table, the two rows pointing at each other through Transfer
 * ID. Balances, income and expense and the exports walk these tables in date order and take the
 * sign from TransCode and from whether the account is the transfer's From payee.
 */
using System;
using System.IO;
using System.Data;
using System.Text;
using System.Xml;
using System.Net;
using System.Security.Cryptography;
using System.Windows.Forms;
using System.Globalization;
using MoneyManager;
using ICSharpCode.SharpZipLib;
using ICSharpCode.SharpZipLib.Zip.Compression;
using ICSharpCode.SharpZipLib.Zip.Compression.Streams;


namespace MoneyManager
{
	public class MoneyMgr
	{
		/// <summary>
		/// Format number stamped into the version row of every freshly built DataSet and compared
		/// with the DataVersion read from a file: only a file stamped exactly 2 is converted, and a
		/// larger number is refused.
		/// </summary>
		public static int currentDataVersion = 3;
		/// <summary>
		/// The single store every method here reads and writes; the version 2 conversion replaces
		/// it with a new DataSet, so a reference taken from this field before that point keeps
		/// pointing at the old data.
		/// </summary>
		public DataSet ds;
		/// <summary>
		/// Name given to every DataSet built here, the conversion's temporary one included;
		/// WriteXml uses the DataSet name for the root element of the saved XML.
		/// </summary>
		public static string dsName = "Money Manager";

		/// <summary>
		/// Constructor for Money Manager to initialize in memory dataset.
		/// Once the dataset is initialized, we actually fill up the cuestom made DataSet with default categories
		/// and default VersionInfo
		/// </summary>
		public MoneyMgr()
		{
			ds = new DataSet(dsName);
			
			// Must run after ds exists, because every Add...Table method appends to ds.Tables;
			// running it a second time on the same DataSet would throw on the duplicate table
			// names.
			init();
		}

		/// <summary>
		/// Used to decide whether to display a Screen prompting to merge current open file with another file.
		/// </summary>
		public bool isMergeNeeded(string fileName, bool creating)
		{
			return false;
		}

		/// <summary>
		/// Opens a saved file. encrypt, key and compress must match what Save was given, because
		/// the stream layers are stacked as told and never detected from the data. With creating
		/// true the version checks are skipped.
		/// </summary>
		public MoneyMgr(string fileName, bool creating, bool encrypt, string key, bool compress)
		{
			
			// Checked before the FileStream is opened, so a missing path raises this message
			// instead of the stream's own exception.
			if(File.Exists(fileName)==false)
			{
				throw new System.Exception("File does not exist!");
			}

			ds = new DataSet(dsName);
			// Opened before the try block so the finally below can close it whether or not ReadXml
			// throws.
			FileStream fs = new FileStream(fileName, FileMode.Open);
			XmlTextReader reader = null;
			Stream myStream = null;
			// The true argument makes the inflater expect raw deflate data without a zlib header,
			// the same form Save produces with a Deflater built with noHeader true.
			Inflater zipInf = new Inflater(true);


			try
			{
				// Read layers are file, DES decryptor, inflater, XML reader: the exact reverse of
				// Save's write path. The key bytes come from the same loop as in Save, so the same
				// key string gives the same DES key.
				if(encrypt==true) 
				{
					DESCryptoServiceProvider desp = new DESCryptoServiceProvider();
					int bitLength = 8;
					int loop = 0;
					int len = key.Length;
					byte[] byte_key = new Byte[bitLength];

					if(len > bitLength)
						len = bitLength; // this takes care of inputs

					for( loop = 0;  loop < (len-1);  loop++ )
					{
						byte_key[ loop ] = Convert.ToByte( key[ loop ] ) ;
					}
					Byte[] byte_vector = new Byte [ bitLength ];
	            
					CryptoStream csr = new CryptoStream(fs, desp.CreateDecryptor(byte_key, byte_vector), CryptoStreamMode.Read);
					myStream = csr;

					if(compress==true)
					{
						myStream = new InflaterInputStream(csr, zipInf);
					}
					reader = new XmlTextReader(myStream);
				}
				else
				{
					myStream = fs;
					if(compress==true)
					{
						myStream = new InflaterInputStream(fs, zipInf);
					}
					reader = new XmlTextReader(myStream);
				}
				// ReadSchema rebuilds tables and column types from the inline schema that Save
				// writes with WriteSchema, so account tables named after accounts come back
				// without calling the Add...Table methods.
				ds.ReadXml(reader,XmlReadMode.ReadSchema);
				reader.Close();
			}
			finally
			{
				fs.Close();
			}

			// HasErrors reports row errors left by loading; such a file is refused before any
			// version handling.
			if(ds.HasErrors == true)
			{
				throw new System.Exception("The file you are trying to open has errors!");
			}

			// A file that yields no tables at all is given the default schema and category list.
			if(ds.Tables.Count == 0)
			{
				init();
			}
			else
			{
				// When creating is true the loaded tables are kept as they are, without the
				// version checks below.
				if(creating==false)
				{

					// Without a VersionInfoTable the file is treated as an unknown format: the
					// user sees a message box and then the constructor throws.
					if(GetDataTable("VersionInfoTable")==null)
					{
						mmUtility.showMessageBox("Trying to open unknown file version data format. Please move your information to the new format.");
						throw new System.Exception("Trying to open unknown file format");
					}

					// Reads Rows[0] of the version table, so a version table that exists but has
					// no rows throws here.
					int version = GetVersionInfoForFile();
					// Example: a file stamped 2 is converted to 3; one stamped 1 passes through
					// this branch without conversion and is used as loaded; one stamped 4 is
					// refused below.
					if(version < currentDataVersion)
					{
						ds.Copy();
						if(version == 2)
						{
							// The conversion replaces ds. It signals failure only through its
							// return value, which is turned into an exception here.
							if(Convert_2_To_3_CurrentVersion(fileName,encrypt,key) == false)
							{
								throw new System.Exception("Error when converting data file to new format!");
							}
						}
					}
					else if(version > currentDataVersion)
					{
						throw new System.Exception("Format of Data file is later than known by this version of Money Manager");
					}					
				}
			}
		}

		/// <summary>
		/// Needed for backward compatibility. Converting from  an older format to the present format.
		/// </summary>
		public bool Convert_2_To_3_CurrentVersion(string currentFileName,bool encrypt, string currentPassword)
		{
			// The data set read from the file holds its text already decrypted and inflated.
			DataSet oldDS = ds;
			// The fresh DataSet gets every default table, including a version row stamped with
			// currentDataVersion, and becomes ds; the old data is merged into it at the end.
			ds = new DataSet(dsName);
			
			init();
			//chg float to double
			string newFileName = Path.Combine(Path.GetDirectoryName(currentFileName), Path.GetFileNameWithoutExtension(currentFileName) + "_bak." + "xml");
			// Both side files sit next to the original with a fixed .xml extension: for Money.dat
			// they are Money_bak.xml, a byte copy of the file as it is on disk (still encrypted or
			// compressed if it was), and Money_tmp.xml, the converted plain XML.
			string newFileName2 = Path.Combine(Path.GetDirectoryName(currentFileName), Path.GetFileNameWithoutExtension(currentFileName) + "_tmp." + "xml");
			// The third argument lets this overwrite a backup left by an earlier conversion.
			File.Copy(currentFileName,newFileName,true);
			StringWriter oldXml = new StringWriter();
			// WriteSchema keeps the schema inline so the rewritten text can be read back with
			// ReadSchema; the schema's type names are what the replacement below changes.
			oldDS.WriteXml(oldXml, XmlWriteMode.WriteSchema);
			StringReader fsr = new StringReader(oldXml.ToString());
			StreamWriter fsw = new StreamWriter(newFileName2);

			string myLine="";
			while ((myLine=fsr.ReadLine())!=null)
			{
				// Every occurrence of the substring on every line is replaced; for example a
				// column typed xs:float in the schema becomes xs:double, so the reloaded columns
				// hold doubles.
				fsw.WriteLine(myLine.Replace("float","double"));
			}
			fsr.Close();
			fsw.Close();

			// The original file keeps its encryption and compression; the converted text is read
			// from the temporary file, which is then removed.
			DataSet tempDS = new DataSet(dsName);
			// Read back with no decryption or inflate, because the StreamWriter above wrote the
			// temporary file as plain text.
			FileStream fs = new FileStream(newFileName2, FileMode.Open);
			XmlTextReader reader = null;

			reader = new XmlTextReader(fs);

			tempDS.ReadXml(reader,XmlReadMode.ReadSchema);
			reader.Close();
			// The temporary file is deleted only after the reader is closed; if ReadXml throws,
			// the file stays on disk.
			File.Delete(newFileName2);

			if(tempDS.HasErrors == true)
			{
				throw new System.Exception("The file you are trying to open has errors!");
			}

			
			//clear empty tables
			ds.Tables["CategoryTable"].Rows.Clear();
			ds.Tables["SubCategoryTable"].Rows.Clear();
			// Clearing the default category rows keeps the built-in list from being doubled by the
			// file's own categories, and clearing the loaded version row leaves the fresh row
			// stamped with the current format as the only one, so GetVersionInfoForFile then reads
			// 3.
			tempDS.Tables["VersionInfoTable"].Rows.Clear();
			// With MissingSchemaAction.Add, tables found only in the old data, such as each
			// account table, are created in ds with their columns. Rows are appended to matching
			// tables, since none of them has a primary key.
			ds.Merge(tempDS,true,MissingSchemaAction.Add);


			
		
			return true;
		}

		/// <summary>
		/// Writes ds to fileName and reports any failure by returning false instead of throwing.
		/// The file carries no marker of the flags, so the same encrypt, key and compress values
		/// must be given when it is opened again.
		/// </summary>
		public bool Save(string fileName, bool encrypt, string key, bool compress)
		{
			FileStream fs = null;
			try{
				// Every row becomes Unchanged before writing, so in-memory change tracking is
				// reset by each save, even one that then fails.
				ds.AcceptChanges();
				// FileMode.Create truncates an existing file, so a failure after this point leaves
				// the old contents gone and the file only partly written.
				fs = new FileStream(fileName, FileMode.Create);
				// Default compression level with noHeader true, giving raw deflate data that the
				// constructor's Inflater(true) expects.
				Deflater compresser = new Deflater(Deflater.DEFAULT_COMPRESSION,true);
				Stream myStream = fs;
				XmlTextWriter writer = null;
			
				// Write layers are XML writer, deflater, DES encryptor, file. Closing the writer
				// at the end flushes and closes each layer down to the file, which is what writes
				// the final cipher block.
				if(encrypt==true) 
				{
					DESCryptoServiceProvider desp = new DESCryptoServiceProvider();
					int bitLength = 8;
					int loop = 0;
					int len = key.Length;
					byte[] byte_key = new Byte[bitLength];
	
					if(len > bitLength)
						len = bitLength; // this takes care of inputs
	
					for( loop = 0;  loop < (len-1);  loop++ )
					{
						byte_key[ loop ] = Convert.ToByte( key[ loop ] ) ;
					}
					Byte[] byte_vector = new Byte [ bitLength ];
					desp.BlockSize = 64;
					desp.KeySize = 64;
	
					CryptoStream csw = new CryptoStream(fs, desp.CreateEncryptor(byte_key,byte_vector), CryptoStreamMode.Write);
	
					myStream = csw;
					if(compress==true)
					{
						myStream = new DeflaterOutputStream(csw, compresser);//DeflaterOutputStream
					}
					// The XML text is written as UTF-16 (Encoding.Unicode); the encrypted and
					// plain branches produce the same XML.
					writer = new XmlTextWriter(myStream,System.Text.Encoding.Unicode);
				}
				else
				{
	
					if(compress==true)
					{
						myStream = new DeflaterOutputStream(fs, compresser);//DeflaterOutputStream
					}
					writer = new XmlTextWriter(myStream,System.Text.Encoding.Unicode);
				}
	
				ds.WriteXml(writer,XmlWriteMode.WriteSchema);
				writer.Close();
			}
			catch
			{
				// Only the FileStream is closed on failure; whatever had been written before the
				// exception stays in the truncated file.
				if(fs != null)
					fs.Close();
				return false;
			}
			return true;
		}

		/// <summary>
		/// Each table name must still be free in ds. PopulateDefaultCategoryTable adds two tables
		/// and fills them, and AddVersionInfoTable also inserts the one version row.
		/// </summary>
		public void init()
		{
			AddAccountListTable();
			AddVersionInfoTable();
			AddPayeeTable();
			AddHeldAtTable();
			PopulateDefaultCategoryTable();
			AddBillsDepositsTable();
			AddBDTransTable();
		}

		/// <summary>
		/// Writes one block for a deposit account: a title with the summed balance, a header, then
		/// one line per deposit in table order, with numbers through mmGetNFStringFromNumber and
		/// dates in the current culture's short date form.
		/// </summary>
		public bool ExportCSVDeposit(StreamWriter sr, string acctName)
		{
			sr.WriteLine("Deposit Account: " + acctName + " Balance: " + mmUtility.mmGetStringFromNumber(GetAccountBalance(acctName)));
            string myLine2="";
            
            sr.WriteLine("Holder Name, Date of Deposit, Deposit Amount, Interest Rate, Maturity Amount, Maturity Date");
            int numRows = GetDataTable(acctName).Rows.Count;
            if(numRows>0)
            {
                foreach(DataRow row in GetDataTable(acctName).Rows)
                {
                    myLine2 = "";
                    myLine2 += mmUtility.mmGetCSVField(row["Holder Name"].ToString());
                    myLine2 += ",";
                    myLine2 += Convert.ToDateTime(row["Date of Deposit"]).ToShortDateString();
                    myLine2 += ",";
                    myLine2 += mmUtility.mmGetNFStringFromNumber(Convert.ToDouble(row["Deposit Amount"]));
                    myLine2 += ",";
                    myLine2 += mmUtility.mmGetNFStringFromNumber(Convert.ToDouble(row["Interest Rate"]));
                    myLine2 += ",";
                    myLine2 += mmUtility.mmGetNFStringFromNumber(Convert.ToDouble(row["Maturity Amount"]));
                    myLine2 += ",";
                    myLine2 += Convert.ToDateTime(row["Maturity Date"]).ToShortDateString();
                    myLine2 += ",";
                    sr.WriteLine(myLine2);
                }
            }
            // Writing NewLine through WriteLine emits two line breaks, leaving a blank line
            // between account blocks.
            sr.WriteLine(sr.NewLine);
			return true;
		}

		/// <summary>
		/// HTML form of ExportCSVDeposit. Numbers go through mmGetStringFromNumber instead of the
		/// NF variant used for CSV, and text is written as it is, without CSV field handling.
		/// </summary>
		public bool ExportHTMLDeposit(StreamWriter sr, string acctName)
		{
			sr.WriteLine("<table><tr><td class=\"accthdr\">Deposit Account: " + acctName + " Balance: " + mmUtility.mmGetStringFromNumber(GetAccountBalance(acctName)) + "</td></tr></table>");
			string myLine = "";

			sr.WriteLine("<table><tr><td class=\"hdr\">Holder Name</td><td class=\"hdr\">Date of Deposit</td><td class=\"hdr\">Deposit Amount</td><td class=\"hdr\">Interest Rate</td><td class=\"hdr\">Maturity Amount</td><td class=\"hdr\">Maturity Date</td></tr>");
			int numRows = GetDataTable(acctName).Rows.Count;
			if(numRows>0)
			{
				foreach(DataRow row in GetDataTable(acctName).Rows)
				{
					sr.WriteLine("<tr><td>" + row["Holder Name"].ToString() + "</td>");
					myLine = Convert.ToDateTime(row["Date of Deposit"]).ToShortDateString();
					sr.WriteLine("<td>" + myLine + "</td>");
					myLine = mmUtility.mmGetStringFromNumber(Convert.ToDouble(row["Deposit Amount"]));
					sr.WriteLine("<td>" + myLine + "</td>");
					myLine = mmUtility.mmGetStringFromNumber(Convert.ToDouble(row["Interest Rate"]));
					sr.WriteLine("<td>" + myLine + "</td>");
					myLine = mmUtility.mmGetStringFromNumber(Convert.ToDouble(row["Maturity Amount"]));
					sr.WriteLine("<td>" + myLine + "</td>");
					myLine = Convert.ToDateTime(row["Maturity Date"]).ToShortDateString();
					sr.WriteLine("<td>" + myLine + "</td></tr>");
				}
			}
			sr.WriteLine("</table>");
			sr.WriteLine(sr.NewLine);
			return true;
		}

		/// <summary>
		/// Lists a portfolio's investments sorted by name, each with its value computed as price
		/// times shares; for example 40 shares at 12.5 give 500.
		/// </summary>
		public bool ExportCSVPortfolio(StreamWriter sr, string acctName)
		{
			sr.WriteLine("Portfolio Account: " + acctName + " Balance: " + mmUtility.mmGetStringFromNumber(GetAccountBalance(acctName)));
			sr.WriteLine("Investment Name, Fund Name, Symbol, Total Shares, Current Price, Value");
			string myLine = "";

			// An empty filter selects every row, and the sort orders them by the Account Name
			// column, which holds the name of each investment's own transaction table.
			DataRow[] Drows = GetDataTable(acctName).Select("","Account Name ASC");
			int i = 1;
			foreach(DataRow row in Drows)
			{
				if(row.ItemArray[0] != null)
				{
                    myLine = "";
                    myLine += mmUtility.mmGetCSVField(row["Account Name"].ToString()) + ",";
                    myLine += mmUtility.mmGetCSVField(row["Fund Name"].ToString()) + ",";
                    myLine += mmUtility.mmGetCSVField(row["Symbol"].ToString()) + ",";
                    myLine += mmUtility.mmGetNFStringFromNumber(Convert.ToDouble(row["Total Shares"])) + ",";
                    myLine += mmUtility.mmGetNFStringFromNumber(Convert.ToDouble(row["Current Price"])) + ",";
                    double val = Convert.ToDouble(row["Current Price"]) * Convert.ToDouble(row["Total Shares"]);
                    myLine += mmUtility.mmGetNFStringFromNumber(val);
                    sr.WriteLine(myLine);
                    i++;
				}
			}
			sr.WriteLine(sr.NewLine);
			return true;
		}

		/// <summary>
		/// HTML form of ExportCSVPortfolio, with the same order and the same price-times-shares
		/// value column.
		/// </summary>
		public bool ExportHTMLPortfolio(StreamWriter sr, string acctName)
		{
			sr.WriteLine("<table><tr><td class=\"accthdr\">Portfolio Account: " + acctName + " Balance: " + mmUtility.mmGetStringFromNumber(GetAccountBalance(acctName)) + "</td></tr></table>");
			string myLine = "";

			sr.WriteLine("<table><tr><td class=\"hdr\">Investment Name</td><td class=\"hdr\">Fund Name</td><td class=\"hdr\">Symbol</td><td class=\"hdr\">Total Shares</td><td class=\"hdr\">Current Price</td><td class=\"hdr\">Value</td></tr>");

            DataRow[] Drows = GetDataTable(acctName).Select("", "Account Name ASC");
			int i = 1;
			foreach (DataRow row in Drows)
			{
				if (row.ItemArray[0] != null)
				{
					sr.WriteLine("<tr><td>" + row["Account Name"].ToString() + "</td>");
					myLine = row["Fund Name"].ToString();
					sr.WriteLine("<td>" + myLine + "</td>");
					myLine = row["Symbol"].ToString();
					sr.WriteLine("<td>" + myLine + "</td>");
					myLine = mmUtility.mmGetStringFromNumber(Convert.ToDouble(row["Total Shares"]));
					sr.WriteLine("<td>" + myLine + "</td>");
					myLine = mmUtility.mmGetStringFromNumber(Convert.ToDouble(row["Current Price"]));
					sr.WriteLine("<td>" + myLine + "</td>");
					double val = Convert.ToDouble(row["Current Price"]) * Convert.ToDouble(row["Total Shares"]);
					myLine = mmUtility.mmGetStringFromNumber(val);
					sr.WriteLine("<td>" + myLine + "</td></tr>");
					i++;
				}
			}
			sr.WriteLine("</table>");
			sr.WriteLine(sr.NewLine);
			return true;
		}

		/// <summary>
		/// Writes a checking account's transactions in date order, optionally limited to
		/// begin..end, with each amount signed from this account's point of view.
		/// </summary>
		public bool ExportCSVChecking(StreamWriter sr, string acctName, bool allDates, DateTime begin, DateTime end)
		{
			sr.WriteLine("Checking Account Transactions: " + acctName + " Balance: " + mmUtility.mmGetStringFromNumber(GetAccountBalance(acctName)));
			if (allDates == false)
			{
				sr.WriteLine("Transactions from: " + begin.ToShortDateString() + " to: " + end.ToShortDateString());
			}
			sr.WriteLine("Date, Payee, Amount, Number, Status, Category, Notes");
			DataRow[] Drows = GetDataTable(acctName).Select("", "Date ASC");
			// An account with no rows returns here, right after the header, so no trailing blank
			// line is written for it.
			if (Drows.Length < 1)
			{
				return true;
			}

			foreach (DataRow row in Drows)
			{
				DateTime rowDate = Convert.ToDateTime(row["Date"]);
				// The range is inclusive, and the comparison includes the time of day, so an end
				// value at midnight drops rows later on that day.
				if (allDates == true || (!(rowDate < begin) && !(rowDate > end)))
				{
					string myLine = "";
					myLine += Convert.ToDateTime(row["Date"]).ToShortDateString() + ",";
					// The From payee's name is shown unless the transfer handling below picks the
					// other side.
					int fromPayeeId = Convert.ToInt32(row["From"]);
					string payeeName = GetPayeeName(fromPayeeId);
					string fromAcct = "";
					string toAcct = "";
					double amount = Convert.ToDouble(row["Trans Amount"]);
					// A transfer exists as one row in each account, both with the same From and
					// To, so the side is worked out by name: exported from the From account, a
					// 50.00 transfer shows the To account and -50.00; exported from the To
					// account, it shows the From account and 50.00.
					if (row["TransCode"].ToString() == "T")
					{
						int PayeeId = Convert.ToInt32(row["From"]);
						fromAcct = GetPayeeName(PayeeId);
						int toPayeeID = Convert.ToInt32(row["To"]);
						toAcct = GetPayeeName(toPayeeID);
						if (acctName == fromAcct)
						{
							payeeName = toAcct;
							amount = -amount;
						}
						else if (acctName == toAcct)
						{
							payeeName = fromAcct;
						}
					}
					else if (row["TransCode"].ToString() == "W")
					{
						// Withdrawals print as negative and deposits stay positive, so a 20.00 W
						// row shows -20.00.
						amount = -amount;
					}
					myLine += mmUtility.mmGetCSVField(payeeName) + ",";
					myLine += mmUtility.mmGetNFStringFromNumber(amount) + ",";
					myLine += mmUtility.mmGetCSVField(row["Trans Number"].ToString()) + ",";
					string categoryName = "";
					// A subcategory is added only when a category is present. With the default
					// IDs, Category 1 and Sub Category 2 give "Bills : Electricity".
					if (row["Category"] != System.DBNull.Value)
					{
						int categ = Convert.ToInt32(row["Category"]);
						categoryName = GetCategName(categ, "CategoryTable", "Category Name", "Category ID");
						string subCategoryName = "";
						if (row["Sub Category"] != System.DBNull.Value)
						{
							int SubCateg = Convert.ToInt32(row["Sub Category"]);
							subCategoryName = GetCategName(SubCateg, "SubCategoryTable", "SubCategory Name", "SubCateg ID");
							categoryName = categoryName + " : " + subCategoryName;
						}
					}
					// C holds the status: R prints Reconciled, V prints Void, and anything else
					// leaves the field empty.
					if (row["C"].ToString() == "R")
					{
						myLine += "Reconciled";
					}
					else if (row["C"].ToString() == "V")
					{
						myLine += "Void";
					}
					else
					{
						myLine += "";
					}
					myLine += "," + mmUtility.mmGetCSVField(categoryName) + ",";

					myLine += mmUtility.mmGetCSVField(row["Notes"].ToString());
					sr.WriteLine(myLine);
				}
			}
			sr.WriteLine(sr.NewLine);
			return true;
		}

		/// <summary>
		/// HTML form of ExportCSVChecking with the same filtering and sign rules. It writes no
		/// blank line after the table, and an account with no rows still gets its table closed.
		/// </summary>
		public bool ExportHTMLChecking(StreamWriter sw, string acctName, bool allDates, DateTime begin, DateTime end)
		{
			sw.WriteLine("<table><tr><td class=\"accthdr\">Checking Account Transactions: " + acctName + " Balance: " + mmUtility.mmGetStringFromNumber(GetAccountBalance(acctName)) + "</td></tr></table>");
			if (allDates == false)
			{
				sw.WriteLine("<table><tr><td>Transactions from: " + begin.ToShortDateString() + " to: " + end.ToShortDateString() + "</td></tr></table>");
			}

			sw.WriteLine("<table><tr><td class=\"hdr\">Date</td><td class=\"hdr\">Payee</td><td class=\"hdr\">Amount</td><td class=\"hdr\">Number</td><td class=\"hdr\">Status</td><td class=\"hdr\">Category</td><td class=\"hdr\">Notes</td></tr>");

			DataRow[] Drows = GetDataTable(acctName).Select("", "Date ASC");
			if (Drows.Length < 1)
			{
				sw.WriteLine("</table>");
				return true;
			}

			foreach (DataRow row in Drows)
			{
				DateTime rowDate = Convert.ToDateTime(row["Date"]);
				if (allDates == true || (!(rowDate < begin) && !(rowDate > end)))
				{
					sw.WriteLine("<tr><td>" + Convert.ToDateTime(row["Date"]).ToShortDateString() + "</td>");
					int fromPayeeId = Convert.ToInt32(row["From"]);
					string payeeName = GetPayeeName(fromPayeeId);
					string fromAcct = "";
					string toAcct = "";
					double amount = Convert.ToDouble(row["Trans Amount"]);
					if (row["TransCode"].ToString() == "T")
					{
						int PayeeId = Convert.ToInt32(row["From"]);
						fromAcct = GetPayeeName(PayeeId);
						int toPayeeID = Convert.ToInt32(row["To"]);
						toAcct = GetPayeeName(toPayeeID);
						if (acctName == fromAcct)
						{
							payeeName = toAcct;
							amount = -amount;
						}
						else if (acctName == toAcct)
						{
							payeeName = fromAcct;
						}
					}
					else if (row["TransCode"].ToString() == "W")
					{
						amount = -amount;
					}
					sw.WriteLine("<td>" + payeeName + "</td><td>" + mmUtility.mmGetStringFromNumber(amount) + "</td><td>" + row["Trans Number"].ToString() + "</td>");
					string categoryName = "";
					if (row["Category"] != System.DBNull.Value)
					{
						int categ = Convert.ToInt32(row["Category"]);
						categoryName = GetCategName(categ, "CategoryTable", "Category Name", "Category ID");
						string subCategoryName = "";
						if (row["Sub Category"] != System.DBNull.Value)
						{
							int SubCateg = Convert.ToInt32(row["Sub Category"]);
							subCategoryName = GetCategName(SubCateg, "SubCategoryTable", "SubCategory Name", "SubCateg ID");
							categoryName = categoryName + " : " + subCategoryName;
						}
					}
					if (row["C"].ToString() == "R")
					{
						sw.WriteLine("<td>Reconciled</td>");
					}
					else if (row["C"].ToString() == "V")
					{
						sw.WriteLine("<td>Void</td>");
					}
					else
					{
						sw.WriteLine("<td></td>");
					}

					sw.WriteLine("<td>" + categoryName + "</td>");
					sw.WriteLine("<td>" + row["Notes"].ToString() + "</td></tr>");
				}
			}
			sw.WriteLine("</table>");
			return true;
		}

		/// <summary>
		/// Creates or overwrites fileName and writes one block per selected account in
		/// AccountListTable order. With allAccts false only the row whose name equals acctName is
		/// written, and account types other than the three handled produce no output.
		/// </summary>
		public bool ExportCSV(string fileName, bool allAccts, string acctName, bool allDates, DateTime begin, DateTime end)
		{
			StreamWriter sw = new StreamWriter(fileName);
			DataTable actTable = GetDataTable("AccountListTable");
			foreach (DataRow accountRow in actTable.Rows)
			{
				if (allAccts == true || Convert.ToString(accountRow["Account Name"]) == acctName)
				{
					switch (GetAccountType(Convert.ToString(accountRow["Account Name"])))
					{
						case "Checking":
							ExportCSVChecking(sw, Convert.ToString(accountRow["Account Name"]), allDates, begin, end);
							break;
						case "Deposits":
							ExportCSVDeposit(sw, Convert.ToString(accountRow["Account Name"]));
							break;
						case "Portfolio":
							ExportCSVPortfolio(sw, Convert.ToString(accountRow["Account Name"]));
							break;
						default:
							break;
					}
				}
			}
			sw.Close();
			return true;
		}

		public bool ExportHTML(string fileName, bool allAccts, string acctName, bool allDates, DateTime begin, DateTime end)
		{
			StreamWriter sw = new StreamWriter(fileName);

			//write the Header and Style first
			sw.WriteLine("<html><head><title>Money Manager - MideLor Software</title>");
			// The style file's lines are copied between the title and the closing style tag
			// written next; that tag is written whether or not the file exists, so the file's
			// content is what opens the style element.
			if (File.Exists(mmEnvironmentSettings.htmlStyleHeader) == true)
			{
				StreamReader sr = new StreamReader(mmEnvironmentSettings.htmlStyleHeader);
				string myLine;
				while ((myLine = sr.ReadLine()) != null)
				{
					sw.WriteLine(myLine);
				}
				sr.Close();
			}
			sw.WriteLine("</style></head><body>");
			sw.WriteLine("<p> Date:" + DateTime.Now.ToShortDateString() + "</p>");
			DataTable actTable = GetDataTable("AccountListTable");
			foreach (DataRow accountRow in actTable.Rows)
			{
				if (allAccts == true || Convert.ToString(accountRow["Account Name"]) == acctName)
				{
					switch (GetAccountType(Convert.ToString(accountRow["Account Name"])))
					{
						case "Checking":
							ExportHTMLChecking(sw, Convert.ToString(accountRow["Account Name"]), allDates, begin, end);
							break;
						case "Deposits":
							ExportHTMLDeposit(sw, Convert.ToString(accountRow["Account Name"]));
							break;
						case "Portfolio":
							ExportHTMLPortfolio(sw, Convert.ToString(accountRow["Account Name"]));
							break;
						default:
							break;
					}
					// Two line breaks follow every selected account, including accounts of
					// unhandled types that wrote nothing.
					sw.WriteLine("<br><br>");
				}
			}
			sw.WriteLine("</body> </html>");
			sw.Close();
			return true;
		}

		/// <summary>
		/// Adds an account in three steps: its own table by type, a payee of the same name so
		/// transfers can point at it by Payee ID, then its row in AccountListTable. acctRow is
		/// expected to come from that table's NewRow; Rows.Add refuses a row that belongs to
		/// another table.
		/// </summary>
		public bool AddAccount(DataRow acctRow)
		{
			bool returnValue = false;
			try
			{
				switch (acctRow["Account Type"].ToString())
				{
					case "Checking":
						AddCheckingTable(acctRow["Account Name"].ToString());
						break;
					case "Deposits":
						AddDepositTable(acctRow["Account Name"].ToString());
						break;
					case "Portfolio":
						AddPortFolioTable(acctRow["Account Name"].ToString());
						break;
					default:
						break;
				}
				// The payee goes in before the account row because AddPayeeTableRow first calls
				// DeletePayee on the same name, and DeletePayee removes nothing for a name already
				// listed as an account.
				DataRow payeeRow = GetDataTable("PayeeTable").NewRow();
				payeeRow["PayeeName"] = acctRow["Account Name"].ToString();
				AddPayeeTableRow(payeeRow);

				DataTable actListTable = GetDataTable("AccountListTable");
				actListTable.Rows.Add(acctRow);

				returnValue = true;
			}
			catch (System.Data.DuplicateNameException)
			{
				// A table of the same name already in ds, whether another account or a built-in
				// name such as PayeeTable, makes Tables.Add throw before anything else is changed,
				// and the method reports false.
				returnValue = false;
			}
			return returnValue;
		}

		public bool DeleteAccount(string acctName)
		{
			string type = GetAccountType(acctName);
			// Each portfolio row names an investment's own transaction table, so those tables are
			// removed before the portfolio table itself.
			if (type == "Portfolio")
			{
				foreach (DataRow row in GetDataTable(acctName).Rows)
				{
					ds.Tables.Remove(row["Account Name"].ToString());
				}
			}

			DataTable actTable = GetDataTable("AccountListTable");
			foreach (DataRow r in actTable.Rows)
			{
				if (r["Account Name"].ToString() == acctName)
				{
					actTable.Rows.Remove(r);
					// The loop returns right after removing the row, so enumeration never
					// continues over the changed collection.
					ds.Tables.Remove(acctName);
					// Runs after the account row is gone, so DeletePayee's account-name check no
					// longer blocks; the payee is still kept if any checking row or schedule
					// references its ID.
					DeletePayee(acctName, false);
					return true;
				}
			}
			//if it reaches here. it means something wrong.
			return false;
		}

		private void AddCategoryTable()
		{
			DataTable myDataTable = new DataTable("CategoryTable");
			DataColumn myDataColumn;

			// Auto-numbered from 1 and unique; PopulateDefaultCategoryTable reads the value back
			// right after creating a row, to link the subcategories.
			myDataColumn = new DataColumn("Category ID");
			myDataColumn.DataType = Type.GetType("System.Int32");
			myDataColumn.AutoIncrement = true;
			myDataColumn.AutoIncrementSeed = 1;
			myDataColumn.AutoIncrementStep = 1;
			myDataColumn.Unique = true;
			myDataTable.Columns.Add(myDataColumn);

			myDataColumn = new DataColumn("Category Name");
			myDataColumn.DataType = Type.GetType("System.String");
			myDataTable.Columns.Add(myDataColumn);

			ds.Tables.Add(myDataTable);
		}
		
		private void AddSubCategoryTable()
		{
			DataTable myDataTable = new DataTable("SubCategoryTable");
			DataColumn myDataColumn;

			myDataColumn = new DataColumn("SubCateg ID");
			myDataColumn.DataType = Type.GetType("System.Int32");
			myDataColumn.AutoIncrement = true;
			myDataColumn.AutoIncrementSeed = 1;
			myDataColumn.AutoIncrementStep = 1;
			myDataColumn.Unique = true;
			myDataTable.Columns.Add(myDataColumn);

			myDataColumn = new DataColumn("SubCategory Name");
			myDataColumn.DataType = Type.GetType("System.String");
			myDataTable.Columns.Add(myDataColumn);

			// Parent link to CategoryTable; no DataRelation or constraint checks that the parent
			// exists.
			myDataColumn = new DataColumn("Category ID");
			myDataColumn.DataType = Type.GetType("System.Int32");
			myDataTable.Columns.Add(myDataColumn);

			ds.Tables.Add(myDataTable);
		}

		public void PopulateDefaultCategoryTable()
		{
			AddCategoryTable();
			AddSubCategoryTable();

			// Each inner array is a category name followed by its subcategories; a one-element
			// array gives a category with none.
			string[][] categories ={ new string[]{"Bills","Telephone", "Electricity", "Gas", "Internet", "Rent", "CableTV", "Water"},
									new string[]{"Food","Groceries","Dining out"},
									new string[]{"Leisure","Movies","Video Rental","Magazines"},
									new string[]{"Automobile","Car","Maintenance","Parking","Registration"},
									new string[]{"Education","Books","Tuition fees","Others"},
									new string[]{"Home Needs","Clothing","Furnishings","Others"},
									new string[]{"Healthcare","Health","Dental","Eyecare","Physician","Prescriptions"},
									new string[]{"Insurance","Automobile","Life","Home","Health"},
									new string[]{"Vacation","Travel","Lodging","Sightseeing"},
									new string[]{"Taxes","Income Tax","House Tax","Water Tax","Others"},
									new string[]{"Gifts"},
									new string[]{"Miscellaneous"},
									new string[]{"Income","Salary","Reimbursements/Refunds","Investment income"},
									new string[]{"Other Expenses"},
									new string[]{"Other Income"},
									new string[]{"Transfer"}};
			// GetLength(0) on this jagged array is the number of inner arrays, 16 here.
			for(int i = 0; i < categories.GetLength(0); i++)
			{
				DataRow catRowParent = GetDataTable("CategoryTable").NewRow();
				catRowParent["Category Name"] = categories[i][0];
				GetDataTable("CategoryTable").Rows.Add(catRowParent);
				// The auto-increment value is set when NewRow is called, so cid is known here. On
				// a fresh table Bills gets 1 and Food 2, and the seven Bills subcategories take
				// SubCateg IDs 1 to 7, so Groceries gets 8.
				int cid = (int)catRowParent["Category ID"];
				for(int j = 1; j < categories[i].Length; j++)
				{
					DataRow catRowCh = GetDataTable("SubCategoryTable").NewRow();
					catRowCh["SubCategory Name"] = categories[i][j];
					catRowCh["Category ID"] = cid;
					GetDataTable("SubCategoryTable").Rows.Add(catRowCh);
				}
			}
		}

		/// <summary>
		/// Linear search on the text of the name column. It returns the ID of the first match, or
		/// -1 when nothing matches; on the default list, looking up Food in CategoryTable gives 2.
		/// </summary>
		public int GetCategId(string category, string tableName, string colName, string colIDName)
		{
			DataTable dataTable = GetDataTable(tableName);

			foreach(DataRow dr in dataTable.Rows)
			{
				if(dr[colName].ToString() == category)
				{
					return Convert.ToInt32(dr[colIDName]);
				}
			}
			return -1;
		}

		/// <summary>
		/// Reverse of GetCategId. It returns null when no row has the ID, which string
		/// concatenation in the exports turns into an empty piece.
		/// </summary>
		public string GetCategName(int categoryID, string tableName, string colName, string colIDName)
		{
			DataTable dataTable = GetDataTable(tableName);

			foreach(DataRow dr in dataTable.Rows)
			{
				if(Convert.ToInt32(dr[colIDName]) == categoryID)
				{
					return dr[colName].ToString();
				}
			}
			return null;
		}

		/// <summary>
		/// Finds a schedule by its Trans ID; null when none has it.
		/// </summary>
		public DataRow GetBillsDepositsRow(int transID)
		{
			DataTable dataTable = GetDataTable("BillsDepositsTable");

			foreach(DataRow dr in dataTable.Rows)
			{
				if(Convert.ToInt32(dr["Trans ID"]) == transID)
				{
					return dr;		
				}
			}
			return null;
		}

		/// <summary>
		/// Two passes: one counts the matches and one fills an array of exactly that size. Both
		/// sides are compared as text. On the default list, categId 2 gives Groceries and Dining
		/// out.
		/// </summary>
		public DataRow[] GetSubCategories(int categId)
		{
			DataTable dt = GetDataTable("SubCategoryTable");
			int numRows = 0;

			foreach(DataRow dr in dt.Rows)
			{
				if(dr["Category ID"].ToString() == categId.ToString())
				{
					numRows++;
				}
			}

			DataRow[] dr2 = new DataRow[numRows];
			int i=0;
			foreach(DataRow dr in dt.Rows)
			{
				if(dr["Category ID"].ToString() == categId.ToString())
				{
					dr2[i]=dr;
					i++;
				}
			}
			return dr2;
		}

		/// <summary>
		/// One row per account. Account Name is unique, and the same name is also used for the
		/// account's own table and its payee row.
		/// </summary>
		private	void AddAccountListTable()
		{
			DataTable myDataTable = new DataTable("AccountListTable");
			DataColumn myDataColumn;

			myDataColumn = new DataColumn("Account Name");
			myDataColumn.DataType = Type.GetType("System.String");
			myDataColumn.Unique = true;
			myDataColumn.DefaultValue = "";
			myDataTable.Columns.Add(myDataColumn);

			myDataColumn = new DataColumn("Account Type");
			myDataColumn.DataType = Type.GetType("System.String");
			myDataColumn.DefaultValue = "";
			myDataTable.Columns.Add(myDataColumn);

			myDataColumn = new DataColumn("Account #");
			myDataColumn.DataType = Type.GetType("System.String");
			myDataColumn.DefaultValue = "";
			myDataTable.Columns.Add(myDataColumn);

			myDataColumn = new DataColumn("Notes");
			myDataColumn.DataType = Type.GetType("System.String");
			myDataColumn.DefaultValue = "";
			myDataTable.Columns.Add(myDataColumn);

			myDataColumn = new DataColumn("Account Status");
			myDataColumn.DataType = Type.GetType("System.String");
			myDataColumn.DefaultValue = "Open";
			myDataTable.Columns.Add(myDataColumn);

			myDataColumn = new DataColumn("Held At");
			myDataColumn.DataType = Type.GetType("System.String");
			myDataColumn.DefaultValue = "";
			myDataTable.Columns.Add(myDataColumn);

			myDataColumn = new DataColumn("Website");
			myDataColumn.DataType = Type.GetType("System.String");
			myDataColumn.DefaultValue = "http://";
			myDataTable.Columns.Add(myDataColumn);

			myDataColumn = new DataColumn("Contact Info");
			myDataColumn.DataType = Type.GetType("System.String");
			myDataColumn.DefaultValue = "";
			myDataTable.Columns.Add(myDataColumn);

			myDataColumn = new DataColumn("Access Info");
			myDataColumn.DataType = Type.GetType("System.String");
			myDataColumn.DefaultValue = "Username:    Password:     Pin:";
			myDataTable.Columns.Add(myDataColumn);

			// Starting value of the running balance computed by UpdateBalanceOnCheckingAccount and
			// GetReconciledBalanceOnCheckingAccount.
			myDataColumn = new DataColumn("Initial Balance", typeof(System.Double));
			myDataColumn.DefaultValue = 0;
			myDataTable.Columns.Add(myDataColumn);

			myDataColumn = new DataColumn("Favorite Account", typeof(System.String));
			myDataColumn.DefaultValue = true;
			myDataTable.Columns.Add(myDataColumn);

            myDataColumn = new DataColumn("CustomField1", typeof(System.Double));
            myDataTable.Columns.Add(myDataColumn);

            myDataColumn = new DataColumn("CustomField2", typeof(System.Double));
            myDataTable.Columns.Add(myDataColumn);

            myDataColumn = new DataColumn("CustomField3", typeof(System.Double));
            myDataTable.Columns.Add(myDataColumn);

            myDataColumn = new DataColumn("CustomField4", typeof(System.Double));
            myDataTable.Columns.Add(myDataColumn);

            myDataColumn = new DataColumn("Currency Symbol", typeof(System.String));
            myDataTable.Columns.Add(myDataColumn);

			myDataColumn = new DataColumn("CurrencyBaseRate", typeof(System.Double));
			myDataTable.Columns.Add(myDataColumn);

            myDataColumn = new DataColumn("CustomField5", typeof(System.String));
            myDataTable.Columns.Add(myDataColumn);

            myDataColumn = new DataColumn("CustomField6", typeof(System.String));
            myDataTable.Columns.Add(myDataColumn);

            myDataColumn = new DataColumn("CustomField7", typeof(System.String));
            myDataTable.Columns.Add(myDataColumn);
			
			myDataColumn = new DataColumn("CustomField8", typeof(System.String));
			myDataTable.Columns.Add(myDataColumn);

			ds.Tables.Add(myDataTable);
		}

		/// <summary>
		/// Exactly one row is added here; GetVersionInfoTableRow and the version check on open read
		/// only Rows[0].
		/// </summary>
		private	void AddVersionInfoTable()
		{
			DataTable myDataTable = new DataTable("VersionInfoTable");
			DataColumn myDataColumn;

			myDataColumn = new DataColumn("DataVersion");
			myDataColumn.DataType = Type.GetType("System.Int32");
			myDataTable.Columns.Add(myDataColumn);

			myDataColumn = new DataColumn("MoneyManagerVersion");
			myDataColumn.DataType = Type.GetType("System.String");
			myDataTable.Columns.Add(myDataColumn);

			myDataColumn = new DataColumn("Password");
			myDataColumn.DataType = Type.GetType("System.String");
			myDataTable.Columns.Add(myDataColumn);

			myDataColumn = new DataColumn("CreateDateTime");
			myDataColumn.DataType = Type.GetType("System.DateTime");
			myDataTable.Columns.Add(myDataColumn);

			myDataColumn = new DataColumn("SavedDateTime");
			myDataColumn.DataType = Type.GetType("System.DateTime");
			myDataTable.Columns.Add(myDataColumn);

			myDataColumn = new DataColumn("CustomField1");
			myDataColumn.DataType = Type.GetType("System.String");
			myDataTable.Columns.Add(myDataColumn);

			myDataColumn = new DataColumn("CustomField2");
			myDataColumn.DataType = Type.GetType("System.String");
			myDataTable.Columns.Add(myDataColumn);

			myDataColumn = new DataColumn("Notes");
			myDataColumn.DataType = Type.GetType("System.String");
			myDataTable.Columns.Add(myDataColumn);

			myDataColumn = new DataColumn("BaseCurrency");
			myDataColumn.DataType = Type.GetType("System.String");
			myDataTable.Columns.Add(myDataColumn);

			myDataColumn = new DataColumn("XMLEncoding");
			myDataColumn.DataType = Type.GetType("System.String");
			myDataTable.Columns.Add(myDataColumn);

            myDataColumn = new DataColumn("MM Minder Enabled");
            myDataColumn.DataType = Type.GetType("System.String");
            myDataTable.Columns.Add(myDataColumn);

            myDataColumn = new DataColumn("Reminder Period");
            myDataColumn.DataType = Type.GetType("System.DateTime");
            myDataTable.Columns.Add(myDataColumn);

            myDataColumn = new DataColumn("Reminder Type");
            myDataColumn.DataType = Type.GetType("System.String");
            myDataTable.Columns.Add(myDataColumn);

			ds.Tables.Add(myDataTable);

			DataRow myDataRow;
			myDataRow = myDataTable.NewRow();

			// New data is always stamped with the current format, and the conversion relies on
			// this when it keeps this row in place of the file's own.
			myDataRow["DataVersion"] = currentDataVersion;
			myDataRow["MoneyManagerVersion"] = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
			myDataRow["Password"] = "";
			myDataRow["CreateDateTime"] = DateTime.Now;
			myDataRow["SavedDateTime"] = DateTime.Now;
			myDataRow["CustomField1"] = "";
			myDataRow["CustomField2"] = "";
			myDataRow["Notes"] = "";
			// Defaults to the currency symbol of the culture the operating system was installed
			// with, not the current thread's culture.
			myDataRow["BaseCurrency"] = System.Globalization.CultureInfo.InstalledUICulture.NumberFormat.CurrencySymbol;

			GetDataTable("VersionInfoTable").Rows.Add(myDataRow);
		}

		/// <summary>
		/// Payee ID auto-numbers from 1 but is not marked unique; checking rows and schedules store
		/// these IDs in From and To. Category ID and SubCateg ID are text columns here, unlike the
		/// Int32 columns of the category tables.
		/// </summary>
		private void AddPayeeTable()
		{
			DataTable myDataTable = new DataTable("PayeeTable");
			DataColumn myDataColumn;

			myDataColumn = new DataColumn("Payee ID");
			myDataColumn.DataType = Type.GetType("System.Int32");
			myDataColumn.AutoIncrement = true;
			myDataColumn.AutoIncrementSeed = 1;
			myDataColumn.AutoIncrementStep = 1;
			myDataTable.Columns.Add(myDataColumn);

			myDataColumn = new DataColumn("PayeeName");
			myDataColumn.DataType = Type.GetType("System.String");
			myDataTable.Columns.Add(myDataColumn);

			myDataColumn = new DataColumn("Category ID");
			myDataColumn.DataType = Type.GetType("System.String");
			myDataTable.Columns.Add(myDataColumn);

			myDataColumn = new DataColumn("SubCateg ID");
			myDataColumn.DataType = Type.GetType("System.String");
			myDataTable.Columns.Add(myDataColumn);

			ds.Tables.Add(myDataTable);
		}

		/// <summary>
		/// One pending occurrence per active schedule, cleared and refilled by UpdateBDTransTable;
		/// Trans ID points back to BillsDepositsTable.
		/// </summary>
		private	void AddBDTransTable()
		{
			DataTable myDataTable = new DataTable("BillsDepositsTransTable");
			DataColumn myDataColumn;

			myDataColumn = new DataColumn("BDTrans ID");
			myDataColumn.DataType = Type.GetType("System.Int32");
			myDataColumn.AutoIncrement = true;
			myDataColumn.AutoIncrementSeed = 1;
			myDataColumn.AutoIncrementStep = 1;
			myDataTable.Columns.Add(myDataColumn);

			myDataColumn = new DataColumn("Trans ID");
			myDataColumn.DataType = Type.GetType("System.Int32");
			myDataTable.Columns.Add(myDataColumn);

			myDataColumn = new DataColumn("Occurence");
			myDataColumn.DataType = Type.GetType("System.DateTime");
			myDataTable.Columns.Add(myDataColumn);

			ds.Tables.Add(myDataTable);
		}

		/// <summary>
		/// Summary rows of a portfolio, one per investment. Account Name holds the name of the
		/// investment's transaction table, whose columns match AddStockInvestmentTable, and
		/// UpdateInvestmentSummary fills Total Shares, Current Price and Current Price Date.
		/// </summary>
		private	void AddPortFolioTable(string tableName)
		{
			DataTable myDataTable = new DataTable(tableName);
			DataColumn myDataColumn;

			myDataColumn = new DataColumn("Investment ID");
			myDataColumn.DataType = Type.GetType("System.Int32");
			myDataColumn.AutoIncrement = true;
			myDataColumn.AutoIncrementSeed = 1;
			myDataColumn.AutoIncrementStep = 1;
			myDataTable.Columns.Add(myDataColumn);

			myDataColumn = new DataColumn("Account Name");
			myDataColumn.DataType = Type.GetType("System.String");
			myDataTable.Columns.Add(myDataColumn);

			myDataColumn = new DataColumn("Fund Name");
			myDataColumn.DataType = Type.GetType("System.String");
			myDataColumn.DefaultValue = "";
			myDataTable.Columns.Add(myDataColumn);

            myDataColumn = new DataColumn("Symbol");
            myDataColumn.DataType = Type.GetType("System.String");
            myDataColumn.DefaultValue = "";
            myDataTable.Columns.Add(myDataColumn);

			myDataColumn = new DataColumn("Total Shares");
			myDataColumn.DataType = Type.GetType("System.Double");
			myDataColumn.DefaultValue = 0.0;
			myDataTable.Columns.Add(myDataColumn);

			myDataColumn = new DataColumn("Current Price");
			myDataColumn.DataType = Type.GetType("System.Double");
			myDataColumn.DefaultValue = 0.0;
			myDataTable.Columns.Add(myDataColumn);

			myDataColumn = new DataColumn("Current Price Date");
			myDataColumn.DataType = Type.GetType("System.DateTime");
			myDataTable.Columns.Add(myDataColumn);

			ds.Tables.Add(myDataTable);
		}

		private	void AddHeldAtTable()
		{
			DataTable myDataTable = new DataTable("HeldAtTable");
			DataColumn myDataColumn;

			myDataColumn = new DataColumn("Held At ID");
			myDataColumn.DataType = Type.GetType("System.Int32");
			myDataColumn.AutoIncrement = true;
			myDataColumn.AutoIncrementSeed = 1;
			myDataColumn.AutoIncrementStep = 1;
			myDataTable.Columns.Add(myDataColumn);

			myDataColumn = new DataColumn("Held At");
			myDataColumn.DataType = Type.GetType("System.String");
			myDataTable.Columns.Add(myDataColumn);

			ds.Tables.Add(myDataTable);
		}

		public DataRow GetVersionInfoTableRow()
		{
			DataTable tableVersionInfo = GetDataTable("VersionInfoTable");
			// Throws when the table has no rows, or when it is missing and GetDataTable returns
			// null.
			return tableVersionInfo.Rows[0];
		}

		public int GetVersionInfoForFile()
		{
			DataRow drow = GetVersionInfoTableRow();
			// The direct cast requires an Int32 in DataVersion, as in the schema built here or one
			// read from a file written with it.
			return (int)drow["DataVersion"];
		}

		/// <summary>
		/// As used elsewhere in this class: From and To are Payee IDs, C is the status (R
		/// reconciled, V void), TransCode is W, D or T, Balance is rewritten by
		/// UpdateBalanceOnCheckingAccount, and Transfer ID holds the Trans ID of the mirror row in
		/// the other account.
		/// </summary>
		public void AddCheckingTable(string acctName)
		{
			DataTable myDataTable = new DataTable(acctName);

			DataColumn myDataColumn;

			myDataColumn = new DataColumn("Date");
			myDataColumn.DataType = Type.GetType("System.DateTime");
			myDataTable.Columns.Add(myDataColumn);

			myDataColumn = new DataColumn("From");
			myDataColumn.DataType = Type.GetType("System.Int32");
			myDataColumn.DefaultValue = 0;
			myDataTable.Columns.Add(myDataColumn);
			
			myDataColumn = new DataColumn("To");
			myDataColumn.DataType = Type.GetType("System.Int32");
			myDataColumn.DefaultValue = 0;
			myDataTable.Columns.Add(myDataColumn);

			myDataColumn = new DataColumn("C");
			myDataColumn.DataType = Type.GetType("System.String");
			myDataTable.Columns.Add(myDataColumn);

			myDataColumn = new DataColumn("Trans Amount");
			myDataColumn.DataType = Type.GetType("System.Double");
			myDataTable.Columns.Add(myDataColumn);

			myDataColumn = new DataColumn("Balance");
			myDataColumn.DataType = Type.GetType("System.Double");
			myDataTable.Columns.Add(myDataColumn);

			myDataColumn = new DataColumn("TransCode");
			myDataColumn.DataType = Type.GetType("System.String");
			myDataTable.Columns.Add(myDataColumn);

			// Numbered per account table, so the same ID appears in different accounts; a
			// transaction is identified by account name plus Trans ID.
			myDataColumn = new DataColumn("Trans ID");
			myDataColumn.DataType = Type.GetType("System.Int32");
			myDataColumn.AutoIncrement = true;
			myDataColumn.AutoIncrementSeed = 1;
			myDataColumn.AutoIncrementStep = 1;
			myDataTable.Columns.Add(myDataColumn);

			myDataColumn = new DataColumn("Trans Number");
			myDataColumn.DataType = Type.GetType("System.String");
			myDataTable.Columns.Add(myDataColumn);

			myDataColumn = new DataColumn("Category");
			myDataColumn.DataType = Type.GetType("System.Int32");
			myDataTable.Columns.Add(myDataColumn);

			myDataColumn = new DataColumn("Sub Category");
			myDataColumn.DataType = Type.GetType("System.Int32");
			myDataTable.Columns.Add(myDataColumn);

			myDataColumn = new DataColumn("Notes");
			myDataColumn.DataType = Type.GetType("System.String");
			myDataTable.Columns.Add(myDataColumn);


			myDataColumn = new DataColumn("Transfer ID");
			myDataColumn.DataType = Type.GetType("System.Int32");
			myDataTable.Columns.Add(myDataColumn);

			ds.Tables.Add(myDataTable);
		}

		public DataTable GetDataTable(string tableName)
		{
			return GetDataTable(ds, tableName);
		}

		/// <summary>
		/// Exact, case-sensitive match on TableName; null for unknown names. DoesInvestmentExist
		/// relies on that null, while many other callers use the result directly, so an unknown
		/// account name ends there in a NullReferenceException.
		/// </summary>
		public DataTable GetDataTable(DataSet myDataSet, string tableName)
		{
			foreach(DataTable dataTable in myDataSet.Tables)
			{
				if(dataTable.TableName == tableName)
				{
					return dataTable;
				}
			}

			return null;
		}

		/// <summary>
		/// One row per deposit. GetAccountBalance sums Deposit Amount, and GetAccountImportantDate
		/// takes Maturity Date from the last row.
		/// </summary>
		public void AddDepositTable(string acctName)
		{
			DataTable myDataTable = new DataTable(acctName);

			DataColumn myDataColumn;

			myDataColumn = new DataColumn("Holder Name");
			myDataColumn.DataType = Type.GetType("System.String");
			myDataTable.Columns.Add(myDataColumn);

			myDataColumn = new DataColumn("Date of Deposit");
			myDataColumn.DataType = Type.GetType("System.DateTime");
			myDataTable.Columns.Add(myDataColumn);

			myDataColumn = new DataColumn("Deposit Amount");
			myDataColumn.DataType = Type.GetType("System.Double");
			myDataTable.Columns.Add(myDataColumn);

			myDataColumn = new DataColumn("Interest Rate");
			myDataColumn.DataType = Type.GetType("System.Double");
			myDataTable.Columns.Add(myDataColumn);

			myDataColumn = new DataColumn("Period");
			myDataColumn.DataType = Type.GetType("System.String");
			myDataTable.Columns.Add(myDataColumn);

			myDataColumn = new DataColumn("Maturity Amount");
			myDataColumn.DataType = Type.GetType("System.Double");
			myDataTable.Columns.Add(myDataColumn);

			myDataColumn = new DataColumn("Maturity Date");
			myDataColumn.DataType = Type.GetType("System.DateTime");
			myDataTable.Columns.Add(myDataColumn);
			ds.Tables.Add(myDataTable);
		}

        /// <summary>
        /// Transaction log of one investment: Buy and Sell rows change the share count in
        /// GetTotalShares, and Update rows added by updateStockPricesFromWeb carry only a date and
        /// a price.
        /// </summary>
        public void AddStockInvestmentTable(string acctName)
        {
            DataTable myDataTable = new DataTable(acctName);
            DataColumn myDataColumn;

            myDataColumn = new DataColumn("Trans ID");
            myDataColumn.DataType = Type.GetType("System.Int32");
            myDataColumn.AutoIncrement = true;
            myDataColumn.AutoIncrementSeed = 1;
            myDataColumn.AutoIncrementStep = 1;
            myDataTable.Columns.Add(myDataColumn);

            myDataColumn = new DataColumn("Date");
            myDataColumn.DataType = Type.GetType("System.DateTime");
            myDataTable.Columns.Add(myDataColumn);

            myDataColumn = new DataColumn("TransCode");
            myDataColumn.DataType = Type.GetType("System.String");
            myDataTable.Columns.Add(myDataColumn);

            myDataColumn = new DataColumn("Num Shares");
            myDataColumn.DataType = Type.GetType("System.Double");
            myDataTable.Columns.Add(myDataColumn);

            myDataColumn = new DataColumn("Price Per Share");
            myDataColumn.DataType = Type.GetType("System.Double");
            myDataTable.Columns.Add(myDataColumn);

            myDataColumn = new DataColumn("Commission");
            myDataColumn.DataType = Type.GetType("System.Double");
            myDataTable.Columns.Add(myDataColumn);

            myDataColumn = new DataColumn("Amount");
            myDataColumn.DataType = Type.GetType("System.Double");
            myDataTable.Columns.Add(myDataColumn);

            myDataColumn = new DataColumn("Notes");
            myDataColumn.DataType = Type.GetType("System.String");
            myDataTable.Columns.Add(myDataColumn);

            myDataColumn = new DataColumn("Transfer ID");
            myDataColumn.DataType = Type.GetType("System.String");
            myDataTable.Columns.Add(myDataColumn);

            myDataColumn = new DataColumn("AccountName");
            myDataColumn.DataType = Type.GetType("System.String");
            myDataTable.Columns.Add(myDataColumn);

            myDataColumn = new DataColumn("CustomField2");
            myDataColumn.DataType = Type.GetType("System.String");
            myDataTable.Columns.Add(myDataColumn);

            myDataColumn = new DataColumn("CustomField3");
            myDataColumn.DataType = Type.GetType("System.String");
            myDataTable.Columns.Add(myDataColumn);

            ds.Tables.Add(myDataTable);
        }
    
        /// <summary>
        /// Schedules: ProcessedDate is the next due date, moved forward by XferBDTransToAccount
        /// according to Repeats, and End Date bounds the schedule for UpdateBDTransTable.
        /// </summary>
        public void AddBillsDepositsTable()
        {
            DataTable myDataTable = new DataTable("BillsDepositsTable");
            DataColumn myDataColumn;

            myDataColumn = new DataColumn("Trans ID");
            myDataColumn.DataType = Type.GetType("System.Int32");
            myDataColumn.AutoIncrement = true;
            myDataColumn.AutoIncrementSeed = 1;
            myDataColumn.AutoIncrementStep = 1;
            myDataTable.Columns.Add(myDataColumn);

            myDataColumn = new DataColumn("Next Occurence");
            myDataColumn.DataType = Type.GetType("System.DateTime");
            myDataTable.Columns.Add(myDataColumn);

            myDataColumn = new DataColumn("Repeats");
            myDataColumn.DataType = Type.GetType("System.String");
            myDataTable.Columns.Add(myDataColumn);

            myDataColumn = new DataColumn("Account");
            myDataColumn.DataType = Type.GetType("System.String");
            myDataTable.Columns.Add(myDataColumn);

            myDataColumn = new DataColumn("From");
            myDataColumn.DataType = Type.GetType("System.Int32");
            myDataColumn.DefaultValue = 0;
            myDataTable.Columns.Add(myDataColumn);

            myDataColumn = new DataColumn("To");
            myDataColumn.DataType = Type.GetType("System.Int32");
            myDataColumn.DefaultValue = 0;
            myDataTable.Columns.Add(myDataColumn);

            myDataColumn = new DataColumn("Category");
            myDataColumn.DataType = Type.GetType("System.Int32");
            myDataTable.Columns.Add(myDataColumn);

            myDataColumn = new DataColumn("Sub Category");
            myDataColumn.DataType = Type.GetType("System.Int32");
            myDataTable.Columns.Add(myDataColumn);

            myDataColumn = new DataColumn("End Date");
            myDataColumn.DataType = Type.GetType("System.DateTime");
            myDataTable.Columns.Add(myDataColumn);

            myDataColumn = new DataColumn("NumTrans");
            myDataColumn.DataType = Type.GetType("System.Int32");
            myDataTable.Columns.Add(myDataColumn);

            myDataColumn = new DataColumn("Notes");
            myDataColumn.DataType = Type.GetType("System.String");
            myDataTable.Columns.Add(myDataColumn);

            myDataColumn = new DataColumn("Amount");
            myDataColumn.DataType = Type.GetType("System.Double");
            myDataTable.Columns.Add(myDataColumn);

            myDataColumn = new DataColumn("TransCode");
            myDataColumn.DataType = Type.GetType("System.String");
            myDataTable.Columns.Add(myDataColumn);

            myDataColumn = new DataColumn("ProcessedDate");
            myDataColumn.DataType = Type.GetType("System.DateTime");
            myDataTable.Columns.Add(myDataColumn);

            myDataColumn = new DataColumn("CustomField1");
            myDataColumn.DataType = Type.GetType("System.String");
            myDataTable.Columns.Add(myDataColumn);

            myDataColumn = new DataColumn("CustomField2");
            myDataColumn.DataType = Type.GetType("System.String");
            myDataTable.Columns.Add(myDataColumn);

            ds.Tables.Add(myDataTable);
        }
		public string GetAccountType(string acctName)
		{
            DataTable dataTable = GetDataTable("AccountListTable");
			if(dataTable==null)
			{
				return null;
			}

			foreach(DataRow drow in dataTable.Rows)
			{
				// Column 0 is Account Name in the table built by AddAccountListTable. A missing
				// table or name gives null, which the switch statements elsewhere treat as an
				// unknown type.
				if(Convert.ToString(drow[0]) == acctName)
				{
					return drow["Account Type"].ToString();
				}
			}

            return null;
		}

		/// <summary>
		/// Returns the stored row itself, so edits made by the caller change the account in place.
		/// </summary>
		public DataRow GetAccountDetails(string acctName)
		{
			DataTable dataTable = GetDataTable("AccountListTable");

			foreach(DataRow drow in dataTable.Rows)
			{
                if(drow["Account Name"].ToString() == acctName)
				{
					return drow;
				}

			}
			return null;
		}

        public DataRow GetCheckingDataRow(string acctName, int transID)
        {

            foreach (DataRow drow in GetDataTable(acctName).Rows)
            {
                // The cast needs an Int32 value; a row whose Trans ID is DBNull throws here.
                if((int)drow["Trans ID"] == transID)
                {
                    return drow;
                }
            }

            return null;
        }

        public DataRow GetCheckingDataRowWithTransferID(string acctName, int transferID)
        {

            foreach (DataRow drow in GetDataTable(acctName).Rows)
            {
                // DBNull is tested first because only transfer rows carry a Transfer ID.
                if(drow["Transfer ID"] != System.DBNull.Value && (int)drow["Transfer ID"] == transferID)
                {
                    return drow;
                }
            }


            return null;
        }

        /// <summary>
        /// Removes both halves of a transfer: the mirror is found in the other account by using
        /// this row's Transfer ID as its Trans ID, then this row is removed. Both calls pass
        /// justDelete true, so neither one comes back here.
        /// </summary>
        public void DeleteTransferCheckingRow(string acctName, int transID, DataRow row)
		{
			int fromId = Convert.ToInt32(row["From"]);
			int toId = Convert.ToInt32(row["To"]);
			string fromName =GetPayeeName(fromId);
			string toName = GetPayeeName(toId);

            // If acctName matches neither side's payee name, only this account's row is removed.
            if(acctName == fromName)
            {
                DeleteCheckingDataRow(toName, (int)row["Transfer ID"],true);
            }
            else if(acctName == toName)
            {
                DeleteCheckingDataRow(fromName, (int)row["Transfer ID"],true);
            }

            DeleteCheckingDataRow(acctName, transID,true);
        }

        /// <summary>
        /// Example: deleting Trans ID 12 in Savings with justDelete false, where row 12 is a
        /// transfer, also deletes the row in the other account whose Trans ID equals row 12's
        /// Transfer ID.
        /// </summary>
        public void DeleteCheckingDataRow(string acctName, int transID, bool justDelete)
        {

            foreach (DataRow drow in GetDataTable(acctName).Rows)
            {
                if((int)drow["Trans ID"] == transID)
                {
                    if(justDelete == false)
                    {
                        if(drow["TransCode"].ToString() == "T")
                        {
                            DeleteTransferCheckingRow(acctName,transID, drow);
                            return;
                        }
                    }

                    // The removal inside the foreach is followed right away by return, so
                    // enumeration never goes on over the changed collection.
                    GetDataTable(acctName).Rows.Remove(drow);
                    return;
                }
            }

        }

        public void DeleteBillsDepositsRow(int transID)
        {
            
            foreach (DataRow drow in GetDataTable("BillsDepositsTable").Rows)
            {
                if((int)drow["Trans ID"] == transID)
                {
                    GetDataTable("BillsDepositsTable").Rows.Remove(drow);
					// The pending-occurrence list is rebuilt so the removed schedule drops out of
					// it.
					UpdateBDTransTable();

					return;
                }
            }
        }

        /// <summary>
        /// Adds row to acctName and, for a transfer, writes its mirror into the account named by
        /// the To payee; returns the Trans ID of the row in acctName.
        /// </summary>
        public int AddCheckingRow(string acctName, DataRow row)
        {

            // row is expected to come from this account's NewRow, which has already set Trans ID
            // to the next number.
            GetDataTable(acctName).Rows.Add(row);

            if(row["TransCode"].ToString() == "T")
            {
				int Trans_ID = (int)row["Trans ID"];
				int toId = Convert.ToInt32 (row["To"]);
				string toName = GetPayeeName(toId);


                // The To payee's name must also be an account table's name; for any other payee
                // GetDataTable returns null and this line throws after row has already been added.
                DataRow toRow = GetDataTable(toName).NewRow();
                int toTransID = (int)toRow["Trans ID"];
                // NewRow reserved the destination's next Trans ID; copying ItemArray overwrites
                // every column with the source values, so the reserved ID is put back after it.
                // Example: source Trans ID 12 in Checking and 5 reserved in Savings give a Savings
                // row with Trans ID 5 and Transfer ID 12, and the Checking row then gets Transfer
                // ID 5.
                toRow.ItemArray = row.ItemArray;
                toRow["Transfer ID"] = Trans_ID;
                toRow["Trans ID"] = toTransID;
                GetDataTable(toName).Rows.Add(toRow);

                row["Transfer ID"] = toTransID;

                // Only the destination's balances are recomputed here. From and To are copied
                // unchanged, so that account adds the amount, because it is not the From payee.
                UpdateBalanceOnCheckingAccount(toName);
            }

            return (int)row["Trans ID"];
        }

        /// <summary>
        /// Returns the auto-numbered Trans ID. BillsDepositsTransTable is not rebuilt here, so the
        /// new schedule appears there at the next UpdateBDTransTable.
        /// </summary>
        public int AddBillsDepositsRow( DataRow row)
        {
            GetDataTable("BillsDepositsTable").Rows.Add(row);
            return (int)row["Trans ID"];
        }

        /// <summary>
        /// An investment exists exactly when a table with its name exists.
        /// </summary>
        public bool DoesInvestmentExist(string acctName)
        {
            return (GetDataTable(acctName) != null);
        }

		public DataRow GetPortfolioInvestmentRow(string acctName,int investmentID)
		{
			foreach (DataRow drow in GetDataTable(acctName).Rows)
			{
				 if((int)drow["Investment ID"] == investmentID)
                {
                    return drow;
                }
			}
			return null;
		}

        public DataRow GetStockInvestmentTransactionRow(string acctName,int transID)
        {
            foreach (DataRow drow in GetDataTable(acctName).Rows)
            {
                if((int)drow["Trans ID"] == transID)
                {
                    return drow;
                }
            }
            return null;
        }
      
        public void DeletePortfolioInvestmentRow(string acctName,int investmentID)
        {
            foreach (DataRow drow in GetDataTable(acctName).Rows)
            {
                if((int)drow["Investment ID"] == investmentID)
                {
                    // The investment's transaction table, named in the row's Account Name, is
                    // removed first, then the summary row.
                    ds.Tables.Remove(drow["Account Name"].ToString());
                    GetDataTable(acctName).Rows.Remove(drow);
                    return;
                }
            }
        }
        public void DeleteStockInvestmentTransactionRow(string acctName,int transID)
        {
            foreach (DataRow drow in GetDataTable(acctName).Rows)
            {
                if((int)drow["Trans ID"] == transID)
                {
                    GetDataTable(acctName).Rows.Remove(drow);
                    return;
                }
            }
        }

        /// <summary>
        /// Refreshes the summary row in portfolioName whose Account Name is acctName: price and
        /// price date come from the latest-dated row of the investment's log, and shares from
        /// GetTotalShares.
        /// </summary>
        public void UpdateInvestmentSummary(string acctName, string portfolioName)
        {
            foreach (DataRow drow in GetDataTable(portfolioName).Rows)
            {
                if(drow["Account Name"].ToString() == acctName)
                {
                    if (GetDataTable(acctName).Rows.Count > 0)
                    {
                        string Filter = "";
                        string Sort = "Date ASC";
                        DataRow[] rows = GetDataTable(acctName).Select(Filter, Sort);
                        // Example: an earlier row at 10.00 and a later one at 12.00 give Current
                        // Price 12.00 with the later row's date, whether that row is a Buy, Sell
                        // or Update.
                        double pricePerShare = Convert.ToDouble(rows[rows.Length - 1]["Price Per Share"]);
                        drow["Current Price"] = pricePerShare;
                        drow["Current Price Date"] = Convert.ToDateTime(rows[rows.Length - 1]["Date"]);

                        drow["Total Shares"] = GetTotalShares(acctName);
                    }
                    else
                    {
                        // An empty log resets shares and price to 0 and leaves Current Price Date
                        // as it was.
                        drow["Total Shares"] = 0;
                        drow["Current Price"] = 0;
                    }
                    return;
                }
            }
        }

        /// <summary>
        /// Moves a schedule on after one occurrence: bdTransID names a row of
        /// BillsDepositsTransTable, whose Trans ID leads to the schedule, and ProcessedDate then
        /// advances by the Repeats interval. The pending list itself is not rebuilt here.
        /// </summary>
        public void XferBDTransToAccount(int bdTransID)
        { 
            DateTime paymentDate = DateTime.Now;
            int btTransID = 0;
            foreach (DataRow dr2 in GetDataTable("BillsDepositsTransTable").Rows)
            {
                if (Convert.ToInt32(dr2["BDTrans ID"]) == bdTransID)
                {
                    DateTime occurence = Convert.ToDateTime(dr2["Occurence"]);
                    btTransID = Convert.ToInt32(dr2["Trans ID"]);
                    break;
                }
            }
            // If no occurrence row matches, btTransID stays 0; no auto-numbered schedule has that
            // ID, so dr is null and reading Repeats throws.
            DataRow dr = GetBillsDepositsRow(btTransID);

            DateTime nextOccurence = DateTime.Now;
            // None keeps the date and sets End Date to DateTime.MinValue, so ProcessedDate is now
            // after End Date and UpdateBDTransTable skips this schedule from then on.
            if (dr["Repeats"].ToString() == "None")
            {
                nextOccurence = Convert.ToDateTime(dr["ProcessedDate"]);
                dr["End Date"] = DateTime.MinValue;
            }
            else if (dr["Repeats"].ToString() == "Weekly")
            {
                nextOccurence = Convert.ToDateTime(dr["ProcessedDate"]).AddDays(7);
            }
            else if (dr["Repeats"].ToString() == "Bi-Weekly")
            {
                nextOccurence = Convert.ToDateTime(dr["ProcessedDate"]).AddDays(14);
            }
            else if (dr["Repeats"].ToString() == "Monthly")
            {
                // AddMonths keeps the day of the month where it can and otherwise uses the month's
                // last day, so a due date on 31 January moves to 28 or 29 February.
                nextOccurence = Convert.ToDateTime(dr["ProcessedDate"]).AddMonths(1);
            }
            else if (dr["Repeats"].ToString() == "Quartely")
            {
                // Repeats must hold "Quartely" spelled as here. Any value that none of these
                // branches matches sets ProcessedDate to the current time.
                nextOccurence = Convert.ToDateTime(dr["ProcessedDate"]).AddMonths(3);
            }
            else if (dr["Repeats"].ToString() == "Half-Yearly")
            {
                nextOccurence = Convert.ToDateTime(dr["ProcessedDate"]).AddMonths(6);
            }
            else if (dr["Repeats"].ToString() == "Yearly")
            {
                nextOccurence = Convert.ToDateTime(dr["ProcessedDate"]).AddMonths(12);
            }

            // Only the schedule's date changes; the transaction that is due is not written into
            // any account here.
            dr["ProcessedDate"] = nextOccurence;
        }


        /// <summary>
        /// Rebuilds the pending list with one occurrence per schedule whose ProcessedDate is not
        /// after its End Date, dated at ProcessedDate. A BDTrans ID read before a rebuild refers to
        /// a row that no longer exists after it.
        /// </summary>
        public void UpdateBDTransTable()
        {
            GetDataTable("BillsDepositsTransTable").Rows.Clear();
            foreach (DataRow dr in GetDataTable("BillsDepositsTable").Rows)
            {
                // Every schedule needs both dates set, since Convert.ToDateTime throws on DBNull;
                // equal dates still produce an occurrence.
                if(Convert.ToDateTime(dr["ProcessedDate"])> Convert.ToDateTime(dr["End Date"]))
                {
                    continue;
                }
                DateTime nextOccurence = Convert.ToDateTime(dr["ProcessedDate"]);
                DataRow newRow = GetDataTable("BillsDepositsTransTable").NewRow();
                newRow["Trans ID"] = dr["Trans ID"];
                newRow["Occurence"] = nextOccurence;
                GetDataTable("BillsDepositsTransTable").Rows.Add(newRow);
            }
        }

        /// <summary>
        /// Buy adds Num Shares and Sell subtracts it; other codes such as Update are ignored.
        /// Example: Buy 100, Sell 30 and an Update give 70.
        /// </summary>
        public double GetTotalShares(string acctName)
        {
            double returnVal = 0;
            foreach (DataRow drow in GetDataTable(acctName).Rows)
            {
                if (drow["TransCode"].ToString() == "Buy")
                {
                    returnVal += Convert.ToDouble(drow["Num Shares"]);
                }
                else if (drow["TransCode"].ToString() == "Sell")
                {
                    returnVal -= Convert.ToDouble(drow["Num Shares"]);
                }
            }
            return returnVal;
        }

		public void AddPayeeTableRow(DataRow row)
		{
			// Clears an older payee of the same name first when DeletePayee allows it; the new row
			// is added whether or not that removal happened.
			DeletePayee(row["PayeeName"].ToString(),false);
			GetDataTable("PayeeTable").Rows.Add(row);
		}

		public void AddHeldAtTableRow(DataRow row)
		{
			GetDataTable("HeldAtTable").Rows.Add(row);
		}

		/// <summary>
		/// The first match wins; -1 when no payee has the name.
		/// </summary>
		public int GetPayeeId(string payeeName)
		{
			DataTable dataTable = GetDataTable("PayeeTable");
			
			foreach(DataRow dr in dataTable.Rows)
			{
				if(dr["PayeeName"].ToString() == payeeName)
				{
					return Convert.ToInt32(dr["Payee ID"]);
				}
			}
			//Not found, return -1
			return -1;
		}

		public int GetHeldAtId(string heldAtName)
		{
			DataTable dataTable = GetDataTable("HeldAtTable");
			
			foreach(DataRow dr in dataTable.Rows)
			{
				if(dr["Held At"].ToString() == heldAtName)
				{
					return Convert.ToInt32(dr["Held At ID"]);
				}
			}
			//Not found, return -1
			return -1;
		}

		/// <summary>
		/// Returns the first payee with the ID, or null; the exports and balance methods compare
		/// this name with account names.
		/// </summary>
		public string GetPayeeName(int payeeId)
		{
			DataTable dataTable = GetDataTable("PayeeTable");
			
			foreach(DataRow dr in dataTable.Rows)
			{
				if(Convert.ToInt32(dr["Payee ID"]) == payeeId)
				{
					return dr["PayeeName"].ToString();
				}
			}
			//Not found, return null
			return null;
		}
		/// <summary>
		/// True only for checking accounts; the name of a deposit or portfolio account gives false.
		/// </summary>
		public bool IsPayeeAnAccount(string payeeName)
		{
			DataTable dataTable = GetDataTable("AccountListTable");
			foreach(DataRow dr in dataTable.Rows)
			{
				if((dr["Account Type"].ToString() == "Checking") && (dr["Account Name"].ToString() == payeeName))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Returns false when the payee is in use, meaning any checking row or schedule has the ID
		/// in From or To, and true when it can be removed. Deposit and portfolio tables are not
		/// scanned.
		/// </summary>
		public bool IsPayeeBeingUsed(int pid, bool showMessage)
		{
			DataTable dataTable = GetDataTable("AccountListTable");
			foreach(DataRow accountRow in dataTable.Rows)
			{
				if(accountRow["Account Type"].ToString() == "Checking")
				{
					string currentAccountName = accountRow["Account Name"].ToString();
					foreach(DataRow tranRow in GetDataTable(currentAccountName).Rows)
					{
						
						// Convert.ToInt32 throws on DBNull, so every checking row needs From and
						// To; the table defaults both to 0.
						if((Convert.ToInt32(tranRow["From"]) == pid) || (Convert.ToInt32(tranRow["To"]) == pid))
						{
							if(showMessage==true)
							{
								MessageBox.Show(mmTextStrings.messageBoxPayeeIsBeingUsed,mmTextStrings.messageBoxHeader,MessageBoxButtons.OK,MessageBoxIcon.Information);
							}
							return false;
						}
					}
				}
			}

			foreach(DataRow tranRow in GetDataTable("BillsDepositsTable").Rows)
			{
						
				if((Convert.ToInt32(tranRow["From"]) == pid) || (Convert.ToInt32(tranRow["To"]) == pid))
				{
					if(showMessage==true)
					{
						MessageBox.Show(mmTextStrings.messageBoxPayeeIsBeingUsed,mmTextStrings.messageBoxHeader,MessageBoxButtons.OK,MessageBoxIcon.Information);
					}
					
					return false;
				}
			}

			return true;

		}

		/// <summary>
		/// Removes the payee only if its name is not an account and no checking row or schedule
		/// references its ID. It returns false on any refusal and when no payee has the name.
		/// </summary>
		public bool DeletePayee(string payeeName, bool showMessage)
		{
			DataTable dataTable = GetDataTable("AccountListTable");
			// Account names come first because each account also exists as a payee that transfers
			// point at.
			foreach(DataRow accountRow in dataTable.Rows)
			{
				if(payeeName == accountRow["Account Name"].ToString())
				{
					if(showMessage==true)
					{
						MessageBox.Show(mmTextStrings.messageBoxPayeeIsAccount,mmTextStrings.messageBoxHeader,MessageBoxButtons.OK,MessageBoxIcon.Information);
					}
					return false;
				}
			}
			// A name with no payee row skips the usage check and then reaches the final false.
			int pid = GetPayeeId(payeeName);
			if(pid != -1)
			{
				if(IsPayeeBeingUsed(pid,showMessage)== false)
				{
					return false;
				}
			}
			dataTable = GetDataTable("PayeeTable");
			foreach(DataRow dr in dataTable.Rows)
			{
				if(payeeName == dr["PayeeName"].ToString())
				{
					dataTable.Rows.Remove(dr);
					return true;
				}
			}
			//Not found, return false
			return false;
		}

		/// <summary>
		/// Removes the first row with this name; nothing checks whether the name is still in use.
		/// </summary>
		public bool DeleteHeldAt(string heldAtName)
		{
			DataTable dataTable = GetDataTable("HeldAtTable");
			
			foreach(DataRow dr in dataTable.Rows)
			{
				if(heldAtName == dr["Held At"].ToString())
				{
					dataTable.Rows.Remove(dr);
					return true;
				}
			}
			//Not found, return false
			return false;
		}

		public void AddDepositsRow(string acctName, DataRow row)
		{
			GetDataTable(acctName).Rows.Add(row);
		}

		/// <summary>
		/// Recomputes the running balance of every row in date order, starting from Initial
		/// Balance, stores it in each row's Balance column and returns the final value. Void rows
		/// get DBNull and leave the total unchanged.
		/// </summary>
		public double	UpdateBalanceOnCheckingAccount(string acctName)
		{
			string acctType = GetAccountType(acctName);
			double balance=0;
			DataRow accountRow = GetAccountDetails(acctName);
			string Filter = "";
			string Sort = "Date ASC";
			// GetAccountDetails returns null for a name not in AccountListTable, which makes this
			// line throw.
			double initialBalance = Convert.ToDouble(accountRow["Initial Balance"]);
			DataRow[] rows = GetDataTable(acctName).Select(Filter,Sort);
			balance = initialBalance;
            if(rows.Length > 0)
            {
                for(int i=0; i < rows.Length; i++)
                {
                    if(rows[i]["C"].ToString() != "V")
                    {
                        if(rows[i]["TransCode"].ToString() == "W")
                        {
                            balance -= (double)rows[i]["Trans Amount"];
                        }
                        else if(rows[i]["TransCode"].ToString() == "D")
                        {
                            balance += (double)rows[i]["Trans Amount"];
                        }
                        else if(rows[i]["TransCode"].ToString() == "T")
                        {
                            int fromId = Convert.ToInt32(rows[i]["From"]);
                            string fromName =GetPayeeName(fromId);
                            int toId = Convert.ToInt32(rows[i]["To"]);
                            string toName = GetPayeeName(toId);
                            // Both mirror rows carry the same From and To, so a transfer subtracts
                            // in the account that is the From payee and adds in the other.
                            if(fromName == acctName)
                            {
                                balance -= (double)rows[i]["Trans Amount"];
                            }
                            else
                            {
                                balance += (double)rows[i]["Trans Amount"];
                            }
                        }
                        // Rounds by formatting with F, which uses the culture's default decimal
                        // digits (two in many cultures), and parsing back in the same culture:
                        // 10.1 plus 20.2 gives 30.299999999999997, which is stored as 30.3.
                        balance = Convert.ToDouble(balance.ToString("F"));
                        rows[i]["Balance"] = balance;
                    }
                    else if(rows[i]["C"].ToString() == "V")
                    {
                        // Void rows show no balance, while a row with an unknown TransCode still
                        // gets the unchanged running value.
                        rows[i]["Balance"] = System.DBNull.Value;
                    }
                }
            }


			return balance;
		}

		/// <summary>
		/// Same walk as the running balance, but only rows with C equal to R count, and nothing is
		/// written back to the rows.
		/// </summary>
		public double	GetReconciledBalanceOnCheckingAccount(string acctName)
		{
			string acctType = GetAccountType(acctName);
			double balance=0;
			DataRow accountRow = GetAccountDetails(acctName);
			string Filter = "";
			string Sort = "Date ASC";
			double initialBalance = Convert.ToDouble(accountRow["Initial Balance"]);
			DataRow[] rows = GetDataTable(acctName).Select(Filter,Sort);
			balance = initialBalance;
			if(rows.Length > 0)
			{
				for(int i=0; i < rows.Length; i++)
				{
					if(rows[i]["C"].ToString() =="R")
					{
						if(rows[i]["TransCode"].ToString() == "W")
						{
							balance -= (double)rows[i]["Trans Amount"];
						}
						else if(rows[i]["TransCode"].ToString() == "D")
						{
							balance += (double)rows[i]["Trans Amount"];
						}
						else if(rows[i]["TransCode"].ToString() == "T")
						{
							int fromId = Convert.ToInt32(rows[i]["From"]);
							string fromName =GetPayeeName(fromId);
							int toId = Convert.ToInt32(rows[i]["To"]);
							string toName = GetPayeeName(toId);
							if(fromName == acctName)
							{
								balance -= (double)rows[i]["Trans Amount"];
							}
							else
							{
								balance += (double)rows[i]["Trans Amount"];
							}
						}
						balance = Convert.ToDouble(balance.ToString("F"));
					}
				}
			}
            
			return balance;
		}

		/// <summary>
		/// Sums Total Shares times Current Price over the summary rows; 10 at 5.00 and 4 at 2.50
		/// give 60.00.
		/// </summary>
		public double GetBalanceOnPortfolioAccount(string acctName)
		{
			double returnVal = 0;
			DataTable dataTable = GetDataTable(acctName);
			foreach(DataRow dr in dataTable.Rows)
			{
				returnVal += Convert.ToDouble(dr["Total Shares"])*Convert.ToDouble(dr["Current Price"]);
			}
			return returnVal;
		}

		/// <summary>
		/// Adds the signed total of one category's non-void rows dated within from..to (inclusive)
		/// to amount. amount is not reset, so several accounts can be summed into one variable;
		/// subCategId -1 takes every subcategory.
		/// </summary>
		public void GetCategoryAmount(int categId, int subCategId, string acctName, DateTime from, DateTime to, ref double amount)
		{
			// DataTable.Select evaluates this against the Int32 Category column, so rows with no
			// category never match.
			string Filter = "Category = " + categId.ToString();
			string Sort = "Date ASC";
			DataRow[] rows = GetDataTable(acctName).Select(Filter, Sort);
			if(rows.Length > 0)
			{
				for(int i=0; i < rows.Length; i++)
				{
					if((Convert.ToDateTime(rows[i]["Date"]) <= to) && (Convert.ToDateTime(rows[i]["Date"]) >= from))
					{
						// When a specific subcategory is asked for, rows that have none are
						// skipped rather than compared.
						if(subCategId == -1 || ((rows[i]["Sub Category"] != System.DBNull.Value) && (Convert.ToInt32(rows[i]["Sub Category"]) == subCategId)))
						{
							if(rows[i]["C"].ToString() != "V")
							{
								if(rows[i]["TransCode"].ToString() == "W")
								{
									amount -= (double)rows[i]["Trans Amount"];
								}
								else if(rows[i]["TransCode"].ToString() == "D")
								{
									amount += (double)rows[i]["Trans Amount"];
								}
								else if(rows[i]["TransCode"].ToString() == "T")
								{
									int fromId = Convert.ToInt32(rows[i]["From"]);
									string fromName =GetPayeeName(fromId);
									int toId = Convert.ToInt32(rows[i]["To"]);
									string toName = GetPayeeName(toId);
									if(fromName == acctName)
									{
										amount -= (double)rows[i]["Trans Amount"];
									}
									else
									{
										amount += (double)rows[i]["Trans Amount"];
									}
								}
							}
						}
					}
				}
			}
		}
		/// <summary>
		/// Accumulates into income and expense without resetting them. Amounts are added as
		/// positive numbers to their side, so a 30.00 withdrawal adds 30.00 to expense; void rows
		/// and rows outside from..to are left out.
		/// </summary>
		public void GetCheckingIncomeExpense(string acctName, DateTime from, DateTime to, ref double income, ref double expense)
		{
			string acctType = GetAccountType(acctName);
			string Filter = "";
			string Sort = "Date ASC";
			DataRow[] rows = GetDataTable(acctName).Select(Filter,Sort);
			if(rows.Length > 0)
			{
				for(int i=0; i < rows.Length; i++)
				{
					if((Convert.ToDateTime(rows[i]["Date"]) <= to) && (Convert.ToDateTime(rows[i]["Date"]) >= from))
					{
						if(rows[i]["C"].ToString() != "V")
						{
							if(rows[i]["TransCode"].ToString() == "W")
							{
								expense += (double)rows[i]["Trans Amount"];
							}
							else if(rows[i]["TransCode"].ToString() == "D")
							{
								income += (double)rows[i]["Trans Amount"];
							}
							else if(rows[i]["TransCode"].ToString() == "T")
							{
								int fromId = Convert.ToInt32(rows[i]["From"]);
								string fromName =GetPayeeName(fromId);
								int toId = Convert.ToInt32(rows[i]["To"]);
								string toName = GetPayeeName(toId);
								// A transfer counts as expense in the From account and as income
								// in the other account.
								if(fromName == acctName)
								{
									expense += (double)rows[i]["Trans Amount"];
								}
								else
								{
									income += (double)rows[i]["Trans Amount"];
								}
							}
						}
					}
				}
			}
		}
		public void GetAccountIncomeExpense(string acctName, DateTime from, DateTime to, ref double income, ref double expense)
		{
			string acctType = GetAccountType(acctName);
			// Both totals are reset here, so unlike the helper this gives per-account values; only
			// checking accounts add anything, and deposits and portfolios leave 0.
			income = 0;
			expense =0;
			switch(acctType)
			{
				case "Checking":
					GetCheckingIncomeExpense(acctName, from, to, ref income, ref expense);
					break;
				case "Deposits":
					break;
				case "Portfolio":
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Dispatches on account type. For checking it rewrites every row's Balance as a side
		/// effect; unknown or missing accounts give 0.
		/// </summary>
		public double	GetAccountBalance(string acctName)
		{
			string acctType = GetAccountType(acctName);
			double balance=0;
			switch(acctType)
			{
				case "Checking":
					balance = UpdateBalanceOnCheckingAccount(acctName);
					break;
				case "Deposits":
					// A deposit account's balance is the sum of its Deposit Amount values; the
					// direct cast needs each one to be a non-null double.
					int numRows = GetDataTable(acctName).Rows.Count;
					if(numRows>0)
					{
						foreach(DataRow drow in GetDataTable(acctName).Rows)
						{
							balance += (double)drow["Deposit Amount"];
						}
					}
					break;
				case "Portfolio":
					balance = GetBalanceOnPortfolioAccount(acctName);
					break;
				default:
					break;
			}
			
			return balance;
		}

		public DateTime	GetAccountImportantDate(string acctName)
		{
			string acctType = GetAccountType(acctName);
			// DateTime(0) is DateTime.MinValue, and it is what comes back for every case except a
			// deposit account with rows.
			DateTime maturityDate = new DateTime(0);
			switch(acctType)
			{
				case "Checking":
					break;
				case "Deposits":
                    int numRows = GetDataTable(acctName).Rows.Count;
                    if(numRows>0)
                    {
                        foreach(DataRow drow in GetDataTable(acctName).Rows)
                        {
                            // Each row overwrites the previous value, so the last row in table
                            // order decides the date.
                            maturityDate = (DateTime)drow["Maturity Date"];
                        }
                    }
					break;
				case "Portfolio":
				case "StockInvestment":
					break;
				default:
					break;
			}
			
			return maturityDate;
		}

        /// <summary>
        /// Downloads a quote for one symbol and returns the second comma-separated field, parsed
        /// with the invariant culture; a reply with fewer than five fields throws. Example: a reply
        /// a,12.34,b,c,d returns 12.34.
        /// </summary>
        public double GetStockPriceFromWeb(string stockSymbol)
        {
            StringBuilder sb = new StringBuilder();
            byte[] buf = new byte[8192];
            // The symbol is appended to the configured URL as given, followed by a fixed query
            // suffix.
            HttpWebRequest request = (HttpWebRequest) WebRequest.Create(mmEnvironmentSettings.stockQuoteUrl + stockSymbol + "&f=sl1d1t1c1ohgv&e=.csv");

            HttpWebResponse response = (HttpWebResponse) request.GetResponse();
            Stream resStream = response.GetResponseStream();
            string tempString = null;
            int count = 0;

			// Reads 8192-byte chunks until Read returns 0, decoding each chunk as ASCII, which
			// turns any byte above 127 into a question mark.
			do
			{
				// fill the buffer with data
				count = resStream.Read(buf, 0, buf.Length);
				// make sure we read some data
				if (count != 0)
				{

					// translate from bytes to ASCII text
					tempString = Encoding.ASCII.GetString(buf, 0, count);

					// continue building the string
					sb.Append(tempString);
				}
			}
			while (count > 0); // any more data to read?
			resStream.Close();
			response.Close();

            string StockQuoteResult = sb.ToString();

            string[] stockStrs = StockQuoteResult.Split(new char[] { ',' });
			if(stockStrs.Length < 5)
			{
				throw new Exception("Unable to get data");
			}
            return Convert.ToDouble(stockStrs[1], CultureInfo.InvariantCulture);
        }

		/// <summary>
		/// For each investment with a symbol, fetches a price, logs it as an Update row dated today
		/// in the investment's table and refreshes the summary row. It returns false at the first
		/// failure, keeping the updates already made.
		/// </summary>
		public bool updateStockPricesFromWeb(string portfolioName)
		{
			DataTable portfolioDT = GetDataTable(portfolioName);
			foreach(DataRow portfolioRow in portfolioDT.Rows)
			{
				string stockSymbol = portfolioRow["Symbol"].ToString();
				// Investments without a symbol are skipped without any request.
				if(stockSymbol == "")
				{
					continue;
				}
				try
				{
					string acctName = portfolioRow["Account Name"].ToString();
					double currPrice = this.GetStockPriceFromWeb(stockSymbol);
					// A zero or negative price is ignored, leaving that investment unchanged.
					if(currPrice <= 0)
					{
						continue;
					}
					DataRow tmpRow = GetDataTable(acctName).NewRow();
					tmpRow["Date"] = DateTime.Today;
					// GetTotalShares ignores Update rows, so only the price changes;
					// UpdateInvestmentSummary then takes this row as the latest unless another row
					// is dated later.
					tmpRow["TransCode"] = "Update";
					tmpRow["Price Per Share"] = currPrice;

					GetDataTable(acctName).Rows.Add(tmpRow);

					// Only cell values of portfolioDT change here, not its row collection, so the
					// surrounding foreach can continue.
					UpdateInvestmentSummary( acctName, portfolioName);
				}
				catch
				{
					mmUtility.showMessageBox("Unknown error when trying to download updates from web!");
					return false;
				}
			}
			return true;
		}

	}
}
