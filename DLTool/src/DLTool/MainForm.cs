/*
 * Runs a small always-on-top window that watches the clipboard and shows dictionary matches for
 * whatever Unicode text is copied. The constructor builds the menus, reads the dictionary list
 * from dicts.ini, applies saved settings from dltool.ini (which also loads a starting dictionary),
 * then starts a background thread. Every 500 ms that thread marshals onto the UI thread, reads the
 * clipboard and calls Lookup when the text has changed. Menu handlers change the match mode,
 * dictionary or display settings and then re-run Lookup on the current clipboard text so the
 * output reflects the change at once. Both .ini files are written with BinaryFormatter in the
 * working directory.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Diagnostics;
using System.Threading;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using System.IO;
using System.Collections;

namespace DLTool
{
	public class MainForm : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Settings persisted to dltool.ini with BinaryFormatter; field names and types are part of
		/// the stored form, so changing them makes older files fail to deserialize and fall back to
		/// defaults in LoadOptions.
		/// </summary>
		[Serializable]
		private class Options
		{
			public Font Font;
			public bool AutomaticallyUnMinimize;
			public bool AlwaysOnTop;
			public bool ShowBothChars;
			public Dictionary.MatchMode MatchMode = Dictionary.MatchMode.Loose;
			public string DefaultLanguage = "";
			/// <summary>
			/// Window size in pixels; left at 0 when built by the constructor, which makes
			/// LoadOptions use its 400x175 fallback.
			/// </summary>
			public int width;
			public int height;
			public Options(Font f)
			{
				Font = f;
				AutomaticallyUnMinimize = true;
				AlwaysOnTop = true;
				MatchMode = Dictionary.MatchMode.Loose;
				DefaultLanguage = "";
			}
		}

		private MainMenu mainMenu1;
		private MenuItem menuItem2;
		private MenuItem m_alwaysOnTopMenuItem;
		private MenuItem m_quitMenuItem;
		private MenuItem menuItem4;
		private MenuItem m_aboutMenuItem;

		private System.Windows.Forms.RichTextBox m_richTextBox;
		private System.Windows.Forms.MenuItem m_fontMenuButton;
		private System.Windows.Forms.MenuItem m_exactMatchMenuItem;
		private System.Windows.Forms.MenuItem menuItem6;
		private System.Windows.Forms.MenuItem m_looseMatchMenuItem;
		private System.Windows.Forms.MenuItem m_subMatchMenuItem;
		private System.Windows.Forms.MenuItem m_subphraseMatchMenuItem;
		private System.Windows.Forms.MenuItem m_saveOptionsMenuItem;
		private System.Windows.Forms.MenuItem m_reverseLookupMenuItem;
		private System.Windows.Forms.MenuItem m_dictsMenuItem;
		private System.Windows.Forms.MenuItem m_manageDictionariesMenuItem;
		private System.Windows.Forms.MenuItem menuItem8;
		private System.Windows.Forms.MenuItem m_enableMenuItem;
		/// <summary>
		/// Shared BinaryFormatter used for both dltool.ini (Options) and dicts.ini (an ArrayList of
		/// definitions).
		/// </summary>
		private System.Runtime.Serialization.IFormatter m_formatter;
		/// <summary>
		/// Definitions deserialized from dicts.ini; dictionary menu items hold these same objects
		/// in Tag, and SetDictionary and DictionaryMenuItem_Click find entries by reference.
		/// </summary>
		private System.Collections.ArrayList m_dictDefs;
		/// <summary>
		/// Null when no dictionary has been loaded successfully; SetDictionary compares it by
		/// reference to skip reloading.
		/// </summary>
		private DictionaryDefinition m_currentDictDef;
		private Dictionary m_dictionary;
		System.Threading.Thread m_pollingThread;

		// options
		Dictionary.MatchMode m_matchMode = Dictionary.MatchMode.Loose;
		bool m_enabled = true;
		/// <summary>
		/// Milliseconds PollClipboard sleeps between clipboard checks.
		/// </summary>
		int m_pollRate = 500;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem m_pronounciationMenuItem;
		private System.Windows.Forms.MenuItem menuItem5;
		private System.Windows.Forms.MenuItem df_menuShowBothToggle;
		private System.Windows.Forms.MenuItem m_popupOnLookupMenuItem;


		public MainForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			m_dictionary = new Dictionary();
			m_formatter = new BinaryFormatter();

			// Dictionaries must load first: LoadOptions selects the saved or first dictionary from
			// m_dictDefs.
			LoadDictionaries();
			LoadOptions();

			m_pollingThread = new Thread(new ThreadStart(PollClipboard));
			// The apartment state can only be set before Start.
			m_pollingThread.SetApartmentState(ApartmentState.STA);
			m_pollingThread.Start();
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
   				// The polling loop never exits by itself, so it is aborted and joined here before
   				// the base form is torn down.
   				m_pollingThread.Abort();
   				m_pollingThread.Join();
   			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
        	System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(MainForm));
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.m_dictsMenuItem = new System.Windows.Forms.MenuItem();
			this.menuItem8 = new System.Windows.Forms.MenuItem();
			this.m_manageDictionariesMenuItem = new System.Windows.Forms.MenuItem();
			this.m_quitMenuItem = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.m_alwaysOnTopMenuItem = new System.Windows.Forms.MenuItem();
			this.m_fontMenuButton = new System.Windows.Forms.MenuItem();
			this.menuItem6 = new System.Windows.Forms.MenuItem();
			this.m_exactMatchMenuItem = new System.Windows.Forms.MenuItem();
			this.m_looseMatchMenuItem = new System.Windows.Forms.MenuItem();
			this.m_subphraseMatchMenuItem = new System.Windows.Forms.MenuItem();
			this.m_subMatchMenuItem = new System.Windows.Forms.MenuItem();
			this.m_reverseLookupMenuItem = new System.Windows.Forms.MenuItem();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.m_saveOptionsMenuItem = new System.Windows.Forms.MenuItem();
			this.m_enableMenuItem = new System.Windows.Forms.MenuItem();
			this.menuItem4 = new System.Windows.Forms.MenuItem();
			this.m_aboutMenuItem = new System.Windows.Forms.MenuItem();
			this.m_richTextBox = new System.Windows.Forms.RichTextBox();
			this.m_pronounciationMenuItem = new System.Windows.Forms.MenuItem();
			this.menuItem5 = new System.Windows.Forms.MenuItem();
			this.df_menuShowBothToggle = new System.Windows.Forms.MenuItem();
			this.m_popupOnLookupMenuItem = new System.Windows.Forms.MenuItem();
			this.SuspendLayout();
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.m_dictsMenuItem,
																					  this.menuItem2,
																					  this.m_enableMenuItem,
																					  this.menuItem4});
			// 
			// m_dictsMenuItem
			// 
			this.m_dictsMenuItem.Index = 0;
			this.m_dictsMenuItem.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																							 this.menuItem8,
																							 this.m_manageDictionariesMenuItem,
																							 this.m_quitMenuItem});
			this.m_dictsMenuItem.Text = "字典";
			this.m_dictsMenuItem.Click += new System.EventHandler(this.m_dictsMenuItem_Click);
			// 
			// menuItem8
			// 
			this.menuItem8.Index = 0;
			this.menuItem8.Text = "-";
			// 
			// m_manageDictionariesMenuItem
			// 
			this.m_manageDictionariesMenuItem.Index = 1;
			this.m_manageDictionariesMenuItem.Text = "字典管理";
			this.m_manageDictionariesMenuItem.Click += new System.EventHandler(this.m_manageDictionariesMenuItem_Click);
			// 
			// m_quitMenuItem
			// 
			this.m_quitMenuItem.Index = 2;
			this.m_quitMenuItem.Shortcut = System.Windows.Forms.Shortcut.CtrlQ;
			this.m_quitMenuItem.Text = "退出";
			this.m_quitMenuItem.Click += new System.EventHandler(this.m_quitMenuItem_Click);
			// 
			// menuItem2
			// 
			this.menuItem2.Index = 1;
			this.menuItem2.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.m_alwaysOnTopMenuItem,
																					  this.m_popupOnLookupMenuItem,
																					  this.m_fontMenuButton,
																					  this.menuItem6,
																					  this.m_exactMatchMenuItem,
																					  this.m_looseMatchMenuItem,
																					  this.m_subphraseMatchMenuItem,
																					  this.m_subMatchMenuItem,
																					  this.m_reverseLookupMenuItem,
																					  this.m_pronounciationMenuItem,
																					  this.menuItem5,
																					  this.df_menuShowBothToggle,
																					  this.menuItem1,
																					  this.m_saveOptionsMenuItem});
			this.menuItem2.Text = "选项";
			// 
			// m_alwaysOnTopMenuItem
			// 
			this.m_alwaysOnTopMenuItem.Index = 0;
			this.m_alwaysOnTopMenuItem.Shortcut = System.Windows.Forms.Shortcut.CtrlA;
			this.m_alwaysOnTopMenuItem.ShowShortcut = false;
			this.m_alwaysOnTopMenuItem.Text = "总在最上";
			this.m_alwaysOnTopMenuItem.Click += new System.EventHandler(this.m_alwaysOnTopMenuItem_Click);
			// 
			// m_fontMenuButton
			// 
			this.m_fontMenuButton.Index = 2;
			this.m_fontMenuButton.Shortcut = System.Windows.Forms.Shortcut.CtrlF;
			this.m_fontMenuButton.ShowShortcut = false;
			this.m_fontMenuButton.Text = "字体";
			this.m_fontMenuButton.Click += new System.EventHandler(this.m_fontMenuButton_Click);
			// 
			// menuItem6
			// 
			this.menuItem6.Index = 3;
			this.menuItem6.Text = "-";
			// 
			// m_exactMatchMenuItem
			// 
			this.m_exactMatchMenuItem.Index = 4;
			this.m_exactMatchMenuItem.Text = "精确匹配";
			this.m_exactMatchMenuItem.Click += new System.EventHandler(this.m_exactMatchMenuItem_Click);
			// 
			// m_looseMatchMenuItem
			// 
			this.m_looseMatchMenuItem.Index = 5;
			this.m_looseMatchMenuItem.Text = "模糊匹配";
			this.m_looseMatchMenuItem.Click += new System.EventHandler(this.m_looseMatchMenuItem_Click);
			// 
			// m_subphraseMatchMenuItem
			// 
			this.m_subphraseMatchMenuItem.Index = 6;
			this.m_subphraseMatchMenuItem.Text = "匹配子段落";
			this.m_subphraseMatchMenuItem.Click += new System.EventHandler(this.m_subphraseMatchMenuItem_Click);
			// 
			// m_subMatchMenuItem
			// 
			this.m_subMatchMenuItem.Index = 7;
			this.m_subMatchMenuItem.Text = "匹配子字符";
			this.m_subMatchMenuItem.Click += new System.EventHandler(this.m_subMatchMenuItem_Click);
			// 
			// m_reverseLookupMenuItem
			// 
			this.m_reverseLookupMenuItem.Index = 8;
			this.m_reverseLookupMenuItem.Text = "反向查询";
			this.m_reverseLookupMenuItem.Click += new System.EventHandler(this.m_reverseLookupMenuItem_Click);
			// 
			// menuItem1
			// 
			this.menuItem1.Index = 12;
			this.menuItem1.Text = "-";
			// 
			// m_saveOptionsMenuItem
			// 
			this.m_saveOptionsMenuItem.Index = 13;
			this.m_saveOptionsMenuItem.Text = "保存配置";
			this.m_saveOptionsMenuItem.Click += new System.EventHandler(this.m_saveOptionsMenuItem_Click);
			// 
			// m_enableMenuItem
			// 
			this.m_enableMenuItem.Index = 2;
			this.m_enableMenuItem.Text = "禁用";
			this.m_enableMenuItem.Click += new System.EventHandler(this.m_enableMenuItem_Click);
			// 
			// menuItem4
			// 
			this.menuItem4.Index = 3;
			this.menuItem4.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					   this.m_aboutMenuItem});
			this.menuItem4.Text = "帮助";
			// 
			// m_aboutMenuItem
			// 
			this.m_aboutMenuItem.Index = 0;
			this.m_aboutMenuItem.Text = "关于";
			this.m_aboutMenuItem.Click += new System.EventHandler(this.m_aboutMenuItem_Click);
			// 
			// m_richTextBox
			// 
			this.m_richTextBox.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			this.m_richTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.2f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.m_richTextBox.Location = new System.Drawing.Point(0, 0);
			this.m_richTextBox.Name = "m_richTextBox";
			this.m_richTextBox.ReadOnly = true;
			this.m_richTextBox.Size = new System.Drawing.Size(395, 123);
			this.m_richTextBox.TabIndex = 1;
			this.m_richTextBox.Text = "";
			this.m_richTextBox.TextChanged += new System.EventHandler(this.m_richTextBox_TextChanged);
			// 
			// m_pronounciationMenuItem
			// 
			this.m_pronounciationMenuItem.Index = 9;
			this.m_pronounciationMenuItem.Text = "发音";
			this.m_pronounciationMenuItem.Click += new System.EventHandler(this.m_pronounciationMenuItem_Click);
			// 
			// menuItem5
			// 
			this.menuItem5.Index = 10;
			this.menuItem5.Text = "-";
			// 
			// df_menuShowBothToggle
			// 
			this.df_menuShowBothToggle.Index = 11;
			this.df_menuShowBothToggle.Text = "显示特殊字符";
			this.df_menuShowBothToggle.Click += new System.EventHandler(this.df_menuShowBothToggle_Click);
			// 
			// m_popupOnLookupMenuItem
			// 
			this.m_popupOnLookupMenuItem.Index = 1;
			this.m_popupOnLookupMenuItem.Shortcut = System.Windows.Forms.Shortcut.CtrlU;
			this.m_popupOnLookupMenuItem.ShowShortcut = false;
			this.m_popupOnLookupMenuItem.Text = "自动弹出";
			this.m_popupOnLookupMenuItem.Click += new System.EventHandler(this.m_popupOnLookupMenuItem_Click);
			// 
			// MainForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.ClientSize = new System.Drawing.Size(393, 121);
			this.Controls.Add(this.m_richTextBox);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Menu = this.mainMenu1;
			this.Name = "MainForm";
			this.Text = "翻译小助手";
			this.TopMost = true;
			this.ResumeLayout(false);

		}
		#region Main(STAThread)
		// The main entry point for the application.
		[STAThread]
		static void Main() 
		{
			// Blocks until the main form closes.
			Application.Run(new MainForm());
		}
		#endregion

		#region Polling Thread

		/// <summary>
		/// Runs on the background thread; all form and clipboard access happens inside Invoke on
		/// the UI thread, and the check is skipped until the window handle exists.
		/// </summary>
		private void PollClipboard()
		{
			string lastClipText = "";
			while (true)
			{
				if (m_enabled && IsHandleCreated)
					Invoke((MethodInvoker)delegate
				{
					string text  = GetClipText();
					// lastClipText is captured by the delegate and updated on every pass, so the
					// same clipboard text is looked up once; copying "apple" twice in a row
					// triggers one lookup, while an empty clipboard never triggers one but still
					// resets lastClipText.
					if (text != lastClipText && text != String.Empty) 
					{
						Lookup(text);
						// Restoring from minimized only happens when the auto-popup menu item is
						// checked; its state is read on each lookup.
						if (this.WindowState == FormWindowState.Minimized && m_popupOnLookupMenuItem.Checked)
							this.WindowState = FormWindowState.Normal;
					}
					lastClipText = text;
				});
				Thread.Sleep( m_pollRate );
			}
		}

		#endregion

		#region GetClipText
		// get unicode text from clipboard
		public string GetClipText()
		{
			IDataObject ClipData = Clipboard.GetDataObject();
			if (ClipData != null && ClipData.GetDataPresent(DataFormats.UnicodeText)) 
			{
				// Leading and trailing whitespace is trimmed, so " word\n" and "word" count as the
				// same text for both the change check and the lookup.
				return ClipData.GetData(DataFormats.UnicodeText).ToString().Trim();
			}
			return String.Empty;
		}

		#endregion
		#region Lookup
		/// <summary>
		/// Writes either each match's ToString on its own line or a "not found" message into the
		/// read-only text box; it returns without touching the output when disabled, when the
		/// dictionary cannot look up yet, or for empty text.
		/// </summary>
		public void Lookup(string text)
		{	
			// ignore lookup requests when disabled
			if (!m_enabled) return;
			if (!m_dictionary.CanLookup)
			{
				Trace.WriteLine("Dictionary not ready.  can't lookup [" + text + "]", "DLTool");
				return;
			}

			Trace.WriteLine("Looking up [" + text + "]", "DLTool");
			if (text.Equals(""))
				return;
			ArrayList matches = m_dictionary.Lookup(text, m_matchMode);
			string output = text + " -- not found in dictionary";
			if (matches.Count > 0)
			{
				output = "";
				foreach (object match in matches)
					output += match.ToString() + "\n";
			}
	
			m_richTextBox.Text = output;
		}
		#endregion

		#region dictionaryMenuItem
		// click on a dictionary menu item to switch dictionaries
		private void DictionaryMenuItem_Click(object sender, System.EventArgs e)
		{
			// ignore when disabled
			if (!m_enabled) return;
			// Refresh paints the loading message now, since loading the file blocks the UI thread.
			m_richTextBox.Text = "loading new dictionary...";
			this.Refresh();
            
			MenuItem menuItem = sender as MenuItem;
			Debug.Assert(menuItem != null);

			DictionaryDefinition dictDef = null;
			int i = 0;
			// Finds the definition by reference against the clicked item's Tag, which
			// LoadDictionaries set to an entry of m_dictDefs.
			for (i = 0; i < m_dictDefs.Count; i++)
				if (m_dictDefs[i] == menuItem.Tag)
					break;
			Debug.Assert(i != m_dictDefs.Count);
			dictDef = m_dictDefs[i] as DictionaryDefinition;
			Debug.Assert(dictDef != null);
			
			SetDictionary(dictDef);
			m_richTextBox.Text = "";

			// Re-runs the lookup for the current clipboard text against the newly chosen
			// dictionary.
			Lookup(GetClipText());
		}
		#endregion
		#region alwaysOnTopMenuItem
		// click to toggle "always on top" attribute
		private void m_alwaysOnTopMenuItem_Click(object sender, System.EventArgs e)
		{
			m_alwaysOnTopMenuItem.Checked = !m_alwaysOnTopMenuItem.Checked;
			TopMost = m_alwaysOnTopMenuItem.Checked;
			Trace.WriteLine("topmost = " + this.TopMost);
		}
		#endregion
		#region quitMenuItem
		// click to quit program
		private void m_quitMenuItem_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}
		#endregion

		#region aboutMenuItem
		// click to show about form
		private void m_aboutMenuItem_Click(object sender, System.EventArgs e)
		{
			AboutForm aboutForm = new AboutForm();
			aboutForm.ShowDialog();
		}
		#endregion

		#region fontMenuButton
		// click to choose a new font in the output rich text box
		private void m_fontMenuButton_Click(object sender, System.EventArgs e)
		{
			// Cancel keeps the current font; a chosen font only persists once options are saved.
			FontDialog fontDialog = new FontDialog();
			fontDialog.Font = m_richTextBox.Font;
			if (fontDialog.ShowDialog() != DialogResult.Cancel)
				m_richTextBox.Font = fontDialog.Font;
		}
		#endregion
		#region SetMatchMode
		// sets the match mode and checks the matching menu item
		void SetMatchMode(Dictionary.MatchMode m)
		{
			// Keeps exactly one of the six mode items checked, matching m_matchMode; Lookup reads
			// m_matchMode on every call.
			m_matchMode = m;
			m_exactMatchMenuItem.Checked		= (m == Dictionary.MatchMode.Exact);
			m_looseMatchMenuItem.Checked		= (m == Dictionary.MatchMode.Loose);
			m_subphraseMatchMenuItem.Checked	= (m == Dictionary.MatchMode.Subphrases);
			m_subMatchMenuItem.Checked			= (m == Dictionary.MatchMode.Subchars);
			m_reverseLookupMenuItem.Checked		= (m == Dictionary.MatchMode.ReverseLookup);
			m_pronounciationMenuItem.Checked	= (m == Dictionary.MatchMode.Pronounciation);
		}
		#endregion

		#region match mode

		private void m_exactMatchMenuItem_Click(object sender, System.EventArgs e)
		{
			SetMatchMode(Dictionary.MatchMode.Exact);
			// Each mode handler re-runs the lookup so the output switches to the new mode
			// immediately.
			Lookup(GetClipText());
		}

		private void m_looseMatchMenuItem_Click(object sender, System.EventArgs e)
		{
			SetMatchMode(Dictionary.MatchMode.Loose);
			Lookup(GetClipText());
		}

		private void m_subMatchMenuItem_Click(object sender, System.EventArgs e)
		{
			SetMatchMode(Dictionary.MatchMode.Subchars);
			Lookup(GetClipText());
		}

		private void m_subphraseMatchMenuItem_Click(object sender, System.EventArgs e)
		{
			SetMatchMode(Dictionary.MatchMode.Subphrases);
			Lookup(GetClipText());
		}

		private void m_reverseLookupMenuItem_Click(object sender, System.EventArgs e)
		{
			SetMatchMode(Dictionary.MatchMode.ReverseLookup);
			Lookup(GetClipText());
		}

		private void m_pronounciationMenuItem_Click(object sender, System.EventArgs e)
		{
			SetMatchMode(Dictionary.MatchMode.Pronounciation);
			Lookup(GetClipText());
		}
		#endregion
		#region popup/ minimize
		private void m_popupOnLookupMenuItem_Click(object sender, System.EventArgs e)
		{
			m_popupOnLookupMenuItem.Checked = !m_popupOnLookupMenuItem.Checked;
		}

		#endregion
		#region saveOptions

		private void m_saveOptionsMenuItem_Click(object sender, System.EventArgs e)
		{
			SaveOptions();
			MessageBox.Show("Preferences saved!", "Saved");
		}

		/// <summary>
		/// Missing or undeserializable dltool.ini falls back to a fresh Options built from the text
		/// box's designer font, with always-on-top and auto-popup on and loose matching.
		/// </summary>
		private void LoadOptions()
		{
			Options options;
			FileStream reader = null;
			try
			{
				Trace.WriteLine("Loading options file dltool.ini", "DLTool");
				reader = new FileStream("dltool.ini", FileMode.Open);
				options = m_formatter.Deserialize(reader) as Options;
			}
			catch (System.IO.FileNotFoundException)
			{
				Trace.WriteLine("Options file does not exist", "DLTool");
				options = new Options(m_richTextBox.Font);
			}
			catch (System.Runtime.Serialization.SerializationException)
			{
				options = new Options(m_richTextBox.Font);
			}
			finally
			{
				if (reader != null)
					reader.Close();
			}

			m_richTextBox.Font = options.Font;
			m_alwaysOnTopMenuItem.Checked = options.AlwaysOnTop;
			TopMost = options.AlwaysOnTop;
			m_popupOnLookupMenuItem.Checked = options.AutomaticallyUnMinimize;
			df_menuShowBothToggle.Checked = options.ShowBothChars;
			// The dictionary is told the show-both setting here as well as in the toggle handler,
			// so it matches the checked state from startup.
			m_dictionary.SetBothChars(df_menuShowBothToggle.Checked);
			SetMatchMode(options.MatchMode);

			// load window size
			if ((options.width < 100) || (options.height < 100))
			{
				this.Width = 400;
				this.Height = 175;
			}
			else
			{
				this.Width = options.width;
				this.Height = options.height;
			}

			// load previous dictionary
			bool found = false;
			// The saved language is matched against each definition's Language; the first match is
			// loaded, otherwise the first definition is, and with no definitions no dictionary is
			// loaded.
			if (options.DefaultLanguage != null && options.DefaultLanguage.Length > 0)
			{
				for (int i = 0; i < m_dictDefs.Count && !found; i++)
				{
					DictionaryDefinition def = m_dictDefs[i] as DictionaryDefinition;
					Debug.Assert( def != null );
					if (def.Language.Equals(options.DefaultLanguage))
					{
						SetDictionary(def);
						found = true;
					}
				}
			}
			if ( !found && m_dictDefs.Count > 0 )
				SetDictionary(m_dictDefs[0] as DictionaryDefinition);

			Trace.WriteLine("Font: " + options.Font.ToString(), "DLTool");
			Trace.WriteLine("AlwaysOnTop: " + options.AlwaysOnTop.ToString(), "DLTool");
		}

		private void SaveOptions()
		{
			// Built from live UI state rather than stored fields, so it saves what the window
			// shows right now, including its current size.
			Options options = new Options(m_richTextBox.Font);
			options.AlwaysOnTop = this.TopMost;
			options.AutomaticallyUnMinimize = m_popupOnLookupMenuItem.Checked;
			options.ShowBothChars = df_menuShowBothToggle.Checked;

			// save window size
			options.height = this.Height;
			options.width = this.Width;

			// save the dictionary
			if (m_currentDictDef != null)
				options.DefaultLanguage = m_currentDictDef.Language;
			else 
				options.DefaultLanguage = "";

			options.MatchMode = m_matchMode;

			try
			{
				// FileMode.Create overwrites any existing dltool.ini.
				FileStream writer = new FileStream("dltool.ini", FileMode.Create);
				m_formatter.Serialize(writer, options);
				writer.Close();
			}
			catch (System.Runtime.Serialization.SerializationException)
			{
				Trace.WriteLine("Error saving options!", "DLTool");
			}
		}

		#endregion

		#region Dictionaries
		/// <summary>
		/// Rebuilds the dictionary entries at the top of the dictionary menu, above the "-"
		/// separator, from dicts.ini; the separator must exist or the removal loop runs off the
		/// end.
		/// </summary>
		private void LoadDictionaries()
		{
			// clear the menu items
			while ( m_dictsMenuItem.MenuItems[0].Text != "-" )
				m_dictsMenuItem.MenuItems.RemoveAt(0);
			// add a menu item for each definition, the first 10 get shortcuts
			FileStream reader = null;
			try
			{
				Trace.WriteLine("Loading dictionary definition file dicts.ini", "DLTool");
				reader = new FileStream("dicts.ini", System.IO.FileMode.Open);
				m_dictDefs = m_formatter.Deserialize(reader) as ArrayList;
			}
			catch (Exception ex)
			{
				string str = "Error opening dictionary definition file dicts.ini!";
				Trace.WriteLine(str + "\n" + ex.ToString(), "DLTool");
				MessageBox.Show(str);
				// Any failure reading dicts.ini leaves an empty list, so the program still starts
				// with no dictionaries.
				m_dictDefs = new ArrayList();
			}
			finally
			{
				if (reader != null)
					reader.Close();
			}

			// Only the first ten added items get Ctrl+1 to Ctrl+9 and Ctrl+0; with twelve usable
			// definitions the last two have no shortcut.
			Shortcut[] shortcuts = new Shortcut[]{Shortcut.Ctrl1, Shortcut.Ctrl2, Shortcut.Ctrl3, Shortcut.Ctrl4, Shortcut.Ctrl5, Shortcut.Ctrl6, Shortcut.Ctrl7, Shortcut.Ctrl8, Shortcut.Ctrl9, Shortcut.Ctrl0};
			bool badFile = false;
			int curIndex = 0;
			foreach (object obj in m_dictDefs)
			{
				// the definition file is corrupt?
				DictionaryDefinition def = obj as DictionaryDefinition;
				// Entries that are not DictionaryDefinition are skipped, with one warning per load
				// however many there are.
				if (def == null)
				{
					if (!badFile)
					{
						string str = "Corrupt dictionary definition file!  Trying to recover...";
						MessageBox.Show(str);
						badFile = true;
					}
						continue;
				}
				Trace.WriteLine("Loading dictionary definition [" + def.Language + ", " + def.Filename + "]", "DLTool");
				// Definitions whose file is missing get no menu item; curIndex only advances for
				// items actually added, so shortcuts stay consecutive.
				if (!File.Exists(def.Filename))
				{
					string str = "Couldn't find dictionary file " + def.Filename + "!  Ignoring...";
					MessageBox.Show(str);
					continue;
				}
				MenuItem menuItem = new MenuItem();
        
				if (curIndex < shortcuts.Length)
				{
					menuItem.Shortcut = shortcuts[curIndex];
					menuItem.ShowShortcut = true;
				}
				menuItem.Text = def.Language;
				menuItem.Tag = def;
				menuItem.Click += new System.EventHandler(this.DictionaryMenuItem_Click);
				// Inserting at curIndex keeps dictionaries in file order ahead of the separator,
				// quit and manage items.
				m_dictsMenuItem.MenuItems.Add(curIndex, menuItem);
				curIndex ++;
			}

		}

		private void m_manageDictionariesMenuItem_Click(object sender, System.EventArgs e)
		{
			// The dialog gets the current list; only OK replaces it, writes dicts.ini and rebuilds
			// the menu.
			ManageDictionariesForm form = new ManageDictionariesForm(m_dictDefs);
			form.TopMost = TopMost;
			if (form.ShowDialog() == DialogResult.OK)
			{
				m_dictDefs = form.DictionaryDefinitions;
				// save the new dictionaries
				FileStream writer = null;
				try
				{
					writer = new FileStream("dicts.ini", System.IO.FileMode.Create);
					m_formatter.Serialize(writer, m_dictDefs);
				}
				catch (System.Runtime.Serialization.SerializationException ex)
				{
					Trace.WriteLine("Error saving dictionary definition file!\n" + ex.ToString(), "DLTool");
				}
				finally
				{
					if (writer != null)
						writer.Close();
				}
				// reload the dictionaries
				LoadDictionaries();

				// switch to the current dictionary
				int i = 0;
				for (i = 0; i < m_dictDefs.Count; i++)
				{
					// Matching uses Equals rather than reference comparison, and m_currentDictDef
					// is then swapped for the instance in the new list so later reference checks
					// against m_dictDefs and menu Tags succeed.
					if (m_currentDictDef != null && m_currentDictDef.Equals(m_dictDefs[i]))
					{
						m_dictsMenuItem.MenuItems[i].Checked = true;
						m_currentDictDef = m_dictDefs[i] as DictionaryDefinition;
						break;
					}
				}
				// hmm, maybe we've deleted the current dictionary
				if (i == m_dictDefs.Count)
				{
					m_richTextBox.Text = "";
					m_currentDictDef = new DictionaryDefinition();
					m_dictionary = new Dictionary();
				}
			}
		}

		/// <summary>
		/// Loads the definition's file into the shared Dictionary and checks only the menu item
		/// whose Tag is that definition.
		/// </summary>
		private void SetDictionary(DictionaryDefinition def)
		{
			// nothing to do if this dictionary is already current
			if (m_currentDictDef == def)
				return;

			Debug.Assert(m_dictionary != null);
			int newDictIndex = 0;
			// Locates the definition in m_dictDefs by reference; the result is only checked by the
			// assert.
			for(newDictIndex = 0; newDictIndex < m_dictDefs.Count; newDictIndex++)
				if (m_dictDefs[newDictIndex] == def)
					break;
			Debug.Assert(m_dictDefs.Count != newDictIndex);
			
			try
			{
				m_dictionary.LoadFile(def.Filename, def.CodePage);
				// check the newly loaded dictionary, uncheck the last one
				for (int i = 0; i < m_dictsMenuItem.MenuItems.Count; i++)
					if (m_dictsMenuItem.MenuItems[i].Tag == def)
						m_dictsMenuItem.MenuItems[i].Checked = true;
					else
						m_dictsMenuItem.MenuItems[i].Checked = false;
			}
			catch (System.IO.FileLoadException)
			{
				MessageBox.Show("Bad dictionary file - " + def.Filename);
				// not loaded: no dictionary is current
				def = null;
			}
						
			// The show-both toggle is enabled only when the loaded dictionary uses code page 65001
			// (UTF-8); otherwise it is greyed out but keeps its checked state.
			if( m_dictionary.CodePage == 65001 )
				df_menuShowBothToggle.Enabled = true;
			else
				df_menuShowBothToggle.Enabled = false;
			
			m_currentDictDef = def;
		}


		#endregion

		#region disable
		private void m_enableMenuItem_Click(object sender, System.EventArgs e)
		{
			// The current label decides the direction: the label set in InitializeComponent means
			// enabled, so this branch disables.
			if (m_enableMenuItem.Text.Equals("禁用"))
			{
				m_richTextBox.Enabled = false;
				m_richTextBox.Text = "Disabled.  Click \"Enable\" to resume automatic lookup";
				// PollClipboard and Lookup both check this flag, so polling stops doing any work
				// while disabled.
				m_enabled = false;
				m_enableMenuItem.Text = "启用";
			}
			else
			{
				m_richTextBox.Enabled = true;
				m_richTextBox.Text = "";
				m_enabled = true;
				m_enableMenuItem.Text = "禁用";
				Lookup(GetClipText());

				// Switching scroll bars off and back to both reapplies the scroll bar setting on
				// the re-enabled box after its text was replaced.
				m_richTextBox.ScrollBars = RichTextBoxScrollBars.None;
				m_richTextBox.ScrollBars = RichTextBoxScrollBars.Both;
			}
		}
		#endregion
		#region showBothStrings

		private void df_menuShowBothToggle_Click(object sender, System.EventArgs e)
		{
			df_menuShowBothToggle.Checked = !df_menuShowBothToggle.Checked;
			// The dictionary is updated before the lookup so the redisplayed results use the new
			// setting.
			m_dictionary.SetBothChars(df_menuShowBothToggle.Checked);
			Lookup(GetClipText());
		}
		#endregion

		
		/// <summary>
		/// Wired to the dictionary menu's Click in InitializeComponent; has no effect.
		/// </summary>
		private void m_dictsMenuItem_Click(object sender, System.EventArgs e)
		{
		
		}

		/// <summary>
		/// Wired to the text box's TextChanged in InitializeComponent; has no effect.
		/// </summary>
		private void m_richTextBox_TextChanged(object sender, System.EventArgs e)
		{
		
		}
	}
}
