using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]
[assembly: MoneyManager.Tests.CloseForms]

namespace MoneyManager.Tests
{
	/// <summary>Closes every window a test left open.</summary>
	public class CloseForms : Xunit.Sdk.BeforeAfterTestAttribute
	{
		public override void After(MethodInfo methodUnderTest)
		{
			foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
				form.Dispose();
		}
	}

	/// <summary>Drives the program's forms as a user would: finds controls by name, answers
	/// message boxes, and makes temporary files.</summary>
	static class UI
	{
		public static T Find<T>(Control root, string name) where T : Control
		{
			return (T)root.Controls.Find(name, true).Single();
		}

		public static void Set(Control root, string name, string text)
		{
			Find<Control>(root, name).Text = text;
		}

		public static void Click(Control root, string name)
		{
			Find<Button>(root, name).PerformClick();
		}

		/// <summary>Runs the action while every message box it opens is answered; returns the
		/// messages shown.</summary>
		public static List<string> Answering(DialogResult answer, Action action)
		{
			List<string> shown = new List<string>();
			Timer timer = new Timer();
			timer.Interval = 50;
			timer.Tick += delegate
			{
				foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList())
				{
					FieldInfo text = box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
					shown.Add((string)text.GetValue(box));
					Button button = box.Controls.OfType<Button>().FirstOrDefault(b => b.Text.Replace("&", "") == answer.ToString());
					if (button != null)
						button.PerformClick();
					else
						box.Close();
				}
			};
			timer.Start();
			try { action(); }
			finally { timer.Stop(); timer.Dispose(); }
			return shown;
		}

		/// <summary>Runs the action; each dialog of type T that it opens is handed to fill, which
		/// enters the user's input and presses a button.</summary>
		public static void WithDialog<T>(Action<T> fill, Action action) where T : Form
		{
			List<T> handled = new List<T>();
			Timer timer = new Timer();
			timer.Interval = 50;
			timer.Tick += delegate
			{
				// A dialog is filled once its modal loop runs, when it has its window.
				foreach (T dialog in Application.OpenForms.OfType<T>().Where(f => f.Modal && f.IsHandleCreated && !handled.Contains(f)).ToList())
				{
					handled.Add(dialog);
					fill(dialog);
				}
			};
			timer.Start();
			try { action(); }
			finally { timer.Stop(); timer.Dispose(); }
		}

		/// <summary>The data the main window has open.</summary>
		public static MoneyMgr Manager(frmMain main)
		{
			return (MoneyMgr)typeof(frmMain).GetField("mgr", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(main);
		}

		/// <summary>Sends a key to a control as if the user pressed it there.</summary>
		public static void Key(Control control, Keys key)
		{
			control.GetType().GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] {new KeyEventArgs(key)});
		}

		/// <summary>Clicks a grid cell with the mouse.</summary>
		public static void ClickCell(SourceGrid2.Grid grid, int row, int column)
		{
			int x = 2;
			for (int c = 0; c < column; c++)
				x += grid.Columns[c].Width;
			MouseEventArgs e = new MouseEventArgs(MouseButtons.Left, 1, x, row * 20 + 2, 0);
			foreach (string handler in new[] {"OnMouseDown", "OnMouseClick"})
				grid.GetType().GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(grid, new object[] {e});
		}

		/// <summary>Puts a screen in a shown window, as the main window's content area does.</summary>
		public static T Host<T>(T screen) where T : Control
		{
			Form host = new Form();
			host.ClientSize = new System.Drawing.Size(672, 576);
			screen.Dock = DockStyle.Fill;
			host.Controls.Add(screen);
			host.Show();
			return screen;
		}

		public static List<string> Messages(Action action)
		{
			return Answering(DialogResult.OK, action);
		}

		/// <summary>Runs the action under a culture that writes 1.234,5 for 1234.5.</summary>
		public static void InCommaCulture(Action action)
		{
			System.Globalization.CultureInfo culture = (System.Globalization.CultureInfo)System.Globalization.CultureInfo.GetCultureInfo("en-US").Clone();
			culture.NumberFormat.NumberDecimalSeparator = ",";
			culture.NumberFormat.NumberGroupSeparator = ".";
			System.Globalization.CultureInfo saved = System.Threading.Thread.CurrentThread.CurrentCulture;
			System.Threading.Thread.CurrentThread.CurrentCulture = culture;
			try { action(); }
			finally { System.Threading.Thread.CurrentThread.CurrentCulture = saved; }
		}

		public static string TempFile(string extension)
		{
			return Path.Combine(Path.GetTempPath(), "mmtest-" + Guid.NewGuid().ToString("N") + extension);
		}

		/// <summary>Creates an account through the account dialog, as Accounts > New Account does.</summary>
		public static void NewAccount(MoneyMgr mgr, string name, string type, string initialBalance)
		{
			frmCheckingAccountDetails dialog = new frmCheckingAccountDetails(mgr, null, null);
			dialog.Show();
			Set(dialog, "textBoxName", name);
			Find<ComboBox>(dialog, "flatComboBoxType").Text = type;
			Set(dialog, "textBoxInitBal", initialBalance);
			Click(dialog, "buttonOK");
			dialog.Dispose();
		}
	}
}
