/*
 * Computes phonetic codes in the manner of Daitch–Mokotoff Soundex for a personal name, returning
 * one code for each spelling and pronunciation variant. Soundex hands the input to PrepareName,
 * which splits it into words and builds forms that join or drop listed prefixes. PrepareName then
 * applies Latin and Cyrillic respelling rules, some of which spawn extra forms through recursive
 * calls, and stores each transliterated form in the static NameForms list. Each form has doubled
 * letters collapsed and goes through DoSoundex, which rewrites letter groups into digits using the
 * ordered Rules table and branches recursively where a rule has an alternative code. Codes collect
 * in the static Soundexes list, which Soundex copies out and clears before and after each call.
 */
using System;
using System.Collections.Generic;
using System.Text;
namespace DaitchMokotoffLib
{
	/// <summary>
	/// One word of a split name, flagged when it equals an entry of prefixes exactly, so
	/// GetPrefixForms can join it to a neighbour or drop it.
	/// </summary>
	public struct NameForm
	{
		public string Name;
		public bool IsPrefix;
	}
	/// <summary>
	/// One row of the coding table. It holds the letter group to find and the code to use at a word
	/// start, before a vowel or elsewhere. It also holds an optional alternative code for each of
	/// those contexts, which makes DoSoundex branch, and the marker characters wrapped around
	/// whichever code is inserted.
	/// </summary>
	public struct Rule
	{
		public string Start;
		public string AnyOther;
		public string BeforeVowel;
		public string AlterStart;
		public string AlterAnyOther;
		public string AlterBeforeVowel;
		/// <summary>
		/// Written in front of the inserted code; because '#' is in Vowels, a group marked with
		/// Vowel counts as a vowel when a later rule checks the character after its own match.
		/// </summary>
		public Char LeftSign;
		/// <summary>
		/// Written after the inserted code; DoSoundex never tests it and strips it at the end like
		/// LeftSign.
		/// </summary>
		public Char RightSign;
		public string LetterCombination;
	}
	public static class DaitchMokotoff
	{
		/// <summary>
		/// Both marker characters are deleted from the finished code, so a rule whose code is "%"
		/// makes its letters vanish; e.g. an A inside a word becomes "#%#" and then nothing.
		/// </summary>
		private const char Vowel = '#';
		private const char NotVowel = '%';
		/// <summary>
		/// Holds the vowel letters plus the Vowel marker, so an uncoded vowel letter and an already
		/// coded vowel group both satisfy the before-vowel test in DoSoundex.
		/// </summary>
		private static Char[] Vowels = { '#', 'A', 'O', 'E', 'I', 'Y', 'U' };
		private static Char[] WordDelimiters = { ' ', '.', ',', '?', '!', ':', ';', '(', ')', ']', '[', '{', '}', '-', '_', '`', '’', '+', '<', '>', '|', '"', '\\', '/', '\'', '\n', '\r', '\n' };
		/// <summary>
		/// Filled once by the static constructor; DoSoundex applies the entries in list order, so
		/// the list order decides which group claims overlapping letters.
		/// </summary>
		private static List<Rule> Rules = new List<Rule>();
		/// <summary>
		/// Accumulates transliterated forms during one Soundex call, including those added by
		/// recursive PrepareName calls.
		/// </summary>
		private static List<string> NameForms = new List<string>();
		/// <summary>
		/// Accumulates one code per DoSoundex call, recursive alternative branches included;
		/// duplicate codes are kept.
		/// </summary>
		private static List<string> Soundexes = new List<string>();
		/// <summary>
		/// Parallel to TransArrayFromCyr: entry i replaces entry i of that array.
		/// </summary>
		private static string[] TransArrayToLat = { "SHCH", "YU", "YU", "KH", "TS", "TCH",
              "SH", "YO", "ZH", "OY", "YY", "UY", "AY", "IY",
              "EY", "YA", "YU", "A", "B", "V", "G", "D", "E",
              "Z", "I", "Y", "K", "L", "M", "N", "O", "P", "R",
              "S", "T", "U", "F", "Y", "E", "", "", "I", "E",
              "I", "G", "TCH", "U" };
		/// <summary>
		/// Replacements run in array order, so multi-letter entries such as "ТЧ" and "ОЙ" are
		/// consumed before the single letters they contain.
		/// </summary>
		private static string[] TransArrayFromCyr = { "Щ", "ЬЮ", "ЬЯ", "Х", "Ц", "ТЧ",
              "Ш", "Ё", "Ж", "ОЙ", "ЫЙ", "УЙ", "АЙ", "ИЙ",
              "ЕЙ", "Я", "Ю", "А", "Б", "В", "Г", "Д", "Е",
              "З", "И", "Ы", "К", "Л", "М", "Н", "О", "П", "Р",
              "С", "Т", "У", "Ф", "Й", "Э", "Ь", "Ъ", "І", "Є",
              "Ї", "ґ".ToUpper(), "Ч", "Ў" };
		/// <summary>
		/// A word counts as a prefix only if it equals an entry exactly after upper-casing, e.g.
		/// "MC" but not "MCDONALD".
		/// </summary>
		private static string[] prefixes = {"D", "DA", "DE", "DEL", "DELA", "DI", "DU", "LA", "LE",
              "M", "MC", "MAC", "O", "SAINT", "TER", "VAN", "VANDEN", "VANDER", "VON", "ВАН",
              "ВАНДЕН", "ВАНДЕР", "Д", "ДА", "ДЕ", "ДЕЛА", "ДЕЛЬ", "ДИ", "ДЮ", "ЛА",
              "ЛЕ", "ЛЯ", "М", "МАК", "О", "САНКТ", "СЕН", "СЕНТ", "ТЕР", "ФОН" };
		/// <summary>
		/// The parameter order puts beforevowel ahead of anyother and the right sign last, unlike
		/// the field order of Rule, so calls must follow this order.
		/// </summary>
		private static void AddRule(string Letters, string start, string beforevowel,
													 string anyother, char aLeftSign, string alterstart, string alterbeforevowel,
													 string alteranyother, char aRightSign)
		{
			Rule NewRule = new Rule();
			NewRule.LetterCombination = Letters;
			NewRule.Start = start;
			NewRule.BeforeVowel = beforevowel;
			NewRule.AnyOther = anyother;
			NewRule.AlterStart = alterstart;
			NewRule.AlterBeforeVowel = alterbeforevowel;
			NewRule.AlterAnyOther = alteranyother;
			NewRule.LeftSign = aLeftSign;
			NewRule.RightSign = aRightSign;
			Rules.Add(NewRule);
		}
		/// <summary>
		/// Within each overlapping family, longer groups come first, e.g. SCHTSCH before SCH before
		/// SH before S. DoSoundex consumes every match of one rule before trying the next, so
		/// moving a short rule up would split the longer groups. The vowel pairs come ahead of the
		/// remaining two-letter and one-letter consonant rules.
		/// </summary>
		static DaitchMokotoff()
		{
			AddRule("SCHTSCH", "2", "4", "4", NotVowel, "", "", "", NotVowel);
			AddRule("SCHTSH", "2", "4", "4", NotVowel, "", "", "", NotVowel);
			AddRule("SCHTCH", "2", "4", "4", NotVowel, "", "", "", NotVowel);
			AddRule("SHTCH", "2", "4", "4", NotVowel, "", "", "", NotVowel);
			AddRule("SHTSH", "2", "4", "4", NotVowel, "", "", "", NotVowel);
			AddRule("STSCH", "2", "4", "4", NotVowel, "", "", "", NotVowel);
			AddRule("ZHDZH", "2", "4", "4", NotVowel, "", "", "", NotVowel);
			AddRule("SHCH", "2", "4", "4", NotVowel, "", "", "", NotVowel);
			AddRule("STCH", "2", "4", "4", NotVowel, "", "", "", NotVowel);
			AddRule("ZDZH", "2", "4", "4", NotVowel, "", "", "", NotVowel);
			AddRule("SCHT", "2", "43", "43", NotVowel, "", "", "", NotVowel);
			AddRule("SCHD", "2", "43", "43", NotVowel, "", "", "", NotVowel);
			AddRule("STRZ", "2", "4", "4", NotVowel, "", "", "", NotVowel);
			AddRule("STRS", "2", "4", "4", NotVowel, "", "", "", NotVowel);
			AddRule("STSH", "2", "4", "4", NotVowel, "", "", "", NotVowel);
			AddRule("SZCZ", "2", "4", "4", NotVowel, "", "", "", NotVowel);
			AddRule("SZCS", "2", "4", "4", NotVowel, "", "", "", NotVowel);
			AddRule("TSCH", "4", "4", "4", NotVowel, "", "", "", NotVowel);
			AddRule("ZSCH", "4", "4", "4", NotVowel, "", "", "", NotVowel);
			AddRule("ZSH", "4", "4", "4", NotVowel, "", "", "", NotVowel);
			AddRule("SHT", "2", "43", "43", NotVowel, "", "", "", NotVowel);
			AddRule("TSH", "4", "4", "4", NotVowel, "", "", "", NotVowel);
			AddRule("TCH", "4", "4", "4", NotVowel, "", "", "", NotVowel);
			AddRule("ZDZ", "2", "4", "4", NotVowel, "", "", "", NotVowel);
			AddRule("DRS", "4", "4", "4", NotVowel, "", "", "", NotVowel);
			AddRule("DSZ", "4", "4", "4", NotVowel, "", "", "", NotVowel);
			AddRule("DZH", "4", "4", "4", NotVowel, "", "", "", NotVowel);
			AddRule("DRZ", "4", "4", "4", NotVowel, "", "", "", NotVowel);
			AddRule("DSH", "4", "4", "4", NotVowel, "", "", "", NotVowel);
			AddRule("TRZ", "4", "4", "4", NotVowel, "", "", "", NotVowel);
			AddRule("TRS", "4", "4", "4", NotVowel, "", "", "", NotVowel);
			AddRule("TZS", "4", "4", "4", NotVowel, "", "", "", NotVowel);
			AddRule("TSZ", "4", "4", "4", NotVowel, "", "", "", NotVowel);
			AddRule("SCH", "4", "4", "4", NotVowel, "", "", "", NotVowel);
			AddRule("SZT", "2", "43", "43", NotVowel, "", "", "", NotVowel);
			AddRule("SHD", "2", "43", "43", NotVowel, "", "", "", NotVowel);
			AddRule("SZD", "2", "43", "43", NotVowel, "", "", "", NotVowel);
			AddRule("ZHD", "2", "43", "43", NotVowel, "", "", "", NotVowel);
			AddRule("CHS", "5", "54", "54", NotVowel, "", "", "", NotVowel);
			AddRule("CSZ", "4", "4", "4", NotVowel, "", "", "", NotVowel);
			AddRule("CZS", "4", "4", "4", NotVowel, "", "", "", NotVowel);
			AddRule("CS", "4", "4", "4", NotVowel, "", "", "", NotVowel);
			AddRule("CZ", "4", "4", "4", NotVowel, "", "", "", NotVowel);
			AddRule("ZD", "2", "43", "43", NotVowel, "", "", "", NotVowel);
			AddRule("SD", "2", "43", "43", NotVowel, "", "", "", NotVowel);
			AddRule("TZ", "4", "4", "4", NotVowel, "", "", "", NotVowel);
			AddRule("DS", "4", "4", "4", NotVowel, "", "", "", NotVowel);
			AddRule("DZ", "4", "4", "4", NotVowel, "", "", "", NotVowel);
			AddRule("ZH", "4", "4", "4", NotVowel, "", "", "", NotVowel);
			AddRule("ZS", "4", "4", "4", NotVowel, "", "", "", NotVowel);
			AddRule("TC", "4", "4", "4", NotVowel, "", "", "", NotVowel);
			AddRule("TS", "4", "4", "4", NotVowel, "", "", "", NotVowel);
			// SC has the alternative "45" in every context, so every SC match makes DoSoundex
			// produce an extra branch.
			AddRule("SC", "2", "4", "4", NotVowel, "45", "45", "45", NotVowel);
			AddRule("AI", "0", "1", "%", Vowel, "", "%", "", Vowel);
			AddRule("AJ", "0", "1", "%", Vowel, "04", "4", "4", NotVowel);
			AddRule("AY", "0", "1", "%", Vowel, "", "%", "", Vowel);
			AddRule("AU", "0", "7", "%", Vowel, "", "", "", Vowel);
			AddRule("EI", "0", "1", "%", Vowel, "", "", "", Vowel);
			AddRule("EJ", "0", "1", "%", Vowel, "04", "4", "4", NotVowel);
			AddRule("EY", "0", "1", "%", Vowel, "", "", "", Vowel);
			AddRule("EU", "1", "1", "%", Vowel, "0", "0", "%", Vowel);
			AddRule("IA", "1", "%", "%", Vowel, "0", "", "", Vowel);
			AddRule("IE", "1", "%", "%", Vowel, "0", "", "", Vowel);
			AddRule("IO", "1", "%", "%", Vowel, "0", "", "", Vowel);
			AddRule("IU", "1", "%", "%", Vowel, "0", "", "", Vowel);
			AddRule("OI", "0", "1", "%", Vowel, "", "", "", Vowel);
			AddRule("OJ", "0", "1", "%", Vowel, "04", "4", "4", NotVowel);
			AddRule("OY", "0", "1", "%", Vowel, "", "", "", Vowel);
			AddRule("UI", "0", "1", "%", Vowel, "", "", "", Vowel);
			AddRule("UJ", "0", "1", "%", Vowel, "04", "4", "4", NotVowel);
			AddRule("UY", "0", "1", "%", Vowel, "", "", "", Vowel);
			AddRule("UE", "0", "%", "%", Vowel, "", "", "", Vowel);
			AddRule("CH", "4", "4", "4", NotVowel, "5", "5", "5", NotVowel);
			AddRule("CK", "5", "5", "5", NotVowel, "45", "45", "45", NotVowel);
			AddRule("DT", "3", "3", "3", NotVowel, "", "", "", NotVowel);
			AddRule("FB", "7", "7", "7", NotVowel, "", "", "", NotVowel);
			AddRule("KS", "5", "54", "54", NotVowel, "", "", "", NotVowel);
			AddRule("KH", "5", "5", "5", NotVowel, "", "", "", NotVowel);
			// MN and NM yield two digits, 66, in every position.
			AddRule("MN", "66", "66", "66", NotVowel, "", "", "", NotVowel);
			AddRule("NM", "66", "66", "66", NotVowel, "", "", "", NotVowel);
			AddRule("PF", "7", "7", "7", NotVowel, "", "", "", NotVowel);
			AddRule("PH", "7", "7", "7", NotVowel, "", "", "", NotVowel);
			AddRule("SH", "4", "4", "4", NotVowel, "", "", "", NotVowel);
			AddRule("SZ", "4", "4", "4", NotVowel, "", "", "", NotVowel);
			AddRule("ST", "2", "43", "43", NotVowel, "", "", "", NotVowel);
			AddRule("TH", "3", "3", "3", NotVowel, "", "", "", NotVowel);
			AddRule("DH", "3", "3", "3", NotVowel, "35", "35", "35", NotVowel);
			AddRule("RS", "94", "94", "94", NotVowel, "4", "4", "4", NotVowel);
			AddRule("RZ", "94", "94", "94", NotVowel, "4", "4", "4", NotVowel);
			AddRule("M", "6", "6", "6", NotVowel, "", "", "", NotVowel);
			AddRule("N", "6", "6", "6", NotVowel, "", "", "", NotVowel);
			AddRule("P", "7", "7", "7", NotVowel, "", "", "", NotVowel);
			AddRule("B", "7", "7", "7", NotVowel, "", "", "", NotVowel);
			AddRule("C", "5", "5", "5", NotVowel, "4", "4", "4", NotVowel);
			AddRule("D", "3", "3", "3", NotVowel, "", "", "", NotVowel);
			AddRule("F", "7", "7", "7", NotVowel, "", "", "", NotVowel);
			AddRule("G", "5", "5", "5", NotVowel, "", "", "", NotVowel);
			// H that is neither at a word start nor before a vowel gets the code "%" and so
			// contributes nothing.
			AddRule("H", "5", "5", "%", NotVowel, "", "", "", NotVowel);
			// J has the alternatives "1" at a start and "%" elsewhere, so every J branches, and
			// outside a start the branch drops the letter.
			AddRule("J", "4", "4", "4", NotVowel, "1", "%", "%", NotVowel);
			AddRule("K", "5", "5", "5", NotVowel, "", "", "", NotVowel);
			AddRule("Q", "5", "5", "5", NotVowel, "", "", "", NotVowel);
			AddRule("L", "8", "8", "8", NotVowel, "", "", "", NotVowel);
			AddRule("R", "9", "9", "9", NotVowel, "", "", "", NotVowel);
			AddRule("S", "4", "4", "4", NotVowel, "", "", "", NotVowel);
			AddRule("T", "3", "3", "3", NotVowel, "", "", "", NotVowel);
			AddRule("V", "7", "7", "7", NotVowel, "", "", "", NotVowel);
			AddRule("W", "7", "7", "7", NotVowel, "", "", "", NotVowel);
			AddRule("X", "5", "54", "54", NotVowel, "", "", "", NotVowel);
			AddRule("Z", "4", "4", "4", NotVowel, "", "", "", NotVowel);
			AddRule("U", "0", "%", "%", Vowel, "", "", "", Vowel);
			AddRule("A", "0", "%", "%", Vowel, "", "", "", Vowel);
			AddRule("E", "0", "%", "%", Vowel, "", "", "", Vowel);
			AddRule("I", "0", "%", "%", Vowel, "", "", "", Vowel);
			AddRule("O", "0", "%", "%", Vowel, "", "", "", Vowel);
			// Unlike the other single vowels, Y has an alternative, and only at a word start, so a
			// leading Y gives branches coded 1 and 0.
			AddRule("Y", "1", "%", "%", Vowel, "0", "", "", NotVowel);
		}
		/// <summary>
		/// Collapses each run of identical adjacent characters to one, e.g. "MILLER" becomes
		/// "MILER" and "LLL" becomes "L". Scanning from the end keeps i valid after each removal;
		/// runs of spaces collapse too.
		/// </summary>
		private static string DeleteDouble(string s)
		{
			StringBuilder sb = new StringBuilder(s);
			for (int i = sb.Length - 2; i >= 0; i--)
				if (sb[i] == sb[i + 1]) sb.Remove(i + 1, 1);
			return sb.ToString();
		}
		/// <summary>
		/// Returns all codes for s, one per form and alternative branch, in the order DoSoundex
		/// produced them. An empty string yields an empty list, and null throws
		/// NullReferenceException at ToUpper in PrepareName. The codes are copied into a new list
		/// before the shared lists are cleared, so the returned list survives the clear.
		/// </summary>
		public static List<string> Soundex(string s)
		{
			NameForms.Clear();
			Soundexes.Clear();
			PrepareName(s);
			foreach (string st in NameForms)
				DoSoundex(DeleteDouble(st));
			List<string> result = new List<string>();
			foreach (string st in Soundexes)
				result.Add(st);
			NameForms.Clear();
			Soundexes.Clear();
			return result;
		}
		/// <summary>
		/// Recursively enumerates spellings of the word list in which each prefix stays as its own
		/// word, is dropped, or is glued to a following non-prefix word; consecutive prefixes may
		/// also be glued together. start carries the text built so far, and words are usually
		/// appended after a space, so most forms begin with one. Example: VAN DYKE gives "
		/// VANDYKE", " DYKE" and " VAN DYKE".
		/// </summary>
		private static void GetPrefixForms(List<string> lst, string start, List<NameForm> words, int pos)
		{
			if (words.Count <= pos)
			{
				// Different branches can reach the same text; the IndexOf check adds each finished
				// spelling once.
				if (lst.IndexOf(start) < 0)
				{
					lst.Add(start);
				}
			}
			else
			{
				// When the previous word was also a prefix, this one is appended with no space,
				// joining it to the end of start; if a word follows, a second branch joins that
				// word too.
				if ((pos > 0) && (words[pos - 1].IsPrefix) && (words[pos].IsPrefix))
				{
					GetPrefixForms(lst, start + words[pos].Name, words, pos + 1);
					if (pos < (words.Count - 1))
						GetPrefixForms(lst, start + words[pos].Name + words[pos + 1].Name, words, pos + 2);
				}
				// A prefix directly followed by a non-prefix word is glued to it as one new word.
				if ((words[pos].IsPrefix) && (pos < (words.Count - 1)) && (!words[pos + 1].IsPrefix))
				{
					GetPrefixForms(lst, start + " " + words[pos].Name + words[pos + 1].Name, words, pos + 2);
				}
				// Skipping a prefix yields the form without it; if every word is a skipped prefix,
				// the form is empty.
				if (words[pos].IsPrefix)
					GetPrefixForms(lst, start, words, pos + 1);
				// Every word, prefix or not, can also stand alone after a space.
				GetPrefixForms(lst, start + " " + words[pos].Name, words, pos + 1);
			}
		}
		/// <summary>
		/// Replaces oldval with newval only where the builder ends with it; a builder shorter than
		/// oldval is left alone.
		/// </summary>
		private static void ReplaceAtEnd(StringBuilder sb, string oldval, string newval)
		{
			if ((oldval.Length <= sb.Length) && (sb.ToString(sb.Length - oldval.Length, oldval.Length) == oldval))
			{
				sb.Remove(sb.Length - oldval.Length, oldval.Length);
				sb.Append(newval);
			}
		}
		/// <summary>
		/// Like ReplaceAtEnd, but oldval must be strictly shorter than the builder so that a
		/// character precedes it, and that character must be in chars; e.g. "BAS" with chars "A"
		/// and oldval "S" becomes "BA".
		/// </summary>
		private static void ReplaceAtEndAfterChars(StringBuilder sb, string chars, string oldval, string newval)
		{
			if (oldval.Length < sb.Length)
			{
				if ((sb.ToString(sb.Length - oldval.Length, oldval.Length) == oldval) &&
								(chars.IndexOf(sb[sb.Length - oldval.Length - 1]) >= 0)
							 )
				{
					sb.Remove(sb.Length - oldval.Length, oldval.Length);
					sb.Append(newval);
				}
			}
		}
		/// <summary>
		/// The loop starts at the last occurrence that still has a character after it, so an
		/// occurrence ending at the last character, with nothing following, is never replaced.
		/// </summary>
		private static void ReplaceBeforeChars(StringBuilder sb, string chars, string oldval, string newval)
		{
			// Scanning right to left means a replacement only shifts text to the right of i, which
			// has already been examined.
			if (sb.Length > oldval.Length)
				for (int i = sb.Length - oldval.Length - 1; i >= 0; i--)
				{
					if ((sb.ToString(i, oldval.Length) == oldval) &&
								(chars.IndexOf(sb[i + oldval.Length]) >= 0)
							 )
					{
						sb.Remove(i, oldval.Length);
						sb.Insert(i, newval);
					}
				}
		}
		/// <summary>
		/// Same scan as ReplaceBeforeChars, but replaces oldval only where the following character
		/// is not in chars.
		/// </summary>
		private static void ReplaceBeforeCharsInvert(StringBuilder sb, string chars, string oldval, string newval)
		{
			if (sb.Length > oldval.Length)
				for (int i = sb.Length - oldval.Length - 1; i >= 0; i--)
				{
					if ((sb.ToString(i, oldval.Length) == oldval) &&
								(chars.IndexOf(sb[i + oldval.Length]) < 0)
							 )
					{
						sb.Remove(i, oldval.Length);
						sb.Insert(i, newval);
					}
				}
		}
		/// <summary>
		/// Applies each Cyrillic-to-Latin pair over the whole text in array order; characters in
		/// neither array pass through unchanged.
		/// </summary>
		private static string Transliterate(string s)
		{
			StringBuilder sb = new StringBuilder(s);
			for (int i = 0; i < TransArrayFromCyr.Length; i++)
				sb.Replace(TransArrayFromCyr[i], TransArrayToLat[i]);
			return sb.ToString();
		}
		/// <summary>
		/// Rules applied to sb1 itself change the form that is stored. Rules applied to a copy only
		/// trigger a recursive PrepareName call on that copy when it differs; this adds the
		/// respelling as extra forms while sb1 continues unchanged.
		/// </summary>
		private static void PrepareName(string st)
		{
			if (st == string.Empty) return;
			// The leading space lets " МАК;" match at the very start of the text; the loop below
			// removes it again.
			StringBuilder sb = new StringBuilder(" " + st.ToUpper());
			sb.Replace('Ё', 'Е');
			sb.Replace(" МАК;", " МАКК;");
			while (sb.Length > 0 && sb[0] == ' ')
				sb.Remove(0, 1);
			List<string> lstForms = new List<string>();
			string[] words = sb.ToString().Split(WordDelimiters, StringSplitOptions.RemoveEmptyEntries);
			// With a single word there are no prefix forms to build. An input consisting only of
			// delimiters leaves words empty and adds no form.
			if (words.Length > 1)
			{
				List<NameForm> lst = new List<NameForm>();
				for (int i = 0; i < words.Length; i++)
				{
					NameForm NF = new NameForm();
					NF.Name = words[i];
					// Matching is exact and case-sensitive against the already upper-cased word.
					if (Array.IndexOf<string>(prefixes, words[i]) >= 0)
					{
						NF.IsPrefix = true;
					}
					else
					{
						NF.IsPrefix = false;
					}
					lst.Add(NF);
				}
				GetPrefixForms(lstForms, "", lst, 0);
			}
			else if (words.Length == 1)
			{
				lstForms.Add(words[0]);
			}
			// Empty forms, which arise when every prefix is skipped, are ignored.
			for (int i = lstForms.Count - 1; i >= 0; i--)
				if (lstForms[i] != string.Empty)
				{
					// The respelling steps below mutate sb1 in sequence, so each later step sees
					// the changes made before it.
					StringBuilder sb1 = new StringBuilder(lstForms[i]);
					sb1.Replace("УО", "ВА");
					sb1.Replace("УАЙ", "ВИ");
					// УА to ВА is only a variant: the replaced copy goes through PrepareName
					// recursively while sb1 keeps УА.
					string tempstr = sb1.ToString().Replace("УА", "ВА");
					if (tempstr != sb1.ToString())
					{
						PrepareName(tempstr);
					}
					sb1.Replace("УИ", "ВИ");
					tempstr = sb1.ToString().Replace("УЭ", "ВЕ");
					if (tempstr != sb1.ToString()) PrepareName(tempstr);
					sb1.Replace("Ь", "");
					sb1.Replace("Ъ", "");
					sb1.Replace("Э", "Е");
					sb1.Replace("ЦДЖ", "ЦЖ");
					// Latin respellings run before Transliterate, so they only see text that was
					// already in Latin script.
					sb1.Replace("OUGH", "OU");
					sb1.Replace("AUGH", "O");
					tempstr = sb1.ToString().Replace("UGH", "IU");
					if (tempstr != sb1.ToString())
					{
						PrepareName(tempstr);
					}
					tempstr = sb1.ToString().Replace("EW", "IU");
					if (tempstr != sb1.ToString())
					{
						PrepareName(tempstr);
					}
					// These end-of-form and QU rules change sb1 itself, e.g. a form ending in
					// "QUE" is stored ending in "K".
					ReplaceAtEnd(sb1, "QUE", "K");
					ReplaceAtEnd(sb1, "ROIX", "RUA");
					ReplaceAtEnd(sb1, "EIGH", "I");
					ReplaceBeforeChars(sb1, "IEYOAU", "QU", "KV");
					// sb is no longer needed for splitting, so it is reused as a scratch copy of
					// sb1; comparing the two shows whether the GU rule matched.
					sb.Remove(0, sb.Length);
					sb.Append(sb1.ToString());
					ReplaceBeforeChars(sb, "IEYOAU", "GU", "GV");
					if (sb1.ToString() != sb.ToString())
					{
						PrepareName(sb.ToString());
					}
					sb.Remove(0, sb.Length);
					sb.Append(sb1.ToString());
					ReplaceBeforeChars(sb, "IE", "G", "SH");
					if (sb1.ToString() != sb.ToString())
					{
						PrepareName(sb.ToString());
					}
					tempstr = sb1.ToString().Replace("OW", "OU");
					if (tempstr != sb1.ToString())
					{
						PrepareName(tempstr);
					}
					tempstr = sb1.ToString().Replace("ILL", "I");
					if (tempstr != sb1.ToString())
					{
						PrepareName(tempstr);
					}
					tempstr = sb1.ToString().Replace("AW", "OU");
					if (tempstr != sb1.ToString())
					{
						PrepareName(tempstr);
					}
					sb.Remove(0, sb.Length);
					sb.Append(sb1.ToString());
					// A final T after M, N or E is dropped only in a variant, e.g. "KANT" also
					// spawns "KAN" while sb1 keeps the T.
					ReplaceAtEndAfterChars(sb, "MNE", "T", "");
					if (sb1.ToString() != sb.ToString())
					{
						PrepareName(sb.ToString());
					}
					sb.Remove(0, sb.Length);
					sb.Append(sb1.ToString());
					ReplaceAtEndAfterChars(sb, "A", "S", "");
					if (sb1.ToString() != sb.ToString())
					{
						PrepareName(sb.ToString());
					}
					// Only the main form is stored here; each variant was stored by its own
					// recursive call.
					NameForms.Add(Transliterate(sb1.ToString()));
				}
		}
		/// <summary>
		/// For each rule in order, it repeatedly replaces the first remaining match with LeftSign,
		/// code and RightSign. The code is chosen by context: at the start of the text or after a
		/// space, before a character in Vowels, or elsewhere. Inserted markers and digits never
		/// match a rule, so each loop ends. Example: "KATZ" turns TZ into "%4%", K into "%5%" and A
		/// into "#%#", leaving "54".
		/// </summary>
		private static void DoSoundex(string st)
		{
			StringBuilder sb = new StringBuilder(st);
			foreach (Rule R in Rules)
			{
				int Pos;
				do
				{
					string s = "";
					string s1 = "";
					Pos = sb.ToString().IndexOf(R.LetterCombination);
					if (Pos >= 0)
					{
						// A space counts as a word start because prefix forms put a space before
						// each word.
						if ((Pos == 0) || (sb[Pos - 1] == ' '))
						{
							if (R.AlterStart != "")
								s1 = R.LeftSign + R.AlterStart + R.RightSign;
							s = R.LeftSign + R.Start + R.RightSign;
						}
						else
						{
							// There must be a following character, and it must be a vowel letter
							// or the '#' marker of an already coded vowel group.
							if ((Pos < (sb.Length - R.LetterCombination.Length)) &&
								 (Array.IndexOf<char>(Vowels, sb[Pos + R.LetterCombination.Length]) >= 0)
								 )
							{
								if (R.AlterBeforeVowel != "")
									s1 = R.LeftSign + R.AlterBeforeVowel + R.RightSign;
								s = R.LeftSign + R.BeforeVowel + R.RightSign;
							}
							else
							{
								if (R.AlterAnyOther != "")
									s1 = R.LeftSign + R.AlterAnyOther + R.RightSign;
								s = R.LeftSign + R.AnyOther + R.RightSign;
							}
						}
						//Если есть альтернативное значение, строим ещё одно 
						//(рекурсивный вызов) со значением из альтернативы,
						//с тем чтобы построить все варианты возможных произношений.
						if (s1 != "")
						{
							// The branch is a copy with the alternative in place. Coding it
							// restarts from the first rule, which only finds groups still left as
							// letters, and the branch adds its code to Soundexes before this call
							// adds its own.
							StringBuilder sb2 = new StringBuilder(sb.ToString());
							sb2.Remove(Pos, R.LetterCombination.Length);
							sb2.Insert(Pos, s1);
							DoSoundex(sb2.ToString());
						}
						sb.Remove(Pos, R.LetterCombination.Length);
						sb.Insert(Pos, s);
					}
				}
				while (Pos >= 0);
			}
			// After the markers are removed, the code holds the digits, any characters no rule
			// covers, and the spaces of multi-word forms; it has no fixed length.
			sb.Replace(Vowel.ToString(), "");
			sb.Replace(NotVowel.ToString(), "");
			Soundexes.Add(sb.ToString());
		}
	}
}
