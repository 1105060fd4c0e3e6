/*
 * Dialog for choosing a line dash pattern. When the form loads, the drop-down list is set to its
 * first entry. The OK button turns the chosen list position into a DashStyle, stores it in the
 * public PenStyle field and closes the form, so PenStyle holds the result after the form has
 * closed.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace Painter
{
	/// <summary>
	/// 选择线条样式的对话框
	/// </summary>
	public class ChooseStyle : System.Windows.Forms.Form
	{
		private System.Windows.Forms.ComboBox comboStyle;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Button btnOK;

		/// <summary>
		/// Holds DashStyle's default value (Solid) until OK is pressed; closing the form any other
		/// way keeps whatever value it already held.
		/// </summary>
		public System.Drawing.Drawing2D.DashStyle PenStyle;

		/// <summary>
		/// 必需的设计器变量。
		/// </summary>
		private System.ComponentModel.Container components = null;

		public ChooseStyle()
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
			this.comboStyle = new System.Windows.Forms.ComboBox();
			this.label1 = new System.Windows.Forms.Label();
			this.btnOK = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// comboStyle
			// 
			this.comboStyle.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboStyle.Items.AddRange(new object[] {
															"实线",
															"虚线",
															"点划线",
															"双点划线",
															"划线"});
			this.comboStyle.Location = new System.Drawing.Point(56, 32);
			this.comboStyle.Name = "comboStyle";
			this.comboStyle.Size = new System.Drawing.Size(160, 20);
			this.comboStyle.TabIndex = 0;
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(96, 8);
			this.label1.Name = "label1";
			this.label1.TabIndex = 1;
			this.label1.Text = "选择样式";
			// 
			// btnOK
			// 
			this.btnOK.Location = new System.Drawing.Point(88, 80);
			this.btnOK.Name = "btnOK";
			this.btnOK.TabIndex = 2;
			this.btnOK.Text = "确定";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// ChooseStyle
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.ClientSize = new System.Drawing.Size(292, 133);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.comboStyle);
			this.Name = "ChooseStyle";
			this.Text = "选择样式";
			this.Load += new System.EventHandler(this.ChooseStyle_Load);
			this.ResumeLayout(false);
		}
		#endregion

		private void btnOK_Click(object sender, System.EventArgs e)
		{
			// The mapping is by list position, so reordering the combo items changes which style
			// each entry yields; an index outside 0..4 leaves PenStyle untouched.
			switch (comboStyle.SelectedIndex)
			{
				case 0:
					PenStyle = System.Drawing.Drawing2D.DashStyle.Solid;
					break;

				case 1:
					PenStyle = System.Drawing.Drawing2D.DashStyle.Dot;
					break;

				case 2:
					PenStyle = System.Drawing.Drawing2D.DashStyle.DashDot;
					break;

				case 3:
					PenStyle = System.Drawing.Drawing2D.DashStyle.DashDotDot;
					break;

				case 4:
					PenStyle = System.Drawing.Drawing2D.DashStyle.Dash;
					break;
			}

			this.Close();
		}

		private void ChooseStyle_Load(object sender, System.EventArgs e)
		{
			comboStyle.SelectedIndex = 0;
		}
	}
}
