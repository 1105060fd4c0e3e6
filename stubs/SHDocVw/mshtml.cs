// A stand-in for Internet Explorer's mshtml interop assembly: the document a page was read into.
using System;

namespace mshtml
{
	public interface IOleCommandTarget
	{
		void Exec(ref Guid pguidCmdGroup, uint nCmdID, uint nCmdexecopt, ref object pvaIn, ref object pvaOut);
	}

	public class HTMLDocument : IOleCommandTarget
	{
		public HTMLDocument(string url, string title)
		{
			this.url = url;
			this.title = title;
		}

		public string url { get; private set; }

		public string title { get; private set; }

		/// <summary>Find (1), view source (2) and Internet options (3) are IE's own windows.</summary>
		public void Exec(ref Guid pguidCmdGroup, uint nCmdID, uint nCmdexecopt, ref object pvaIn, ref object pvaOut)
		{
			string[] commands = { "Find", "ViewSource", "Options" };
			Console.WriteLine("Exec " + (nCmdID >= 1 && nCmdID <= 3 ? commands[nCmdID - 1] : nCmdID.ToString()));
		}
	}
}
