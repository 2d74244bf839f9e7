/*
 * Holds the metadata read for one book file and compares two such records field by field. The
 * public fields are filled from outside. UnifyData rewrites the record in place: it normalizes
 * ISBNs, people, series names and titles, and merges duplicate genres. Compare then builds a
 * BookFileCompareResult. Scalar fields are compared directly. Each list field goes through a
 * helper that gets a two-row result array from InitCompareArray and pairs items one to one.
 * Position decides between the plain and NoOrder results, and person lists are matched in several
 * increasingly loose passes.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace FileScannerLib
{
    /// <summary>
    ///  Класс данных о книге
    /// </summary>
    public class BookFile
    {
        /// <summary>
        /// Genre entries, each with a genre code and a percent. UnifyData collapses entries with
        /// the same code into one, summing their percents, and CompareGenres pairs entries by code.
        /// </summary>
        public List<BookGenre> lstGenges = new List<BookGenre>();
        /// <summary>
        /// Each person list is compared on its own by ComparePersons. The order of entries matters
        /// there, because a match at the same index gives Equal or Like, while a match at another
        /// index gives a NoOrder result.
        /// </summary>
        public List<BookPerson> lstAuthors = new List<BookPerson>();
        public List<BookPerson> lstSrcAuthors = new List<BookPerson>();
        public List<BookPerson> lstDocAuthors = new List<BookPerson>();
        public List<BookPerson> lstTranslaters = new List<BookPerson>();
        /// <summary>
        /// Series whose names UnifyData rewrites in place. CompareSeries pairs them by normalized
        /// name and then checks Number.
        /// </summary>
        public List<BookSeries> lstSeries = new List<BookSeries>();
        public List<BookSeries> lstSrcSeries = new List<BookSeries>();
        /// <summary>
        /// ISBN strings. UnifyData rewrites them in place, and CompareListString compares them with
        /// exact ordinal string equality.
        /// </summary>
        public List<string> lstISBN = new List<string>();
        public int id;
        public string Title;
        public string SrcTitle;
        public string Date;
        /// <summary>
        /// Raw cover image bytes. Compare checks them byte by byte through CompareBytes, and
        /// StrInCover reinterprets them as text.
        /// </summary>
        public byte[] Coverpage;
        public string Lang;
        public string SrcLang;
        public string DocID;
        /// <summary>
        /// Compared with DateTime equality, which looks at the tick value only, so two values with
        /// the same ticks but a different Kind still count as equal.
        /// </summary>
        public DateTime DocDate;
        public string Version;
        public string Publisher;
        public string Pub_City;
        public string Pub_Year;
        /// <summary>
        /// Both hashes are compared as plain strings, so the same hash written in different letter
        /// case counts as NotEqual.
        /// </summary>
        public string FileMD5;
        public string BodyMD5;
        public string Format;
        public string FileName;
        public string FNameInArc;
        public DateTime FileDate;
        /// <summary>
        /// Compared only for exact equality in Compare.
        /// </summary>
        public int FileSize;
        public bool Valid;
        public int fError;
        public string Annotation;

        /// <summary>
        /// Reads the cover bytes as UTF-16 text; Coverpage must not be null here.
        /// </summary>
        public string StrInCover
        {
            get
            {
                // Encoding.Unicode is UTF-16 little-endian, so every two bytes become one char.
                // For example, the bytes 0x41 0x00 0x42 0x00 give "AB".
                System.Text.Encoding unicode = System.Text.Encoding.Unicode;

                // The char count is asked for first so the buffer is sized exactly for the decoded
                // text before GetChars fills it.
                char[] unicodeChars =
                    new char[unicode.GetCharCount(
                        Coverpage, 0, Coverpage.Length)];
                // Decodes the whole array into the buffer starting at index 0, and the buffer then
                // becomes the returned string.
                unicode.GetChars(Coverpage, 0, Coverpage.Length, unicodeChars, 0);
                return new string(unicodeChars);
            }
        }

        /// <summary>
        /// Gives an empty string when the book has no series.
        /// </summary>
        public string GetFirstSeriesStr()
        {
            // Only the first series is used; any later entries in lstSeries are ignored here.
            if (lstSeries.Count > 0)
            {
                return lstSeries[0].GetBracketStr();
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Builds the loose form of Title that Compare uses for a Like result: punctuation is
        /// removed, the text is upper-cased with the current culture's rules, and then passed
        /// through GetANSIString.
        /// </summary>
        public string getTitleSpec()
        {
            return UnifyString.GetANSIString(UnifyString.WithoutPunctuation(Title).ToUpper());
        }

        /// <summary>
        /// The same normalization as getTitleSpec, applied to SrcTitle so that source titles can be
        /// reported as Like in Compare.
        /// </summary>
        public string getTitleSpecSrc()
        {
            return UnifyString.GetANSIString(UnifyString.WithoutPunctuation(SrcTitle).ToUpper());
        }
        
        /// <summary>
        /// Normalizes symbols in ISBNs, person names, series names and titles, and merges genres;
        /// call it before Compare so the exact string checks there see the same forms.
        /// </summary>
        public void UnifyData()
        {
            int i;
            // Loops by index because each element is replaced by a new string, which a foreach
            // over the list cannot assign.
            for (i = 0; i < lstISBN.Count; i++)
            {
                lstISBN[i] = UnifyString.UnifySymbols(lstISBN[i]);
            }

            // Every person normalizes its own data through BookPerson.UnifyData, in all four
            // person lists.
            foreach (BookPerson bp in lstAuthors)
            {
                bp.UnifyData();
            }
            foreach (BookPerson bp in lstSrcAuthors)
            {
                bp.UnifyData();
            }
            foreach (BookPerson bp in lstDocAuthors)
            {
                bp.UnifyData();
            }
            foreach (BookPerson bp in lstTranslaters)
            {
                bp.UnifyData();
            }

            // Only the Name of each series is rewritten; Number is left as it is, so CompareSeries
            // still compares it unchanged.
            foreach (BookSeries bs in lstSeries)
            {
                bs.Name = UnifyString.UnifySymbols(bs.Name);
            }
            foreach (BookSeries bs in lstSrcSeries)
            {
                bs.Name = UnifyString.UnifySymbols(bs.Name);
            }

            // Titles get the same symbol unification as the other strings, before getTitleSpec
            // applies its stricter normalization during Compare.
            Title = UnifyString.UnifySymbols(Title);
            SrcTitle = UnifyString.UnifySymbols(SrcTitle);


            //жанры объединяем (у одного жанра меняем процент на сумму, у второго участника - удаляем)
            //и %=100 меняем на 0
            int m, n;
            // Merges duplicate genre entries: scanning from the end, a later duplicate adds its
            // percent to the earliest matching entry and is removed, so indices below m stay valid
            // after the removal.
            for (m = lstGenges.Count - 1; m >= 0; m--)
            {
                // Example: [A 10, A 20, A 30]. With m=2, n=1 matches, so A20 becomes 50 and index
                // 2 is removed, leaving [A 10, A 50]. With m=1, n=0 matches, so A10 becomes 60 and
                // index 1 is removed, leaving [A 60]. All duplicates end up summed into the
                // earliest entry.
                for (n = m - 1; n >= 0; n--)
                {
                    if (lstGenges[m].genre == lstGenges[n].genre)
                    {
                        lstGenges[n].percent += lstGenges[m].percent;
                        lstGenges.Remove(lstGenges[m]);
                        // Stops at the first match, because the entry at m is gone and the outer
                        // loop must move on to m-1.
                        break;
                    }
                }
            }
            // After merging, a genre at exactly 100 percent is stored as 0, so two books that both
            // list a genre at 100 or without a percent compare as equal percents.
            foreach (BookGenre bg in lstGenges)
            {
                // Example: [A 60, A 40] first merges into A 100, and this check then stores the
                // entry as A 0.
                if (bg.percent == 100)
                {
                    bg.percent = 0;
                };
            }
        }

        /// <summary>
        /// Row 0 holds results for items of the first list and row 1 for items of the second, both
        /// sized to the longer list; unused tail slots stay NotEqual. Returns null when both lists
        /// are empty, so callers must allow a null result array.
        /// </summary>
        private static CompareResult3[,] InitCompareArray(int count1, int count2)
        {
            // Stays null when both counts are zero; the compare helpers then skip their loops,
            // because both lists are empty.
            CompareResult3[,] ares = null;
            // The array is sized to the larger count so that both rows can be indexed by either
            // list's positions. For example, counts 2 and 5 give a 2-by-5 array.
            int maxCount = count1;
            if (maxCount < count2)
            {
                maxCount = count2;
            }
            if (maxCount > 0)
            {
                // Enum slots start at the enum's zero value, so the loop below sets NotEqual
                // explicitly; the pairing code relies on NotEqual meaning an unclaimed slot.
                ares = new CompareResult3[2, maxCount];
                for (int i = 0; i < maxCount; i++)
                {
                    ares[0, i] = CompareResult3.NotEqual;
                    ares[1, i] = CompareResult3.NotEqual;
                }
            }
            return ares;
        }

        /// <summary>
        /// Pairs each string of l1 with the first still unmatched equal string of l2. Matching at
        /// the same index gives Equal, elsewhere EqualNoOrder. Example: ["a","b"] against ["b","a"]
        /// gives EqualNoOrder in all four slots.
        /// </summary>
        private static CompareResult3[,] CompareListString(List<string> l1, List<string> l2)
        {
            // When one list is empty and the other is not, the array still exists. All its slots
            // stay NotEqual, and the loops below do nothing useful for the empty side.
            CompareResult3[,] ares = InitCompareArray(l1.Count, l2.Count);
            for (int i = 0; i < l1.Count; i++)
            {
                for (int j = 0; j < l2.Count; j++)
                {
                    // The ares[1, j] check keeps an item of the second list from being claimed
                    // twice, so duplicates pair one to one.
                    if ((ares[1, j] == CompareResult3.NotEqual) &&
                        (l1[i] == l2[j]))
                    {
                        // Equal is kept for a match at the same position in both lists, so a
                        // reordered but otherwise identical list is reported as EqualNoOrder.
                        if (i == j)
                        {
                            ares[0, i] = CompareResult3.Equal;
                            ares[1, j] = CompareResult3.Equal;
                        }
                        else
                        {
                            ares[0, i] = CompareResult3.EqualNoOrder;
                            ares[1, j] = CompareResult3.EqualNoOrder;
                        }
                        // Once item i has found its partner, the search stops, so each item of the
                        // first list claims at most one item of the second.
                        break;
                    }
                }
            }

            return ares;
        }

        /// <summary>
        /// Pairs genres by code; the percent decides Equal or Like, and the position decides
        /// whether the result is the NoOrder variant.
        /// </summary>
        private static CompareResult3[,] CompareGenres(List<BookGenre> g1, List<BookGenre> g2)
        {
            // Unlike CompareListString, this gives four possible outcomes. A matching code at the
            // same index with the same percent gives Equal. The same index with a different
            // percent gives Like. A different index gives the NoOrder variants of these.
            CompareResult3[,] ares = InitCompareArray(g1.Count, g2.Count);
            for (int i = 0; i < g1.Count; i++)
            {
                for (int j = 0; j < g2.Count; j++)
                {
                    if ((ares[1, j] == CompareResult3.NotEqual) && 
                        (g1[i].genre == g2[j].genre))
                    {
                        if (i == j)
                        {
                            // Percent values here are those left after UnifyData, so a genre
                            // listed at 100 on one side and merged to 100 on the other both hold 0
                            // and compare as equal.
                            if (g1[i].percent == g2[j].percent)
                            {
                                ares[0, i] = CompareResult3.Equal;
                                ares[1, j] = CompareResult3.Equal;
                            }
                            else
                            {
                                ares[0, i] = CompareResult3.Like;
                                ares[1, j] = CompareResult3.Like;
                            }
                        }
                        else
                        {
                            if (g1[i].percent == g2[j].percent)
                            {
                                ares[0, i] = CompareResult3.EqualNoOrder;
                                ares[1, j] = CompareResult3.EqualNoOrder;
                            }
                            else
                            {
                                ares[0, i] = CompareResult3.LikeNoOrder;
                                ares[1, j] = CompareResult3.LikeNoOrder;
                            }
                        }
                        break;
                    }
                }
            }
            
            return ares;
        }

        /// <summary>
        /// Series names are matched after punctuation removal, ANSI conversion and upper-casing;
        /// the number then decides Equal or Like.
        /// </summary>
        private static CompareResult3[,] CompareSeries(List<BookSeries> g1, List<BookSeries> g2)
        {
            CompareResult3[,] ares = InitCompareArray(g1.Count, g2.Count);
            for (int i = 0; i < g1.Count; i++)
            {
                for (int j = 0; j < g2.Count; j++)
                {
                    // Both names are normalized again for every pair tried. For example, two
                    // series names that differ only in case or punctuation can still pair up here.
                    if ((ares[1, j] == CompareResult3.NotEqual) &&
                        (UnifyString.GetANSIString(UnifyString.WithoutPunctuation(g1[i].Name)).ToUpper() == UnifyString.GetANSIString(UnifyString.WithoutPunctuation(g2[j].Name)).ToUpper()))
                    {
                        if (i == j)
                        {
                            // After the names have paired, a different Number lowers the result to
                            // Like or LikeNoOrder instead of leaving the series unmatched.
                            if (g1[i].Number == g2[j].Number)
                            {
                                ares[0, i] = CompareResult3.Equal;
                                ares[1, j] = CompareResult3.Equal;
                            }
                            else
                            {
                                ares[0, i] = CompareResult3.Like;
                                ares[1, j] = CompareResult3.Like;
                            }
                        }
                        else
                        {
                            if (g1[i].Number == g2[j].Number)
                            {
                                ares[0, i] = CompareResult3.EqualNoOrder;
                                ares[1, j] = CompareResult3.EqualNoOrder;
                            }
                            else
                            {
                                ares[0, i] = CompareResult3.LikeNoOrder;
                                ares[1, j] = CompareResult3.LikeNoOrder;
                            }
                        }
                        break;
                    }
                }
            }

            return ares;
        }

        /// <summary>
        /// Returns true as soon as any string occurs in both lists; empty lists give false.
        /// </summary>
        public static bool FindCommonStrIn(List<string> l1, List<string> l2)
        {
            // Checks every pair of strings with ordinal equality and stops at the first shared
            // value. For example, ["x","y"] and ["y","z"] give true once "y" meets "y".
            bool ares = false;
            foreach (string s1 in l1)
            {
                foreach (string s2 in l2)
                {
                    if (s1 == s2)
                    {
                        ares = true;
                        break;
                    }
                }
                // The inner break only leaves the loop over l2, so this second break ends the
                // search over l1 too.
                if (ares)
                {
                    break;
                }
            }
            return ares;
        }

        /// <summary>
        /// Matches people in up to four passes, each only on slots still NotEqual: exact full
        /// string, then name forms, then short name forms, then Daitch-Mokotoff codes. Later passes
        /// can only give Like or LikeNoOrder. A pass runs only while both sides still have an
        /// unmatched person.
        /// </summary>
        private static CompareResult3[,] ComparePersons(List<BookPerson> g1, List<BookPerson> g2)
        {
            // Both rows start as NotEqual, and each pass below looks only at slots that are still
            // NotEqual, so a pair found by an earlier, stricter pass is never downgraded.
            CompareResult3[,] ares = InitCompareArray(g1.Count, g2.Count);
            int i, j;
            for (i = 0; i < g1.Count; i++)
            {
                for (j = 0; j < g2.Count; j++)
                {
                    // GetFullStr is compared with exact equality, and this is the only pass that
                    // can give Equal or EqualNoOrder.
                    if ((ares[1, j] == CompareResult3.NotEqual) &&
                        (g1[i].GetFullStr() == g2[j].GetFullStr()))
                    {
                        if (i == j)
                        {
                            ares[0, i] = CompareResult3.Equal;
                            ares[1, j] = CompareResult3.Equal;
                        }
                        else
                        {
                            ares[0, i] = CompareResult3.EqualNoOrder;
                            ares[1, j] = CompareResult3.EqualNoOrder;
                        }
                        break;
                    }
                }
            }

            // f1 and f2 mark that some person in each list is still unmatched; with either list
            // fully matched there is nothing left to pair.
            bool f1 = false, f2 = false;
            // Only indices below g1.Count are scanned, since the slots beyond a shorter list stay
            // NotEqual without standing for a real person.
            for (int k =0; k < g1.Count; k++)
            {
                if (ares[0, k] == CompareResult3.NotEqual)
                {
                    f1 = true;
                    break;
                }
            }
            for (int k = 0; k < g2.Count; k++)
            {
                if (ares[1, k] == CompareResult3.NotEqual)
                {
                    f2 = true;
                    break;
                }
            }

            if (f1 && f2)
            {
                // For each unmatched person of the first list, takes the first unmatched person of
                // the second list who shares any string from GetNameForms.
                for (int iw1 = 0; iw1 < g1.Count; iw1++)
                {
                    if (ares[0, iw1] == CompareResult3.NotEqual)
                    {
                        List<string> l1 = g1[iw1].GetNameForms();
                        for (int iw2 = 0; iw2 < g2.Count; iw2++)
                        {
                            if (ares[1, iw2] == CompareResult3.NotEqual)
                            {
                                List<string> l2 = g2[iw2].GetNameForms();
                                if (FindCommonStrIn(l1, l2))
                                {
                                    if (iw1 == iw2)
                                    {
                                        ares[0, iw1] = CompareResult3.Like;
                                        ares[1, iw2] = CompareResult3.Like;
                                    }
                                    else
                                    {
                                        ares[0, iw1] = CompareResult3.LikeNoOrder;
                                        ares[1, iw2] = CompareResult3.LikeNoOrder;
                                    }
                                    // The list of name forms is emptied once it has been checked,
                                    // both when a match is found and when it is not.
                                    l2.Clear();
                                    break;
                                }
                                l2.Clear();
                            }
                        }
                        l1.Clear();
                    }
                }

                // After a pass, a false flag is checked again against the current slots before the
                // next pass runs.
                if (!f1)
                {
                    for (int k = 0; k < g1.Count; k++)
                    {
                        if (ares[0, k] == CompareResult3.NotEqual)
                        {
                            f1 = true;
                            break;
                        }
                    }
                }
                if (!f2)
                {
                    for (int k = 0; k < g2.Count; k++)
                    {
                        if (ares[1, k] == CompareResult3.NotEqual)
                        {
                            f2 = true;
                            break;
                        }
                    }
                }

                // Repeats the name-form pass with GetNameFormsShort, giving a looser match between
                // people still unpaired after the previous passes.
                if (f1 && f2)
                {
                    for (int iw1 = 0; iw1 < g1.Count; iw1++)
                    {
                        if (ares[0, iw1] == CompareResult3.NotEqual)
                        {
                            List<string> l1 = g1[iw1].GetNameFormsShort();
                            for (int iw2 = 0; iw2 < g2.Count; iw2++)
                            {
                                if (ares[1, iw2] == CompareResult3.NotEqual)
                                {
                                    List<string> l2 = g2[iw2].GetNameFormsShort();
                                    if (FindCommonStrIn(l1, l2))
                                    {
                                        if (iw1 == iw2)
                                        {
                                            ares[0, iw1] = CompareResult3.Like;
                                            ares[1, iw2] = CompareResult3.Like;
                                        }
                                        else
                                        {
                                            ares[0, iw1] = CompareResult3.LikeNoOrder;
                                            ares[1, iw2] = CompareResult3.LikeNoOrder;
                                        }
                                        l2.Clear();
                                        break;
                                    }
                                    l2.Clear();
                                }
                            }
                            l1.Clear();
                        }
                    }
                }

                if (!f1)
                {
                    for (int k = 0; k < g1.Count; k++)
                    {
                        if (ares[0, k] == CompareResult3.NotEqual)
                        {
                            f1 = true;
                            break;
                        }
                    }
                }
                if (!f2)
                {
                    for (int k = 0; k < g2.Count; k++)
                    {
                        if (ares[1, k] == CompareResult3.NotEqual)
                        {
                            f2 = true;
                            break;
                        }
                    }
                }
                ////// Sound Comparing
                if (f1 && f2)
                { 
                    // For each unmatched person, every string from GetNameForSound is coded with
                    // Daitch-Mokotoff Soundex, which can return several codes for one name. Two
                    // people match when any code of any of their name strings is shared.
                    for (int iw1 = 0; iw1 < g1.Count; iw1++)
                    {
                        if (ares[0, iw1] == CompareResult3.NotEqual)
                        {
                            List<string> l1 = g1[iw1].GetNameForSound();
                            bool ok = false;
                            foreach (string s1 in l1)
                            {
                                List<string> r1 = DaitchMokotoffLib.DaitchMokotoff.Soundex(s1);
                                for (int iw2 = 0; iw2 < g2.Count; iw2++)
                                {
                                    if (ares[1, iw2] == CompareResult3.NotEqual)
                                    {
                                        List<string> l2 = g2[iw2].GetNameForSound();
                                        foreach (string s2 in l2) 
                                        {
                                            List<string> r2 = DaitchMokotoffLib.DaitchMokotoff.Soundex(s2);
                                            if (FindCommonStrIn(r1, r2))
                                            {
                                                if (iw1 == iw2)
                                                {
                                                    ares[0, iw1] = CompareResult3.Like;
                                                    ares[1, iw2] = CompareResult3.Like;
                                                }
                                                else
                                                {
                                                    ares[0, iw1] = CompareResult3.LikeNoOrder;
                                                    ares[1, iw2] = CompareResult3.LikeNoOrder;
                                                }
                                                // The ok flag carries the match out of the nested
                                                // loops, so that each person of the first list pairs
                                                // with at most one person of the second.
                                                ok = true;
                                                r2.Clear();
                                                break;
                                            }
                                            r2.Clear();
                                        }
                                        l2.Clear();
                                    }
                                    // Leaves the loop over the second list as soon as this name
                                    // string has found a partner.
                                    if (ok)
                                    {
                                        break;
                                    }
                                }
                                r1.Clear();
                                // Skips the rest of this person's name strings once a partner has
                                // been found, and moves on to the next unmatched person.
                                if (ok)
                                {
                                    break;
                                }
                            }
                            l1.Clear();
                        }
                    }
                }
            }
            return ares;
        }


        /// <summary>
        /// Two null arrays count as equal, and one null array never equals a non-null one.
        /// </summary>
        private static bool CompareBytes(byte[] a1, byte[] a2)
        {
            // Two missing covers are treated as the same cover.
            if ((a1 == null) && (a2 == null))
            {
                return true;
            }
            // Arrays of different lengths are rejected before the loop, so the loop can index a2
            // with positions taken from a1.
            if ((a1 == null) || (a2 == null) || (a1.Length != a2.Length))
            {
                return false;
            }
            bool ares = true;
            // Stops at the first differing byte. For example, {1,2,3} and {1,9,3} give false at
            // index 1.
            for (int i = 0; i < a1.Length; i++)
            {
                if (a1[i] != a2[i])
                {
                    ares = false;
                    break;
                }
            }

            return ares;
        }

        /// <summary>
        /// Returns IsDataFill false when bf2 is null, and true once every field is filled. Titles
        /// are Equal when the strings match exactly and Like when they match only after
        /// normalization. Other scalar fields are only Equal or NotEqual. List fields may be null
        /// when both lists are empty.
        /// </summary>
        public static BookFileCompareResult Compare(BookFile bf1, BookFile bf2)
        {
            // IsDataFill is the flag callers can check to tell a filled result from the early
            // return below.
            BookFileCompareResult ares = new BookFileCompareResult();

            // With no second record there is nothing to compare, so the result comes back with
            // IsDataFill false and its other fields left at their defaults.
            if (bf2 == null)
            {
                ares.IsDataFill = false;
                return ares;
            }

            //атрибуты
            if (bf1.Title == bf2.Title)
            {
                // An exact ordinal match is the strongest title result; the normalized comparison
                // below runs only when this check fails.
                ares.Title = CompareResult3.Equal;
            }
            else
            {
                // Titles that fail the exact check, for example because they differ only in letter
                // case, can still match here after both sides are normalized, and they are then
                // reported as Like.
                if (bf1.getTitleSpec() == bf2.getTitleSpec())
                {
                    ares.Title = CompareResult3.Like;
                }
                else
                {
                    ares.Title = CompareResult3.NotEqual;
                }
            }
            if (bf1.SrcTitle == bf2.SrcTitle)
            {
                ares.SrcTitle = CompareResult3.Equal;
            }
            else
            {
                if (bf1.getTitleSpecSrc() == bf2.getTitleSpecSrc())
                {
                    ares.SrcTitle = CompareResult3.Like;
                }
                else
                {
                    ares.SrcTitle = CompareResult3.NotEqual;
                }
            }

            // Date is compared as a string, so the same date written in two different ways counts
            // as NotEqual.
            ares.Date = (bf1.Date == bf2.Date) ? CompareResult3.Equal : CompareResult3.NotEqual;
            ares.Lang = (bf1.Lang == bf2.Lang) ? CompareResult3.Equal : CompareResult3.NotEqual;
            ares.SrcLang = (bf1.SrcLang == bf2.SrcLang) ? CompareResult3.Equal : CompareResult3.NotEqual;
            ares.DocId = (bf1.DocID == bf2.DocID) ? CompareResult3.Equal : CompareResult3.NotEqual;
            ares.DocDate = (bf1.DocDate == bf2.DocDate) ? CompareResult3.Equal : CompareResult3.NotEqual;
            ares.Version = (bf1.Version == bf2.Version) ? CompareResult3.Equal : CompareResult3.NotEqual;
            ares.Publisher = (bf1.Publisher == bf2.Publisher) ? CompareResult3.Equal : CompareResult3.NotEqual;
            ares.Pub_City = (bf1.Pub_City == bf2.Pub_City) ? CompareResult3.Equal : CompareResult3.NotEqual;
            ares.Pub_Year = (bf1.Pub_Year == bf2.Pub_Year) ? CompareResult3.Equal : CompareResult3.NotEqual;
            ares.FileMD5 = (bf1.FileMD5 == bf2.FileMD5) ? CompareResult3.Equal : CompareResult3.NotEqual;
            ares.BodyMD5 = (bf1.BodyMD5 == bf2.BodyMD5) ? CompareResult3.Equal : CompareResult3.NotEqual;
            ares.FileDate = (bf1.FileDate == bf2.FileDate) ? CompareResult3.Equal : CompareResult3.NotEqual;
            ares.FileSize = (bf1.FileSize == bf2.FileSize) ? CompareResult3.Equal : CompareResult3.NotEqual;
            ares.Format = (bf1.Format == bf2.Format) ? CompareResult3.Equal : CompareResult3.NotEqual;
            
            //списки
            ares.ISBN = CompareListString(bf1.lstISBN, bf2.lstISBN);

            // The genre percents compared here are the ones left after UnifyData merged duplicates
            // and turned 100 into 0, if it was called.
            ares.Genres = CompareGenres(bf1.lstGenges, bf2.lstGenges);
            ares.Series = CompareSeries(bf1.lstSeries, bf2.lstSeries);
            ares.SrcSeries = CompareSeries(bf1.lstSrcSeries, bf2.lstSrcSeries);
            // The four person lists are matched separately, so a person listed as an author in one
            // record and as a translator in the other does not pair.
            ares.DocAuthors = ComparePersons(bf1.lstDocAuthors, bf2.lstDocAuthors);
            ares.Authors = ComparePersons(bf1.lstAuthors, bf2.lstAuthors);
            ares.SrcAuthors = ComparePersons(bf1.lstSrcAuthors, bf2.lstSrcAuthors);
            ares.Translaters = ComparePersons(bf1.lstTranslaters, bf2.lstTranslaters);

            //изображения
            ares.Coverpage = (CompareBytes(bf1.Coverpage, bf2.Coverpage)) ? CompareResult3.Equal : CompareResult3.NotEqual;

            //правильно заполненная структура
            ares.IsDataFill = true;
            
            // The list results may be null arrays, as InitCompareArray returns for two empty
            // lists; the scalar results and the Coverpage result are always set.
            return ares;
        }
    }
}
