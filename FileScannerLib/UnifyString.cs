/*
 * Provides static string helpers for normalizing names and titles. UnifySymbols folds dash, quote
 * and separator variants and strips enclosing brackets or quotes; other helpers drop punctuation,
 * reduce text to what code page 1251 holds, cut bracketed text, truncate, or transliterate
 * Cyrillic to Latin. The static constructor builds the transliteration dictionary once from two
 * parallel arrays before TranslitFront can use it.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Globalization;
namespace FileScannerLib
{
    /// <summary>
    /// Обработка строк для унификации
    /// </summary>
    public static class UnifyString
    {
        /// <summary>
        /// Доп. символы для транслита
        /// </summary>
        static string[] TransArrayToLat = { 

			"Shch", "Kh", "Ts", "Sh",
			"Yo", "Zh", "Ya", "Yu", 
			"A","B","V","G","D",
			"E","Z","I","Y","K",
			"L","M","N","O","P",
			"R","S","T","U","F","Y","E","","",
			"I","E","I","G","Ch","U"};

        /// <summary>
        /// Parallel to TransArrayToLat: each index pairs a Cyrillic letter with its Latin text, so
        /// both arrays need equal length and matching order. Ь and Ъ map to empty text and are
        /// dropped.
        /// </summary>
        static string[] TransArrayFromCyr = {
			"Щ","Х","Ц","Ш",
			"Ё","Ж","Я","Ю",
			"А","Б","В","Г","Д",
			"Е","З","И","Ы","К",
			"Л","М","Н","О","П",
			"Р","С","Т","У","Ф","Й","Э","Ь","Ъ",
			"І","Є","Ї","ґ".ToUpper(),"Ч","Ў"
		};
        /// <summary>
        /// Словарь для кириллица -> латиница
        /// </summary>
        static Dictionary<string, string> dic;

        /// <summary>
        /// Унификация символовов по списку 
        /// </summary>
        /// <param name="s">Входная строка</param>
        /// <returns>Результат</returns>
        public static string UnifySymbols(string s)
        {
            if (string.IsNullOrEmpty(s))
                return string.Empty;
            StringBuilder sb = new StringBuilder();
            // Starting charprev as a space makes a leading separator count as a repeat, so leading
            // spaces are dropped and runs of separators collapse to one space.
            char charprev=' ';
            foreach (char ch in s)
            {
                switch (char.GetUnicodeCategory(ch))
                {
                    // Combining marks are removed, every dash becomes '-', and opening or closing
                    // typographic quotes become an apostrophe.
                    case UnicodeCategory.NonSpacingMark:
                        break;
                    case UnicodeCategory.DashPunctuation:
                        sb.Append("-");
                        break;
                    case UnicodeCategory.InitialQuotePunctuation:
                    case UnicodeCategory.FinalQuotePunctuation:
                        sb.Append("'");
                        break;
                    default:
                        // Ё and ё fold to Е and е, and backticks and double quotes become
                        // apostrophes. So «Ёж» first becomes 'Еж', and the loop below strips it to
                        // Еж.
                        if (ch == '\x0401') sb.Append('\x0415'); // Ё -> Е
                        else if (ch == '\x0451') sb.Append('\x0435'); // ё -> е
                        else if (ch == '`') sb.Append("'");
                        else if (ch == '"') sb.Append("'");
                        else if (char.IsSeparator(ch) && char.IsSeparator(charprev)) continue;
                        else if (char.IsSeparator(ch)) sb.Append(" ");
                        else sb.Append(ch);
                        break;
                }
                charprev = ch;
            }
            // убираем обрамляющие скобки и кавычки
            if (sb.Length > 0 && sb.ToString().StartsWith("(") && sb.ToString().EndsWith(")"))
            {
                sb.Remove(sb.Length - 1, 1);
                sb.Remove(0, 1);
            }
            // Enclosing apostrophes are stripped repeatedly, so "''Еж''" becomes "Еж". A lone "'"
            // is removed by the first step, and the length check then skips the second removal.
            while (sb.Length > 0 && sb.ToString().StartsWith("'") && sb.ToString().EndsWith("'"))
            {
                sb.Remove(sb.Length - 1, 1);
                if (sb.Length > 0) sb.Remove(0, 1);
            }
            return sb.ToString().Trim();
        }
        /// <summary>
        /// Строка без знаков препинания и разделителей
        /// </summary>
        /// <param name="s">Входная строка</param>
        /// <returns>Результат</returns>
        public static string WithoutPunctuation(string s)
        {
            if (string.IsNullOrEmpty(s))
                return string.Empty;
            StringBuilder sb = new StringBuilder();
            foreach (char ch in s)
            {
                switch (char.GetUnicodeCategory(ch))
                {
                    case UnicodeCategory.NonSpacingMark:
                        continue;
                    default:
                        // Drops combining marks, punctuation and separators, so "Д'Артаньян, Ш."
                        // gives "ДАртаньянШ".
                        if (char.IsPunctuation(ch) || char.IsSeparator(ch)) continue;
                        else sb.Append(ch);
                        break;
                }
            }
            return sb.ToString();
        }
        /// <summary>
        /// Перекодировка строки в ANSI
        /// </summary>
        /// <param name="s">Входная строка</param>
        /// <returns>Результат</returns>
        public static string GetANSIString(string s)
        {
            // кодируем строку из unicode в ANSI
            Encoding srcEncoding = Encoding.GetEncoding(1251);
            Encoding destEncoding = Encoding.Unicode;
            // Text goes from UTF-16 to code page 1251 and back. Cyrillic and ASCII survive, while
            // characters 1251 lacks come back as the encoding's fallback substitute. A null input
            // throws.
            byte[] srcBytes = destEncoding.GetBytes(s);
            byte[] t = Encoding.Convert(destEncoding, srcEncoding, srcBytes);
            byte[] dstBytes = Encoding.Convert(srcEncoding, destEncoding, t);
            Char[] dstChars = new Char[destEncoding.GetCharCount(dstBytes, 0, dstBytes.Length)];
            destEncoding.GetChars(dstBytes, 0, dstBytes.Length, dstChars, 0);
            return new string(dstChars);
        }
        /// <summary>
        /// Убрать из строки текст в скобках
        /// </summary>
        /// <param name="s">Входная строка</param>
        /// <returns>Результат</returns>
        public static string GetWithoutBrackets(string s)
        {
            // flag is an on/off switch, not a depth count. So "a(b(c)d)e" gives "ade", and an
            // unclosed '(' drops the rest of the string. A null input throws.
            bool flag = false;
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                switch (s[i])
                {
                    case '(': // убираем то, что в скобках
                        flag = true;
                        break;
                    case ')':
                        flag = false;
                        break;
                    default:
                        if (!flag)
                            sb.Append(s[i]);
                        break;
                }
            }
            return sb.ToString();
        }
        /// <summary>
        /// Обрезаем строку до заданного размера
        /// </summary>
        /// <param name="s">Входная строка</param>
        /// <param name="len">Длина</param>
        /// <returns>Результат</returns>
        public static string TestLength(string s, int len)
        {
            // Null stays null and strings up to len characters come back unchanged; longer strings
            // keep their first len characters.
            if (string.IsNullOrEmpty(s) || s.Length <= len)
                return s;
            else
                return s.Substring(0, len);
        }
        /// <summary>
        /// Транслитерация с помощью словаря
        /// </summary>
        /// <param name="text">Входная строка</param>
        /// <returns>Результат</returns>
        public static string TranslitFront(string text)
        {
            StringBuilder sb = new StringBuilder(text);
            // Each key is one Cyrillic letter and no value contains Cyrillic, so the replacement
            // order cannot change the result. For example, "Щука" becomes "Shchuka".
            foreach (KeyValuePair<string, string> dp in dic)
                sb = sb.Replace(dp.Key, dp.Value);
            return sb.ToString();
        }
        /// <summary>
        /// Конструктор для UnifyString
        /// </summary>
        static UnifyString()
        {
            dic = new Dictionary<string, string>();
            // Adds both the uppercase and the lowercase form of each letter. A duplicate key would
            // make Add throw while the type initializes.
            for (int i = 0; i < TransArrayFromCyr.Length; i++)
            {
                dic.Add(TransArrayFromCyr[i], TransArrayToLat[i]);
                dic.Add(TransArrayFromCyr[i].ToLower(), TransArrayToLat[i].ToLower());
            }
        }

    }

}
