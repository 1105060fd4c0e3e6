/*
 * xUnit tests that drive a WebBrowser.MainForm by reaching its controls, fields and event handlers
 * by name through Forms. Each test gets its own temp folder holding two small HTML pages and a
 * FormerList.txt path, plus a shown form whose FormerListFile points at that path. Dispose
 * disposes the form and deletes the folder. Tests imitate typing, toolbar, menu and tab
 * double-clicks, then check tab count, tab titles, the address box, the visited list and the saved
 * list file.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Xunit;
using Browser = WebBrowser.MainForm;

public class WebBrowserTest : IDisposable
{
	readonly string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
	/// <summary>
	/// a and b are the full paths of the two pages; list is the saved-address file, which is not
	/// created here.
	/// </summary>
	readonly string a, b, list;
	readonly Browser form;

	public WebBrowserTest()
	{
		Directory.CreateDirectory(folder);
		a = Page("a.html", "Page A");
		b = Page("b.html", "Page B");
		list = Path.Combine(folder, "FormerList.txt");
		form = Open();
	}

	public void Dispose()
	{
		form.Dispose();
		Directory.Delete(folder, true);
	}

	string Page(string name, string title)
	{
		string path = Path.Combine(folder, name);
		File.WriteAllText(path, "<html><head><title>" + title + "</title></head><body><p>Text of " + title + "</p></body></html>");
		return path;
	}

	Browser Open()
	{
		Browser browser = new Browser();
		// Set before Show so the form already has the temp list path when it is shown.
		Forms.Set(browser, "FormerListFile", list);
		browser.Show();
		return browser;
	}

	ComboBox Address
	{
		get { return Forms.Get<ComboBox>(form, "comboAddress"); }
	}

	TabControl Tabs
	{
		get { return Forms.Get<TabControl>(form, "mainTabCtrl"); }
	}

	void Type(string text, char key)
	{
		Address.Text = text;
		Forms.Call(form, "comboAddress_KeyPress", Address, new KeyPressEventArgs(key));
	}

	void Toolbar(string button)
	{
		Forms.Call(form, "mainToolBar_ButtonClick", null, new ToolBarButtonClickEventArgs(Forms.Get<ToolBarButton>(form, button)));
	}

	void DoubleClickAt(Point point)
	{
		// OnDoubleClick gets no location, so the cursor is first moved to the screen position of
		// the given tab-strip point.
		Cursor.Position = Tabs.PointToScreen(point);
		Forms.Call(Tabs, "OnDoubleClick", EventArgs.Empty);
	}

	[Fact]
	public void NavigatesToAnAddressTypedWithEnter()
	{
		Assert.Equal(1, Tabs.TabCount);
		Type(a, '\r');
		// The same address is entered twice; the VisitedList check below expects a single entry.
		Type(a, '\r');
		Assert.Equal(a, Address.Text);
		Assert.Equal("Page A", Tabs.SelectedTab.Text);
		Assert.Equal("Page A", Tabs.SelectedTab.ToolTipText);
		Assert.Equal("完成", Forms.Get<StatusBarPanel>(form, "statusBarInfo").Text);
		Assert.Equal(new[] { a }, Forms.Get<ArrayList>(form, "VisitedList").ToArray());
		Assert.Equal("Text of Page A", Tabs.SelectedTab.Controls[0].Controls[0].Text);
	}

	[Fact]
	public void VisitedAddressesAreKeptAndCompleteWhatIsTyped()
	{
		Address.Text = "file://" + a;
		Forms.Click(form, "btnGo_Click");
		// These are added straight to the field; the reopened form below offers them, so Close
		// must save VisitedList to the list file.
		Forms.Get<ArrayList>(form, "VisitedList").AddRange(new[] { "http://www.example.org/", "http://example.net/" });
		form.Close();
		using (Browser again = Open())
		{
			ComboBox address = Forms.Get<ComboBox>(again, "comboAddress");
			address.Text = "exam";
			// "exam" matches both added addresses, and "file" later matches only the page URL.
			Forms.Call(again, "comboAddress_KeyPress", address, new KeyPressEventArgs('p'));
			Assert.Equal(new object[] { "http://www.example.org/", "http://example.net/" }, new ArrayList(address.Items).ToArray());
			address.Text = "file";
			Forms.Call(again, "comboAddress_KeyPress", address, new KeyPressEventArgs(':'));
			Assert.Equal(new object[] { "file://" + a }, new ArrayList(address.Items).ToArray());
		}
	}

	[Fact]
	public void TabsOpenCloseAndFollowTheAddress()
	{
		Type(a, '\r');
		Toolbar("tbb_New");
		Forms.Click(form, "menu_FileNew_Click");
		Assert.Equal(3, Tabs.TabCount);
		Type(b, '\r');
		Control browser = Tabs.SelectedTab.Controls[0];
		Assert.Equal(browser.ClientSize, browser.Controls[0].Size);
		Tabs.SelectedIndex = 0;
		Assert.Equal(a, Address.Text);
		Tabs.SelectedIndex = 1;
		Assert.Equal("about:blank", Address.Text);

		// Double-clicking the first tab closes it (3 to 2); double-clicking empty strip space 50
		// pixels past the last tab opens one (2 to 3).
		DoubleClickAt(Center(Tabs.GetTabRect(0)));
		Assert.Equal(2, Tabs.TabCount);
		Assert.Equal("Page B", Tabs.TabPages[1].Text);
		Rectangle last = Tabs.GetTabRect(1);
		DoubleClickAt(new Point(last.Right + 50, Center(last).Y));
		Assert.Equal(3, Tabs.TabCount);

		Forms.Click(form, "btnCloseCurrent_Click");
		Assert.Equal(2, Tabs.TabCount);
		Forms.Click(form, "btnCloseAll_Click");
		Assert.Equal(1, Tabs.TabCount);
		// Close-all leaves one blank tab, and closing the current tab never removes that last one.
		Assert.Equal("", Tabs.SelectedTab.Text);
		Forms.Click(form, "btnCloseCurrent_Click");
		Assert.Equal(1, Tabs.TabCount);

		// a page that completes behind the current tab names its own tab only
		Toolbar("tbb_New");
		((AxSHDocVw.AxWebBrowser)Tabs.TabPages[0].Controls[0]).Navigate(b);
		Assert.Equal("Page B", Tabs.TabPages[0].Text);
		Assert.Equal("", Tabs.SelectedTab.Text);
		Assert.Equal("about:blank", Address.Text);
	}

	static Point Center(Rectangle r)
	{
		// Integer midpoint, for example a rectangle at (10,20) sized 30 by 40 gives (25,40).
		return new Point(r.X + r.Width / 2, r.Y + r.Height / 2);
	}

	[Fact]
	public void ToolbarGoesBackForwardRefreshesAndHome()
	{
		// Refresh on the starting blank page keeps about:blank.
		Toolbar("tbb_Refresh");
		Assert.Equal("about:blank", Address.Text);
		Type(a, '\r');
		Type(b, '\r');
		Toolbar("tbb_Back");
		Assert.Equal(a, Address.Text);
		// Back on the first visited page stays on a.
		Toolbar("tbb_Back");
		Assert.Equal(a, Address.Text);
		Toolbar("tbb_Forward");
		Assert.Equal(b, Address.Text);
		// The page is rewritten on disk so Refresh must reload it for the title to change.
		File.WriteAllText(b, "<title>Page B2</title>");
		Toolbar("tbb_Refresh");
		Assert.Equal("Page B2", Tabs.SelectedTab.Text);
		Toolbar("tbb_Stop");
		Toolbar("tbb_GoHome");
		Assert.Equal("about:blank", Address.Text);
	}

	[Fact]
	public void PageOpensWindowsInNewTabsAndClosesThemOrTheForm()
	{
		// window.open must land in a new tab, which becomes selected.
		Type("javascript:window.open('" + a + "')", '\r');
		Assert.Equal(2, Tabs.TabCount);
		Assert.Equal("Page A", Tabs.SelectedTab.Text);

		Forms.Click(form, "menu_EditSelAll_Click");
		Forms.Click(form, "menu_EditCopy_Click");
		Assert.Equal("Text of Page A", Clipboard.GetText());
		// Cut and Paste must leave the page text unchanged, as asserted below.
		Forms.Click(form, "menu_EditCut_Click");
		Clipboard.SetText("pasted");
		Forms.Click(form, "menuEditPaste_Click");
		Assert.Equal("Text of Page A", Tabs.SelectedTab.Controls[0].Controls[0].Text);

		Type("javascript:window.close()", '\r');
		Assert.Equal(1, Tabs.TabCount);
		Assert.True(form.Visible);
		// Closing the window of the only tab hides the form, and the list file then holds just a.
		Type("javascript:window.close()", '\r');
		Assert.False(form.Visible);
		Assert.Equal(new[] { a }, File.ReadAllLines(list));
	}
}
