using System;
using System.Configuration;
using System.IO;

namespace MoneyManager
{
	/// <summary>
	/// Paths and settings of the program: the style file of the HTML export, the settings file and
	/// the address of the stock quote server (appSettings "StockQuoteUrl" of the program's config).
	/// </summary>
	public class mmEnvironmentSettings
	{
		public static string htmlStyleHeader = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "mmStyleHeader.txt");
		public static string iniFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "MoneyManager.ini");
		public static string stockQuoteUrl = ConfigurationManager.AppSettings["StockQuoteUrl"] ?? "http://finance.yahoo.com/d/quotes.csv?s=";
	}
}
