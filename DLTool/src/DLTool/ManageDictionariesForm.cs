/*
 * A dialog that lets the user add, delete and edit dictionary definitions, working on copies held
 * in the list box. Choosing a list item fills the three text boxes. Each edit in a box is written
 * straight back to the selected copy. Done checks the names and files first. Only then does it
 * rebuild DictionaryDefinitions from the copies and close with DialogResult.OK.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
namespace DLTool
{
	/// <summary>
	/// Provides the GUI window to manage the dictionary definitions.
	/// </summary>
	public class ManageDictionariesForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button m_doneButton;
		private System.Windows.Forms.Button m_cancelButton;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Button m_newButton;
		private System.Windows.Forms.Button m_deleteButton;
		private System.Windows.Forms.Button m_browseButton;
		private System.Windows.Forms.TextBox m_nameTextBox;
		private System.Windows.Forms.TextBox m_filenameTextBox;
		private System.Windows.Forms.TextBox m_codePageTextBox;
		private System.Windows.Forms.OpenFileDialog m_openFileDialog;
		private System.Windows.Forms.ListBox m_listBox;

		/// <summary>
		/// Result list for the caller. It starts as a shallow copy of the list passed in and is
		/// refilled from the list box copies by the Done handler.
		/// </summary>
		public System.Collections.ArrayList DictionaryDefinitions = null;

		/// <summary>
		/// Wraps a definition so the list box, which displays each item's ToString(), shows its
		/// Language.
		/// </summary>
		private class DictDefListItem
		{
			public DictionaryDefinition DictDef = null;
			public DictDefListItem(DictionaryDefinition def)
			{
				DictDef = def;
			}
			public override string ToString()
			{
				return DictDef.Language;
			}
		}

		private System.ComponentModel.Container components = null;
		/// <summary>
		/// The ManageDictionariesForm constructor.
		/// </summary>
		/// <param name="dictDefs">The Dictionary definitions to manage.</param>
		public ManageDictionariesForm(System.Collections.ArrayList dictDefs)
		{
			InitializeComponent();
			// A new ArrayList is made, so the caller's own list object is never cleared or
			// refilled by this form.
			DictionaryDefinitions = new System.Collections.ArrayList(dictDefs);
            foreach (object definition in dictDefs)
            {
                // edit copies, so that a cancel leaves the definitions as they were
                DictionaryDefinition def = definition as DictionaryDefinition;
                DictionaryDefinition copy = new DictionaryDefinition();
                copy.Language = def.Language;
                copy.Filename = def.Filename;
                copy.CodePage = def.CodePage;
                m_listBox.Items.Add(new DictDefListItem(copy));
            }
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
				components.Dispose();
			base.Dispose( disposing );
		}


		#region Windows Form Designer generated code
		private void InitializeComponent() {
            this.m_listBox = new System.Windows.Forms.ListBox();
            this.m_doneButton = new System.Windows.Forms.Button();
            this.m_cancelButton = new System.Windows.Forms.Button();
            this.m_nameTextBox = new System.Windows.Forms.TextBox();
            this.m_filenameTextBox = new System.Windows.Forms.TextBox();
            this.m_codePageTextBox = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.m_newButton = new System.Windows.Forms.Button();
            this.m_deleteButton = new System.Windows.Forms.Button();
            this.m_browseButton = new System.Windows.Forms.Button();
            this.m_openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.SuspendLayout();
            // 
            // m_listBox
            // 
            this.m_listBox.ItemHeight = 12;
            this.m_listBox.Location = new System.Drawing.Point(0, 0);
            this.m_listBox.Name = "m_listBox";
            this.m_listBox.Size = new System.Drawing.Size(360, 112);
            this.m_listBox.TabIndex = 4;
            this.m_listBox.SelectedIndexChanged += new System.EventHandler(this.m_listBox_SelectedIndexChanged);
            // 
            // m_doneButton
            // 
            this.m_doneButton.Location = new System.Drawing.Point(24, 120);
            this.m_doneButton.Name = "m_doneButton";
            this.m_doneButton.Size = new System.Drawing.Size(64, 30);
            this.m_doneButton.TabIndex = 0;
            this.m_doneButton.Text = "完成";
            this.m_doneButton.Click += new System.EventHandler(this.m_doneButton_Click);
            // 
            // m_cancelButton
            // 
            this.m_cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_cancelButton.Location = new System.Drawing.Point(104, 120);
            this.m_cancelButton.Name = "m_cancelButton";
            this.m_cancelButton.Size = new System.Drawing.Size(64, 29);
            this.m_cancelButton.TabIndex = 1;
            this.m_cancelButton.Text = "取消";
            this.m_cancelButton.Click += new System.EventHandler(this.m_cancelButton_Click);
            // 
            // m_nameTextBox
            // 
            this.m_nameTextBox.Enabled = false;
            this.m_nameTextBox.Location = new System.Drawing.Point(104, 168);
            this.m_nameTextBox.MaxLength = 50;
            this.m_nameTextBox.Name = "m_nameTextBox";
            this.m_nameTextBox.Size = new System.Drawing.Size(152, 21);
            this.m_nameTextBox.TabIndex = 5;
            this.m_nameTextBox.Text = "";
            this.m_nameTextBox.TextChanged += new System.EventHandler(this.m_nameTextBox_TextChanged);
            // 
            // m_filenameTextBox
            // 
            this.m_filenameTextBox.Enabled = false;
            this.m_filenameTextBox.Location = new System.Drawing.Point(104, 216);
            this.m_filenameTextBox.Name = "m_filenameTextBox";
            this.m_filenameTextBox.Size = new System.Drawing.Size(152, 21);
            this.m_filenameTextBox.TabIndex = 7;
            this.m_filenameTextBox.Text = "";
            this.m_filenameTextBox.TextChanged += new System.EventHandler(this.m_filenameTextBox_TextChanged);
            // 
            // m_codePageTextBox
            // 
            this.m_codePageTextBox.Enabled = false;
            this.m_codePageTextBox.Location = new System.Drawing.Point(104, 192);
            this.m_codePageTextBox.Name = "m_codePageTextBox";
            this.m_codePageTextBox.Size = new System.Drawing.Size(152, 21);
            this.m_codePageTextBox.TabIndex = 6;
            this.m_codePageTextBox.Text = "";
            this.m_codePageTextBox.TextChanged += new System.EventHandler(this.m_codePageTextBox_TextChanged);
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(0, 168);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(88, 21);
            this.label1.TabIndex = 9;
            this.label1.Text = "字典名称：";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(-8, 216);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(96, 21);
            this.label2.TabIndex = 11;
            this.label2.Text = "字典位置：";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(0, 192);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(88, 22);
            this.label3.TabIndex = 10;
            this.label3.Text = "代码页：";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // m_newButton
            // 
            this.m_newButton.Location = new System.Drawing.Point(184, 120);
            this.m_newButton.Name = "m_newButton";
            this.m_newButton.Size = new System.Drawing.Size(64, 30);
            this.m_newButton.TabIndex = 2;
            this.m_newButton.Text = "新建";
            this.m_newButton.Click += new System.EventHandler(this.m_newButton_Click);
            // 
            // m_deleteButton
            // 
            this.m_deleteButton.Location = new System.Drawing.Point(264, 120);
            this.m_deleteButton.Name = "m_deleteButton";
            this.m_deleteButton.Size = new System.Drawing.Size(64, 30);
            this.m_deleteButton.TabIndex = 3;
            this.m_deleteButton.Text = "删除";
            this.m_deleteButton.Click += new System.EventHandler(this.m_deleteButton_Click);
            // 
            // m_browseButton
            // 
            this.m_browseButton.Enabled = false;
            this.m_browseButton.Location = new System.Drawing.Point(264, 216);
            this.m_browseButton.Name = "m_browseButton";
            this.m_browseButton.Size = new System.Drawing.Size(64, 24);
            this.m_browseButton.TabIndex = 8;
            this.m_browseButton.Text = "浏览";
            this.m_browseButton.Click += new System.EventHandler(this.m_browseButton_Click);
            // 
            // ManageDictionariesForm
            // 
            this.AcceptButton = this.m_doneButton;
            this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
            this.CancelButton = this.m_cancelButton;
            this.ClientSize = new System.Drawing.Size(360, 365);
            this.Controls.Add(this.m_browseButton);
            this.Controls.Add(this.m_deleteButton);
            this.Controls.Add(this.m_newButton);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.m_codePageTextBox);
            this.Controls.Add(this.m_filenameTextBox);
            this.Controls.Add(this.m_nameTextBox);
            this.Controls.Add(this.m_cancelButton);
            this.Controls.Add(this.m_doneButton);
            this.Controls.Add(this.m_listBox);
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(368, 392);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(368, 392);
            this.Name = "ManageDictionariesForm";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Text = "字典管理器";
            this.TopMost = true;
            this.ResumeLayout(false);

        }
		#endregion

		#region Event Handlers
		private void m_doneButton_Click(object sender, System.EventArgs e)
		{
			DictionaryDefinitions.Clear();
			// Each item is compared against every other item, skipping itself by reference, so n
			// items cost n*(n-1) comparisons. String Equals is case-sensitive, so "Main" and
			// "main" both pass. A failure shows a message and returns without setting
			// DialogResult, which keeps the dialog open.
			foreach(object o1 in m_listBox.Items)
			{
				DictDefListItem item1 = o1 as DictDefListItem;
				foreach(object o2 in m_listBox.Items)
				{
					if(o1 == o2) continue;
					DictDefListItem item2 = o2 as DictDefListItem;
					if (item1.DictDef.Language.Equals(item2.DictDef.Language))
					{
						System.Windows.Forms.MessageBox.Show("Can't have two dictionaries with same name!!");
						return;
					}
				}
				
				// Every definition must point at a file that exists when Done is pressed, so a new
				// entry whose file was never chosen stops the save here.
				if (!File.Exists(item1.DictDef.Filename))
				{
                    System.Windows.Forms.MessageBox.Show("Can't find dictionary file " + item1.DictDef.Filename);
					return;
				}
				DictionaryDefinitions.Add(item1.DictDef);
			}

			this.DialogResult = DialogResult.OK;
			this.Close();
		}

		private void m_cancelButton_Click(object sender, System.EventArgs e)
		{
			this.DialogResult = DialogResult.Cancel;
			this.Close();
		}

		private void m_newButton_Click(object sender, System.EventArgs e)
		{
			DictionaryDefinition def = new DictionaryDefinition();
			// Every new entry gets the same placeholder name, so two unrenamed new entries fail
			// the duplicate-name check on Done.
			def.Language = "new dictionary";
			m_listBox.Items.Add(new DictDefListItem(def));
		}

		private void m_deleteButton_Click(object sender, System.EventArgs e)
		{
			// Delete the currently selected dictionary
			if(m_listBox.SelectedItem != null)
				m_listBox.Items.Remove(m_listBox.SelectedItem);
		}

		private void m_browseButton_Click(object sender, System.EventArgs e)
		{
			// Only an OK result changes anything. Setting the filename box raises its TextChanged
			// handler, which stores the path in the selected definition.
			DialogResult result = m_openFileDialog.ShowDialog();
			if(result != DialogResult.OK)
				return;

			m_filenameTextBox.Text = m_openFileDialog.FileName;
		}

		/// <summary>
		/// Filling the boxes here raises their TextChanged handlers, which write the same values
		/// back to the selected item. When the boxes are cleared with nothing selected, those
		/// handlers find no item and change nothing.
		/// </summary>
		private void m_listBox_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			DictDefListItem item = m_listBox.SelectedItem as DictDefListItem;

			// If nothing is selected, disable the textBoxes, otherwise enable
			if(item == null)
			{
				m_nameTextBox.Enabled = false;
				m_codePageTextBox.Enabled = false;
				m_filenameTextBox.Enabled = false;
				m_browseButton.Enabled = false;
				m_nameTextBox.Text = "";
				m_codePageTextBox.Text = "";
				m_filenameTextBox.Text = "";
			}
			else
			{
				m_nameTextBox.Enabled = true;
				m_codePageTextBox.Enabled = true;
				m_filenameTextBox.Enabled = true;
				m_browseButton.Enabled = true;
				m_nameTextBox.Text = item.DictDef.Language;
				m_codePageTextBox.Text = item.DictDef.CodePage.ToString();
				m_filenameTextBox.Text = item.DictDef.Filename;
			}
		}

		private void m_nameTextBox_TextChanged(object sender, System.EventArgs e)
		{
			// Acts only on events raised by its own box.
			if(sender != m_nameTextBox)
				return;
			DictDefListItem item = m_listBox.SelectedItem as DictDefListItem;
			if(item != null)
				item.DictDef.Language = m_nameTextBox.Text;
		}

		private void m_codePageTextBox_TextChanged(object sender, System.EventArgs e)
		{
			if(sender != m_codePageTextBox)
				return;
			DictDefListItem item = m_listBox.SelectedItem as DictDefListItem;
			if(item != null)
			{
				try
				{
					// Text that is not a whole number in Int32 range, such as "12a" or "", is
					// ignored and the last valid code page stays. The box can then show a value
					// the definition does not hold.
					item.DictDef.CodePage = Int32.Parse(m_codePageTextBox.Text);
				}
				catch (FormatException)
				{
				}
				catch (OverflowException)
				{
				}
			}
		}

		private void m_filenameTextBox_TextChanged(object sender, System.EventArgs e)
		{
			if(sender != m_filenameTextBox)
				return;
			DictDefListItem item = m_listBox.SelectedItem as DictDefListItem;
			if(item != null)
				item.DictDef.Filename = m_filenameTextBox.Text;
		}
		#endregion
	}
}
