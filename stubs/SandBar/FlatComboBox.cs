// Stand-in for the TD.SandBar control library, which no package registry serves: only the flat
// combo box that the program's screens use, as a plain Windows Forms ComboBox.
namespace TD.SandBar
{
	public class FlatComboBox : System.Windows.Forms.ComboBox
	{
	}
}
