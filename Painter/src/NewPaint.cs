/*
 * Dialog for choosing the width and height of a new image. The constructor records an initial
 * size, which is 800×600 unless one is given. The load handler copies that size into two spin
 * boxes limited to 0..20000, and OK copies the spin box values back into the public ImageWidth and
 * ImageHeight fields before closing the form.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace Painter
{
	/// <summary>
	/// 设置新图像大小的对话框
	/// </summary>
	public class NewPaint : System.Windows.Forms.Form
	{
		/// <summary>
		/// 图像宽度
		/// </summary>
		public int ImageWidth;

		/// <summary>
		/// 图像高度
		/// </summary>
		public int ImageHeight;

		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.NumericUpDown nu_Width;
		private System.Windows.Forms.NumericUpDown nu_Height;

		/// <summary>
		/// 必需的设计器变量。
		/// </summary>
		private System.ComponentModel.Container components = null;

		public NewPaint()
		{
			//
			// Windows 窗体设计器支持所必需的
			//
			InitializeComponent();

			ImageWidth = 800;
			ImageHeight = 600;
		}

		public NewPaint(int width, int height)
		{
			//
			// Windows 窗体设计器支持所必需的
			//
			InitializeComponent();

			ImageWidth = width;
			ImageHeight = height;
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
			this.nu_Width = new System.Windows.Forms.NumericUpDown();
			this.nu_Height = new System.Windows.Forms.NumericUpDown();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.btnOK = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.nu_Width)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.nu_Height)).BeginInit();
			this.SuspendLayout();
			// 
			// nu_Width
			// 
			this.nu_Width.Location = new System.Drawing.Point(88, 40);
			this.nu_Width.Maximum = new System.Decimal(new int[] {
																	 20000,
																	 0,
																	 0,
																	 0});
			this.nu_Width.Name = "nu_Width";
			this.nu_Width.TabIndex = 0;
			// 
			// nu_Height
			// 
			this.nu_Height.Location = new System.Drawing.Point(88, 80);
			this.nu_Height.Maximum = new System.Decimal(new int[] {
																	  20000,
																	  0,
																	  0,
																	  0});
			this.nu_Height.Name = "nu_Height";
			this.nu_Height.TabIndex = 1;
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(80, 16);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(56, 16);
			this.label1.TabIndex = 2;
			this.label1.Text = "图像大小";
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(24, 80);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(56, 16);
			this.label2.TabIndex = 3;
			this.label2.Text = "高度";
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(24, 40);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(56, 16);
			this.label3.TabIndex = 4;
			this.label3.Text = "宽度";
			// 
			// btnOK
			// 
			this.btnOK.Location = new System.Drawing.Point(88, 136);
			this.btnOK.Name = "btnOK";
			this.btnOK.TabIndex = 5;
			this.btnOK.Text = "确定";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// NewPaint
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.ClientSize = new System.Drawing.Size(256, 189);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.nu_Height);
			this.Controls.Add(this.nu_Width);
			this.Name = "NewPaint";
			this.Text = "图像大小";
			this.Load += new System.EventHandler(this.NewPaint_Load);
			((System.ComponentModel.ISupportInitialize)(this.nu_Width)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.nu_Height)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		private void NewPaint_Load(object sender, System.EventArgs e)
		{
			// Setting Value outside the spin box range throws ArgumentOutOfRangeException, so the
			// initial size must lie within 0..20000.
			nu_Width.Value = ImageWidth;
			nu_Height.Value = ImageHeight;
		}

		private void btnOK_Click(object sender, System.EventArgs e)
		{
			// The decimal values are cast to int; closing the form without pressing OK leaves the
			// initial size unchanged.
			ImageWidth = (int)nu_Width.Value;
			ImageHeight = (int)nu_Height.Value;

			this.Close();
		}
	}
}
