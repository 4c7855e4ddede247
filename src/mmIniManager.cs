/*
 * Keeps string key/value settings in a one-table DataSet, loaded from and saved to an XML file
 * that carries its own schema. The constructor reads the file if it exists. It creates
 * KeyValueTable when the file is missing or yields no tables. With SaveAuto set, it hooks process
 * exit to write back to the file name held at that time. Lookups and deletes scan rows in order
 * for the first exact key match.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.IO;
using System.Xml;
using System.Text;

namespace MoneyManager
{
	public class mmIniManager
	{
		#region Variable Declaration
		public DataSet ds;
		public string	fileName;
		private bool	saveAuto;
		#endregion
		#region Constructors
		public mmIniManager(string FileName, bool SaveAuto) {
			fileName = FileName;
			saveAuto = SaveAuto;

			if (File.Exists(fileName))
			{
				ds = new DataSet("mmIniManager");
				FileStream fileStream=new FileStream(fileName,FileMode.Open);

				XmlTextReader xr = new XmlTextReader(fileStream);
				try
				{
					// ReadSchema restores the schema written by save, so Key's uniqueness comes
					// back with the data.
					ds.ReadXml(xr, XmlReadMode.ReadSchema );                
				}
				finally
				{
					xr.Close();
				}
				// Creating the table here means later lookups of KeyValueTable by name find it.
				if (ds.Tables.Count == 0 ) addKeyListTable();
			}
			else
			{
				ds = new DataSet("mmIniManager");
				addKeyListTable();
			}
			// Saved when the process exits, which a finalizer is not sure to see.
			if (saveAuto) {
				AppDomain.CurrentDomain.ProcessExit += delegate { save(fileName) ; };
			}
		}
		private void addKeyListTable() {
			// Create a DataTable to track the Key/Value pairs.

			DataTable table = new DataTable("KeyValueTable");
			DataColumn column;
			// Create new DataColumn, set DataType, ColumnName and Unique. 
			column = new DataColumn("Key");
			column.DataType = System.Type.GetType("System.String");
			// With Unique set, adding a second row with the same key throws, which is why
			// addKeyValue deletes first.
			column.Unique = true;
			DataColumn column2 = new DataColumn("Value");
			column2.DataType = System.Type.GetType("System.String");
			table.Columns.Add(column);
			table.Columns.Add(column2);
			ds.Tables.Add(table);
		}
		#endregion
		#region KeyList Methods
		public void addKeyValue(string key, string Value) {
			// For example, adding ("a","1") and then ("a","2") leaves one row holding "2".
			if (getKeyValue(key)!= null) {
				deleteKeyValue(key);
			}
			DataRow dr;	
			dr= ds.Tables["KeyValueTable"].NewRow();
			dr["Key"] = key;
			dr["Value"] = Value;
			ds.Tables["KeyValueTable"].Rows.Add(dr);
		}

		public string getKeyValue(string key) {
			foreach (DataRow dr in ds.Tables["KeyValueTable"].Rows){
				if ((string)dr["Key"]==key) {
					return dr["Value"].ToString();
				}
			}
			// A null return marks a missing key, which is distinct from a stored empty value.
			return null;
		}
		public void deleteKeyValue(string key) {
			foreach (DataRow dr in ds.Tables["KeyValueTable"].Rows){
				if ((string)dr["Key"]==key) {
					ds.Tables["KeyValueTable"].Rows.Remove(dr);
					// Returning right after Remove stops the foreach before it moves on through
					// the changed row collection.
					return;
				}
			}		
		}
		#endregion
		#region saveQuit
		public void save(string fileName) {
			// FileMode.Create replaces any existing file, so each save writes the whole table.
			FileStream fileStream=new FileStream(fileName,FileMode.Create);
			XmlTextWriter xw = new XmlTextWriter(fileStream, System.Text.Encoding.Unicode);
			ds.WriteXml(xw, XmlWriteMode.WriteSchema);			
			xw.Close();
		}
		#endregion
	}
}
