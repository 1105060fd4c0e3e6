/*
 * Tests the dictionary class and the main form against two small dictionary files written into a
 * fresh temporary folder, which also serves as the current directory. The form tests write
 * dicts.ini there with BinaryFormatter, then construct MainForm, which reads that list at startup.
 * They drive the form through its private handlers with the reflection helpers in Forms. Any modal
 * dialog a step opens is handled by an Answer callback armed before that step, because the dialog
 * blocks the call that opens it. Clipboard text is the input that several handlers look up again.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Windows.Forms;
using DLTool;
using Xunit;

/// <summary>Makes a working folder with a UTF-8 CEDICT and a code page 936 dictionary.</summary>
public class DictionaryFiles : IDisposable
{
	/// <summary>
	/// xUnit builds a new instance for every test, so each test gets its own folder and its own
	/// files.
	/// </summary>
	protected readonly string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
	protected readonly string cedict, gb;
	readonly string home = Environment.CurrentDirectory;

	public DictionaryFiles()
	{
		Directory.CreateDirectory(folder);
		// Relative names used by the tests, such as bad.txt, missing.txt and dicts.ini, resolve
		// into this folder.
		Environment.CurrentDirectory = folder;
		cedict = Path.Combine(folder, "cedict.u8");
		// Each CEDICT line holds the traditional form, the simplified form, the pinyin in brackets
		// and slash-separated glosses; the leading # line is a comment, and UTF8Encoding(false)
		// writes the file without a byte order mark.
		File.WriteAllText(cedict, "# CEDICT\n中國 中国 [Zhong1 guo2] /China/Middle Kingdom/\n中文 中文 [Zhong1 wen2] /Chinese language/\n"
			+ "國 国 [guo2] /country/nation/\n國家 国家 [guo2 jia1] /country/state/\n", new UTF8Encoding(false));
		gb = Path.Combine(folder, "gb.txt");
		// This file has a single form per line and uses code page 936, so its entries carry no
		// separate traditional text.
		File.WriteAllText(gb, "词 [ci2] /word/\n词典 [ci2 dian3] /dictionary/\n典 [dian3] /canon/\n字典 [zi4 dian3] /character dictionary/\n",
			Encoding.GetEncoding(936));
	}

	public void Dispose()
	{
		// The old working directory is restored before the delete, so the folder is no longer the
		// current directory when it is removed.
		Environment.CurrentDirectory = home;
		Directory.Delete(folder, true);
	}
}

public class DictionaryTest : DictionaryFiles
{
	readonly Dictionary dictionary = new Dictionary();

	/// <summary>The matches as MainForm.Lookup shows them.</summary>
	string Lookup(string text, Dictionary.MatchMode mode)
	{
		// Each match becomes its ToString text followed by a newline, so no matches give an empty
		// string.
		string res = "";
		foreach (object match in dictionary.Lookup(text, mode))
			res += match + "\n";
		return res;
	}

	[Fact]
	public void Utf8DictionaryMatchesTraditionalAndSimplifiedForms()
	{
		dictionary.LoadFile(cedict, 65001);
		// An exact lookup matches either form and shows the entry in the form that was asked for.
		Assert.Equal("中国 [Zhong1 guo2] /China/Middle Kingdom/\n", Lookup("中国", Dictionary.MatchMode.Exact));
		Assert.Equal("中國 [Zhong1 guo2] /China/Middle Kingdom/\n", Lookup("中國", Dictionary.MatchMode.Exact));
		Assert.Equal("国 [guo2] /country/nation/\n国家 [guo2 jia1] /country/state/\n中国 [Zhong1 guo2] /China/Middle Kingdom/\n",
			Lookup("国", Dictionary.MatchMode.Loose));
		// Subphrases splits 國家中文 into the two entries it contains, in text order.
		Assert.Equal("國家 [guo2 jia1] /country/state/\n中文 [Zhong1 wen2] /Chinese language/\n", Lookup("國家中文", Dictionary.MatchMode.Subphrases));
		// Sub-character matching of 中国 returns only 国, because 中 alone has no entry.
		Assert.Equal("国 [guo2] /country/nation/\n", Lookup("中国", Dictionary.MatchMode.Subchars));
		// The upper-case query still finds the two entries whose glosses contain country.
		Assert.Equal(2, dictionary.Lookup("COUNTRY", Dictionary.MatchMode.ReverseLookup).Count);
		// Every entry whose pinyin contains guo2 matches, including 中國, where it is the second
		// syllable.
		Assert.Equal(new[] { "國", "國家", "中國" }, Texts(dictionary.Lookup("guo2", Dictionary.MatchMode.Pronounciation)));

		// With both forms on, an entry whose forms differ shows them as traditional then
		// simplified, and 中文 shows once because its two forms are the same.
		dictionary.SetBothChars(true);
		Assert.Equal("中國 中国 [Zhong1 guo2] /China/Middle Kingdom/\n中文 [Zhong1 wen2] /Chinese language/\n",
			Lookup("中", Dictionary.MatchMode.Loose));
	}

	static string[] Texts(ArrayList matches)
	{
		string[] res = new string[matches.Count];
		for (int i = 0; i < res.Length; i++)
			res[i] = ((Dictionary.Entry)matches[i]).TextTrad ?? ((Dictionary.Entry)matches[i]).Text;
		return res;
	}

	[Fact]
	public void CodePageDictionaryMatchesItsOneForm()
	{
		dictionary.LoadFile(gb, 936);
		Assert.Equal("词典 [ci2 dian3] /dictionary/\n", Lookup("词典", Dictionary.MatchMode.Exact));
		Assert.Equal(new[] { "词", "词典" }, Texts(dictionary.Lookup("词", Dictionary.MatchMode.Loose)));
		Assert.Equal(new[] { "典", "词典", "字典" }, Texts(dictionary.Lookup("典", Dictionary.MatchMode.Loose)));
		// Subphrases matches 字典, then 词 from what remains of the input.
		Assert.Equal(new[] { "字典", "词" }, Texts(dictionary.Lookup("字典词", Dictionary.MatchMode.Subphrases)));
		Assert.Equal(new[] { "典" }, Texts(dictionary.Lookup("字典", Dictionary.MatchMode.Subchars)));
		Assert.Equal(new[] { "词典", "字典" }, Texts(dictionary.Lookup("Dictionary", Dictionary.MatchMode.ReverseLookup)));
		Assert.Equal(new[] { "典", "词典", "字典" }, Texts(dictionary.Lookup("dian3", Dictionary.MatchMode.Pronounciation)));
		// An empty query gives no matches rather than matching every entry.
		Assert.Empty(dictionary.Lookup("", Dictionary.MatchMode.Loose));
	}

	[Fact]
	public void BadOrMissingFilesCannotBeLookedUp()
	{
		// A line with no space or slash is rejected with FileLoadException.
		File.WriteAllText("bad.txt", "nospaceorslash\n");
		Assert.Throws<FileLoadException>(() => dictionary.LoadFile("bad.txt", 936));

		bool reported = false;
		// A missing file is reported in a modal dialog instead of an exception; afterwards the
		// dictionary cannot look up anything and returns an empty list.
		Forms.Answer(d => { reported = true; Forms.Press(d, "OK"); });
		dictionary.LoadFile("missing.txt", 65001);
		Assert.True(reported);
		Assert.False(dictionary.CanLookup);
		Assert.Empty(dictionary.Lookup("中", Dictionary.MatchMode.Loose));
	}
}

public class MainFormTest : DictionaryFiles
{
	/// <summary>Writes dicts.ini: the definitions given, by default CEDICT and GB.</summary>
	void WriteDicts(params DictionaryDefinition[] defs)
	{
		// With no arguments the list is CEDICT then GB, so they become the first and second menu
		// items.
		if (defs.Length == 0)
			defs = new[] { Definition("CEDICT", cedict, 65001), Definition("GB", gb, 936) };
		using (FileStream f = new FileStream("dicts.ini", FileMode.Create))
			new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter().Serialize(f, new ArrayList(defs));
	}

	static DictionaryDefinition Definition(string name, string file, int codePage)
	{
		DictionaryDefinition def = new DictionaryDefinition();
		def.Language = name;
		def.Filename = file;
		def.CodePage = codePage;
		return def;
	}

	static string Shown(MainForm form)
	{
		// The rich text box holds whatever the form last displayed.
		return Forms.Get<RichTextBox>(form, "m_richTextBox").Text;
	}

	static MenuItem Item(MainForm form, string name)
	{
		return Forms.Get<MenuItem>(form, name);
	}

	[Fact]
	public void StartWithoutDictionaryListReportsItAndListsNone()
	{
		// Without dicts.ini the constructor shows a message box, so it has to be answered before
		// the constructor returns.
		bool reported = false;
		Forms.Answer(d => { reported = true; Forms.Press(d, "OK"); });
		using (MainForm form = new MainForm())
		{
			Assert.True(reported);
			// The three remaining items are the menu's own entries, with none for a dictionary.
			Assert.Equal(3, Item(form, "m_dictsMenuItem").MenuItems.Count);
			form.Lookup("中国");
			Assert.Equal("", Shown(form));
		}
	}

	[Fact]
	public void LooksUpInTheFirstDictionaryAndSwitchesFromTheMenu()
	{
		WriteDicts();
		using (MainForm form = new MainForm())
		{
			MenuItem dicts = Item(form, "m_dictsMenuItem");
			Assert.Equal("CEDICT", dicts.MenuItems[0].Text);
			Assert.True(dicts.MenuItems[0].Checked);
			// The shortcut follows the item's position: the second dictionary gets Ctrl+2.
			Assert.Equal(Shortcut.Ctrl2, dicts.MenuItems[1].Shortcut);
			form.Lookup("中国");
			Assert.Equal("中国 [Zhong1 guo2] /China/Middle Kingdom/\n", Shown(form));
			form.Lookup("xyz");
			// A failed lookup shows the query followed by the not-found text, with no trailing
			// newline.
			Assert.Equal("xyz -- not found in dictionary", Shown(form));

			// Choosing another dictionary looks up the clipboard text again. The GB file has one
			// form per entry, so the both-forms toggle is disabled.
			Clipboard.SetText("词典");
			Forms.Call(form, "DictionaryMenuItem_Click", dicts.MenuItems[1], EventArgs.Empty);
			Assert.True(dicts.MenuItems[1].Checked && !dicts.MenuItems[0].Checked);
			Assert.False(Item(form, "df_menuShowBothToggle").Enabled);
			Assert.Equal("词典 [ci2 dian3] /dictionary/\n", Shown(form));
		}
	}

	[Fact]
	public void MenuItemsKeepTheirDictionaryWhenOneIsSkipped()
	{
		WriteDicts(Definition("Gone", "gone.u8", 65001), Definition("CEDICT", cedict, 65001), Definition("GB", gb, 936));
		// The first dialog reports the missing file; pressing OK arms a second answer for the
		// message box that follows it.
		Forms.Answer(d => { Forms.Press(d, "OK"); Forms.Answer(m => Forms.Press(m, "OK")); });
		using (MainForm form = new MainForm())
		{
			MenuItem dicts = Item(form, "m_dictsMenuItem");
			// The skipped file gets no menu item, so GB is second, yet clicking it must still load
			// GB and not the entry at that index in the definitions list.
			Assert.Equal("GB", dicts.MenuItems[1].Text);
			foreach (MenuItem item in dicts.MenuItems)
				Assert.False(item.Checked);
			Clipboard.SetText("词典");
			Forms.Call(form, "DictionaryMenuItem_Click", dicts.MenuItems[1], EventArgs.Empty);
			Assert.True(dicts.MenuItems[1].Checked && !dicts.MenuItems[0].Checked);
			Assert.Equal("词典 [ci2 dian3] /dictionary/\n", Shown(form));
		}
	}

	[Fact]
	public void ABadDictionaryFileIsLoadedAgainOnceMended()
	{
		WriteDicts();
		using (MainForm form = new MainForm())
		{
			MenuItem dicts = Item(form, "m_dictsMenuItem");
			string good = File.ReadAllText(gb, Encoding.GetEncoding(936));
			// The second line breaks the file, so choosing it reports an error and shows nothing.
			File.WriteAllText(gb, "词 [ci2] /word/\nnospaceorslash\n", Encoding.GetEncoding(936));
			Clipboard.SetText("词");
			Forms.Answer(d => Forms.Press(d, "OK"));
			Forms.Call(form, "DictionaryMenuItem_Click", dicts.MenuItems[1], EventArgs.Empty);
			Assert.Equal("", Shown(form));

			File.WriteAllText(gb, good, Encoding.GetEncoding(936));
			// Choosing the same item again reads the mended file instead of keeping the failed
			// load.
			Forms.Call(form, "DictionaryMenuItem_Click", dicts.MenuItems[1], EventArgs.Empty);
			Assert.True(dicts.MenuItems[1].Checked);
			Assert.Equal("词 [ci2] /word/\n词典 [ci2 dian3] /dictionary/\n", Shown(form));
		}
	}

	[Fact]
	public void MatchModesAndBothFormsLookUpTheClipboardAgain()
	{
		WriteDicts();
		using (MainForm form = new MainForm())
		{
			Clipboard.SetText("國家中文");
			// Each row gives the handler to raise, the menu item it must check, and what it shows
			// for 國家中文. Only subphrase and sub-character matching find anything in that text.
			string[][] modes = {
				new[] { "m_exactMatchMenuItem_Click", "m_exactMatchMenuItem", "國家中文 -- not found in dictionary" },
				new[] { "m_subphraseMatchMenuItem_Click", "m_subphraseMatchMenuItem", "國家 [guo2 jia1] /country/state/\n中文 [Zhong1 wen2] /Chinese language/\n" },
				new[] { "m_subMatchMenuItem_Click", "m_subMatchMenuItem", "國 [guo2] /country/nation/\n" },
				new[] { "m_looseMatchMenuItem_Click", "m_looseMatchMenuItem", "國家中文 -- not found in dictionary" },
				new[] { "m_reverseLookupMenuItem_Click", "m_reverseLookupMenuItem", "國家中文 -- not found in dictionary" },
				new[] { "m_pronounciationMenuItem_Click", "m_pronounciationMenuItem", "國家中文 -- not found in dictionary" } };
			foreach (string[] mode in modes)
			{
				Forms.Click(form, mode[0]);
				Assert.True(Item(form, mode[1]).Checked);
				Assert.Equal(mode[2], Shown(form));
			}
			Clipboard.SetText("state");
			// A gloss word finds its entry in reverse lookup.
			Forms.Click(form, "m_reverseLookupMenuItem_Click");
			Assert.Equal("國家 [guo2 jia1] /country/state/\n", Shown(form));
			Clipboard.SetText("guo2 jia1");
			// The pinyin of a whole phrase finds that phrase.
			Forms.Click(form, "m_pronounciationMenuItem_Click");
			Assert.Equal("國家 [guo2 jia1] /country/state/\n", Shown(form));
			Clipboard.SetText("国家");
			Forms.Click(form, "m_exactMatchMenuItem_Click");
			// Turning on both forms looks up the clipboard again with the current exact mode.
			Forms.Click(form, "df_menuShowBothToggle_Click");
			Assert.Equal("國家 国家 [guo2 jia1] /country/state/\n", Shown(form));
		}
	}

	[Fact]
	public void LooksUpWhatIsCopiedToTheClipboard()
	{
		WriteDicts();
		using (MainForm form = new MainForm())
		{
			// The form must be shown so it can react to clipboard changes; with an empty clipboard
			// GetClipText returns an empty string.
			form.Show();
			Clipboard.Clear();
			Assert.Null(Clipboard.GetDataObject());
			Assert.Equal("", form.GetClipText());
			Clipboard.SetText("中文");
			// The lookup comes from the form noticing the clipboard change, so messages are pumped
			// for up to 30 × 100 ms = 3 s until something appears.
			for (int i = 0; i < 30 && Shown(form) == ""; i++)
			{
				Application.DoEvents();
				System.Threading.Thread.Sleep(100);
			}
			Assert.Equal("中文 [Zhong1 wen2] /Chinese language/\n", Shown(form));
		}
	}

	[Fact]
	public void DisabledLookupsChangeNothingUntilEnabled()
	{
		WriteDicts();
		using (MainForm form = new MainForm())
		{
			Clipboard.SetText("中国");
			// Disabling turns the item's text into 启用, and a later Lookup leaves the display
			// unchanged.
			Forms.Click(form, "m_enableMenuItem_Click");
			Assert.Equal("启用", Item(form, "m_enableMenuItem").Text);
			string disabled = Shown(form);
			form.Lookup("中国");
			Assert.Equal(disabled, Shown(form));
			// Enabling again sets the text back to 禁用 and looks up the clipboard text at once.
			Forms.Click(form, "m_enableMenuItem_Click");
			Assert.Equal("禁用", Item(form, "m_enableMenuItem").Text);
			Assert.Equal("中国 [Zhong1 guo2] /China/Middle Kingdom/\n", Shown(form));
		}
	}

	[Fact]
	public void ManagedDictionariesAreCheckedSavedAndListed()
	{
		WriteDicts();
		using (MainForm form = new MainForm())
		{
			Forms.Answer(d =>
			{
				ListBox list = Forms.Get<ListBox>(d, "m_listBox");
				// 新建 adds a blank entry, which becomes index 2. Finishing with it selected and
				// nothing filled in is refused with a message box.
				Forms.Press(d, "新建");
				list.SelectedIndex = 2;
				string refused = null;
				Forms.Answer(m => { refused = "file"; Forms.Press(m, "OK"); });
				Forms.Press(d, "完成");
				Assert.Equal("file", refused);

				Forms.Get<TextBox>(d, "m_filenameTextBox").Text = gb;
				Forms.Get<TextBox>(d, "m_nameTextBox").Text = "GB";
				// With a file filled in but the name GB, which the second entry already has,
				// finishing is refused again.
				Forms.Answer(m => { refused = "name"; Forms.Press(m, "OK"); });
				Forms.Press(d, "完成");
				Assert.Equal("name", refused);

				Forms.Get<TextBox>(d, "m_nameTextBox").Text = "字典";
				Forms.Get<TextBox>(d, "m_codePageTextBox").Text = "936";
				// The old GB entry is deleted before finishing, so the saved list is CEDICT then
				// 字典.
				list.SelectedIndex = 1;
				Forms.Press(d, "删除");
				Forms.Press(d, "完成");
			});
			Forms.Click(form, "m_manageDictionariesMenuItem_Click");

			MenuItem dicts = Item(form, "m_dictsMenuItem");
			Assert.Equal(new[] { "CEDICT", "字典", "-" }, new[] { dicts.MenuItems[0].Text, dicts.MenuItems[1].Text, dicts.MenuItems[2].Text });
			Assert.True(dicts.MenuItems[0].Checked);
		}
		// A new form reads the saved list, which shows the dialog wrote dicts.ini.
		using (MainForm form = new MainForm())
			Assert.Equal("字典", Item(form, "m_dictsMenuItem").MenuItems[1].Text);
	}

	[Fact]
	public void CancelAfterARefusalKeepsEveryDictionary()
	{
		WriteDicts();
		using (MainForm form = new MainForm())
		{
			Forms.Answer(d =>
			{
				Forms.Get<ListBox>(d, "m_listBox").SelectedIndex = 0;
				Forms.Get<TextBox>(d, "m_nameTextBox").Text = "GB";
				Forms.Answer(m => Forms.Press(m, "OK"));
				Forms.Press(d, "完成");
				// Cancelling after the refused rename discards it, so both definitions keep their
				// names.
				Forms.Press(d, "取消");
			});
			Forms.Click(form, "m_manageDictionariesMenuItem_Click");

			Assert.Equal(2, Forms.Get<ArrayList>(form, "m_dictDefs").Count);
			Assert.Equal("CEDICT", ((DictionaryDefinition)Forms.Get<ArrayList>(form, "m_dictDefs")[0]).Language);
			MenuItem dicts = Item(form, "m_dictsMenuItem");
			// Clicking each item, last one first, shows that both dictionaries still load.
			for (int i = 1; i >= 0; i--)
			{
				Forms.Call(form, "DictionaryMenuItem_Click", dicts.MenuItems[i], EventArgs.Empty);
				Assert.True(dicts.MenuItems[i].Checked);
			}
		}
	}

	[Fact]
	public void SavedOptionsAreRestoredAtTheNextStart()
	{
		WriteDicts();
		using (MainForm form = new MainForm())
		{
			// This chooses GB, sub-character matching and toggles two options, then the OK button
			// of the confirmation is pressed while the options are saved.
			Forms.Call(form, "DictionaryMenuItem_Click", Item(form, "m_dictsMenuItem").MenuItems[1], EventArgs.Empty);
			Forms.Click(form, "m_subMatchMenuItem_Click");
			Forms.Click(form, "m_alwaysOnTopMenuItem_Click");
			Forms.Click(form, "m_popupOnLookupMenuItem_Click");
			form.Size = new System.Drawing.Size(500, 300);
			Forms.Answer(d => Forms.Press(d, "OK"));
			Forms.Click(form, "m_saveOptionsMenuItem_Click");
		}
		using (MainForm form = new MainForm())
		{
			Assert.True(Item(form, "m_subMatchMenuItem").Checked);
			Assert.False(Item(form, "m_looseMatchMenuItem").Checked);
			// After the two clicks the saved state of always-on-top and popup-on-lookup is off for
			// the next form.
			Assert.False(form.TopMost || Item(form, "m_alwaysOnTopMenuItem").Checked);
			Assert.False(Item(form, "m_popupOnLookupMenuItem").Checked);
			Assert.Equal(new System.Drawing.Size(500, 300), form.Size);
			Assert.True(Item(form, "m_dictsMenuItem").MenuItems[1].Checked);
			form.Lookup("字典");
			// Sub-character matching was restored, so 字典 yields only 典.
			Assert.Equal("典 [dian3] /canon/\n", Shown(form));
		}
		// the saved dictionary is no longer listed: the first one is loaded
		WriteDicts(Definition("CEDICT", cedict, 65001));
		using (MainForm form = new MainForm())
		{
			Assert.True(Item(form, "m_dictsMenuItem").MenuItems[0].Checked);
			form.Lookup("中国");
			// The saved match mode still applies: sub-character matching of 中国 yields 国.
			Assert.Equal("国 [guo2] /country/nation/\n", Shown(form));
		}
	}

	[Fact]
	public void AboutBoxAndQuit()
	{
		WriteDicts();
		using (MainForm form = new MainForm())
		{
			form.Show();
			string about = null;
			// The about box has the title 翻译小助手 and is closed with its 确定 button.
			Forms.Answer(d => { about = d.Text; Forms.Press(d, "确定"); });
			Forms.Click(form, "m_aboutMenuItem_Click");
			Assert.Equal("翻译小助手", about);
			Forms.Click(form, "m_quitMenuItem_Click");
			// Quit hides the form; the using block still disposes it.
			Assert.False(form.Visible);
		}
	}
}
