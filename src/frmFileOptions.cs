/*
 * Collects a password and a compression choice for a data file. The caller reads them through
 * Password and Compress after ShowDialog, and OK and Cancel close the dialog through their
 * DialogResult.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace MoneyManager
{
	/// <summary>
	/// Asks how a data file is stored: its password (blank when it is not encrypted) and whether
	/// it is compressed.
	/// </summary>
	public class frmFileOptions : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label labelPassword;
		private System.Windows.Forms.TextBox textBoxPassword;
		private System.Windows.Forms.CheckBox checkBoxCompress;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;

		public frmFileOptions()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Returned untrimmed; per the label, blank means the file is not encrypted.
		/// </summary>
		public string Password
		{
			get { return textBoxPassword.Text; }
		}

		public bool Compress
		{
			get { return checkBoxCompress.Checked; }
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.labelPassword = new System.Windows.Forms.Label();
			this.textBoxPassword = new System.Windows.Forms.TextBox();
			this.checkBoxCompress = new System.Windows.Forms.CheckBox();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// labelPassword
			// 
			this.labelPassword.Location = new System.Drawing.Point(8, 16);
			this.labelPassword.Name = "labelPassword";
			this.labelPassword.Size = new System.Drawing.Size(232, 16);
			this.labelPassword.Text = "Password (leave blank if not encrypted)";
			// 
			// textBoxPassword
			// 
			this.textBoxPassword.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.textBoxPassword.Location = new System.Drawing.Point(8, 40);
			this.textBoxPassword.Name = "textBoxPassword";
			this.textBoxPassword.PasswordChar = '*';
			this.textBoxPassword.Size = new System.Drawing.Size(232, 20);
			this.textBoxPassword.TabIndex = 0;
			// 
			// checkBoxCompress
			// 
			this.checkBoxCompress.Location = new System.Drawing.Point(8, 72);
			this.checkBoxCompress.Name = "checkBoxCompress";
			this.checkBoxCompress.Size = new System.Drawing.Size(232, 24);
			this.checkBoxCompress.TabIndex = 1;
			this.checkBoxCompress.Text = "Compressed";
			// 
			// buttonOK
			// 
			this.buttonOK.BackColor = System.Drawing.Color.SlateGray;
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.buttonOK.ForeColor = System.Drawing.Color.Cornsilk;
			this.buttonOK.Location = new System.Drawing.Point(88, 104);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.TabIndex = 2;
			this.buttonOK.Text = "OK";
			// 
			// buttonCancel
			// 
			this.buttonCancel.BackColor = System.Drawing.Color.SlateGray;
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.buttonCancel.ForeColor = System.Drawing.Color.Cornsilk;
			this.buttonCancel.Location = new System.Drawing.Point(168, 104);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.TabIndex = 3;
			this.buttonCancel.Text = "Cancel";
			// 
			// frmFileOptions
			// 
			this.AcceptButton = this.buttonOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.SystemColors.InactiveCaptionText;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(248, 136);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
				this.labelPassword,
				this.textBoxPassword,
				this.checkBoxCompress,
				this.buttonOK,
				this.buttonCancel});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmFileOptions";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "File Options";
			this.ResumeLayout(false);
		}
		#endregion
	}
}
