/*
 * Stores one person's name parts and contact fields as public strings, and derives display strings
 * and uppercase search keys from them. UnifyData cleans every field through
 * UnifyString.UnifySymbols and dots bare initials, so calling it first makes the later builders
 * work on cleaned text. Display strings put the surname either first or last and fall back to
 * nickname, email or homepage when no name is present. The key builders either permute the name
 * parts or split the given-name-first text into words, using IsNamePrefix, IsInitial and
 * GetInitial to recognize particles such as VAN or ДЕ and initials.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using System.Text;
namespace FileScannerLib
{
    /// <summary>
    /// Описание персоны 
    /// </summary>
    public class BookPerson
    {
        /// <summary>
        /// Имя
        /// </summary>
        public string fname;
        /// <summary> 
        /// Фамилия
        /// </summary>
        public string lname;
        /// <summary>
        /// Отчество
        /// </summary>
        public string mname;
        /// <summary>
        /// Ник
        /// </summary>
        public string nickname;
        /// <summary>
        /// Домашняя страница
        /// </summary>
        public string homepage;
        /// <summary>
        /// Электроный адрес
        /// </summary>
        public string email;

        /// <summary>
        /// Конструктор по умолчанию
        /// </summary>
        public BookPerson()
        {
        }

        /// <summary>
        /// Конструктор 
        /// </summary>
        /// <param name="afname">Имя</param>
        /// <param name="alname">Фамилия</param>
        /// <param name="amname">Среднее имя</param>
        /// <param name="anickname">Ник</param>
        /// <param name="ahomepage">Домашняя страница</param>
        /// <param name="aemail">Электронный адрес</param>    
        public BookPerson(string afname, string alname, string amname, string anickname, string ahomepage, string aemail)
        {
            fname = afname;
            lname = alname;
            mname = amname;
            nickname = anickname;
            homepage = ahomepage;
            email = aemail;
        }

        /// <summary>
        /// Префикс в имени Mc, Miams, Van и т.д.
        /// </summary>
        /// <param name="s">Входная</param>
        /// <returns>Ответ</returns>
        public static bool IsNamePrefix(string s)
        {
            // Array.BinarySearch relies on this array staying sorted under the default string
            // comparer, and an entry out of order can make lookups of it or its neighbours fail.
            // The Latin particles come first, then the Cyrillic ones, all uppercase.
            string[] arr = { 
                               "D","DA","DE","DEL",
                               "DELA","DI","DU","LA","LE","M","MAC",
                               "MC","O","SAINT","TER","VAN","VANDEN","VANDER","VON","ВАН","ВАНДЕН","ВАНДЕР","Д","ДА","ДЕ","ДЕЛА","ДЕЛЬ",
                               "ДИ","ДЮ","ЛА","ЛЕ","М","МАК","О","САНКТ","СЕН","СЕНТ","ТЕР","ФОН"
                           };
            // The input is uppercased so "van" and "Van" both match "VAN"; a null input throws.
            // Matching is exact, so "Van." with a trailing dot is not a prefix.
            return Array.BinarySearch(arr, s.ToUpper()) >= 0;
        }

        /// <summary>
        /// Пустой персонаж
        /// </summary>
        /// <returns>Ответ</returns>
        public bool IsEmpty()
        {
            // Concatenating null fields yields empty text, so a person whose fields are all null
            // or whitespace counts as empty.
            string s = fname + lname + mname + nickname + homepage + email;
            return s.Trim() == string.Empty;
        }
        /// <summary>
        /// Только имя пустое
        /// </summary>
        /// <returns>Ответ</returns>
        public bool IsNameEmpty()
        {
            // Same test without homepage and email, so a person known only by a contact address
            // still has an empty name.
            string s = fname + lname + mname + nickname;
            return s.Trim() == string.Empty;
        }
        /// <summary>
        /// Получить имя в строковом представлении
        /// </summary>
        /// <returns>Строка</returns>
        public string GetNameStr()
        {
            // The order is surname, given name, middle name. A null lname starts the builder
            // empty, and the final Trim removes the space added before fname. Example: "Толстой",
            // "Лев", "Николаевич" gives "Толстой Лев Николаевич".
            StringBuilder sb = new StringBuilder(lname);
            if (!string.IsNullOrEmpty(fname))
                sb.Append(" " + fname);
            if (!string.IsNullOrEmpty(mname))
                sb.Append(" " + mname);
            // It falls back only when no name part is present, taking the first non-empty of
            // nickname, email and homepage in that order; if all of them are empty the result is
            // an empty string.
            if (sb.ToString().Trim() == string.Empty)
            {
                if (!string.IsNullOrEmpty(nickname))
                    sb.Append(nickname);
                else if (!string.IsNullOrEmpty(email))
                    sb.Append(email);
                else if (!string.IsNullOrEmpty(homepage))
                    sb.Append(homepage);
            }
            return sb.ToString().Trim();
        }

        /// <summary>
        /// Получение имени для звукового поиска 
        /// </summary>
        /// <returns>Список всех возможных имен</returns>
        public List<string> GetNameForSound()
        {
            // Builds uppercase keys with the parts joined by ';', one key per order in which the
            // name could have been written. The list always gets at least one entry, which is the
            // empty string when fname, mname and lname are all empty.
            List<string> lstret = new List<string>();
            if (!string.IsNullOrEmpty(mname))
            {
                // With all three parts there are eight keys: the six orderings of the three parts
                // plus the two orderings of fname and lname alone. For example, fname "Ан", mname
                // "Би" and lname "Ве" give "АН;БИ;ВЕ" through "ВЕ;АН;БИ", then "АН;ВЕ" and
                // "ВЕ;АН".
                if (!string.IsNullOrEmpty(fname) && !string.IsNullOrEmpty(lname))
                {
                    lstret.Add(fname.ToUpper() + ";" + mname.ToUpper() + ";" + lname.ToUpper());
                    lstret.Add(fname.ToUpper() + ";" + lname.ToUpper() + ";" + mname.ToUpper());
                    lstret.Add(mname.ToUpper() + ";" + fname.ToUpper() + ";" + lname.ToUpper());
                    lstret.Add(mname.ToUpper() + ";" + lname.ToUpper() + ";" + fname.ToUpper());
                    lstret.Add(lname.ToUpper() + ";" + mname.ToUpper() + ";" + fname.ToUpper());
                    lstret.Add(lname.ToUpper() + ";" + fname.ToUpper() + ";" + mname.ToUpper());
                    lstret.Add(fname.ToUpper() + ";" + lname.ToUpper());
                    lstret.Add(lname.ToUpper() + ";" + fname.ToUpper());
                }
                else if (!string.IsNullOrEmpty(fname))
                {
                    lstret.Add(fname.ToUpper() + ";" + mname.ToUpper());
                    lstret.Add(mname.ToUpper() + ";" + fname.ToUpper());
                }
                else
                {
                    // Here fname is empty and lname may be null, so lname is coalesced; an empty
                    // lname yields keys such as ";БИ" and "БИ;".
                    lstret.Add((lname ?? string.Empty).ToUpper() + ";" + mname.ToUpper());
                    lstret.Add(mname.ToUpper() + ";" + (lname ?? string.Empty).ToUpper());
                }
            }
            else
            {
                // Without a middle name there are two keys when both names are present, one key
                // for fname alone, and otherwise a single key from lname, which is empty when
                // lname is missing.
                if (!string.IsNullOrEmpty(fname) && !string.IsNullOrEmpty(lname))
                {
                    lstret.Add(fname.ToUpper() + ";" + lname.ToUpper());
                    lstret.Add(lname.ToUpper() + ";" + fname.ToUpper());
                }
                else if (!string.IsNullOrEmpty(fname))
                {
                    lstret.Add(fname.ToUpper());
                }
                else
                {
                    lstret.Add((lname ?? string.Empty).ToUpper());
                }
            }
            return lstret;
        }
        /// <summary>
        /// Получить имя в строковом представлении
        /// </summary>
        /// <returns>Строка</returns>
        public string GetIOFStr()
        {
            // Uses given-name-first order with the same fallback as GetNameStr; GetNameForms and
            // GetNameFormsShort split this text into words.
            StringBuilder sb = new StringBuilder(fname);
            if (!string.IsNullOrEmpty(mname))
                sb.Append(" " + mname);
            if (!string.IsNullOrEmpty(lname))
                sb.Append(" " + lname);
            if (sb.ToString().Trim() == string.Empty)
            {
                if (!string.IsNullOrEmpty(nickname))
                    sb.Append(nickname);
                else if (!string.IsNullOrEmpty(email))
                    sb.Append(email);
                else if (!string.IsNullOrEmpty(homepage))
                    sb.Append(homepage);
            }
            return sb.ToString().Trim();
        }

        /// <summary>
        /// Получить строковое представление 
        /// </summary>
        /// <returns>Строка</returns>
        public string GetFullStr()
        {
            // Joins all six fields in a fixed order, separated by ';' and uppercased. Null fields
            // become empty, so an empty person gives ";;;;;".
            return (lname + ";" + fname + ";" + mname + ";" + nickname + ";" + homepage + ";" + email).ToUpper();
        }

        /// <summary>
        /// Проверка на инициалы
        /// </summary>
        /// <param name="s">Входная строка</param>
        /// <returns>Результат</returns>
        public bool IsInitial(string s)
        {
            bool fi = false;
            if (string.IsNullOrEmpty(s))
                return fi;
            // Accepts one letter ("А"), a letter plus a dot ("А."), or "ДЖ"/"ДЖ." in any case;
            // "Ан" and "А.Б." return false.
            if ((s.Length == 1 && char.IsLetter(s[0])) ||
                (s.Length == 2 && (s.ToUpper() == "ДЖ" || char.IsLetter(s[0]) && s[1] == '.')) ||
                (s.Length == 3 && s.ToUpper() == "ДЖ."))
                fi = true;
            return fi;
        }

        /// <summary>
        /// Перевести имя в инициалы
        /// </summary>
        /// <param name="s">Входная строка</param>
        /// <returns>Результат</returns>
        public string GetInitial(string s)
        {
            if (string.IsNullOrEmpty(s))
                return string.Empty;
            // A leading "дж" in any case becomes "Дж." with that fixed casing. Anything else
            // becomes its first character uppercased plus a dot, so "иван" gives "И." and "И."
            // maps to itself.
            if (s.Length >= 2 && s.Substring(0, 2).ToUpper() == "ДЖ")
                return "Дж.";
            else if (s.Length > 0)
                return s.Substring(0, 1).ToUpper() + ".";
            else
                return string.Empty;
        }

        /// <summary>
        /// Проверка последней точки в инициале
        /// </summary>
        /// <param name="si">Инициал</param>
        public void CheckForInitialDot(ref string si)
        {
            // Adds the dot only to strings IsInitial accepts, so "А" becomes "А." and "Дж" becomes
            // "Дж.", while "Ан" and "А." stay unchanged.
            if (!string.IsNullOrEmpty(si) && IsInitial(si) && si[si.Length - 1] != '.')
                si = si + '.';
        }

        /// <summary>
        /// Унификация данных как в строках так и в символах
        /// </summary>
        public void UnifyData()
        {
            // UnifySymbols also turns null fields into empty strings, so every field is non-null
            // afterwards.
            fname = UnifyString.UnifySymbols(fname);
            lname = UnifyString.UnifySymbols(lname);
            mname = UnifyString.UnifySymbols(mname);
            nickname = UnifyString.UnifySymbols(nickname);
            homepage = UnifyString.UnifySymbols(homepage);
            email = UnifyString.UnifySymbols(email);
            // Dots are added after unification, so the check sees trimmed text without enclosing
            // brackets or quotes. Only fname and mname get this treatment; lname is never dotted.
            CheckForInitialDot(ref fname);
            CheckForInitialDot(ref mname);
        }

        /// <summary>
        /// Варианты записи автора
        /// </summary>
        /// <returns>Список</returns>
        public List<string> GetNameForms()
        {
            List<string> strs = new List<string>();
            // Words come from the given-name-first text, which is uppercased and round-tripped
            // through code page 1251, then split on spaces, hyphens and apostrophes. So
            // "Римский-Корсаков" counts as two words.
            string[] items = (UnifyString.GetANSIString(GetIOFStr().ToUpper())).Split(new char[] { ' ', '-', '\'' }, StringSplitOptions.RemoveEmptyEntries);
            // Nothing is produced when the first word equals its own initial form, as "И." does. A
            // bare "И" still passes, because GetInitial returns "И." for it.
            if (items.Length > 0 && GetInitial(items[0]) != items[0])
            {
                switch (items.Length)
                {
                    case 1:
                        strs.Add(items[0]);
                        break;
                    case 2:
                        strs.Add(items[0] + " " + items[1]);
                        break;
                    default:
                        // With three or more words, the first and last word form the base variant.
                        // j then walks left from the second-to-last word over the particles that
                        // IsNamePrefix recognizes.
                        strs.Add(items[0] + " " + items[items.Length - 1]); // фио 
                        int j = items.Length - 2;
                        while (j >= 0 && IsNamePrefix(items[j]))
                            j--;
                        // Example: "Людвиг ван Бетховен" gives ЛЮДВИГ, ВАН, БЕТХОВЕН. j stops at
                        // 0, so the particle text is "ВАН", and "ЛЮДВИГ ВАНБЕТХОВЕН" and "ЛЮДВИГ
                        // ВАН БЕТХОВЕН" are added. Several particles are concatenated without
                        // spaces.
                        if (j < items.Length - 2) // есть еще что-то между именем и фамилией
                        {
                            StringBuilder sb = new StringBuilder();
                            for (int i = j + 1; i < items.Length - 1; i++)
                                sb.Append(items[i]);
                            // A j below zero means every word before the last is a particle, as in
                            // "Де Ла Фуэнте". The first word is then not repeated, and the
                            // variants are "ДЕЛАФУЭНТЕ" and "ДЕЛА ФУЭНТЕ".
                            if (j < 0)
                            {
                                strs.Add(sb.ToString() + items[items.Length - 1]);
                                strs.Add(sb.ToString() + " " + items[items.Length - 1]);
                            }
                            else
                            {
                                strs.Add(items[0] + " " + sb.ToString() + items[items.Length - 1]);
                                strs.Add(items[0] + " " + sb.ToString() + " " + items[items.Length - 1]);
                            }
                        }
                        break;
                }
            }
            // Sorting puts equal variants side by side. The backward loop removes the later copy
            // of each, so RemoveAt never shifts an index that is still to be visited.
            strs.Sort();
            for (int i = strs.Count - 1; i > 0; i--)
                if (strs[i] == strs[i - 1]) strs.RemoveAt(i);
            return strs;
        }

        /// <summary>
        /// Технология первод на короткие имена
        /// </summary>
        /// <returns>Список результата</returns>
        public List<string> GetNameFormsShort()
        {
            List<string> strs = new List<string>();
            // Uses the same word split as GetNameForms, but each variant reduces the given name to
            // an initial; a single word produces an empty list.
            string[] items = (UnifyString.GetANSIString(GetIOFStr().ToUpper())).Split(new char[] { ' ', '-', '\'' }, StringSplitOptions.RemoveEmptyEntries);
            if (items.Length == 2)
            {
                // With two words, a leading particle gives nothing. Otherwise the non-initial word
                // is kept whole and the other is reduced, so "Лев Толстой" and "Толстой Л." both
                // give "Л. ТОЛСТОЙ".
                if (!IsNamePrefix(items[0]))
                {
                    if (!IsInitial(items[1]))
                    {
                        strs.Add(GetInitial(items[0]) + " " + items[1]);
                    }
                    else
                        strs.Add(GetInitial(items[1]) + " " + items[0]);
                }
            }
            else if (items.Length > 2)
            {
                if (!IsNamePrefix(items[0]))
                {
                    // If the last word is already an initial, the first and last words swap roles
                    // and the first word is treated as the surname.
                    if (!IsInitial(items[items.Length - 1]))
                    {
                        strs.Add(GetInitial(items[0]) + " " + items[items.Length - 1]); // фио                    
                    }
                    else
                        strs.Add(GetInitial(items[items.Length - 1]) + " " + items[0]);
                }
                int j = items.Length - 2;
                while (j >= 0 && IsNamePrefix(items[j]))
                    j--;
                // Unlike GetNameForms, particle variants are added only when a non-particle word
                // precedes the particles. "Людвиг ван Бетховен" yields "Л. БЕТХОВЕН", "Л.
                // ВАНБЕТХОВЕН" and "Л. ВАН БЕТХОВЕН".
                if (j < items.Length - 2) // есть еще что-то между именем и фамилией
                {
                    StringBuilder sb = new StringBuilder();
                    for (int i = j + 1; i < items.Length - 1; i++)
                        sb.Append(items[i]);
                    if (j >= 0)
                    {
                        strs.Add(GetInitial(items[0]) + " " + sb.ToString() + items[items.Length - 1]);
                        strs.Add(GetInitial(items[0]) + " " + sb.ToString() + " " + items[items.Length - 1]);
                    }
                }
            }
            // Sorted and de-duplicated the same way as in GetNameForms.
            strs.Sort();
            for (int i = strs.Count - 1; i > 0; i--)
                if (strs[i] == strs[i - 1]) strs.RemoveAt(i);
            return strs;
        }
    }
}
