/*
 * A dialog for editing categories and their sub categories, which are held in DataTables owned by
 * a MoneyMgr, and for optionally picking one of them. A category row is found by comparing its
 * "Category Name" with the list text, and its "Category ID" is the key to its sub category rows.
 * Each add or delete changes the tables directly, then rebuilds both lists through
 * InitCategoryScreen, and then reselects the category that was changed. When shown with
 * showUseSelected true, the pick is handed back in selectedCategory as "Category" or "Category :
 * SubCategory".
 */
namespace MoneyManager
{
	using System;
	using System.Data;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;

	public class frmCategories : System.Windows.Forms.Form
	{
		private System.Windows.Forms.ListBox lstCateg;
		private System.Windows.Forms.ListBox lstSubCateg;
		private System.Windows.Forms.Button btnAddCateg;
		private System.Windows.Forms.Button btnDelCateg;
		private System.Windows.Forms.Button btnAddSubCateg;
		private System.Windows.Forms.Button btnDelSubCateg;
		private System.Windows.Forms.TextBox txtCategory;
		private System.Windows.Forms.TextBox txtSubCategory;
		private System.Windows.Forms.Label lblCategory;
		private System.Windows.Forms.Label lblSubCategory;
		/// <summary>
		/// Supplies the category and sub category tables; every edit made here is written straight
		/// into them.
		/// </summary>
		private MoneyMgr mgr;
		private bool showUse;
		private System.Windows.Forms.Button buttonUseSelected;
   
		/// <summary>
		/// The caller reads this after the form closes; it stays null unless the Use button finds a
		/// selected category.
		/// </summary>
		public string selectedCategory;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public frmCategories(MoneyMgr Mgr, bool showUseSelected)
		{
			// This must run before the button below is hidden, since it creates buttonUseSelected.
			InitializeComponent();
			
			mgr = Mgr;
			showUse = showUseSelected;
   
			if(!showUse)
				buttonUseSelected.Visible = false;
   
			selectedCategory = null;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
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
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(frmCategories));
			this.lstCateg = new System.Windows.Forms.ListBox();
			this.lstSubCateg = new System.Windows.Forms.ListBox();
			this.btnAddCateg = new System.Windows.Forms.Button();
			this.btnDelCateg = new System.Windows.Forms.Button();
			this.btnAddSubCateg = new System.Windows.Forms.Button();
			this.btnDelSubCateg = new System.Windows.Forms.Button();
			this.txtCategory = new System.Windows.Forms.TextBox();
			this.txtSubCategory = new System.Windows.Forms.TextBox();
			this.lblCategory = new System.Windows.Forms.Label();
			this.lblSubCategory = new System.Windows.Forms.Label();
			this.buttonUseSelected = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lstCateg
			// 
			this.lstCateg.Font = new System.Drawing.Font("Verdana", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lstCateg.Location = new System.Drawing.Point(8, 61);
			this.lstCateg.Name = "lstCateg";
			this.lstCateg.Size = new System.Drawing.Size(256, 238);
			this.lstCateg.TabIndex = 0;
			this.lstCateg.SelectedIndexChanged += new System.EventHandler(this.lstCateg_SelectedIndexChanged);
			// 
			// lstSubCateg
			// 
			this.lstSubCateg.Font = new System.Drawing.Font("Verdana", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lstSubCateg.Location = new System.Drawing.Point(280, 64);
			this.lstSubCateg.Name = "lstSubCateg";
			this.lstSubCateg.Size = new System.Drawing.Size(256, 238);
			this.lstSubCateg.TabIndex = 1;
			// 
			// btnAddCateg
			// 
			this.btnAddCateg.BackColor = System.Drawing.Color.SlateGray;
			this.btnAddCateg.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnAddCateg.ForeColor = System.Drawing.Color.Cornsilk;
			this.btnAddCateg.Location = new System.Drawing.Point(160, 29);
			this.btnAddCateg.Name = "btnAddCateg";
			this.btnAddCateg.Size = new System.Drawing.Size(48, 24);
			this.btnAddCateg.TabIndex = 2;
			this.btnAddCateg.Text = "Add";
			this.btnAddCateg.Click += new System.EventHandler(this.btnAddCateg_Click);
			// 
			// btnDelCateg
			// 
			this.btnDelCateg.BackColor = System.Drawing.Color.SlateGray;
			this.btnDelCateg.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnDelCateg.ForeColor = System.Drawing.Color.Cornsilk;
			this.btnDelCateg.Location = new System.Drawing.Point(208, 29);
			this.btnDelCateg.Name = "btnDelCateg";
			this.btnDelCateg.Size = new System.Drawing.Size(56, 24);
			this.btnDelCateg.TabIndex = 3;
			this.btnDelCateg.Text = "Delete";
			this.btnDelCateg.Click += new System.EventHandler(this.btnDelCateg_Click);
			// 
			// btnAddSubCateg
			// 
			this.btnAddSubCateg.BackColor = System.Drawing.Color.SlateGray;
			this.btnAddSubCateg.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnAddSubCateg.ForeColor = System.Drawing.Color.Cornsilk;
			this.btnAddSubCateg.Location = new System.Drawing.Point(432, 32);
			this.btnAddSubCateg.Name = "btnAddSubCateg";
			this.btnAddSubCateg.Size = new System.Drawing.Size(48, 24);
			this.btnAddSubCateg.TabIndex = 4;
			this.btnAddSubCateg.Text = "Add";
			this.btnAddSubCateg.Click += new System.EventHandler(this.btnAddSubCateg_Click);
			// 
			// btnDelSubCateg
			// 
			this.btnDelSubCateg.BackColor = System.Drawing.Color.SlateGray;
			this.btnDelSubCateg.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnDelSubCateg.ForeColor = System.Drawing.Color.Cornsilk;
			this.btnDelSubCateg.Location = new System.Drawing.Point(480, 32);
			this.btnDelSubCateg.Name = "btnDelSubCateg";
			this.btnDelSubCateg.Size = new System.Drawing.Size(56, 24);
			this.btnDelSubCateg.TabIndex = 5;
			this.btnDelSubCateg.Text = "Delete";
			this.btnDelSubCateg.Click += new System.EventHandler(this.btnDelSubCateg_Click);
			// 
			// txtCategory
			// 
			this.txtCategory.Font = new System.Drawing.Font("Verdana", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.txtCategory.Location = new System.Drawing.Point(8, 29);
			this.txtCategory.Name = "txtCategory";
			this.txtCategory.Size = new System.Drawing.Size(136, 21);
			this.txtCategory.TabIndex = 6;
			this.txtCategory.Text = "";
			// 
			// txtSubCategory
			// 
			this.txtSubCategory.Font = new System.Drawing.Font("Verdana", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.txtSubCategory.Location = new System.Drawing.Point(280, 32);
			this.txtSubCategory.Name = "txtSubCategory";
			this.txtSubCategory.Size = new System.Drawing.Size(136, 21);
			this.txtSubCategory.TabIndex = 7;
			this.txtSubCategory.Text = "";
			// 
			// lblCategory
			// 
			this.lblCategory.Font = new System.Drawing.Font("Verdana", 9.75f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblCategory.Location = new System.Drawing.Point(8, 5);
			this.lblCategory.Name = "lblCategory";
			this.lblCategory.Size = new System.Drawing.Size(72, 16);
			this.lblCategory.TabIndex = 8;
			this.lblCategory.Text = "Category";
			// 
			// lblSubCategory
			// 
			this.lblSubCategory.Font = new System.Drawing.Font("Verdana", 9.75f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblSubCategory.Location = new System.Drawing.Point(280, 8);
			this.lblSubCategory.Name = "lblSubCategory";
			this.lblSubCategory.Size = new System.Drawing.Size(112, 16);
			this.lblSubCategory.TabIndex = 9;
			this.lblSubCategory.Text = "Sub Category";
			// 
			// buttonUseSelected
			// 
			this.buttonUseSelected.BackColor = System.Drawing.Color.SlateGray;
			this.buttonUseSelected.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.buttonUseSelected.ForeColor = System.Drawing.Color.Cornsilk;
			this.buttonUseSelected.Location = new System.Drawing.Point(376, 320);
			this.buttonUseSelected.Name = "buttonUseSelected";
			this.buttonUseSelected.Size = new System.Drawing.Size(168, 24);
			this.buttonUseSelected.TabIndex = 10;
			this.buttonUseSelected.Text = "Use Selected Category";
			this.buttonUseSelected.Click += new System.EventHandler(this.buttonUseSelected_Click);
			// 
			// frmCategories
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.BackColor = System.Drawing.SystemColors.InactiveCaptionText;
			this.ClientSize = new System.Drawing.Size(546, 352);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
				this.buttonUseSelected,
				this.lblSubCategory,
				this.lblCategory,
				this.txtSubCategory,
				this.txtCategory,
				this.btnDelSubCateg,
				this.btnAddSubCateg,
				this.btnDelCateg,
				this.btnAddCateg,
				this.lstSubCateg,
				this.lstCateg});
			this.Font = new System.Drawing.Font("Verdana", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmCategories";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Organize Categories";
			this.Load += new System.EventHandler(this.frmCategories_Load);
			this.ResumeLayout(false);

		}
		#endregion

		private void frmCategories_Load(object sender, System.EventArgs e)
		{
			InitCategoryScreen();
		}

		private void lstCateg_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Clearing first means a category with no sub categories, or no matching row, leaves
			// the sub list empty.
			lstSubCateg.Items.Clear();
			// Clearing the category list leaves no item selected.
			if(lstCateg.SelectedItem == null) return;
			string category = lstCateg.SelectedItem.ToString();
			// If no row has this name, the ID stays 0 and the sub categories of ID 0 are
			// requested.
			int categoryID = 0;
			foreach(DataRow row in mgr.GetDataTable("CategoryTable").Rows)
			{
				if(row["Category Name"].ToString() == category)
				{
					categoryID = (int)row["Category ID"];
					break;
				}
			}
			DataRow[] subCategories = mgr.GetSubCategories(categoryID);
			if(subCategories != null)
			{
				for(int i = 0; i < subCategories.Length; i++)
				{
					lstSubCateg.Items.Add(subCategories[i]["SubCategory Name"].ToString());
				}
			}
		}

		private void btnAddCateg_Click(object sender, System.EventArgs e)
		{
			string category = txtCategory.Text;
			// Duplicates are found by exact, case-sensitive comparison, so "Food" and "food" can
			// both be added.
			if(category == "") return;
			foreach(DataRow row in mgr.GetDataTable("CategoryTable").Rows)
			{
				if(row["Category Name"].ToString() == category)
				{
					mmUtility.showMessageBox("Category already exists!");
					return;
				}
			}
			DataRow newCategory = mgr.GetDataTable("CategoryTable").NewRow();
			newCategory["Category Name"] = category;
			mgr.GetDataTable("CategoryTable").Rows.Add(newCategory);
			// InitCategoryScreen selects the first category, so the loop below moves the selection
			// to the new one, which also loads its sub categories through SelectedIndexChanged.
			InitCategoryScreen();
			for(int i = 0; i < lstCateg.Items.Count; i++)
			{
				if(lstCateg.Items[i].ToString() == category)
				{
					lstCateg.SelectedIndex = i;
					break;
				}
			}
		}

		private void btnAddSubCateg_Click(object sender, System.EventArgs e)
		{
			if(lstCateg.SelectedItem == null) return;
			// Empty input is ignored silently, as for categories.
			if(txtSubCategory.Text == "") return;
			string category = lstCateg.SelectedItem.ToString();
			int categoryID = 0;
			foreach(DataRow row in mgr.GetDataTable("CategoryTable").Rows)
			{
				if(row["Category Name"].ToString() == category)
				{
					categoryID = (int)row["Category ID"];
					break;
				}
			}
			// Duplicates are checked only within the chosen category, so the same sub category
			// name may appear under different categories.
			foreach(DataRow row in mgr.GetDataTable("SubCategoryTable").Rows)
			{
				if((int)row["Category ID"] == categoryID && row["SubCategory Name"].ToString() == txtSubCategory.Text)
				{
					mmUtility.showMessageBox("Sub Category already exists!");
					return;
				}
			}
			DataRow newSubCategory = mgr.GetDataTable("SubCategoryTable").NewRow();
			newSubCategory["SubCategory Name"] = txtSubCategory.Text;
			newSubCategory["Category ID"] = categoryID;
			mgr.GetDataTable("SubCategoryTable").Rows.Add(newSubCategory);
			// The text is saved here because InitCategoryScreen empties txtSubCategory.
			string subCategory = txtSubCategory.Text;
			InitCategoryScreen();
			// Reselecting the category refills the sub list, and only then can the new sub
			// category be found and selected.
			for(int i = 0; i < lstCateg.Items.Count; i++)
			{
				if(lstCateg.Items[i].ToString() == category)
				{
					lstCateg.SelectedIndex = i;
				}
			}
			for(int i = 0; i < lstSubCateg.Items.Count; i++)
			{
				if(lstSubCateg.Items[i].ToString() == subCategory)
				{
					lstSubCateg.SelectedIndex = i;
					break;
				}
			}
		}

		private void btnDelCateg_Click(object sender, System.EventArgs e)
		{
			if(lstCateg.SelectedItem == null) return;
			string category = lstCateg.SelectedItem.ToString();
			int categoryID = 0;
			foreach(DataRow row in mgr.GetDataTable("CategoryTable").Rows)
			{
				if(row["Category Name"].ToString() == category)
				{
					categoryID = (int)row["Category ID"];
					// The loop breaks right after this removal, so it never goes on enumerating
					// the changed Rows collection.
					mgr.GetDataTable("CategoryTable").Rows.Remove(row);
					// The category's sub categories are removed too, so that no sub category rows
					// keep the deleted ID.
					DataRow[] subCategories = mgr.GetSubCategories(categoryID);
					if(subCategories == null) break;
					for(int i = 0; i < subCategories.Length; i++)
					{
						mgr.GetDataTable("SubCategoryTable").Rows.Remove(subCategories[i]);
					}
					break;
				}
			}
			InitCategoryScreen();
		}

		private void btnDelSubCateg_Click(object sender, System.EventArgs e)
		{
			if(lstCateg.SelectedItem == null) return;
			string category = lstCateg.SelectedItem.ToString();
			if(lstSubCateg.SelectedItem == null) return;
			string subCategory = lstSubCateg.SelectedItem.ToString();
			int categoryID = 0;
			foreach(DataRow row in mgr.GetDataTable("CategoryTable").Rows)
			{
				if(row["Category Name"].ToString() == category)
				{
					categoryID = (int)row["Category ID"];
					DataRow[] subCategories = mgr.GetSubCategories(categoryID);
					if(subCategories == null) break;
					for(int i = 0; i < subCategories.Length; i++)
					{
						// Every sub category of this category that has the selected name is
						// removed, not just the first one.
						if(subCategories[i]["SubCategory Name"].ToString() == subCategory)
						{
							mgr.GetDataTable("SubCategoryTable").Rows.Remove(subCategories[i]);
						}
					}
					break;
				}
			}
			InitCategoryScreen();
			for(int i = 0; i < lstCateg.Items.Count; i++)
			{
				if(lstCateg.Items[i].ToString() == category)
				{
					lstCateg.SelectedIndex = i;
				}
			}
		}

		public void InitCategoryScreen()
		{
			lstCateg.Items.Clear();
			lstSubCateg.Items.Clear();
			// Acts as a flag, so that only the first category's sub categories are loaded while
			// the list is built.
			int count = 0;
			foreach(DataRow row in mgr.GetDataTable("CategoryTable").Rows)
			{
				string category = row["Category Name"].ToString();
				lstCateg.Items.Add(category);
				if(count == 0)
				{
					DataRow[] subCategories = mgr.GetSubCategories((int)row["Category ID"]);
					if(subCategories != null)
					{
						for(int i = 0; i < subCategories.Length; i++)
						{
							lstSubCateg.Items.Add(subCategories[i]["SubCategory Name"].ToString());
						}
						if(subCategories.Length > 0)
							lstSubCateg.SelectedIndex = 0;
					}
					count = 1;
				}
			}
			// Clearing the list above left no selection, so setting index 0 fires
			// lstCateg_SelectedIndexChanged, which refills the sub list for the first category.
			if(lstCateg.Items.Count > 0)
				lstCateg.SelectedIndex = 0;
			// The input boxes are emptied after every add or delete, because each of them ends
			// here.
			txtCategory.Text = "";
			txtSubCategory.Text = "";
		}
  
		private void buttonUseSelected_Click(object sender, System.EventArgs e)
		{
			// With no category chosen, the form closes and selectedCategory stays null. With a
			// category but no sub category, only the name is returned. Otherwise both are joined,
			// e.g. "Food" and "Groceries" give "Food : Groceries".
			if( lstCateg.SelectedItem == null || lstCateg.SelectedItem.ToString() == "" )
			{
				Close();
				return;
			}
   
			selectedCategory = lstCateg.SelectedItem.ToString();
   
			if( lstSubCateg.SelectedItem == null || lstSubCateg.SelectedItem.ToString() == "" )
			{
				Close();
				return;
			}
   
			selectedCategory += " : " + lstSubCateg.SelectedItem.ToString();
   
			Close();
		}  
	}
}
