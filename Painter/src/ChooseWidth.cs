/*
 * Dialog for choosing a pen width from a fixed list of values. Loading selects the first entry,
 * and OK parses the selected text into the public PenWidth field and closes the form.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace Painter
{
	/// <summary>
	/// 选择线条粗度的对话框
	/// </summary>
	public class ChooseWidth : System.Windows.Forms.Form
	{
		private System.Windows.Forms.ComboBox comboWidth;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Button btnOK;

		/// <summary>
		/// Starts at 1, which matches the first list entry, so closing the form without pressing OK
		/// still leaves a width of 1.
		/// </summary>
		public float PenWidth = 1;

		/// <summary>
		/// 必需的设计器变量。
		/// </summary>
		private System.ComponentModel.Container components = null;

		public ChooseWidth()
		{
			//
			// Windows 窗体设计器支持所必需的
			//
			InitializeComponent();
		}

		/// <summary>
		/// 清理所有正在使用的资源。
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Windows 窗体设计器生成的代码
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器 
		/// 修改此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
			this.btnOK = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.comboWidth = new System.Windows.Forms.ComboBox();
			this.SuspendLayout();
			// 
			// btnOK
			// 
			this.btnOK.Location = new System.Drawing.Point(104, 88);
			this.btnOK.Name = "btnOK";
			this.btnOK.TabIndex = 5;
			this.btnOK.Text = "确定";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(104, 16);
			this.label1.Name = "label1";
			this.label1.TabIndex = 4;
			this.label1.Text = "选择粗度";
			// 
			// comboWidth
			// 
			this.comboWidth.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboWidth.Items.AddRange(new object[] {
															"1",
															"2",
															"3",
															"4",
															"5",
															"8",
															"10",
															"15"});
			this.comboWidth.Location = new System.Drawing.Point(66, 48);
			this.comboWidth.Name = "comboWidth";
			this.comboWidth.Size = new System.Drawing.Size(160, 20);
			this.comboWidth.TabIndex = 3;
			// 
			// ChooseWidth
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.ClientSize = new System.Drawing.Size(292, 157);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.comboWidth);
			this.Name = "ChooseWidth";
			this.Text = "选择粗度";
			this.Load += new System.EventHandler(this.ChooseWidth_Load);
			this.ResumeLayout(false);
		}
		#endregion

		private void btnOK_Click(object sender, System.EventArgs e)
		{
			// SelectedItem is not null here because the load handler selects index 0 and the
			// DropDownList style allows no typed text; for example "15" parses to 15f.
			PenWidth = float.Parse(comboWidth.SelectedItem.ToString().Trim());

			this.Close();
		}

		private void ChooseWidth_Load(object sender, System.EventArgs e)
		{
			comboWidth.SelectedIndex = 0;
		}
	}
}
