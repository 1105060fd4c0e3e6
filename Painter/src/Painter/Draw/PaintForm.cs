/*
 * A drawing board window that keeps the lines, rectangles and circles the user draws as MyItem
 * objects in an ArrayList and repaints them onto a PictureBox inside a scrolling panel. The
 * toolbar's toggle buttons pick the tool. In a drawing tool, one click anchors a shape and a
 * second click stores it, while mouse moves in between draw a rubber-band preview. In pointer
 * mode, clicks select shapes, holding the right button drags the selected shapes, and pressing the
 * left button during that drag switches to rotation. The shapes are saved to .pat files with
 * BinaryFormatter or flattened into BMP, JPEG or GIF. An opened bitmap becomes a background that
 * is reloaded from its path on every repaint.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using System.Drawing.Imaging;
using Painter.Common;

namespace Painter
{
	public class PaintForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.MainMenu mainMenu;
		private System.Windows.Forms.PictureBox myPicture;
		private System.Windows.Forms.StatusBar myStatusBar;
		private System.Windows.Forms.ToolBar MainToolBar;

		private System.Windows.Forms.ToolBarButton tbb_Line;
		private System.Windows.Forms.ToolBarButton tbb_Rect;
		private System.Windows.Forms.ToolBarButton tbb_Circle;
		private System.Windows.Forms.ToolBarButton tbb_Cursor;

		private System.Windows.Forms.StatusBarPanel sbp_Info;
		private System.Windows.Forms.StatusBarPanel sbp_Coord;

		private System.Windows.Forms.MenuItem menu_File;
		private System.Windows.Forms.MenuItem menu_FileNew;
		private System.Windows.Forms.MenuItem menu_FileOpen;
		private System.Windows.Forms.MenuItem menu_FileSave;
		private System.Windows.Forms.MenuItem menu_FileSaveAs;
		private System.Windows.Forms.MenuItem menuItem8;
		private System.Windows.Forms.MenuItem menu_FileExit;
		private System.Windows.Forms.MenuItem menu_Edit;
		private System.Windows.Forms.MenuItem menu_EditSize;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem menu_Help;
		private System.Windows.Forms.MenuItem menu_EditSelAll;
		private System.Windows.Forms.MenuItem menu_HelpAbout;

		/// <summary>
		/// Shapes in drawing order. Each loop skips entries that are not MyItem. Pointer
		/// hit-testing takes the first match in this order, and painting draws later entries over
		/// earlier ones.
		/// </summary>
		private System.Collections.ArrayList Items;

		/// <summary>
		/// Shape-drawing coordinates in picture client space. The start fields are the anchor from
		/// the first click, the old fields are the preview endpoint to erase on the next move, and
		/// the new fields are the current pointer.
		/// </summary>
		private int ptx_old,pty_old,ptx_new,pty_new,ptx_start,pty_start;
		/// <summary>
		/// Pointer-drag coordinates. Each move shifts new into old, so new minus old is the
		/// distance travelled since the previous MouseMove.
		/// </summary>
		private int movex_old,movey_old,movex_new,movey_new,movex_start,movey_start;

		//鼠标自身的状态
		private ClickState CursorState = ClickState.Free;

		private System.Windows.Forms.Panel myPanel;
		private System.Windows.Forms.MenuItem menu_EditClear;
		private System.Windows.Forms.OpenFileDialog openFileDialog1;
		private System.Windows.Forms.SaveFileDialog saveFileDialog1;

		//用于保存画笔颜色
		private System.Drawing.Color pencolor;
		//用于保存文件状态
		private bool IsSaved = false;
		//用于保存图像宽度、高度
		private int imgWidth = 800, imgHeight = 600;
		private System.Windows.Forms.ColorDialog colorDialog1;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.MenuItem menu_EditPenColor;
		//用于保存画笔宽度
		private float penwidth;
		private System.Windows.Forms.MenuItem menu_EditPenWidth;
		//用于保存画笔样式
		private DashStyle penstyle;
		//用于保存图片名称
		private string FileName, ImgFileName;
		private System.Windows.Forms.MenuItem menu_EditPenStyle;
		private System.Windows.Forms.MenuItem menu_EditDelItem;
		private System.ComponentModel.Container components = null;

		//构造函数
		public PaintForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			Items = new ArrayList();
			//计数器初始化
			ptx_old = ptx_new = pty_old = pty_new = ptx_start = pty_start = 0;
			movex_old = movex_new = movey_old = movey_new = movex_start = movey_start = 0;
			//画笔颜色初始化
			pencolor = Color.Black;
			//画笔样式初始化
			penstyle = DashStyle.Solid;
			//画笔宽度
			penwidth = 1;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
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
			this.mainMenu = new System.Windows.Forms.MainMenu();
			this.menu_File = new System.Windows.Forms.MenuItem();
			this.menu_FileNew = new System.Windows.Forms.MenuItem();
			this.menu_FileOpen = new System.Windows.Forms.MenuItem();
			this.menu_FileSave = new System.Windows.Forms.MenuItem();
			this.menu_FileSaveAs = new System.Windows.Forms.MenuItem();
			this.menuItem8 = new System.Windows.Forms.MenuItem();
			this.menu_FileExit = new System.Windows.Forms.MenuItem();
			this.menu_Edit = new System.Windows.Forms.MenuItem();
			this.menu_EditSize = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.menu_EditPenColor = new System.Windows.Forms.MenuItem();
			this.menu_EditPenWidth = new System.Windows.Forms.MenuItem();
			this.menu_EditPenStyle = new System.Windows.Forms.MenuItem();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.menu_EditClear = new System.Windows.Forms.MenuItem();
			this.menu_EditSelAll = new System.Windows.Forms.MenuItem();
			this.menu_Help = new System.Windows.Forms.MenuItem();
			this.menu_HelpAbout = new System.Windows.Forms.MenuItem();
			this.myPicture = new System.Windows.Forms.PictureBox();
			this.MainToolBar = new System.Windows.Forms.ToolBar();
			this.tbb_Cursor = new System.Windows.Forms.ToolBarButton();
			this.tbb_Line = new System.Windows.Forms.ToolBarButton();
			this.tbb_Rect = new System.Windows.Forms.ToolBarButton();
			this.tbb_Circle = new System.Windows.Forms.ToolBarButton();
			this.myStatusBar = new System.Windows.Forms.StatusBar();
			this.sbp_Info = new System.Windows.Forms.StatusBarPanel();
			this.sbp_Coord = new System.Windows.Forms.StatusBarPanel();
			this.myPanel = new System.Windows.Forms.Panel();
			this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
			this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
			this.colorDialog1 = new System.Windows.Forms.ColorDialog();
			this.menu_EditDelItem = new System.Windows.Forms.MenuItem();
			((System.ComponentModel.ISupportInitialize)(this.sbp_Info)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.sbp_Coord)).BeginInit();
			this.myPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// mainMenu
			// 
			this.mainMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					 this.menu_File,
																					 this.menu_Edit,
																					 this.menu_Help});
			// 
			// menu_File
			// 
			this.menu_File.Index = 0;
			this.menu_File.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.menu_FileNew,
																					  this.menu_FileOpen,
																					  this.menu_FileSave,
																					  this.menu_FileSaveAs,
																					  this.menuItem8,
																					  this.menu_FileExit});
			this.menu_File.Text = "文件(&F)";
			// 
			// menu_FileNew
			// 
			this.menu_FileNew.Index = 0;
			this.menu_FileNew.Shortcut = System.Windows.Forms.Shortcut.CtrlN;
			this.menu_FileNew.Text = "新建";
			this.menu_FileNew.Click += new System.EventHandler(this.menu_FileNew_Click);
			// 
			// menu_FileOpen
			// 
			this.menu_FileOpen.Index = 1;
			this.menu_FileOpen.Shortcut = System.Windows.Forms.Shortcut.CtrlO;
			this.menu_FileOpen.Text = "打开";
			this.menu_FileOpen.Click += new System.EventHandler(this.menu_FileOpen_Click);
			// 
			// menu_FileSave
			// 
			this.menu_FileSave.Index = 2;
			this.menu_FileSave.Shortcut = System.Windows.Forms.Shortcut.CtrlS;
			this.menu_FileSave.Text = "保存";
			this.menu_FileSave.Click += new System.EventHandler(this.menu_FileSave_Click);
			// 
			// menu_FileSaveAs
			// 
			this.menu_FileSaveAs.Index = 3;
			this.menu_FileSaveAs.Text = "另存为...";
			this.menu_FileSaveAs.Click += new System.EventHandler(this.menu_FileSaveAs_Click);
			// 
			// menuItem8
			// 
			this.menuItem8.Index = 4;
			this.menuItem8.Text = "-";
			// 
			// menu_FileExit
			// 
			this.menu_FileExit.Index = 5;
			this.menu_FileExit.Text = "退出(&X)";
			this.menu_FileExit.Click += new System.EventHandler(this.menu_FileExit_Click);
			// 
			// menu_Edit
			// 
			this.menu_Edit.Index = 1;
			this.menu_Edit.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.menu_EditSize,
																					  this.menuItem2,
																					  this.menu_EditPenColor,
																					  this.menu_EditPenWidth,
																					  this.menu_EditPenStyle,
																					  this.menuItem1,
																					  this.menu_EditDelItem,
																					  this.menu_EditClear,
																					  this.menu_EditSelAll});
			this.menu_Edit.Text = "编辑(&E)";
			// 
			// menu_EditSize
			// 
			this.menu_EditSize.Index = 0;
			this.menu_EditSize.Text = "图像大小";
			this.menu_EditSize.Click += new System.EventHandler(this.menu_EditSize_Click);
			// 
			// menuItem2
			// 
			this.menuItem2.Index = 1;
			this.menuItem2.Text = "-";
			// 
			// menu_EditPenColor
			// 
			this.menu_EditPenColor.Index = 2;
			this.menu_EditPenColor.Text = "选取画笔颜色";
			this.menu_EditPenColor.Click += new System.EventHandler(this.menu_PenColor_Click);
			// 
			// menu_EditPenWidth
			// 
			this.menu_EditPenWidth.Index = 3;
			this.menu_EditPenWidth.Text = "选取画笔粗度";
			this.menu_EditPenWidth.Click += new System.EventHandler(this.menu_PenWidth_Click);
			// 
			// menu_EditPenStyle
			// 
			this.menu_EditPenStyle.Index = 4;
			this.menu_EditPenStyle.Text = "选取画笔样式";
			this.menu_EditPenStyle.Click += new System.EventHandler(this.menu_PenStyle_Click);
			// 
			// menuItem1
			// 
			this.menuItem1.Index = 5;
			this.menuItem1.Text = "-";
			// 
			// menu_EditClear
			// 
			this.menu_EditClear.Index = 7;
			this.menu_EditClear.Text = "清除";
			this.menu_EditClear.Click += new System.EventHandler(this.menu_EditClear_Click);
			// 
			// menu_EditSelAll
			// 
			this.menu_EditSelAll.Index = 8;
			this.menu_EditSelAll.Shortcut = System.Windows.Forms.Shortcut.CtrlA;
			this.menu_EditSelAll.Text = "全选";
			this.menu_EditSelAll.Click += new System.EventHandler(this.menu_EditSelAll_Click);
			// 
			// menu_Help
			// 
			this.menu_Help.Index = 2;
			this.menu_Help.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.menu_HelpAbout});
			this.menu_Help.Text = "帮助(&H)";
			// 
			// menu_HelpAbout
			// 
			this.menu_HelpAbout.Index = 0;
			this.menu_HelpAbout.Text = "关于";
			this.menu_HelpAbout.Click += new System.EventHandler(this.menu_HelpAbout_Click);
			// 
			// myPicture
			// 
			this.myPicture.Location = new System.Drawing.Point(8, 16);
			this.myPicture.Name = "myPicture";
			this.myPicture.Size = new System.Drawing.Size(488, 184);
			this.myPicture.TabIndex = 0;
			this.myPicture.TabStop = false;
			this.myPicture.Click += new System.EventHandler(this.myPicture_Click);
			this.myPicture.Paint += new System.Windows.Forms.PaintEventHandler(this.myPicture_Paint);
			this.myPicture.MouseUp += new System.Windows.Forms.MouseEventHandler(this.myPicture_MouseUp);
			this.myPicture.MouseMove += new System.Windows.Forms.MouseEventHandler(this.myPicture_MouseMove);
			this.myPicture.MouseDown += new System.Windows.Forms.MouseEventHandler(this.myPicture_MouseDown);
			// 
			// MainToolBar
			// 
			this.MainToolBar.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
																						   this.tbb_Cursor,
																						   this.tbb_Line,
																						   this.tbb_Rect,
																						   this.tbb_Circle});
			this.MainToolBar.ButtonSize = new System.Drawing.Size(75, 22);
			this.MainToolBar.DropDownArrows = true;
			this.MainToolBar.Location = new System.Drawing.Point(0, 0);
			this.MainToolBar.Name = "MainToolBar";
			this.MainToolBar.ShowToolTips = true;
			this.MainToolBar.Size = new System.Drawing.Size(520, 28);
			this.MainToolBar.TabIndex = 1;
			this.MainToolBar.TextAlign = System.Windows.Forms.ToolBarTextAlign.Right;
			this.MainToolBar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.MainToolBar_ButtonClick);
			// 
			// tbb_Cursor
			// 
			this.tbb_Cursor.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.tbb_Cursor.Text = "指针";
			// 
			// tbb_Line
			// 
			this.tbb_Line.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.tbb_Line.Text = "直线";
			// 
			// tbb_Rect
			// 
			this.tbb_Rect.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.tbb_Rect.Text = "矩形";
			// 
			// tbb_Circle
			// 
			this.tbb_Circle.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.tbb_Circle.Text = "圆形";
			// 
			// myStatusBar
			// 
			this.myStatusBar.Location = new System.Drawing.Point(0, 251);
			this.myStatusBar.Name = "myStatusBar";
			this.myStatusBar.Panels.AddRange(new System.Windows.Forms.StatusBarPanel[] {
																						   this.sbp_Info,
																						   this.sbp_Coord});
			this.myStatusBar.ShowPanels = true;
			this.myStatusBar.Size = new System.Drawing.Size(520, 22);
			this.myStatusBar.TabIndex = 2;
			// 
			// sbp_Info
			// 
			this.sbp_Info.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Spring;
			this.sbp_Info.Width = 404;
			// 
			// myPanel
			// 
			this.myPanel.AutoScroll = true;
			this.myPanel.Controls.AddRange(new System.Windows.Forms.Control[] {
																				  this.myPicture});
			this.myPanel.Location = new System.Drawing.Point(0, 32);
			this.myPanel.Name = "myPanel";
			this.myPanel.Size = new System.Drawing.Size(512, 216);
			this.myPanel.TabIndex = 3;
			// 
			// openFileDialog1
			// 
			this.openFileDialog1.DefaultExt = "*.pat";
			this.openFileDialog1.Filter = "Painter文件|*.pat|BMP文件|*.bmp|JPG文件|*.jpg|JPEG文件|*.jpeg|Gif文件|*.gif";
			// 
			// saveFileDialog1
			// 
			this.saveFileDialog1.DefaultExt = "*.pat";
			this.saveFileDialog1.Filter = "Painter文件|*.pat|BMP文件|*.bmp|JPG文件|*.jpg|JPEG文件|*.jpeg|Gif文件|*.gif";
			// 
			// menu_EditDelItem
			// 
			this.menu_EditDelItem.Index = 6;
			this.menu_EditDelItem.Text = "删除元素";
			this.menu_EditDelItem.Click += new System.EventHandler(this.menu_EditDelItem_Click);
			// 
			// PaintForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.ClientSize = new System.Drawing.Size(520, 273);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.myPanel,
																		  this.myStatusBar,
																		  this.MainToolBar});
			this.Menu = this.mainMenu;
			this.Name = "PaintForm";
			this.Text = "绘图板";
			this.SizeChanged += new System.EventHandler(this.PaintForm_SizeChanged);
			this.Load += new System.EventHandler(this.PaintForm_Load);
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.PaintForm_Paint);
			((System.ComponentModel.ISupportInitialize)(this.sbp_Info)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.sbp_Coord)).EndInit();
			this.myPanel.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Windows Forms and its common dialogs require a single-threaded apartment on the UI
		/// thread.
		/// </summary>
		[STAThread]
		static void Main() 
		{
			Application.Run(new PaintForm());
		}

		/// <summary>
		/// The canvas starts at the default 800x600 size with a white background. The pointer tool
		/// starts pushed, so the first clicks select shapes rather than draw them.
		/// </summary>
		private void PaintForm_Load(object sender, System.EventArgs e)
		{
			//窗体加载,画布移动到左上角
			ResizeControls();
			//改变图片背景颜色
			myPicture.BackColor = Color.White;
			//设置默认为指针
			tbb_Cursor.Pushed = true;
			//设置图片大小
			myPicture.Width = imgWidth;
			myPicture.Height = imgHeight;
			IsSaved = false;
		}

		private void PaintForm_SizeChanged(object sender, System.EventArgs e)
		{
			ResizeControls();
		}

		/// <summary>
		/// The buttons are ToggleButtons, so this handler gives them radio behaviour by releasing
		/// every other pushed button when the clicked one becomes pushed. Clicking the pushed
		/// button releases it and leaves no tool active. The cursor is chosen from which button was
		/// clicked, not from whether it ended up pushed.
		/// </summary>
		private void MainToolBar_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			//切换按钮时时
			if(e.Button.Pushed)
			{
				foreach(ToolBarButton tb in MainToolBar.Buttons)
				{
					if(tb.Pushed && (!tb.Equals(e.Button)))
						tb.Pushed = false;
				}
			}
			//根据按钮选择鼠标形状
			if(e.Button.Equals(tbb_Cursor))
				myPicture.Cursor = Cursors.Arrow;
			else
				myPicture.Cursor = Cursors.Cross;
		}

		/// <summary>
		/// Repaints of the form itself redraw the shapes through a fresh picture Graphics.
		/// </summary>
		private void PaintForm_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			PaintItems();
		}

		/// <summary>
		/// The picture's own repaint uses the Graphics supplied by the event.
		/// </summary>
		private void myPicture_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			PaintItems(e.Graphics);
		}


		/// <summary>
		/// Coordinates come from the screen cursor position converted to picture client space. All
		/// three drag fields are set to the press point, so the first move's delta is measured from
		/// there. Rotation can only begin while the right button already holds MoveBusy, because
		/// only a right-button release returns to Free.
		/// </summary>
		private void myPicture_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if(tbb_Cursor.Pushed)
			{
				Point currentPoint = this.myPicture.PointToClient(Cursor.Position);
				//输入起始位置
				movex_start = movex_old = movex_new = currentPoint.X;
				movey_start = movey_old = movey_new = currentPoint.Y;
				//根据鼠标按键和CursorState,进行如下之一操作
				//移动
				if(e.Button==MouseButtons.Right && CursorState==ClickState.Free)
					CursorState = ClickState.MoveBusy;
				//旋转
				else if((e.Button & MouseButtons.Left)==MouseButtons.Left && CursorState==ClickState.MoveBusy)
					CursorState = ClickState.RotateBusy;	
			}
		}

		private void myPicture_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			Point currentPoint = this.myPicture.PointToClient(Cursor.Position);
			// The status bar shows the pointer position on every move, whatever the tool or state.
			this.sbp_Coord.Text = string.Format("({0},{1})",currentPoint.X,currentPoint.Y);
			if(tbb_Cursor.Pushed && CursorState == ClickState.MoveBusy)
			{
				// Example: new was 100 and the pointer is now at 104, so old becomes 100 and Move
				// receives a delta of 4.
				movex_old = movex_new;
				movey_old = movey_new;
				movex_new = currentPoint.X;
				movey_new = currentPoint.Y;
				Graphics g = this.myPicture.CreateGraphics();
				foreach(Object o in Items)
				{
					MyItem item = o as MyItem;
					if(item!=null && item.IsSelected)
						item.Move(g, movex_new-movex_old, movey_new-movey_old, myPicture.BackColor);
				}
				g.Dispose();
				PaintItems();
			}
			else if(tbb_Cursor.Pushed && CursorState == ClickState.RotateBusy)
			{
				movex_old = movex_new;
				movey_old = movey_new;
				movex_new = currentPoint.X;
				movey_new = currentPoint.Y;
				Graphics g = this.myPicture.CreateGraphics();
				foreach(Object o in Items)
				{
					MyItem item = o as MyItem;
					// Rotate receives the absolute pointer position, not a delta as Move does.
					if(item!=null && item.IsSelected)
						item.Rotate(g, movex_new, movey_new, myPicture.BackColor);
				}
				g.Dispose();
				PaintItems();
			}
			else if(CursorState == ClickState.DrawBusy)
			{
				ptx_old = ptx_new;
				pty_old = pty_new;
				ptx_new = currentPoint.X;
				pty_new = currentPoint.Y;
				if(tbb_Line.Pushed)
				{
					// The previous preview is erased by redrawing it in the background colour with
					// the same width and style, and the new one is then drawn in the pen colour.
					// The erase can also wipe pixels of stored shapes, which the PaintItems call
					// after the branch draws again.
					Pen p = new Pen(this.myPicture.BackColor, penwidth);
					p.DashStyle = penstyle;
					Graphics g = this.myPicture.CreateGraphics();
					g.DrawLine(p,this.ptx_start,this.pty_start,this.ptx_old,this.pty_old);
					p.Color = pencolor;
					g.DrawLine(p,this.ptx_start,this.pty_start,this.ptx_new,this.pty_new);
					p.Dispose();
					g.Dispose();
				}
				else if(tbb_Rect.Pushed)
				{
					Pen p = new Pen(this.myPicture.BackColor,penwidth);
					p.DashStyle = penstyle;
					Graphics g = this.myPicture.CreateGraphics();
					g.DrawRectangle(p,this.ptx_start,this.pty_start,this.ptx_old-this.ptx_start,this.pty_old-this.pty_start);
					p.Color = pencolor;
					g.DrawRectangle(p,this.ptx_start,this.pty_start,this.ptx_new-this.ptx_start,this.pty_new-this.pty_start);
					p.Dispose();
					g.Dispose();
				}
				else if(tbb_Circle.Pushed)
				{
					Pen p = new Pen(this.myPicture.BackColor,penwidth);
					p.DashStyle = penstyle;
					Graphics g = this.myPicture.CreateGraphics();
					// Both the width and the height use the horizontal distance, so only
					// horizontal motion sizes the circle. For example, start (10,20) with the
					// pointer at (50,90) gives a 40x40 box at (10,20).
					g.DrawEllipse(p,this.ptx_start,this.pty_start,this.ptx_old-this.ptx_start,this.ptx_old-this.ptx_start);
					p.Color = pencolor;
					g.DrawEllipse(p,this.ptx_start,this.pty_start,this.ptx_new-this.ptx_start,this.ptx_new-this.ptx_start);
					p.Dispose();
					g.Dispose();
				}
				PaintItems();
			}
		}

		/// <summary>
		/// Only a right-button release ends a move or a rotation. Releasing only the left button
		/// during a rotation keeps RotateBusy.
		/// </summary>
		private void myPicture_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			//如果松开鼠标右键,画布状态还原为自由
			if(e.Button==MouseButtons.Right)
				CursorState = ClickState.Free;
		}

		/// <summary>
		/// In the drawing tools, clicks alternate: the first click in Free anchors the shape and
		/// captures the mouse so moves outside the picture still arrive, and the next click stores
		/// the shape and ends capture. In pointer mode, a click on a shape selects it without
		/// deselecting the others, and a click on empty space deselects all of them.
		/// </summary>
		private void myPicture_Click(object sender, System.EventArgs e)
		{
			if(tbb_Cursor.Pushed)
			{
				// Clicking is also allowed during a right-button move, so shapes can be added to
				// the selection mid-drag.
				if(CursorState==ClickState.Free || CursorState==ClickState.MoveBusy) 
				{
					Point currentPoint = this.myPicture.PointToClient(Cursor.Position);
					bool Got = false;
					foreach(Object o in Items)
					{
						MyItem item = o as MyItem;
						if(item!=null )
						{
							if(item.Contains(currentPoint.X,currentPoint.Y))
							{
								item.Select(this.myPicture.CreateGraphics(),this.myPicture.BackColor);
								Got = true;
								break;
							}
						}
					}
					if(!Got)
					{
						foreach(Object o in Items)
						{
							MyItem item = o as MyItem;
							if(item!=null )
								item.DeSelect(this.myPicture.CreateGraphics(),this.myPicture.BackColor);
						}
					}
				}
			}
			else if(tbb_Line.Pushed)
			{
				if(CursorState==ClickState.Free)
				{
					CursorState = ClickState.DrawBusy;
					myPicture.Capture = true;
					Point currentPoint = myPicture.PointToClient(Cursor.Position);
					ptx_start = ptx_old = ptx_new = currentPoint.X;
					pty_start = pty_old = pty_new = currentPoint.Y;
				}
				else
				{
					CursorState = ClickState.Free;
					myPicture.Capture = false;
					Point currentPoint = myPicture.PointToClient(Cursor.Position);
					ptx_new = currentPoint.X;
					pty_new = currentPoint.Y;
					// The factory arguments are ordered as x1, y1, x2, y2, colour, width and dash
					// style.
					MyItem item = ItemFactory.CreateItem(ItemType.Line,new object[]{ptx_start,pty_start,ptx_new,pty_new,pencolor,penwidth,penstyle});
					Items.Add(item);
				}
			}
			else if(tbb_Rect.Pushed)
			{
				if(CursorState==ClickState.Free)
				{
					CursorState = ClickState.DrawBusy;

					myPicture.Capture = true;
					Point currentPoint = myPicture.PointToClient(Cursor.Position);
					ptx_start = ptx_old = ptx_new = currentPoint.X;
					pty_start = pty_old = pty_new = currentPoint.Y;
				}
				else
				{
					CursorState = ClickState.Free;
					myPicture.Capture = false;
					Point currentPoint = myPicture.PointToClient(Cursor.Position);
					ptx_new = currentPoint.X;
					pty_new = currentPoint.Y;
					MyItem item = ItemFactory.CreateItem(ItemType.RectAngle,new object[]{ptx_start,pty_start,ptx_new,pty_new,pencolor,penwidth,penstyle});
					Items.Add(item);
				}
			}
			else if(tbb_Circle.Pushed)
			{
				if(CursorState==ClickState.Free)
				{
					CursorState = ClickState.DrawBusy;
					
					myPicture.Capture = true;
					Point currentPoint = myPicture.PointToClient(Cursor.Position);
					ptx_start = ptx_old = ptx_new = currentPoint.X;
					pty_start = pty_old = pty_new = currentPoint.Y;
				}
				else
				{
					CursorState = ClickState.Free;
					myPicture.Capture = false;
					Point currentPoint = myPicture.PointToClient(Cursor.Position);
					ptx_new = currentPoint.X;
					pty_new = currentPoint.Y;
					// The fourth value forces a square that matches the preview. For example,
					// start (10,20) with the second click at x 50 gives (10,20,50,60).
					MyItem item = ItemFactory.CreateItem(ItemType.Circle,new object[]{ptx_start,pty_start,ptx_new,pty_start+ptx_new-ptx_start,pencolor,penwidth,penstyle});
					Items.Add(item);
				}
			}
		}

		//建立新画布
		private void menu_FileNew_Click(object sender, System.EventArgs e)
		{
			// The dialog's size is applied once it closes. Clearing ImgFileName drops any
			// background bitmap, and IsSaved false makes the next Save prompt for a file name.
			NewPaint newPaint = new NewPaint();
			newPaint.ShowDialog(this);
			myPicture.Width = newPaint.ImageWidth;
			myPicture.Height = newPaint.ImageHeight;
			imgWidth = newPaint.ImageWidth;
			imgHeight = newPaint.ImageHeight;
			ImgFileName = null;
			Items.Clear();
			myPicture.Invalidate();
			IsSaved = false;
		}

		//打开文件
		private void menu_FileOpen_Click(object sender, System.EventArgs e)
		{
			if(this.openFileDialog1.ShowDialog(this) == DialogResult.OK)
			{
				FileName = this.openFileDialog1.FileName;
				//打开的文件尚未保存过
				IsSaved = false;
				FileInfo myFile = new FileInfo(FileName);
				// A .pat file replaces the whole shape list. ImgFileName is not cleared, so a
				// background opened earlier stays under the loaded shapes.
				if(myFile.Extension.ToLower() == ".pat")
				{
					IFormatter formatter = new BinaryFormatter();
					// ItemBinder is given control over how serialized type names resolve to types
					// while reading.
					formatter.Binder = new ItemBinder();
					Stream stream = myFile.Open(FileMode.Open,FileAccess.Read,FileShare.ReadWrite);
					try
					{
						Items.Clear();
						this.Items = formatter.Deserialize(stream) as ArrayList;
					}
					finally
					{
						stream.Close();
					}
					PaintItems();
				}
				else
				{
					// Any other extension is treated as a picture. Its path is kept so that
					// PaintItems can reload it on each repaint, and existing shapes are kept and
					// drawn over it on the next repaint.
					ImgFileName = this.openFileDialog1.FileName;
					Image img = Image.FromFile(ImgFileName);
					
					myPicture.Width = imgWidth = img.Width;
					myPicture.Height = imgHeight = img.Height;
					myPicture.CreateGraphics().DrawImageUnscaled(img,0,0);
					img.Dispose();
				}
			}
		}

		//保存文件
		private void menu_FileSave_Click(object sender, System.EventArgs e)
		{
			
			// IsSaved false means there is no confirmed target yet, so the user is prompted. After
			// a successful save, later saves reuse saveFileDialog1.FileName. Opening a file resets
			// the flag, so the opened file is not overwritten without a prompt.
			if(!IsSaved)
			{
				if(this.saveFileDialog1.ShowDialog(this)==DialogResult.OK)
				{
					SaveFile();
				}
			}
			else
				SaveFile();
		}

		private void menu_FileSaveAs_Click(object sender, System.EventArgs e)
		{
			if(this.saveFileDialog1.ShowDialog(this)==DialogResult.OK)
			{
				SaveFile();
			}
		}

		//清空画布
		private void menu_EditClear_Click(object sender, System.EventArgs e)
		{
			this.Items.Clear();
			this.myPicture.Invalidate();
		}
		//退出
		private void menu_FileExit_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}
		//全选
		private void menu_EditSelAll_Click(object sender, System.EventArgs e)
		{
			foreach(object o in this.Items)
			{
				MyItem item = o as MyItem;
				if(item!=null)
					item.Select(this.myPicture.CreateGraphics(),myPicture.BackColor);
			}
		}
		//设置画布尺寸
		private void menu_EditSize_Click(object sender, System.EventArgs e)
		{
			// The dialog is seeded with the current size. A background bitmap is stretched to the
			// new size, both here and in every later PaintItems call.
			NewPaint newPaint = new NewPaint(myPicture.Width,myPicture.Height);
			newPaint.ShowDialog(this);
			myPicture.Width = newPaint.ImageWidth;
			myPicture.Height = newPaint.ImageHeight;
			imgWidth = newPaint.ImageWidth;
			imgHeight = newPaint.ImageHeight;
			if(ImgFileName!=null && ImgFileName!="")
			{
				Image image = Image.FromFile(ImgFileName);
				myPicture.CreateGraphics().DrawImage(image,0,0,imgWidth,imgHeight);
				image.Dispose();
			}
			PaintItems();
		}
		//选中并删除元素
		private void menu_EditDelItem_Click(object sender, System.EventArgs e)
		{
			// The loop walks a copy, because removing from an ArrayList while enumerating it
			// throws InvalidOperationException.
			foreach(object Shape in this.Items.ToArray())
			{
				MyItem Item = Shape as MyItem;
				if(Item!=null && Item.IsSelected)
					Items.Remove(Item);
			}
			myPicture.Invalidate();
		}

		//弹出关于信息
		private void menu_HelpAbout_Click(object sender, System.EventArgs e)
		{
			MessageBox.Show("由示例软件出品！","绘图板");
		}

		//选画笔颜色
		private void menu_PenColor_Click(object sender, System.EventArgs e)
		{
			if(colorDialog1.ShowDialog(this)==DialogResult.OK)
				pencolor = colorDialog1.Color;
		}

		//选画笔宽度
		private void menu_PenWidth_Click(object sender, System.EventArgs e)
		{
			ChooseWidth Choose = new ChooseWidth();
			Choose.ShowDialog(this);
			penwidth = Choose.PenWidth;
		}

		//选画笔样式
		private void menu_PenStyle_Click(object sender, System.EventArgs e)
		{
			ChooseStyle Choose = new ChooseStyle();
			Choose.ShowDialog(this);
			penstyle = Choose.PenStyle;
		}



		/// <summary>
		/// The panel fills the space between the toolbar and the status bar, and the picture is
		/// pinned at the panel's origin. The panel's AutoScroll adds scrollbars when the picture is
		/// larger than the panel.
		/// </summary>
		private void ResizeControls()
		{
			myPanel.Left	= ClientRectangle.Left;
			myPanel.Top	= ClientRectangle.Top + MainToolBar.Height;
			myPanel.Width	= ClientRectangle.Width;
			myPanel.Height	= ClientRectangle.Height - MainToolBar.Height - myStatusBar.Height;;
			myPicture.Left = 0;
			myPicture.Top = 0;
		}

		//绘制画布中的元素
		private void PaintItems()
		{
			// A temporary Graphics for the picture is used when no paint event supplies one, and
			// it is disposed after drawing.
			Graphics g = this.myPicture.CreateGraphics();
			PaintItems(g);
			g.Dispose();
		}

		/// <summary>
		/// The background bitmap is loaded from disk on every call and drawn stretched to imgWidth
		/// by imgHeight before the shapes. The picture is also resized to those dimensions.
		/// </summary>
		private void PaintItems(Graphics g)
		{
			if(ImgFileName!=null && ImgFileName!="")
			{
				Image img = Image.FromFile(ImgFileName);
				myPicture.Width = imgWidth;
				myPicture.Height = imgHeight;
				g.DrawImage(img,0,0,imgWidth,imgHeight);
				img.Dispose();
			}
			foreach(Object o in Items)
			{
				MyItem item =o as MyItem;
				if(item!=null)
					item.Draw(g,myPicture.BackColor);
			}
		}

		//保存文件
		private void SaveFile()
		{
			// The target always comes from saveFileDialog1, so a caller must have shown that
			// dialog at least once. IsSaved is set before anything is written.
			FileName = this.saveFileDialog1.FileName;
			FileInfo myFile = new FileInfo(FileName);
			IsSaved = true;
			if(myFile.Extension.ToLower() == ".pat")
			{
				IFormatter formatter = new BinaryFormatter();
				// FileMode.Create truncates an existing file before the whole list is serialized.
				Stream stream = myFile.Open(FileMode.Create,FileAccess.ReadWrite,FileShare.ReadWrite);
				formatter.Serialize(stream,Items);
				stream.Close();
			}
			else
			{
				// Raster export draws onto a white bitmap the size of the picture, using the same
				// PaintItems pass, so any background bitmap is included in the output.
				Bitmap image = new Bitmap(myPicture.Width,myPicture.Height);
				Graphics g = Graphics.FromImage(image);
				g.Clear(Color.White);
				//连同打开的图片一起保存
				PaintItems(g);
				System.Drawing.Imaging.ImageFormat iF = null;
				// The lower-cased extension picks the encoder, and .jpg and .jpeg both map to
				// JPEG.
				switch(myFile.Extension.ToLower())
				{
					case ".bmp":
						iF = System.Drawing.Imaging.ImageFormat.Bmp;
						break;
					case ".jpg":
					case ".jpeg":
						iF = System.Drawing.Imaging.ImageFormat.Jpeg;
						break;
					case ".gif":
						iF = System.Drawing.Imaging.ImageFormat.Gif;
						break;
				}
				image.Save(FileName,iF);
				g.Dispose();
				image.Dispose();
			}
		}
	}
}
