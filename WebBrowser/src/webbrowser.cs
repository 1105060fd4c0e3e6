/*
 * Runs a tabbed web browser form where each tab page holds one ActiveX WebBrowser control, created
 * at run time and docked to fill the page. Toolbar, menu and address-bar handlers act on the
 * browser in the selected tab, which GetCurrentBrowser finds as the first control on that tab.
 * Browser events from every tab go to the same mainBrowser_* handlers, which tell tabs apart by
 * the sender. Visited URLs collect in VisitedList: it is loaded from FormerListFile on Load, grows
 * on each completed navigation, feeds the address suggestions, and is written back when the form
 * closes.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using mshtml;
using System.IO;
namespace WebBrowser
{
	public class MainForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label lblAddress;
		/// <summary>
		/// Designer-placed browser kept hidden at 16x16; the tabs use browsers from
		/// CreateNewWebBrowser, and this one only shares their event handlers.
		/// </summary>
		private AxSHDocVw.AxWebBrowser mainBrowser;
		private System.Windows.Forms.Button btnGo;
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem menuItem5;
		private System.Windows.Forms.ImageList imageList1;
		private System.Windows.Forms.StatusBar mainStatus;
		private System.Windows.Forms.StatusBarPanel statusBarInfo;
		private System.Windows.Forms.ErrorProvider myErrorProvider;
		private System.Windows.Forms.MenuItem menu_File;
		private System.Windows.Forms.MenuItem menu_FileOpen;
		private System.Windows.Forms.MenuItem menu_FileSave;
		private System.Windows.Forms.MenuItem menu_FileSaveAs;
		private System.Windows.Forms.MenuItem menu_FileExit;
		private System.Windows.Forms.MenuItem menuItem16;
		private System.Windows.Forms.MenuItem menu_FileProperty;
		private System.Windows.Forms.MenuItem menu_EditCut;
		private System.Windows.Forms.MenuItem menu_EditCopy;
		private System.Windows.Forms.MenuItem menuEditPaste;
		private System.Windows.Forms.MenuItem menu_EditSelAll;
		private System.Windows.Forms.MenuItem menu_EditFind;
		private System.Windows.Forms.MenuItem menu_Edit;
		private System.Windows.Forms.MenuItem menu_View;
		private System.Windows.Forms.MenuItem menu_Tool;
		private System.Windows.Forms.MenuItem menu_Help;
		private System.Windows.Forms.MenuItem menu_HelpAbout;
		private System.Windows.Forms.MenuItem menu_ViewSource;
		private System.Windows.Forms.MenuItem menu_ToolInternet;
		private System.Windows.Forms.ToolBar mainToolBar;
		private System.Windows.Forms.TabControl mainTabCtrl;
		private System.Windows.Forms.Button btnCloseCurrent;
		private System.Windows.Forms.Button btnCloseAll;
		private System.Windows.Forms.ToolBarButton tbb_Back;
		private System.Windows.Forms.ToolBarButton tbb_Forward;
		private System.Windows.Forms.ToolBarButton tbb_Stop;
		private System.Windows.Forms.ToolBarButton tbb_Refresh;
		private System.Windows.Forms.ToolBarButton tbb_GoHome;

		// 转换HTML对象的命令常数
		private enum MiscCommandTarget
		{
			/// <summary>
			/// Find is 1 and the next members follow as 2 and 3; each is passed as the command ID
			/// to IOleCommandTarget.Exec together with cmdGuid by Find, ViewSource and
			/// InternetOptions.
			/// </summary>
			Find = 1,
			ViewSource,
			Options
		}
		private System.ComponentModel.IContainer components;

		private System.Windows.Forms.ComboBox comboAddress;
		private System.Windows.Forms.MenuItem menu_FileNew;
		private System.Windows.Forms.ToolBarButton tbb_New;
		private System.Windows.Forms.ToolBarButton toolBarButton2;
		private System.Windows.Forms.ToolBarButton toolBarButton3;
		private System.Windows.Forms.ToolBarButton toolBarButton1;
		// 用于HTML对象转换的命令常数
		private Guid cmdGuid = new Guid("ED016940-BD5B-11cf-BA4E-00C04FD70816");

		/// <summary>
		/// Full path of the history text file, one URL per line, in the application's startup
		/// folder.
		/// </summary>
		private string FormerListFile;
		/// <summary>
		/// Holds visited URLs as strings; NavigateComplete2 adds a URL only if it is absent, and
		/// readers skip any entry that is not a string.
		/// </summary>
		private ArrayList VisitedList;

		/// <summary>
		/// VisitedList and FormerListFile must be set here, before Load runs LoadFormerList and
		/// Closing runs SaveFormerList.
		/// </summary>
		public MainForm()
		{
			InitializeComponent();
			VisitedList = new ArrayList();
			FormerListFile = Path.Combine(Application.StartupPath, "FormerList.txt");
		}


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

		#region Windows 窗体设计器生成的代码
		/// <summary>
		/// Positions set here are overwritten by ResizeWindow on Load and on every size change;
		/// mainTabCtrl's DoubleClick is wired to MainForm_DoubleClick, which then calls
		/// mainTabCtrl_DoubleClick itself.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(MainForm));
			this.mainBrowser = new AxSHDocVw.AxWebBrowser();
			this.lblAddress = new System.Windows.Forms.Label();
			this.btnGo = new System.Windows.Forms.Button();
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.menu_File = new System.Windows.Forms.MenuItem();
			this.menu_FileOpen = new System.Windows.Forms.MenuItem();
			this.menu_FileSave = new System.Windows.Forms.MenuItem();
			this.menu_FileSaveAs = new System.Windows.Forms.MenuItem();
			this.menuItem5 = new System.Windows.Forms.MenuItem();
			this.menu_FileProperty = new System.Windows.Forms.MenuItem();
			this.menu_FileExit = new System.Windows.Forms.MenuItem();
			this.menu_Edit = new System.Windows.Forms.MenuItem();
			this.menu_EditCut = new System.Windows.Forms.MenuItem();
			this.menu_EditCopy = new System.Windows.Forms.MenuItem();
			this.menuEditPaste = new System.Windows.Forms.MenuItem();
			this.menuItem16 = new System.Windows.Forms.MenuItem();
			this.menu_EditSelAll = new System.Windows.Forms.MenuItem();
			this.menu_EditFind = new System.Windows.Forms.MenuItem();
			this.menu_View = new System.Windows.Forms.MenuItem();
			this.menu_ViewSource = new System.Windows.Forms.MenuItem();
			this.menu_Tool = new System.Windows.Forms.MenuItem();
			this.menu_ToolInternet = new System.Windows.Forms.MenuItem();
			this.menu_Help = new System.Windows.Forms.MenuItem();
			this.menu_HelpAbout = new System.Windows.Forms.MenuItem();
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.mainStatus = new System.Windows.Forms.StatusBar();
			this.statusBarInfo = new System.Windows.Forms.StatusBarPanel();
			this.myErrorProvider = new System.Windows.Forms.ErrorProvider();
			this.mainToolBar = new System.Windows.Forms.ToolBar();
			this.tbb_Back = new System.Windows.Forms.ToolBarButton();
			this.tbb_Forward = new System.Windows.Forms.ToolBarButton();
			this.toolBarButton2 = new System.Windows.Forms.ToolBarButton();
			this.tbb_Stop = new System.Windows.Forms.ToolBarButton();
			this.tbb_Refresh = new System.Windows.Forms.ToolBarButton();
			this.tbb_GoHome = new System.Windows.Forms.ToolBarButton();
			this.toolBarButton3 = new System.Windows.Forms.ToolBarButton();
			this.mainTabCtrl = new System.Windows.Forms.TabControl();
			this.btnCloseCurrent = new System.Windows.Forms.Button();
			this.btnCloseAll = new System.Windows.Forms.Button();
			this.comboAddress = new System.Windows.Forms.ComboBox();
			this.menu_FileNew = new System.Windows.Forms.MenuItem();
			this.tbb_New = new System.Windows.Forms.ToolBarButton();
			this.toolBarButton1 = new System.Windows.Forms.ToolBarButton();
			((System.ComponentModel.ISupportInitialize)(this.mainBrowser)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.statusBarInfo)).BeginInit();
			this.SuspendLayout();
			// 
			// mainBrowser
			// 
			this.mainBrowser.Enabled = true;
			this.mainBrowser.Location = new System.Drawing.Point(576, 104);
			this.mainBrowser.Name = "mainBrowser";
			this.mainBrowser.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("mainBrowser.OcxState")));
			this.mainBrowser.Size = new System.Drawing.Size(16, 16);
			this.mainBrowser.TabIndex = 0;
			this.mainBrowser.Visible = false;
			this.mainBrowser.StatusTextChange += new AxSHDocVw.DWebBrowserEvents2_StatusTextChangeEventHandler(this.mainBrowser_StatusTextChange);
			this.mainBrowser.WindowClosing += new AxSHDocVw.DWebBrowserEvents2_WindowClosingEventHandler(this.mainBrowser_WindowClosing);
			this.mainBrowser.NewWindow3 += new AxSHDocVw.DWebBrowserEvents2_NewWindow3EventHandler(this.mainBrowser_NewWindow3);
			this.mainBrowser.NavigateError += new AxSHDocVw.DWebBrowserEvents2_NavigateErrorEventHandler(this.mainBrowser_NavigateError);
			this.mainBrowser.CommandStateChange += new AxSHDocVw.DWebBrowserEvents2_CommandStateChangeEventHandler(this.mainBrowser_CommandStateChange);
			this.mainBrowser.TitleChange += new AxSHDocVw.DWebBrowserEvents2_TitleChangeEventHandler(this.mainBrowser_TitleChange);
			this.mainBrowser.NavigateComplete2 += new AxSHDocVw.DWebBrowserEvents2_NavigateComplete2EventHandler(this.mainBrowser_NavigateComplete2);
			this.mainBrowser.DocumentComplete += new AxSHDocVw.DWebBrowserEvents2_DocumentCompleteEventHandler(this.mainBrowser_DocumentComplete);
			this.mainBrowser.ProgressChange += new AxSHDocVw.DWebBrowserEvents2_ProgressChangeEventHandler(this.mainBrowser_ProgressChange);
			this.mainBrowser.NewWindow2 += new AxSHDocVw.DWebBrowserEvents2_NewWindow2EventHandler(this.mainBrowser_NewWindow2);
			this.mainBrowser.BeforeNavigate2 += new AxSHDocVw.DWebBrowserEvents2_BeforeNavigate2EventHandler(this.mainBrowser_BeforeNavigate2);
			// 
			// lblAddress
			// 
			this.lblAddress.Location = new System.Drawing.Point(0, 48);
			this.lblAddress.Name = "lblAddress";
			this.lblAddress.Size = new System.Drawing.Size(48, 16);
			this.lblAddress.TabIndex = 1;
			this.lblAddress.Text = "地址";
			// 
			// btnGo
			// 
			this.btnGo.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnGo.Location = new System.Drawing.Point(320, 40);
			this.btnGo.Name = "btnGo";
			this.btnGo.Size = new System.Drawing.Size(75, 24);
			this.btnGo.TabIndex = 3;
			this.btnGo.Text = "转到";
			this.btnGo.Click += new System.EventHandler(this.btnGo_Click);
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
			this.menu_File,
			this.menu_Edit,
			this.menu_View,
			this.menu_Tool,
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
			this.menuItem5,
			this.menu_FileProperty,
			this.menu_FileExit});
			this.menu_File.Text = "文件(&F)";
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
			// menuItem5
			// 
			this.menuItem5.Index = 4;
			this.menuItem5.Text = "-";
			// 
			// menu_FileProperty
			// 
			this.menu_FileProperty.Index = 5;
			this.menu_FileProperty.Text = "属性(&R)";
			this.menu_FileProperty.Click += new System.EventHandler(this.menu_FileProperty_Click);
			// 
			// menu_FileExit
			// 
			this.menu_FileExit.Index = 6;
			this.menu_FileExit.Shortcut = System.Windows.Forms.Shortcut.AltF4;
			this.menu_FileExit.Text = "退出(&C)";
			this.menu_FileExit.Click += new System.EventHandler(this.menu_FileExit_Click);
			// 
			// menu_Edit
			// 
			this.menu_Edit.Index = 1;
			this.menu_Edit.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
			this.menu_EditCut,
			this.menu_EditCopy,
			this.menuEditPaste,
			this.menuItem16,
			this.menu_EditSelAll,
			this.menu_EditFind});
			this.menu_Edit.Text = "编辑(&E)";
			// 
			// menu_EditCut
			// 
			this.menu_EditCut.Index = 0;
			this.menu_EditCut.Shortcut = System.Windows.Forms.Shortcut.CtrlX;
			this.menu_EditCut.Text = "剪切";
			this.menu_EditCut.Click += new System.EventHandler(this.menu_EditCut_Click);
			// 
			// menu_EditCopy
			// 
			this.menu_EditCopy.Index = 1;
			this.menu_EditCopy.Shortcut = System.Windows.Forms.Shortcut.CtrlC;
			this.menu_EditCopy.Text = "复制";
			this.menu_EditCopy.Click += new System.EventHandler(this.menu_EditCopy_Click);
			// 
			// menuEditPaste
			// 
			this.menuEditPaste.Index = 2;
			this.menuEditPaste.Shortcut = System.Windows.Forms.Shortcut.CtrlV;
			this.menuEditPaste.Text = "粘贴";
			this.menuEditPaste.Click += new System.EventHandler(this.menuEditPaste_Click);
			// 
			// menuItem16
			// 
			this.menuItem16.Index = 3;
			this.menuItem16.Text = "-";
			// 
			// menu_EditSelAll
			// 
			this.menu_EditSelAll.Index = 4;
			this.menu_EditSelAll.Shortcut = System.Windows.Forms.Shortcut.CtrlA;
			this.menu_EditSelAll.Text = "全选";
			this.menu_EditSelAll.Click += new System.EventHandler(this.menu_EditSelAll_Click);
			// 
			// menu_EditFind
			// 
			this.menu_EditFind.Index = 5;
			this.menu_EditFind.Shortcut = System.Windows.Forms.Shortcut.CtrlF;
			this.menu_EditFind.Text = "查找";
			this.menu_EditFind.Click += new System.EventHandler(this.menu_EditFind_Click);
			// 
			// menu_View
			// 
			this.menu_View.Index = 2;
			this.menu_View.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
			this.menu_ViewSource});
			this.menu_View.Text = "查看(&V)";
			// 
			// menu_ViewSource
			// 
			this.menu_ViewSource.Index = 0;
			this.menu_ViewSource.Text = "源文件";
			this.menu_ViewSource.Click += new System.EventHandler(this.menu_ViewSource_Click);
			// 
			// menu_Tool
			// 
			this.menu_Tool.Index = 3;
			this.menu_Tool.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
			this.menu_ToolInternet});
			this.menu_Tool.Text = "工具(&T)";
			// 
			// menu_ToolInternet
			// 
			this.menu_ToolInternet.Index = 0;
			this.menu_ToolInternet.Text = "Internet选项";
			this.menu_ToolInternet.Click += new System.EventHandler(this.menu_ToolInternet_Click);
			// 
			// menu_Help
			// 
			this.menu_Help.Index = 4;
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
			// imageList1
			// 
			this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
			this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
			this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// mainStatus
			// 
			this.mainStatus.Location = new System.Drawing.Point(0, 297);
			this.mainStatus.Name = "mainStatus";
			this.mainStatus.Panels.AddRange(new System.Windows.Forms.StatusBarPanel[] {
			this.statusBarInfo});
			this.mainStatus.ShowPanels = true;
			this.mainStatus.Size = new System.Drawing.Size(616, 20);
			this.mainStatus.TabIndex = 6;
			// 
			// statusBarInfo
			// 
			this.statusBarInfo.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Spring;
			this.statusBarInfo.Width = 600;
			// 
			// myErrorProvider
			// 
			this.myErrorProvider.ContainerControl = this;
			// 
			// mainToolBar
			// 
			this.mainToolBar.Appearance = System.Windows.Forms.ToolBarAppearance.Flat;
			this.mainToolBar.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
			this.tbb_New,
			this.toolBarButton1,
			this.tbb_Back,
			this.tbb_Forward,
			this.toolBarButton2,
			this.tbb_Stop,
			this.tbb_Refresh,
			this.tbb_GoHome,
			this.toolBarButton3});
			this.mainToolBar.ButtonSize = new System.Drawing.Size(60, 22);
			this.mainToolBar.DropDownArrows = true;
			this.mainToolBar.ImageList = this.imageList1;
			this.mainToolBar.Location = new System.Drawing.Point(0, 0);
			this.mainToolBar.Name = "mainToolBar";
			this.mainToolBar.ShowToolTips = true;
			this.mainToolBar.Size = new System.Drawing.Size(616, 28);
			this.mainToolBar.TabIndex = 7;
			this.mainToolBar.TextAlign = System.Windows.Forms.ToolBarTextAlign.Right;
			this.mainToolBar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.mainToolBar_ButtonClick);
			// 
			// tbb_Back
			// 
			this.tbb_Back.ImageIndex = 1;
			this.tbb_Back.Text = "后退";
			this.tbb_Back.ToolTipText = "后退";
			// 
			// tbb_Forward
			// 
			this.tbb_Forward.ImageIndex = 2;
			this.tbb_Forward.Text = "前进";
			this.tbb_Forward.ToolTipText = "前进";
			// 
			// toolBarButton2
			// 
			this.toolBarButton2.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// tbb_Stop
			// 
			this.tbb_Stop.ImageIndex = 3;
			this.tbb_Stop.Text = "停止";
			this.tbb_Stop.ToolTipText = "停止";
			// 
			// tbb_Refresh
			// 
			this.tbb_Refresh.ImageIndex = 4;
			this.tbb_Refresh.Text = "刷新";
			this.tbb_Refresh.ToolTipText = "刷新";
			// 
			// tbb_GoHome
			// 
			this.tbb_GoHome.ImageIndex = 5;
			this.tbb_GoHome.Text = "主页";
			this.tbb_GoHome.ToolTipText = "主页";
			// 
			// toolBarButton3
			// 
			this.toolBarButton3.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// mainTabCtrl
			// 
			this.mainTabCtrl.Appearance = System.Windows.Forms.TabAppearance.FlatButtons;
			this.mainTabCtrl.Location = new System.Drawing.Point(8, 64);
			this.mainTabCtrl.Name = "mainTabCtrl";
			this.mainTabCtrl.SelectedIndex = 0;
			this.mainTabCtrl.Size = new System.Drawing.Size(560, 232);
			this.mainTabCtrl.TabIndex = 8;
			this.mainTabCtrl.DoubleClick += new System.EventHandler(this.MainForm_DoubleClick);
			this.mainTabCtrl.SelectedIndexChanged += new System.EventHandler(this.mainTabCtrl_SelectedIndexChanged);
			// 
			// btnCloseCurrent
			// 
			this.btnCloseCurrent.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnCloseCurrent.Location = new System.Drawing.Point(400, 40);
			this.btnCloseCurrent.Name = "btnCloseCurrent";
			this.btnCloseCurrent.Size = new System.Drawing.Size(88, 24);
			this.btnCloseCurrent.TabIndex = 9;
			this.btnCloseCurrent.Text = "关闭当前页";
			this.btnCloseCurrent.Click += new System.EventHandler(this.btnCloseCurrent_Click);
			// 
			// btnCloseAll
			// 
			this.btnCloseAll.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnCloseAll.Location = new System.Drawing.Point(496, 40);
			this.btnCloseAll.Name = "btnCloseAll";
			this.btnCloseAll.Size = new System.Drawing.Size(88, 24);
			this.btnCloseAll.TabIndex = 10;
			this.btnCloseAll.Text = "关闭所有页";
			this.btnCloseAll.Click += new System.EventHandler(this.btnCloseAll_Click);
			// 
			// comboAddress
			// 
			this.comboAddress.Location = new System.Drawing.Point(48, 40);
			this.comboAddress.Name = "comboAddress";
			this.comboAddress.Size = new System.Drawing.Size(264, 20);
			this.comboAddress.TabIndex = 11;
			this.comboAddress.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.comboAddress_KeyPress);
			// 
			// menu_FileNew
			// 
			this.menu_FileNew.Index = 0;
			this.menu_FileNew.Text = "新建";
			this.menu_FileNew.Click += new System.EventHandler(this.menu_FileNew_Click);
			// 
			// tbb_New
			// 
			this.tbb_New.ImageIndex = 0;
			this.tbb_New.Text = "新建";
			this.tbb_New.ToolTipText = "新建";
			// 
			// toolBarButton1
			// 
			this.toolBarButton1.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// MainForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.ClientSize = new System.Drawing.Size(616, 317);
			this.Controls.Add(this.comboAddress);
			this.Controls.Add(this.btnCloseAll);
			this.Controls.Add(this.btnCloseCurrent);
			this.Controls.Add(this.mainTabCtrl);
			this.Controls.Add(this.mainToolBar);
			this.Controls.Add(this.mainStatus);
			this.Controls.Add(this.btnGo);
			this.Controls.Add(this.lblAddress);
			this.Controls.Add(this.mainBrowser);
			this.Menu = this.mainMenu1;
			this.Name = "MainForm";
			this.Text = "网页浏览器";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.MainForm_Closing);
			this.SizeChanged += new System.EventHandler(this.MainForm_SizeChanged);
			this.Load += new System.EventHandler(this.MainForm_Load);
			this.DoubleClick += new System.EventHandler(this.MainForm_DoubleClick);
			((System.ComponentModel.ISupportInitialize)(this.mainBrowser)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.statusBarInfo)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// 应用程序的主入口点。
		/// </summary>
		[STAThread]
		static void Main()
		{
			// STAThread is required for hosting the ActiveX browser controls.
			Application.Run(new MainForm());
		}

		private void comboAddress_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			if(e.KeyChar=='\r')
				NavigateUrl(comboAddress.Text);
			else if(comboAddress.Text!="")
			{
				string address=comboAddress.Text;
				// Removes from the end so the remaining indices stay valid.
				for(int i=comboAddress.Items.Count-1;i>=0;i--)
					comboAddress.Items.RemoveAt(i);

				foreach(object obj in VisitedList)
				{
					string s=obj as string;
					if(s!=null)
						if(s.StartsWith(address)||s.StartsWith("http://"+address)||s.StartsWith("http://www."+address))
							comboAddress.Items.Add(s);
				}
				// Opens the list even when nothing matched.
				comboAddress.DroppedDown=true;
			}
		}

		private void MainForm_SizeChanged(object sender, System.EventArgs e)
		{
			ResizeWindow();	
		}

		private void MainForm_Load(object sender, System.EventArgs e)
		{
			// Order matters: layout first, then the first tab so GetCurrentBrowser has a page,
			// then the history.
			ResizeWindow();
			CreateNewWebBrowser();
			LoadFormerList();
		}

		private void MainForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Persists history whenever the form closes, including through menu_FileExit.
			SaveFormerList();
		}

		private void NavigateUrl(string strUrl)
		{
			// The text goes to the browser unchanged, with no scheme added.
			GetCurrentBrowser().Navigate(strUrl);
		}

		private void LoadFormerList()
		{
			FileInfo fileInfo = new FileInfo(FormerListFile);
			// OpenOrCreate makes an empty file on the first run, so the read loop ends at once and
			// SaveFormerList later finds a file to truncate.
			FileStream file=fileInfo.Open(FileMode.OpenOrCreate,FileAccess.ReadWrite);
			StreamReader reader=new StreamReader(file);
			// Each line is trimmed and added with no duplicate check, so repeats in the file stay
			// in the list.
			for(string line=reader.ReadLine();line!=null;line=reader.ReadLine())
				VisitedList.Add(line.Trim());
			reader.Close();
			file.Close();
		}

		private void SaveFormerList()
		{
			FileInfo fileInfo=new FileInfo(FormerListFile);
			// Truncate empties the existing file before writing and needs the file to exist, which
			// LoadFormerList's OpenOrCreate provides.
			FileStream file=fileInfo.Open(FileMode.Truncate,FileAccess.ReadWrite);
			StreamWriter writer=new StreamWriter(file);
			foreach(object obj in VisitedList)
			{
				string s=obj as string;
				if(s!=null)
					writer.WriteLine(s);
			}
			// Closing the writer flushes the buffered lines to the file.
			writer.Close();
			file.Close();
		}

		//创建新页、新窗口
		private AxSHDocVw.AxWebBrowser CreateNewWebBrowser()
		{
			// Tags the browser with a new HE_WebBrowserTag, docks it in a new page, wires the same
			// handlers as mainBrowser, then selects the page and returns the browser so NewWindow2
			// can hand it back.
			AxSHDocVw.AxWebBrowser newWebBrowser=new AxSHDocVw.AxWebBrowser();
			newWebBrowser.Tag=new HE_WebBrowserTag();
			TabPage  webBrowserTabPage=new TabPage();  
			webBrowserTabPage.Controls.Add(newWebBrowser); 
			newWebBrowser.Dock = DockStyle.Fill;
			newWebBrowser.BeforeNavigate2+=new AxSHDocVw.DWebBrowserEvents2_BeforeNavigate2EventHandler(this.mainBrowser_BeforeNavigate2);
			newWebBrowser.DocumentComplete+=new AxSHDocVw.DWebBrowserEvents2_DocumentCompleteEventHandler(this.mainBrowser_DocumentComplete);
			newWebBrowser.NavigateComplete2+=new AxSHDocVw.DWebBrowserEvents2_NavigateComplete2EventHandler(this.mainBrowser_NavigateComplete2);
			newWebBrowser.NavigateError+=new AxSHDocVw.DWebBrowserEvents2_NavigateErrorEventHandler(this.mainBrowser_NavigateError);
			newWebBrowser.NewWindow2+=new AxSHDocVw.DWebBrowserEvents2_NewWindow2EventHandler(this.mainBrowser_NewWindow2);
			newWebBrowser.ProgressChange+=new AxSHDocVw.DWebBrowserEvents2_ProgressChangeEventHandler(this.mainBrowser_ProgressChange);
			newWebBrowser.StatusTextChange+=new AxSHDocVw.DWebBrowserEvents2_StatusTextChangeEventHandler(this.mainBrowser_StatusTextChange);
			newWebBrowser.TitleChange+=new AxSHDocVw.DWebBrowserEvents2_TitleChangeEventHandler(this.mainBrowser_TitleChange);
			newWebBrowser.CommandStateChange+=new AxSHDocVw.DWebBrowserEvents2_CommandStateChangeEventHandler(this.mainBrowser_CommandStateChange);
			newWebBrowser.WindowClosing+=new AxSHDocVw.DWebBrowserEvents2_WindowClosingEventHandler(this.mainBrowser_WindowClosing);
			// Selecting the page makes the new browser the one GetCurrentBrowser returns.
			mainTabCtrl.TabPages.Add(webBrowserTabPage); 
			mainTabCtrl.SelectedTab=webBrowserTabPage;
			return newWebBrowser;
		}

		/// <summary>
		/// Fits the address row to the client width: the combo gets width minus 30 for the label
		/// and 220 for the three buttons (60+80+80). At width 616 the combo is 366 wide, Go starts
		/// at 396, close-current at 456, and close-all at 536, ending at 616.
		/// </summary>
		private void ResizeWindow()
		{
			lblAddress.Left=0;
			lblAddress.Width=30;
			lblAddress.Top=mainToolBar.Bottom+2;
			lblAddress.Height=25;
			comboAddress.Left=lblAddress.Right;
			comboAddress.Width=this.ClientRectangle.Width-lblAddress.Width-220;
			comboAddress.Top=lblAddress.Top;
			comboAddress.Height=25;
			btnGo.Left=comboAddress.Right;
			btnGo.Width=60;
			btnCloseCurrent.Left=btnGo.Right;
			btnCloseCurrent.Width=80;
			btnCloseAll.Width=80;
			btnCloseAll.Left=btnCloseCurrent.Right;
			// The chained assignment puts all three buttons on the label's top.
			btnCloseCurrent.Top=btnCloseAll.Top=btnGo.Top=lblAddress.Top;
			btnCloseCurrent.Height=btnCloseAll.Height=btnGo.Height=25;
			mainTabCtrl.Left=0;
			mainTabCtrl.Top=lblAddress.Bottom;
			mainTabCtrl.Width=this.ClientRectangle.Width;
			// The tab control fills from below the address row down to the status bar.
			mainTabCtrl.Height=mainStatus.Top-lblAddress.Bottom;
		
		}

		// 返回当前被激活的WebBrowser对象
		private AxSHDocVw.AxWebBrowser GetCurrentBrowser()
		{
			// Returns the first control on the selected tab, or null when the tab is empty; any
			// exception, such as no selected tab or a first control that is not a browser, also
			// yields null.
			try
			{
				if(mainTabCtrl.SelectedTab.Controls.Count>0)
					return (AxSHDocVw.AxWebBrowser)mainTabCtrl.SelectedTab.Controls[0];
				else
					return null;
			}
			catch
			{
				return null;
			}
		}
		// 获取当前激活的WebBrowser的Doc对象
		private mshtml.HTMLDocument GetDocument()
		{
			// Null when there is no current browser or the cast to HTMLDocument throws.
			try
			{
				AxSHDocVw.AxWebBrowser curWebBrowser=GetCurrentBrowser();

				if(curWebBrowser!=null)
					return (mshtml.HTMLDocument)curWebBrowser.Document;
				return null;
			}
			catch
			{
				return null;
			}
		}
		// 查看当前激活的WebBrowser中显示的Html源文件
		public void ViewSource()
		{
			// Sends the document the ViewSource command under cmdGuid, with o as both input and
			// output argument; with no document the Exec call throws and the empty catch swallows
			// it, so nothing happens.
			IOleCommandTarget cmdTarget;

			object o=new object();
			try
			{
				cmdTarget= (IOleCommandTarget)GetDocument();
				cmdTarget.Exec(ref cmdGuid,(uint)MiscCommandTarget.ViewSource,0,ref o,ref o);
			}
			catch{}
		}
		// 调出当前激活的WebBrowser中显示的HTML文件的搜索条
		public void Find()
		{
			// Same Exec pattern as ViewSource, with the Find command ID.
			IOleCommandTarget cmdTarget;

			object o=new object();
			try
			{
				cmdTarget=(IOleCommandTarget)GetDocument();
				cmdTarget.Exec(ref cmdGuid,(uint)MiscCommandTarget.Find,0,ref o,ref o);
			}
			catch{}
		}

		public void InternetOptions()
		{
			// Same Exec pattern, with the Options command ID; menu_ToolInternet calls this.
			IOleCommandTarget cmdTarget;

			object o=new object();
			try
			{
				cmdTarget=(IOleCommandTarget)GetDocument();
				cmdTarget.Exec(ref cmdGuid,(uint)MiscCommandTarget.Options,0,ref o,ref o);
			}
			catch{}
		}

		// 当状态栏文本改变时
		private void mainBrowser_StatusTextChange(object sender, AxSHDocVw.DWebBrowserEvents2_StatusTextChangeEvent e)
		{
			// Mirrors the text of whichever tab's browser raised the event, background tabs
			// included.
			this.statusBarInfo.Text = e.text;
		}

		private void mainBrowser_NewWindow3(object sender, AxSHDocVw.DWebBrowserEvents2_NewWindow3Event e)
		{

		}

		// 关闭窗口时由Browser事件触发
		private void mainBrowser_WindowClosing(object sender, AxSHDocVw.DWebBrowserEvents2_WindowClosingEvent e)
		{
			//有多个页时只关闭该页
			if(mainTabCtrl.TabCount>1)
				((Control)sender).Parent.Dispose();
			else
				Close();
		}

		/// <summary>
		/// Restores the cursor set by BeforeNavigate2, titles the tab page from the document, and
		/// records the URL.
		/// </summary>
		private void mainBrowser_NavigateComplete2(object sender, AxSHDocVw.DWebBrowserEvents2_NavigateComplete2Event e)
		{
			System.Windows.Forms.Cursor.Current=Cursors.Default;
			AxSHDocVw.AxWebBrowser browser=(AxSHDocVw.AxWebBrowser)sender;
			HTMLDocument doc= (HTMLDocument)browser.Document;
			// Background tabs also finish navigating; only the selected one may change the address
			// box.
			if(browser==GetCurrentBrowser())
				comboAddress.Text=doc.url;
			((TabPage)browser.Parent).Text=doc.title;
			((TabPage)browser.Parent).ToolTipText=doc.title;
			if(!this.VisitedList.Contains(doc.url))
				this.VisitedList.Add(doc.url);
		}

		private void mainBrowser_BeforeNavigate2(object sender, AxSHDocVw.DWebBrowserEvents2_BeforeNavigate2Event e)
		{
			// The wait cursor lasts until NavigateComplete2 resets it.
			System.Windows.Forms.Cursor.Current=Cursors.WaitCursor;
		}

		// 建立新视窗时
		private void mainBrowser_NewWindow2(object sender, AxSHDocVw.DWebBrowserEvents2_NewWindow2Event e)
		{
			// A page's request for a new window opens a new tab: returning the new browser's
			// Application in ppDisp makes the new window load into it, and RegisterAsBrowser
			// registers it as a top-level browser for target-name lookup.
			AxSHDocVw.AxWebBrowser newBrowser=CreateNewWebBrowser();
			e.ppDisp=newBrowser.Application;
			newBrowser.RegisterAsBrowser=true;
		}

		private void mainBrowser_DocumentComplete(object sender, AxSHDocVw.DWebBrowserEvents2_DocumentCompleteEvent e)
		{
		}

		private void mainBrowser_NavigateError(object sender, AxSHDocVw.DWebBrowserEvents2_NavigateErrorEvent e)
		{
		}

		private void mainBrowser_ProgressChange(object sender, AxSHDocVw.DWebBrowserEvents2_ProgressChangeEvent e)
		{
		}

		private void mainBrowser_TitleChange(object sender, AxSHDocVw.DWebBrowserEvents2_TitleChangeEvent e)
		{
		}

		private void mainBrowser_CommandStateChange(object sender, AxSHDocVw.DWebBrowserEvents2_CommandStateChangeEvent e)
		{
		}

		//// Go Button
		private void btnGo_Click(object sender, System.EventArgs e)
		{
			// Same action as pressing Enter in the address box.
			NavigateUrl(comboAddress.Text);
		}

		/// <summary>
		/// 关闭当前TabPage
		/// </summary>
		private void btnCloseCurrent_Click(object sender, System.EventArgs e)
		{
			// Disposing the page removes it from the tab control; if it was the last one, a fresh
			// tab replaces it.
			mainTabCtrl.SelectedTab.Dispose();
			if(mainTabCtrl.TabPages.Count==0)
				CreateNewWebBrowser();
		}

		private void btnCloseAll_Click(object sender, System.EventArgs e)
		{
			// Counts down and indexes i-1 so each disposal, which removes a page, does not shift
			// pages that are still to be visited; one new tab is made afterwards.
			for(int i=mainTabCtrl.TabPages.Count;i>0;i--)
			{
				mainTabCtrl.TabPages[i-1].Dispose();
			}
			CreateNewWebBrowser();
		}

	

	/// <summary>
	/// Matches the clicked button against each tbb_ field. New, Back and Forward run in try blocks
	/// that ignore errors, such as having no history to go back to. Stop, Refresh and GoHome call
	/// the current browser directly.
	/// </summary>
	private void mainToolBar_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
	{
		if(e.Button.Equals(this.tbb_New))
		{
			try
			{
				CreateNewWebBrowser();
			}
			catch{}
		}
	
		if(e.Button.Equals(this.tbb_Back))
		{
			try 
			{
				GetCurrentBrowser().GoBack();		
			}
			catch
			{
				
			}
		}
	
		if(e.Button.Equals(this.tbb_Forward))
		{
			try 
			{
				GetCurrentBrowser().GoForward();		
			}
			catch
			{

			}
		}
		if(e.Button.Equals(this.tbb_Stop))
			GetCurrentBrowser().Stop();
	
		if(e.Button.Equals(this.tbb_Refresh))
			GetCurrentBrowser().CtlRefresh();
	
		if(e.Button.Equals(this.tbb_GoHome))
			GetCurrentBrowser().GoHome();
		

	}



		//// File Menu
		//新建
		private void menu_FileNew_Click(object sender, System.EventArgs e)
		{
			CreateNewWebBrowser();
		}
		//Internet选项
		private void menu_ToolInternet_Click(object sender, System.EventArgs e)
		{
			InternetOptions();
		}
		//打开
		private void menu_FileOpen_Click(object sender, System.EventArgs e)
		{
			// Runs only when the current browser has a location, and shows the browser's own Open
			// dialog through ExecWB.
			if(this.GetCurrentBrowser().LocationURL!="")
				GetCurrentBrowser().ExecWB(SHDocVw.OLECMDID.OLECMDID_OPEN,SHDocVw.OLECMDEXECOPT.OLECMDEXECOPT_DODEFAULT);
		}

		private void menu_FileSave_Click(object sender, System.EventArgs e)
		{
			// Sends OLECMDID_SAVEAS, the same command as menu_FileSaveAs, so both show the save
			// dialog.
			if(this.GetCurrentBrowser().LocationURL!="")
				GetCurrentBrowser().ExecWB(SHDocVw.OLECMDID.OLECMDID_SAVEAS,SHDocVw.OLECMDEXECOPT.OLECMDEXECOPT_DODEFAULT);
		}

		private void menu_FileSaveAs_Click(object sender, System.EventArgs e)
		{
			if(this.GetCurrentBrowser().LocationURL!="")
				GetCurrentBrowser().ExecWB(SHDocVw.OLECMDID.OLECMDID_SAVEAS,SHDocVw.OLECMDEXECOPT.OLECMDEXECOPT_DODEFAULT);
		}

		private void menu_FileProperty_Click(object sender, System.EventArgs e)
		{
			// Shows the browser's properties dialog for the current page.
			if(this.GetCurrentBrowser().LocationURL!="")
				GetCurrentBrowser().ExecWB(SHDocVw.OLECMDID.OLECMDID_PROPERTIES,SHDocVw.OLECMDEXECOPT.OLECMDEXECOPT_DODEFAULT);
		}

		////Edit Menu
		private void menu_EditFind_Click(object sender, System.EventArgs e)
		{
			Find();
		}

		private void menu_EditSelAll_Click(object sender, System.EventArgs e)
		{
			// Cut, copy, paste and select-all all go through ExecWB on the current browser with
			// default options.
			GetCurrentBrowser().ExecWB(SHDocVw.OLECMDID.OLECMDID_SELECTALL,SHDocVw.OLECMDEXECOPT.OLECMDEXECOPT_DODEFAULT);
		}

		private void menu_EditCut_Click(object sender, System.EventArgs e)
		{
			GetCurrentBrowser().ExecWB(SHDocVw.OLECMDID.OLECMDID_CUT,SHDocVw.OLECMDEXECOPT.OLECMDEXECOPT_DODEFAULT);
		}

		private void menu_EditCopy_Click(object sender, System.EventArgs e)
		{
			GetCurrentBrowser().ExecWB(SHDocVw.OLECMDID.OLECMDID_COPY,SHDocVw.OLECMDEXECOPT.OLECMDEXECOPT_DODEFAULT);
		}

		private void menuEditPaste_Click(object sender, System.EventArgs e)
		{
			GetCurrentBrowser().ExecWB(SHDocVw.OLECMDID.OLECMDID_PASTE,SHDocVw.OLECMDEXECOPT.OLECMDEXECOPT_DODEFAULT);
		}

		//// View Menu
		private void menu_ViewSource_Click(object sender, System.EventArgs e)
		{
			ViewSource();
		}

		//// Favor Menu
		private void menu_AddToFavor_Click(object sender, System.EventArgs e)
		{

		}

		//// Help Menu
		private void menu_HelpAbout_Click(object sender, System.EventArgs e)
		{
			MessageBox.Show("网页浏览器1.0","网页浏览器",MessageBoxButtons.OK, MessageBoxIcon.Information);		
		}

		//// File Menu
		private void menu_FileExit_Click(object sender, System.EventArgs e)
		{
			// Close raises Closing, which saves the history.
			Close();		
		}

		//当选择的Tab发生变化时，刷新地址栏
		private void mainTabCtrl_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Shows the selected tab's URL; when it has no document yet, for example a page just
			// created by CreateNewWebBrowser, it shows about:blank.
			if(GetDocument()!=null)
				comboAddress.Text=GetDocument().url;
			else
				comboAddress.Text="about:blank";
		}


		/// <summary>
		/// Set by mainTabCtrl_DoubleClick when it closed a tab; MainForm_DoubleClick resets it
		/// before the call and reads it right after to decide whether to open a new tab.
		/// </summary>
		private bool IsSolved=false;
		//双击当前TabPage上的标签时，关闭该TabPage
		private void mainTabCtrl_DoubleClick(object sender, System.EventArgs e)
		{
			try
			{
				// Scans the tab headers for the one containing the cursor, in tab-control
				// coordinates. It closes that tab, replaces it if it was the last, and reports
				// this through IsSolved.
				for(int i=mainTabCtrl.TabCount-1;i>=0;i--)
				{
					Point p=this.mainTabCtrl.PointToClient(System.Windows.Forms.Cursor.Position);
					if(this.mainTabCtrl.GetTabRect(i).Contains(p))
					{
						mainTabCtrl.TabPages[i].Dispose();
						if(mainTabCtrl.TabCount==0)
							this.CreateNewWebBrowser();
						IsSolved=true;
						return;
					}
				}
			}
			catch{}
		}

		//当空白处双击时，创建新页面
		private void MainForm_DoubleClick(object sender, System.EventArgs e)
		{
			// Inside the tab control's area, a double-click on a tab header closes that tab and
			// anywhere else opens a new tab; outside that area nothing happens.
			if(mainTabCtrl.ClientRectangle.Contains(this.mainTabCtrl.PointToClient(System.Windows.Forms.Cursor.Position)))
			{
				IsSolved=false;
				mainTabCtrl_DoubleClick(sender,e);
				if(!IsSolved)
					this.CreateNewWebBrowser();
			}
		}




	}
}
