using System.Drawing;

namespace MoneyManager
{
	/// <summary>
	/// Colours the screens share.
	/// </summary>
	public class mmColorSettings
	{
		public static Color dataGridSelBackColor = Color.LightSteelBlue;
	}
}
