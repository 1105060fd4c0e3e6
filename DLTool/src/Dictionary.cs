/*
 * Loads a text dictionary file into memory, one Entry per non-comment line, and searches those
 * entries in several match modes. LoadFile must finish first, since it alone raises the CanLookup
 * flag after reading the whole file. It also fixes CodePage, which selects the parsing and
 * searching branch: for 65001 each line carries a traditional and a simplified headword, otherwise
 * a single one. Lookup hands back the shared Entry objects, and UTF-8 searches write showBoth and
 * searchedSimp onto them, which later decide what Entry.ToString prints.
 */
namespace DLTool
{
	using System;
	using System.IO;
	using System.Text;
	using System.Collections;
	using System.Windows.Forms;
	using System.Diagnostics;

	[Serializable]
	public class DictionaryDefinition
	{
		public string Language = "";
		public string Filename = "";
		public int CodePage = -1;

		public DictionaryDefinition()
		{
			Language = "";
			Filename = "";
			CodePage = -1;
		}

		/// <summary>
		/// Equality uses only Filename and CodePage, so two definitions that differ only in
		/// Language count as equal.
		/// </summary>
		public override bool Equals(object o)
		{
			DictionaryDefinition d = o as DictionaryDefinition;
			if (d == null)
				return false;
			return d.Filename == Filename && d.CodePage == CodePage;
		}

		/// <summary>
		/// XORing the same two fields that Equals compares keeps equal definitions hashing equally.
		/// A null Filename throws here, while Equals would still compare it.
		/// </summary>
		public override int GetHashCode()
		{
			return Filename.GetHashCode() ^ CodePage.GetHashCode();
		}
	}

	public class Dictionary
	{
        /// <summary>
        /// 辞典对象
        /// </summary>
		public class Entry
		{
			/// <summary>
			/// For entries from a UTF-8 file this starts as an empty placeholder and is only filled
			/// in by ToString. For other code pages it holds the headword, and TextTrad and
			/// TextSimp stay null.
			/// </summary>
			public string Text;
			public string TextTrad;
			public string TextSimp;
			/// <summary>
			/// Holds the bytes of Text in the dictionary's encoding. For UTF-8 lines it is encoded
			/// from the empty placeholder and so is empty.
			/// </summary>
			public byte[] Data;
			public string Pronounciation;
			public string[] Translations;
			/// <summary>
			/// UTF-8 lookups set this to true when the simplified form matched and to false when
			/// the traditional one did. ToString prints that form when showBoth is off.
			/// </summary>
			public bool searchedSimp;

            /// <summary>
            /// 是否显示繁简两用
            /// </summary>
			public bool showBoth = false;

			/// <summary>
			/// Rewrites Text before formatting, but only when TextTrad and TextSimp are both
			/// non-null, which holds only for UTF-8 entries. With showBoth on and the forms
			/// different, Text becomes e.g. "愛 爱". With showBoth on and the forms equal, it becomes
			/// that one form. With showBoth on and either form empty, Text keeps its previous
			/// value. With showBoth off, searchedSimp picks the form.
			/// </summary>
			public override string ToString()
			{
                // en_zh_CN 代码共存留两字段，文本繁简字，zh_TW 则为 TextSimp 字，否则文本只记录 Text 字段。
                //增加显示繁简兼有配置获取，增加取消状态控制。
                if (TextTrad != null && TextSimp != null)
                  if(showBoth)
                  {
                     if (TextTrad != "" && TextSimp != "" && TextTrad!= TextSimp)
                       Text = TextTrad + " " + TextSimp;
                     else
                       if (TextTrad != "" && TextSimp != "" && TextTrad == TextSimp)
                         Text =  TextSimp;
                  }
                  else
                    if(searchedSimp)
                        Text = TextSimp;
                    else
                        Text =TextTrad;

               // Worked example: Text "爱", Pronounciation "ai4" and Translations
               // {"love","affection"} give "爱 [ai4] /love/affection/".
               string res = Text + " [" + Pronounciation + "] /";
				foreach (String s in Translations)
					res += s + "/";
				return res;
			}
		}

		/// <summary>
		/// LoadFile lowers this at its start and raises it only after the whole file has been read.
		/// A missing file, a bad line or any other read failure therefore leaves Lookup returning
		/// empty lists.
		/// </summary>
		private bool m_canLookup;

		public bool CanLookup
		{
			get { return m_canLookup;}
		}

		/// <summary>
		/// Holds entries in file order. Every Lookup mode scans it front to back, so results within
		/// one ranking group follow file order. Results are these same Entry objects, not copies.
		/// </summary>
		public ArrayList m_list;
        /// <summary>
        /// This is the default until LoadFile overwrites it. The value 65001 selects the
        /// two-headword format in both LoadFile and Lookup; any other value selects the
        /// single-headword format.
        /// </summary>
        public int CodePage = 950;
        /// <summary>
        /// UTF-8 Exact, Loose, Subchars and Subphrases searches copy this flag into the showBoth of
        /// each entry they visit.
        /// </summary>
        public bool showBothChars = false;

		public Dictionary()
		{
			m_list = new System.Collections.ArrayList();
		}

		public enum MatchMode
		{
			Loose,
			Exact,
			Subchars,
			Subphrases,
			ReverseLookup,
			Pronounciation,
		}

		/// <summary>
		/// Returns a new, empty list when nothing is loaded or the query is empty. Otherwise it
		/// returns a new list holding shared entries from m_list, so reordering the list is
		/// harmless, but changing an entry's fields shows up in later lookups.
		/// </summary>
		public ArrayList Lookup(string text,MatchMode mode)
		{
			if (!CanLookup)
				return new ArrayList();
			if (text == string.Empty)
				return new ArrayList();
            if (CodePage == 65001) // utf-8
            {
                #region Unicode_UTF-8
                switch (mode)
                {
                    case MatchMode.Exact:
                        {
                            ArrayList res = new ArrayList();
                            foreach (Entry e in m_list)
                            {
                                e.showBoth = showBothChars;
                                // TextSimp is cut from the line with the same length as TextTrad,
                                // so this single length test covers both forms. An entry shorter
                                // than the query cannot equal it.
                                if (e.TextSimp.Length < text.Length)
                                    continue;
                                if (e.TextSimp == text)
                                {
                                    res.Add(e);
                                    // Records which form matched, so ToString prints that form
                                    // when showBoth is off.
                                    e.searchedSimp = true;
                                }
                                else
                                    if (e.TextTrad == text)
                                {
                                    res.Add(e);
                                    e.searchedSimp = false;
                                }
                            }
                            return res;
                        }
                    case MatchMode.Loose:
                        {
                            ArrayList m = new ArrayList();

                            // Three buckets keep match quality in order: exact matches, then
                            // headwords starting with the query, then headwords containing it
                            // elsewhere. For query "中", entries "中", "中国" and "日中" come back in
                            // that order.
                            ArrayList nonExactStarts = new ArrayList();
                            ArrayList nonExact = new ArrayList();
                            foreach (Entry e in m_list)
                            {
                                e.showBoth = showBothChars;
                                if (e.TextSimp.Length < text.Length)
                                    continue;
                                if (e.TextSimp == text)
                                {
                                    m.Add(e);
                                    e.searchedSimp = true;
                                }
                                else
                                    if (e.TextTrad == text)
                                {
                                    m.Add(e);
                                    e.searchedSimp = false;
                                }
                                else
                                    if (e.TextSimp.StartsWith(text))
                                    {
                                        nonExactStarts.Add(e);
                                        e.searchedSimp = true;
                                    }
                                    else
                                        if (e.TextTrad.StartsWith(text))
                                    {
                                        nonExactStarts.Add(e);
                                        e.searchedSimp = false;
                                    }
                                    else
                                        if (e.TextSimp.IndexOf(text) >= 0)
                                    {
                                        nonExact.Add(e);
                                        e.searchedSimp = true;
                                    }
                                    else
                                        if (e.TextTrad.IndexOf(text) >= 0)
                                    {
                                        nonExact.Add(e);
                                        e.searchedSimp = false;
                                    }
                            }
                            // Prepending the prefix matches and then the exact matches yields
                            // exact, prefix, substring order without any sorting. The else-if
                            // chain puts each entry in one bucket only.
                            nonExact.InsertRange(0, nonExactStarts);
                            nonExact.InsertRange(0, m);
                            return nonExact;
                        }
                    // Uses the same exact, prefix, substring ranking against Pronounciation,
                    // case-sensitively. Unlike the headword modes, it leaves showBoth and
                    // searchedSimp as earlier searches set them.
                    case MatchMode.Pronounciation:
                        {
                            ArrayList m = new ArrayList();
                            ArrayList nonExactStarts = new ArrayList();
                            ArrayList nonExact = new ArrayList();
                            foreach (Entry e in m_list)
                                if (e.Pronounciation.Length < text.Length)
                                    continue;
                                else
                                    if (e.Pronounciation == text)
                                    m.Add(e);
                                else
                                        if (e.Pronounciation.StartsWith(text))
                                    nonExactStarts.Add(e);
                                else
                                            if (e.Pronounciation.IndexOf(text) >= 0)
                                    nonExact.Add(e);
                            nonExact.InsertRange(0, nonExactStarts);
                            nonExact.InsertRange(0, m);
                            return nonExact;
                        }
                    // Looks up each query character on its own and appends its matches in query
                    // order. A repeated character therefore returns its entries again: "好好" yields
                    // the entries for "好" twice.
                    case MatchMode.Subchars:
                        {
                            ArrayList res = new ArrayList();
                            for (int i = 0; i < text.Length; i++)
                            {
                                string temp = text.Substring(i, 1);
                                foreach (Entry e in m_list)
                                {
                                    e.showBoth = showBothChars;
                                    if (e.TextSimp == temp)
                                    {
                                        res.Add(e);
                                        e.searchedSimp = true;
                                    }
                                    else
                                        if (e.TextTrad == temp)
                                    {
                                        res.Add(e);
                                        e.searchedSimp = false;
                                    }
                                }
                            }
                            return res;
                        }
                    // Performs greedy longest-match segmentation: from each position it tries
                    // prefixes of growing length y, keeps all entries matching the longest one,
                    // then jumps past it. Example with entries "A", "AB", "C" and query "ABC": at
                    // i=0, y=1 matches "A" and y=2 replaces it with "AB". Then y=3 fails, so the
                    // scan stops, "AB" is added and i moves to 2, where "C" is added, giving [AB,
                    // C].
                    case MatchMode.Subphrases:
                        {
                            ArrayList res = new ArrayList();
                            for (int i = 0; i < text.Length; i++)
                            {
                                string subphrase = text.Substring(i);
                                int longest = 0;
                                ArrayList subentries = new ArrayList();
                                bool foundsomething = false;
                                // Until the first match at this position, failing lengths do not
                                // stop the scan, so a headword that only starts matching at length
                                // 2 or more is still found. A position with no match at all is
                                // scanned to the end of the text.
                                for (int y = 1; y <= subphrase.Length; y++)
                                {
                                    string sstr = subphrase.Substring(0, y);
                                    bool foundbestsofar = false;

                                    foreach (Entry e in m_list)
                                    {
                                        e.showBoth = showBothChars;
                                        if (e.TextSimp.Length < sstr.Length)
                                            continue;
                                        if (e.TextSimp == sstr)
                                        {
                                            e.searchedSimp = true;
                                            // A longer match discards the shorter ones collected
                                            // so far. All entries matching at the same length,
                                            // such as several entries sharing one headword, are
                                            // kept.
                                            if (y > longest)
                                            {
                                                subentries.Clear();
                                                longest = y;
                                            }
                                            subentries.Add(e);
                                            foundsomething = true;
                                            foundbestsofar = true;
                                        }
                                        else
                                            if (e.TextTrad == sstr)
                                        {
                                            e.searchedSimp = false;
                                            if (y > longest)
                                            {
                                                subentries.Clear();
                                                longest = y;
                                            }
                                            subentries.Add(e);
                                            foundsomething = true;
                                            foundbestsofar = true;
                                        }
                                    }
                                    if (foundsomething && !foundbestsofar)
                                    {
                                        // stop scanning forward if we've found some matches, but the last one we
                                        // searched for has no match. i.e. greedy match, stop on first non-match.
                                        break;
                                    }
                                }
                                if (subentries.Count > 0)
                                {
                                    res.AddRange(subentries);
                                    // Together with the loop's i++, this moves i to the first
                                    // character after the match, so matched phrases never overlap.
                                    // When nothing matched, i simply advances by one.
                                    i = i + longest - 1;
                                }
                            }
                            return res;
                        }
                    // Runs a case-insensitive substring search over the translations. The inner
                    // break adds each entry once even when several of its translations match, and
                    // the length test skips translations too short to contain the query.
                    case MatchMode.ReverseLookup:
                        {
                            text = text.ToLower();
                            ArrayList res = new ArrayList();
                            foreach (Entry e in m_list)
                            {
                                foreach (string s in e.Translations)
                                {
                                    if (s.Length < text.Length)
                                        continue;
                                    if (s.ToLower().IndexOf(text) >= 0)
                                    {
                                        res.Add(e);
                                        break;
                                    }
                                }
                            }
                            return res;
                        }
                }
                //if utf-8
            }
            #endregion
            else
            {// not utf-8
                #region not_unicode
                // Runs the same modes over the single Text headword. These branches never set
                // showBoth or searchedSimp, which ToString does not consult for such entries
                // because their TextTrad and TextSimp are null.
                switch (mode)
                {
                    case MatchMode.Exact:
                        {
                            ArrayList res = new ArrayList();
                            foreach (Entry e in m_list)
                            {
                                if (e.Text.Length < text.Length)
                                    continue;
                                if (e.Text == text)
                                    res.Add(e);
                            }
                            return res;
                        }
                    case MatchMode.Loose:
                        {
                            ArrayList m = new ArrayList();
                            ArrayList nonExactStarts = new ArrayList();
                            ArrayList nonExact = new ArrayList();
                            foreach (Entry e in m_list)
                            {
                                if (e.Text.Length < text.Length)
                                    continue;
                                if (e.Text == text)
                                    m.Add(e);
                                else
                                    if (e.Text.StartsWith(text))
                                    nonExactStarts.Add(e);
                                else
                                        if (e.Text.IndexOf(text) >= 0)
                                    nonExact.Add(e);
                            }
                            nonExact.InsertRange(0, nonExactStarts);
                            nonExact.InsertRange(0, m);
                            return nonExact;
                        }
                    case MatchMode.Pronounciation:
                        {
                            ArrayList m = new ArrayList();
                            ArrayList nonExactStarts = new ArrayList();
                            ArrayList nonExact = new ArrayList();
                            foreach (Entry e in m_list)
                                if (e.Pronounciation.Length < text.Length)
                                    continue;
                                else
                                    if (e.Pronounciation == text)
                                    m.Add(e);
                                else
                                        if (e.Pronounciation.StartsWith(text))
                                    nonExactStarts.Add(e);
                                else
                                            if (e.Pronounciation.IndexOf(text) >= 0)
                                    nonExact.Add(e);
                            nonExact.InsertRange(0, nonExactStarts);
                            nonExact.InsertRange(0, m);
                            return nonExact;
                        }
                    case MatchMode.Subchars:
                        {
                            ArrayList res = new ArrayList();
                            for (int i = 0; i < text.Length; i++)
                            {
                                string temp = text.Substring(i, 1);
                                foreach (Entry e in m_list)
                                    if (e.Text == temp)
                                        res.Add(e);
                            }
                            return res;
                        }
                    case MatchMode.Subphrases:
                        {
                            ArrayList res = new ArrayList();
                            for (int i = 0; i < text.Length; i++)
                            {
                                string subphrase = text.Substring(i);
                                int longest = 0;
                                ArrayList subentries = new ArrayList();
                                bool foundsomething = false;
                                for (int y = 1; y <= subphrase.Length; y++)
                                {
                                    string sstr = subphrase.Substring(0, y);
                                    bool foundbestsofar = false;

                                    // Skips null items in m_list before reading Text.
                                    foreach (Entry e in m_list)
                                        if (e == null)
                                            continue;
                                        else
                                        {
                                            if (e.Text.Length < sstr.Length)
                                                continue;
                                            if (e.Text == sstr)
                                            {
                                                if (y > longest)
                                                {
                                                    subentries.Clear();
                                                    longest = y;
                                                }
                                                subentries.Add(e);
                                                foundsomething = true;
                                                foundbestsofar = true;
                                            }
                                        }
                                    if (foundsomething && !foundbestsofar)
                                    {
                                        // stop scanning forward if we've found some matches, but the last one we
                                        // searched for has no match. i.e. greedy match, stop on first non-match.
                                        break;
                                    }
                                }
                                if (subentries.Count > 0)
                                {
                                    res.AddRange(subentries);
                                    i = i + longest - 1;
                                }
                            }
                            return res;
                        }
                    case MatchMode.ReverseLookup:
                        {
                            text = text.ToLower();
                            ArrayList res = new ArrayList();
                            foreach (Entry e in m_list)
                            {
                                foreach (string s in e.Translations)
                                {
                                    if (s.Length < text.Length)
                                        continue;
                                    if (s.ToLower().IndexOf(text) >= 0)
                                    {
                                        res.Add(e);
                                        break;
                                    }
                                }
                            }
                            return res;
                        }
                }
                // if not utf-8
            }
            #endregion
            // This is reached only for a mode value outside the six named cases, since every named
            // case returns above. Such a value yields null rather than an empty list.
            return null;
		}

        /// <summary>
        /// Takes effect on the next Lookup, which copies the flag into each entry it visits.
        /// Entries already returned keep their old showBoth until a search visits them again.
        /// </summary>
        public void SetBothChars(bool choice)
        {
            showBothChars = choice; // Convenient for subfunctions to handle shared boolean
        }

		/// <summary>
		/// Replaces the whole dictionary: it clears the list and disables lookup first, so even a
		/// failed load leaves no old entries searchable. Encoding.GetEncoding runs outside the try
		/// blocks, so an unknown code page throws to the caller. Only FileNotFoundException is
		/// caught and reported in a message box. Any other error, including the FileLoadException
		/// for a line with neither a space nor '/', propagates with the entries read so far left in
		/// the list and CanLookup false.
		/// </summary>
		public void LoadFile(string file,int codePage)
		{
			m_list.Clear();
			m_canLookup = false;
			CodePage = codePage;

			Encoding en = Encoding.GetEncoding(CodePage);

			StreamReader reader;
			try
			{
				reader = new StreamReader(file, en);
			}
			catch (FileNotFoundException)
			{
				MessageBox.Show("Couldn't load dictionary file \"" + file + "\"!!");
				m_canLookup = false;
				return;
			}
			int count = 0;
			Trace.WriteLine("Displaying first 20 entries", "Dictionary");
			try
			{
            #region Unicode_UTF-8
            // Expects lines like "TRAD SIMP [pinyin] /tr1/tr2/". For "愛 爱 [ai4] /love/affection/":
            // space=1, t=3 (the space before '[') and s=8 (the ']'). That gives TextTrad "愛",
            // TextSimp "爱" and Pronounciation Substring(5,3) "ai4", and the rest from index 11 is
            // "love/affection/".
            if (CodePage == 65001) // utf-8			
            {
                string line;

                while ((line = reader.ReadLine()) != null)
                {
                    // Blank lines and lines starting with '#' produce no entry and are not
                    // counted.
                    if (line.Length == 0 || line[0] == '#')
                        continue; // skip comments

                    Entry entry = new Entry();
                    int t, s;
                    int space = line.IndexOf(" ");
                    if (space < 0)
                        space = line.IndexOf("/"); // 放到空格、或者/出 【现字 [PinYin] /翻译 (1)/ 翻译 （2) /翻解 (n, ) /*/

                    if (space < 0) throw new FileLoadException("bad file format");

                    // t is the space that ends the simplified form. The '[' is expected at t+1, so
                    // the pronunciation starts at t+2.
                    t = line.IndexOf(' ', space + 1);
                    s = line.IndexOf(']', t + 2);
                    entry.TextTrad = line.Substring(0, space);
                    // Takes as many characters as the traditional form has, so the simplified form
                    // is read with the same length.
                    entry.TextSimp = line.Substring(space + 1, space);
                    entry.Text = ""; // place holder should never shown up.
                    entry.Data = en.GetBytes(entry.Text); // place holder

                    if (s >= 0)
                    {
                        entry.Pronounciation = line.Substring(t + 2, s - (t + 2));
                        // s+3 steps over "] /" and lands on the first translation. The Trim calls
                        // below drop any leading or trailing slashes that remain.
                        line = line.Substring(s + 3);
                    }
                    else
                    {
                        entry.Pronounciation = "";
                        // Without a ']', everything from t+2 on becomes the translation list. The
                        // empty pronunciation is shorter than any non-empty query, so
                        // Pronunciation searches never return this entry.
                        line = line.Substring(t + 2);
                    }

                    line = line.TrimEnd('/');
                    line = line.TrimStart('/');
                    // Split keeps empty pieces, so "a//b" yields three translations, the middle
                    // one empty.
                    entry.Translations = line.Split('/');
                    m_list.Add(entry);
                    count++;
                    // Limits trace output to the earliest entries of the file.
                    if (count < 20)
                        System.Diagnostics.Trace.WriteLine(entry, "Dictionary");
                }
            }
            #endregion
            else
            // not utf-8
            {
                #region not_unicode
                string line;

                while ((line = reader.ReadLine()) != null)
                {

                    if (line.Length == 0 || line[0] == '#')
                        continue; // skip comments

                    Entry entry = new Entry();

                    int space = line.IndexOf(" ");
                    if (space < 0)
                        space = line.IndexOf("/"); // 放到空格、或者/出 【现字 [PinYin] /翻译 (1)/ 翻译 （2) /翻解 (n, ) /*/

                    if (space < 0) throw new FileLoadException("bad file format");

                    // Expects lines like "HEADWORD [pinyin] /tr1/tr2/", with '[' at space+1. For
                    // "中 [zhong1] /middle/": space=1 and s=9, so Pronounciation is Substring(3,6)
                    // "zhong1" and the rest from index 12 trims to the single translation
                    // "middle".
                    int s = line.IndexOf(']', space + 2);
                    entry.Text = line.Substring(0, space);
                    entry.Data = en.GetBytes(entry.Text); // for checking character set support
                    if (s >= 0)
                    {
                        entry.Pronounciation = line.Substring(space + 2, s - (space + 2));
                        line = line.Substring(s + 3);
                    }
                    else
                    {
                        entry.Pronounciation = "";
                        line = line.Substring(space + 2);
                    }

                    line = line.TrimEnd('/');
                    line = line.TrimStart('/');
                    entry.Translations = line.Split('/');

                    m_list.Add(entry);
                    count++;
                    if (count < 20)
                        System.Diagnostics.Trace.WriteLine(entry, "Dictionary");
                }
            }
            #endregion
			}
			finally
			{
				// Closes the reader on every path, including a format error thrown partway through
				// the file.
				reader.Close();
			}

			Trace.WriteLine("Scanned " + count + " dictionary entries", "Dictionary");

			// Reached only when every line parsed. The early return and any exception both skip
			// it.
			m_canLookup = true;
		}
	}
}
