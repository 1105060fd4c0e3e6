// A plain stand-in for AxSHDocVw.AxWebBrowser, the Windows Forms wrapper of Internet Explorer's
// WebBrowser ActiveX control, which exists only on Windows with IE. It renders nothing: it reads
// the page at an address (a local file, file: or http: URL), keeps a back/forward history and
// shows the page's text in a read-only text box, raising the events the hosting form handles.
using System;
using System.Collections;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace AxSHDocVw
{
	public class AxWebBrowser : Control, ISupportInitialize
	{
		readonly TextBox page = new TextBox();
		readonly ArrayList history = new ArrayList();
		int current = -1;

		/// <summary>
		/// BeforeNavigate2 and NewWindow2 carry no Cancel flag here, unlike IE's events, so a
		/// handler cannot stop a navigation or a new window; NewWindow3, ProgressChange and
		/// CommandStateChange are never raised by this stub.
		/// </summary>
		public event DWebBrowserEvents2_BeforeNavigate2EventHandler BeforeNavigate2;
		public event DWebBrowserEvents2_NavigateComplete2EventHandler NavigateComplete2;
		public event DWebBrowserEvents2_DocumentCompleteEventHandler DocumentComplete;
		public event DWebBrowserEvents2_NavigateErrorEventHandler NavigateError;
		public event DWebBrowserEvents2_StatusTextChangeEventHandler StatusTextChange;
		public event DWebBrowserEvents2_TitleChangeEventHandler TitleChange;
		public event DWebBrowserEvents2_NewWindow2EventHandler NewWindow2;
		public event DWebBrowserEvents2_NewWindow3EventHandler NewWindow3;
		public event DWebBrowserEvents2_WindowClosingEventHandler WindowClosing;
		public event DWebBrowserEvents2_ProgressChangeEventHandler ProgressChange;
		public event DWebBrowserEvents2_CommandStateChangeEventHandler CommandStateChange;

		public AxWebBrowser()
		{
			page.Multiline = true;
			page.ReadOnly = true;
			page.ScrollBars = ScrollBars.Both;
			page.Dock = DockStyle.Fill;
			Controls.Add(page);
		}

		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);
			// Mono does not always lay the docked page box out again
			page.Size = ClientSize;
		}

		public AxHost.State OcxState { get; set; }

		public bool RegisterAsBrowser { get; set; }

		/// <summary>The automation object a new window is handed; here the control itself.</summary>
		public object Application
		{
			get { return this; }
		}

		/// <summary>
		/// Holds only a url and title read from the page, where IE gives its live HTML document
		/// object.
		/// </summary>
		public object Document { get; private set; }

		public string LocationURL
		{
			get { return current < 0 ? "" : (string)history[current]; }
		}

		public void BeginInit()
		{
		}

		public void EndInit()
		{
		}

		/// <summary>
		/// Unlike the ActiveX control, which navigates asynchronously and raises its events after
		/// Navigate returns, this stub reads the whole page and raises all the events before
		/// returning.
		/// </summary>
		public void Navigate(string url)
		{
			// what a page's script would do: open a new window, or close this one
			Match open = Regex.Match(url, @"^javascript:\s*window\.open\(['""](.*)['""]\)");
			if (open.Success)
			{
				DWebBrowserEvents2_NewWindow2Event e = new DWebBrowserEvents2_NewWindow2Event();
				if (NewWindow2 != null)
					NewWindow2(this, e);
				AxWebBrowser window = e.ppDisp as AxWebBrowser;
				if (window != null)
					window.Navigate(open.Groups[1].Value);
				return;
			}
			if (Regex.IsMatch(url, @"^javascript:\s*window\.close\(\)"))
			{
				if (WindowClosing != null)
					WindowClosing(this, new DWebBrowserEvents2_WindowClosingEvent());
				return;
			}
			if (Load(url))
			{
				history.RemoveRange(current + 1, history.Count - current - 1);
				history.Add(url);
				current++;
				Complete();
			}
		}

		public void GoBack()
		{
			Go(current - 1);
		}

		public void GoForward()
		{
			Go(current + 1);
		}

		public void CtlRefresh()
		{
			if (current >= 0)
				Go(current);
		}

		public void GoHome()
		{
			// IE goes to the user's home page; this stub always shows an empty page.
			Navigate("about:blank");
		}

		public void Stop()
		{
			// pages are read whole: there is nothing to stop
		}

		public void ExecWB(SHDocVw.OLECMDID cmdID, SHDocVw.OLECMDEXECOPT cmdexecopt)
		{
			switch (cmdID)
			{
				case SHDocVw.OLECMDID.OLECMDID_CUT:
				case SHDocVw.OLECMDID.OLECMDID_PASTE:
					// a page can't be edited
					break;
				case SHDocVw.OLECMDID.OLECMDID_COPY:
					page.Copy();
					break;
				case SHDocVw.OLECMDID.OLECMDID_SELECTALL:
					page.SelectAll();
					break;
				default:
					// open, save as and properties are IE's own dialogs
					Console.WriteLine("ExecWB " + cmdID);
					break;
			}
		}

		void Go(int index)
		{
			if (index < 0 || index >= history.Count)
				throw new InvalidOperationException("No page to go to");
			if (Load((string)history[index]))
			{
				current = index;
				Complete();
			}
		}

		bool Load(string url)
		{
			if (BeforeNavigate2 != null)
				BeforeNavigate2(this, new DWebBrowserEvents2_BeforeNavigate2Event());
			string html;
			try
			{
				if (url == "about:blank")
					html = "";
				else if (url.StartsWith("http:") || url.StartsWith("https:"))
					html = new WebClient().DownloadString(url);
				else
					html = File.ReadAllText(url.StartsWith("file:") ? new Uri(url).LocalPath : url);
			}
			catch (Exception)
			{
				if (NavigateError != null)
					NavigateError(this, new DWebBrowserEvents2_NavigateErrorEvent());
				return false;
			}
			Match title = Regex.Match(html, @"<title[^>]*>(.*?)</title>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
			Document = new mshtml.HTMLDocument(url, title.Success ? WebUtility.HtmlDecode(title.Groups[1].Value.Trim()) : url);
			string body = Regex.Replace(html, @"<(head|script|style)[^>]*>.*?</\1>", "", RegexOptions.IgnoreCase | RegexOptions.Singleline);
			body = Regex.Replace(body, @"<(br|/?(p|div|h\d|li|tr))\b[^>]*>", "\n", RegexOptions.IgnoreCase);
			page.Text = WebUtility.HtmlDecode(Regex.Replace(body, "<[^>]*>", "")).Trim().Replace("\r\n", "\n").Replace("\n", "\r\n");
			return true;
		}

		void Complete()
		{
			if (StatusTextChange != null)
				StatusTextChange(this, new DWebBrowserEvents2_StatusTextChangeEvent("完成"));
			if (TitleChange != null)
				TitleChange(this, new DWebBrowserEvents2_TitleChangeEvent());
			if (NavigateComplete2 != null)
				NavigateComplete2(this, new DWebBrowserEvents2_NavigateComplete2Event());
			if (DocumentComplete != null)
				DocumentComplete(this, new DWebBrowserEvents2_DocumentCompleteEvent());
		}
	}

	public class DWebBrowserEvents2_StatusTextChangeEvent
	{
		public string text;

		public DWebBrowserEvents2_StatusTextChangeEvent(string text)
		{
			this.text = text;
		}
	}

	public class DWebBrowserEvents2_NewWindow2Event
	{
		public object ppDisp;
	}

	public class DWebBrowserEvents2_BeforeNavigate2Event { }
	public class DWebBrowserEvents2_NavigateComplete2Event { }
	public class DWebBrowserEvents2_DocumentCompleteEvent { }
	public class DWebBrowserEvents2_NavigateErrorEvent { }
	public class DWebBrowserEvents2_TitleChangeEvent { }
	public class DWebBrowserEvents2_NewWindow3Event { }
	public class DWebBrowserEvents2_WindowClosingEvent { }
	public class DWebBrowserEvents2_ProgressChangeEvent { }
	public class DWebBrowserEvents2_CommandStateChangeEvent { }

	public delegate void DWebBrowserEvents2_BeforeNavigate2EventHandler(object sender, DWebBrowserEvents2_BeforeNavigate2Event e);
	public delegate void DWebBrowserEvents2_NavigateComplete2EventHandler(object sender, DWebBrowserEvents2_NavigateComplete2Event e);
	public delegate void DWebBrowserEvents2_DocumentCompleteEventHandler(object sender, DWebBrowserEvents2_DocumentCompleteEvent e);
	public delegate void DWebBrowserEvents2_NavigateErrorEventHandler(object sender, DWebBrowserEvents2_NavigateErrorEvent e);
	public delegate void DWebBrowserEvents2_StatusTextChangeEventHandler(object sender, DWebBrowserEvents2_StatusTextChangeEvent e);
	public delegate void DWebBrowserEvents2_TitleChangeEventHandler(object sender, DWebBrowserEvents2_TitleChangeEvent e);
	public delegate void DWebBrowserEvents2_NewWindow2EventHandler(object sender, DWebBrowserEvents2_NewWindow2Event e);
	public delegate void DWebBrowserEvents2_NewWindow3EventHandler(object sender, DWebBrowserEvents2_NewWindow3Event e);
	public delegate void DWebBrowserEvents2_WindowClosingEventHandler(object sender, DWebBrowserEvents2_WindowClosingEvent e);
	public delegate void DWebBrowserEvents2_ProgressChangeEventHandler(object sender, DWebBrowserEvents2_ProgressChangeEvent e);
	public delegate void DWebBrowserEvents2_CommandStateChangeEventHandler(object sender, DWebBrowserEvents2_CommandStateChangeEvent e);
}
