using System;
using System.Windows.Forms;

namespace MoneyManager
{
	/// <summary>
	/// Message boxes and the number formatting and checks that the screens share.
	/// </summary>
	public class mmUtility
	{
		public static void showMessageBox(string text)
		{
			MessageBox.Show(text, mmTextStrings.messageBoxHeader, MessageBoxButtons.OK, MessageBoxIcon.Information);
		}

		/// <summary>
		/// Two decimals with group separators, for screens: 1234.5 gives "1,234.50".
		/// </summary>
		public static string mmGetStringFromNumber(double number)
		{
			return number.ToString("N2");
		}

		/// <summary>
		/// Two decimals without group separators, so the text can fill a CSV field: "1234.50".
		/// </summary>
		public static string mmGetNFStringFromNumber(double number)
		{
			return number.ToString("F2");
		}

		/// <summary>
		/// Text for one CSV field: text holding a comma, a quote or a line break is put in quotes,
		/// its quotes doubled, so the columns after it stay in place.
		/// </summary>
		public static string mmGetCSVField(string text)
		{
			if (text.IndexOfAny(new char[] {',', '"', '\r', '\n'}) < 0)
			{
				return text;
			}
			return "\"" + text.Replace("\"", "\"\"") + "\"";
		}

		/// <summary>
		/// False for blank or non-numeric text; the message is shown then when show is true.
		/// </summary>
		public static bool mmIsStringDouble(string text, string message, bool show)
		{
			double number;
			if (text != null && text.Trim() != "" && Double.TryParse(text, System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowThousands, null, out number))
			{
				return true;
			}
			if (show)
			{
				showMessageBox(message);
			}
			return false;
		}

		public static double mmGetDouble(string text)
		{
			return Double.Parse(text, System.Globalization.NumberStyles.Any);
		}
	}
}
