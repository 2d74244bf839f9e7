/*
 * Exercises the scanner library against a fresh Firebird database for each database test. It
 * covers sound codes for names, storing and reading back a book, sorting a small collection's
 * doubles into result bands, filtering and paging the double list, comparing books field by field,
 * marking pairs as different, deleting and correcting books, catalogue queries, name templates and
 * external programs. Collection tests write FB2 files, load them with ReFillBookCollection and
 * then run FillLikeBooks, because the bands are read only after that pass. Every database test
 * ends with Disconnect.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using FileScannerLib;
using Xunit;

namespace FB2Duplicates.Tests
{
    public class LibraryTests
    {
        [Fact]
        public void SoundCodesMatchNameVariants()
        {
            // Soundex gives a collection of codes rather than one code, so Contains checks that
            // this code is among them.
            Assert.Contains("474659", DaitchMokotoffLib.DaitchMokotoff.Soundex("Schwarzenegger"));
            // Cyrillic and Latin spellings of one surname must share a code, while two unrelated
            // surnames must not.
            Assert.False(BookFile.FindCommonStrIn(DaitchMokotoffLib.DaitchMokotoff.Soundex("Иванов"), DaitchMokotoffLib.DaitchMokotoff.Soundex("Петров")));
            Assert.True(BookFile.FindCommonStrIn(DaitchMokotoffLib.DaitchMokotoff.Soundex("Иванов"), DaitchMokotoffLib.DaitchMokotoff.Soundex("Ivanov")));
            // G before a final E also reads as SH
            Assert.True(BookFile.FindCommonStrIn(DaitchMokotoffLib.DaitchMokotoff.Soundex("Serge"), DaitchMokotoffLib.DaitchMokotoff.Soundex("Серж")));
            // Input made only of spaces or punctuation yields no codes at all, not one empty code.
            Assert.Empty(DaitchMokotoffLib.DaitchMokotoff.Soundex("  "));
            Assert.Empty(DaitchMokotoffLib.DaitchMokotoff.Soundex("-."));
        }

        [Fact]
        public void BookIsStoredAndReadBackWhole()
        {
            // Each call gets its own new database folder, so ids and counts here start from an
            // empty store.
            Scanner sc = TestData.NewScanner();
            BookFile bf = new BookFile();
            // Every scalar field gets a distinct non-empty value, so a field lost on the way to
            // the database shows up as a non-Equal compare result.
            bf.Title = "Заголовок"; bf.SrcTitle = "Title"; bf.Date = "2001"; bf.Lang = "ru"; bf.SrcLang = "en";
            bf.DocID = "doc-1"; bf.DocDate = new DateTime(2005, 3, 4); bf.Version = "1.5"; bf.Publisher = "Изд";
            bf.Pub_City = "Город"; bf.Pub_Year = "2002"; bf.FileMD5 = "f1"; bf.BodyMD5 = "b1"; bf.Format = "fb2";
            bf.FileName = "/x/a.zip"; bf.FNameInArc = "a.fb2"; bf.FileDate = new DateTime(2010, 1, 2, 3, 4, 5); bf.FileSize = 123;
            bf.Valid = true; bf.Annotation = "Аннотация"; bf.Coverpage = System.Text.Encoding.Unicode.GetBytes("cover");
            // Two entries in each list make the matrix results below cover more than one row.
            bf.lstGenges.Add(new BookGenre("sf", 60)); bf.lstGenges.Add(new BookGenre("det", 40));
            bf.lstAuthors.Add(new BookPerson("Иван", "Петров", "", "", "", ""));
            bf.lstSrcAuthors.Add(new BookPerson("John", "Smith", "", "", "", ""));
            bf.lstDocAuthors.Add(new BookPerson("", "", "", "nick", "", ""));
            bf.lstTranslaters.Add(new BookPerson("Анна", "Сидорова", "", "", "", ""));
            bf.lstSeries.Add(new BookSeries("Серия", 2)); bf.lstSrcSeries.Add(new BookSeries("Series", -1));
            bf.lstISBN.Add("5-1-2");
            // InsertBook sets bf.id, which the read-back on the next line depends on.
            Assert.True(sc.db.InsertBook(bf, DBDataMode.Main, true));

            BookFile rd = sc.db.GetBookData(bf.id, DBDataMode.Main);
            // An fError of 0 means the stored book was read back without error.
            Assert.Equal(0, rd.fError);
            BookFileCompareResult cr = BookFile.Compare(bf, rd);
            // Each scalar field, the cover bytes included, must come back equal to what was
            // stored.
            foreach (CompareResult3 r in new[] { cr.Title, cr.SrcTitle, cr.Date, cr.Lang, cr.SrcLang, cr.DocId, cr.DocDate, cr.Version,
                cr.Publisher, cr.Pub_City, cr.Pub_Year, cr.FileMD5, cr.BodyMD5, cr.FileDate, cr.FileSize, cr.Format, cr.Coverpage })
                Assert.Equal(CompareResult3.Equal, r);
            // The list fields are compared as matrices, and every cell must be Equal, so order and
            // count both survive the round trip.
            foreach (CompareResult3[,] r in new[] { cr.Genres, cr.Authors, cr.SrcAuthors, cr.DocAuthors, cr.Translaters, cr.Series, cr.SrcSeries, cr.ISBN })
                foreach (CompareResult3 x in r)
                    Assert.Equal(CompareResult3.Equal, x);
            // File name, name in archive and annotation are checked by value beside the compare
            // result.
            Assert.Equal(new[] { "/x/a.zip", "a.fb2", "Аннотация" }, new[] { rd.FileName, rd.FNameInArc, rd.Annotation });
            Assert.True(rd.Valid);
            sc.db.Disconnect();
        }

        /// <summary>
        /// A collection with one pair for each band: the same file, the same body, the same title and
        /// authors, two versions of one DOCID; and a book with nothing in common.
        /// </summary>
        private static Scanner Collection(out string dir)
        {
            Scanner sc = TestData.NewScanner();
            dir = TestData.NewFolder();
            // a1 and a2 have identical text, so they are the same file.
            TestData.Write(dir, "a1.fb2", TestData.Fb2("Равные", "Иван Петров", "Равные"));
            TestData.Write(dir, "a2.fb2", TestData.Fb2("Равные", "Иван Петров", "Равные"));
            // c1 and c2 differ only in title, so they keep the same body.
            TestData.Write(dir, "c1.fb2", TestData.Fb2("Тело один", "Иван Петров", "Тело"));
            TestData.Write(dir, "c2.fb2", TestData.Fb2("Тело два", "Иван Петров", "Тело"));
            // d1 and d2 share title and author but have different text.
            TestData.Write(dir, "d1.fb2", TestData.Fb2("Название", "Иван Петров", "Один"));
            TestData.Write(dir, "d2.fb2", TestData.Fb2("Название", "Иван Петров", "Два"));
            // e1 and e2 share the DOCID doc-e with versions 1.0 and 2.0.
            TestData.Write(dir, "e1.fb2", TestData.Fb2("Версии", "Иван Петров", "Старая", "doc-e", "1.0"));
            TestData.Write(dir, "e2.fb2", TestData.Fb2("Версии", "Иван Петров", "Новая", "doc-e", "2.0"));
            TestData.Write(dir, "f.fb2", TestData.Fb2("Одна", "Анна Сидорова", "Одна", "", "1.0", "<sequence name=\"Цикл\" number=\"1\"/>"));
            sc.ReFillBookCollection(dir, true);
            sc.FillLikeBooks(DBDataMode.Main, false);
            return sc;
        }

        [Fact]
        public void CollectionDoublesFallIntoBands()
        {
            string dir;
            Scanner sc = Collection(out dir);
            Dictionary<string, BookWorkResult> res = TestData.Results(sc.db.RetrieverMain, sc.db.CacheMain);
            // f.fb2 has no double, so only the eight books in pairs are listed.
            Assert.Equal(8, res.Count);
            // The older DOCID version falls in OldVer and the newer one in NewVer.
            Assert.Equal(new[] { BookWorkResult.Equal, BookWorkResult.Equal, BookWorkResult.DifDesc, BookWorkResult.DifDesc, BookWorkResult.Differ,
                BookWorkResult.Differ, BookWorkResult.OldVer, BookWorkResult.NewVer },
                new[] { "a1.fb2", "a2.fb2", "c1.fb2", "c2.fb2", "d1.fb2", "d2.fb2", "e1.fb2", "e2.fb2" }.Select(f => res[f]).ToArray());
            sc.db.Disconnect();
        }

        [Fact]
        public void FilteredListIsReadPageByPage()
        {
            string dir;
            Scanner sc = Collection(out dir);
            FbDataDoubleRetriever r = sc.db.RetrieverMain;
            // The filter mask picks bands by bit, and Results calls Refresh, so each new mask
            // takes effect on the next read.
            r.FilterMask = FbDataDoubleRetriever.FilterMaskEqual;
            Assert.Equal(new[] { "a1.fb2", "a2.fb2" }, TestData.Results(r, sc.db.CacheMain).Keys);
            r.FilterMask = FbDataDoubleRetriever.FilterMaskNewVer | FbDataDoubleRetriever.FilterMaskOldVer | FbDataDoubleRetriever.FilterMaskDifDesc;
            Assert.Equal(new[] { "c1.fb2", "c2.fb2", "e1.fb2", "e2.fb2" }, TestData.Results(r, sc.db.CacheMain).Keys);
            // NewVerWarn selects neither e1 nor e2, so only the DifDesc pair remains.
            r.FilterMask = FbDataDoubleRetriever.FilterMaskDifDesc | FbDataDoubleRetriever.FilterMaskNewVerWarn;
            Assert.Equal(new[] { "c1.fb2", "c2.fb2" }, TestData.Results(r, sc.db.CacheMain).Keys);
            // Marking f.fb2 with error code 3 sets column 1 of its row to a non-"0" value, which
            // Results reports as Error.
            sc.db.SetBookError(TestData.BookId(sc.db, Path.Combine(dir, "f.fb2"), ""), 3);
            r.FilterMask = FbDataDoubleRetriever.FilterMaskError;
            Assert.Equal(BookWorkResult.Error, TestData.Results(r, sc.db.CacheMain)["f.fb2"]);
            r.FilterMask = 0;
            // This cache, built with 2 over the unfiltered retriever, has to serve ten reads.
            // Index 9 lies past the last of nine rows and yields an empty name.
            Cache small = new Cache(r, 2);
            Assert.Equal(new[] { "a1.fb2", "a2.fb2", "c1.fb2", "c2.fb2", "d1.fb2", "d2.fb2", "e1.fb2", "e2.fb2", "f.fb2", "" },
                Enumerable.Range(0, 10).Select(i => Path.GetFileName(small.RetrieveElement(i, 2))));
            // This retriever lists every book in the connection, doubles or not, so the count is
            // the full nine.
            FbDataBooksRetriever all = new FbDataBooksRetriever(sc.db.CurConnection);
            Assert.Equal(9, all.RowCount);
            // Row 8, the last of nine, is reached through a cache built with 4.
            Assert.Equal("f.fb2", Path.GetFileName(new Cache(all, 4).RetrieveElement(8, 2)));
            sc.db.Disconnect();
        }

        [Fact]
        public void BooksAreComparedFieldByField()
        {
            BookFile b1 = new BookFile(), b2 = new BookFile();
            // The second title differs only by quotes, punctuation and case.
            b1.Title = "Книга"; b2.Title = "«Книга!»";
            b1.lstAuthors.Add(new BookPerson("Иван", "Петров", "", "", "", ""));
            // The second author has only an initial for the first name.
            b2.lstAuthors.Add(new BookPerson("И", "Петров", "", "", "", ""));
            b1.lstGenges.Add(new BookGenre("sf", 100)); b1.lstGenges.Add(new BookGenre("det", 0));
            // Both books hold the same genres in reverse order.
            b2.lstGenges.Add(new BookGenre("det", 0)); b2.lstGenges.Add(new BookGenre("sf", 0));
            // The series names differ in case and a trailing dot, and their numbers differ.
            b1.lstSeries.Add(new BookSeries("Цикл", 1)); b2.lstSeries.Add(new BookSeries("цикл.", 2));
            // UnifyData runs on both books before Compare, and the Like results below are asserted
            // on that unified data.
            b1.UnifyData(); b2.UnifyData();
            BookFileCompareResult cr = BookFile.Compare(b1, b2);
            // IsDataFill is true when both books were supplied. The Compare call with null below
            // leaves it false.
            Assert.True(cr.IsDataFill);
            Assert.Equal(CompareResult3.Like, cr.Title);
            Assert.Equal(CompareResult3.Like, cr.Authors[0, 0]);
            Assert.Equal(new[] { CompareResult3.EqualNoOrder, CompareResult3.EqualNoOrder }, new[] { cr.Genres[0, 0], cr.Genres[1, 0] });
            Assert.Equal(CompareResult3.Like, cr.Series[1, 0]);
            // Neither book has an ISBN, so the ISBN matrix stays null rather than empty.
            Assert.Null(cr.ISBN);
            Assert.False(BookFile.Compare(b1, null).IsDataFill);
            // A person with no name parts still gives one empty string for sound matching, not an
            // empty array.
            Assert.Equal(new[] { "" }, new BookPerson().GetNameForSound());
        }

        [Fact]
        public void AuthorsKnownByInitialsAreScoredAsInitials()
        {
            Scanner sc = TestData.NewScanner();
            string dir = TestData.NewFolder();
            TestData.Write(dir, "a.fb2", TestData.Fb2("Сад", "Иван Петров", "Один"));
            // "И. Петров" splits into first name "И." and last name "Петров", so the two books
            // differ only in how the first name is written.
            TestData.Write(dir, "b.fb2", TestData.Fb2("Сад", "И. Петров", "Два"));
            sc.ReFillBookCollection(dir, true);
            DataTable t = new DataTable();
            // Only a.fb2's doubles are read, and b.fb2 is the single match.
            sc.db.FillDataTableForDoubles(t, TestData.BookId(sc.db, Path.Combine(dir, "a.fb2"), ""), DBDataMode.Main, DBDataMode.Main);
            // The person comparison code sits in the result column from bit 11 upward. Shifting
            // right by 10 and masking with 0x1E keeps bits 1 to 4. For a result of
            // PersonCmpEqInitials << 10 this recovers exactly PersonCmpEqInitials.
            Assert.Equal(DBWork.PersonCmpEqInitials, (Convert.ToInt32(t.Rows.Cast<DataRow>().Single()["result"]) >> 10) & 0x1E);
            sc.db.Disconnect();
        }

        [Fact]
        public void PairMarkedDifferentIsHidden()
        {
            string dir;
            Scanner sc = Collection(out dir);
            int d1 = TestData.BookId(sc.db, Path.Combine(dir, "d1.fb2"), ""), d2 = TestData.BookId(sc.db, Path.Combine(dir, "d2.fb2"), "");
            DataTable t = new DataTable();
            sc.db.FillDataTableForDoubles(t, d1, DBDataMode.Main, DBDataMode.Main);
            // Before marking, d2 is d1's only double.
            Assert.Equal(d2, Convert.ToInt32(t.Rows.Cast<DataRow>().Single()["book_id2"]));
            // Once the pair is marked different, d1 drops out of the double list and out of its
            // own doubles table.
            sc.db.DifferMarkInsert(d1, d2);
            Assert.DoesNotContain("d1.fb2", TestData.Results(sc.db.RetrieverMain, sc.db.CacheMain).Keys);
            t.Clear();
            sc.db.FillDataTableForDoubles(t, d1, DBDataMode.Main, DBDataMode.Main);
            Assert.Empty(t.Rows);
            // A fresh FillLikeBooks pass keeps the mark, so d2 stays hidden as well.
            sc.FillLikeBooks(DBDataMode.Main, false);
            Assert.DoesNotContain("d2.fb2", TestData.Results(sc.db.RetrieverMain, sc.db.CacheMain).Keys);
            // ViewDiffer brings marked pairs back into the list without removing the mark.
            sc.db.RetrieverMain.ViewDiffer = true;
            Assert.Contains("d2.fb2", TestData.Results(sc.db.RetrieverMain, sc.db.CacheMain).Keys);
            sc.db.RetrieverMain.ViewDiffer = false;
            // Deleting the mark restores the pair at once.
            sc.db.DifferMarkDelete(d1, d2);
            Assert.Contains("d1.fb2", TestData.Results(sc.db.RetrieverMain, sc.db.CacheMain).Keys);
            sc.db.Disconnect();
        }

        [Fact]
        public void BooksAreRemovedAndCorrected()
        {
            string dir;
            Scanner sc = Collection(out dir);
            // Deleting a1 removes one of nine books. a2 then has no double left and leaves the
            // list.
            sc.db.DeleteBook(TestData.BookId(sc.db, Path.Combine(dir, "a1.fb2"), ""), DBDataMode.Main);
            Assert.Equal(8, sc.db.GetBookCount());
            Assert.DoesNotContain("a2.fb2", TestData.Results(sc.db.RetrieverMain, sc.db.CacheMain).Keys);

            string inp = TestData.NewFolder();
            TestData.Write(inp, "s.fb2", TestData.Fb2("Сканированная", "Анна Сидорова", "Скан"));
            // s.fb2 goes into the scan tables, and FillLikeBooks runs for the Scan mode separately
            // from the main collection.
            sc.ScanBook(inp, true);
            sc.FillLikeBooks(DBDataMode.Scan, false);
            // Scanned book 1 is recorded with new state 1 against f.fb2, and the list then reports
            // it as Updated.
            sc.db.InsBookNewStateInScan(1, TestData.BookId(sc.db, Path.Combine(dir, "f.fb2"), ""), 1);
            Assert.Equal(BookWorkResult.Updated, TestData.Results(sc.db.RetrieverScan, sc.db.CacheScan)["s.fb2"]);

            // Clearing the main collection leaves scanned book 1 readable from the Scan tables.
            sc.db.DeleteAllBooks();
            Assert.Equal(0, sc.db.GetBookCount());
            BookFile bf = sc.db.GetBookData(1, DBDataMode.Scan);
            // The book is inserted without authors to check that InsertBook accepts an empty
            // author list.
            bf.lstAuthors.Clear();
            sc.db.InsertBook(bf, DBDataMode.Main, true);
            // Main ids start again at 1 after DeleteAllBooks, though nine books had been stored
            // before.
            Assert.Equal(1, bf.id);
            sc.db.Disconnect();
        }

        [Fact]
        public void CatalogueListsAndTheirBooks()
        {
            string dir;
            Scanner sc = Collection(out dir);
            DataTable authors = sc.db.GetBooksAuthors('A', "");
            // Names come back upper-cased, as surname;first name followed by empty parts, and
            // sorted.
            Assert.Equal(new[] { "ПЕТРОВ;ИВАН;;;;", "СИДОРОВА;АННА;;;;" }, authors.Rows.Cast<DataRow>().Select(r => r["name"].ToString()));
            // Петров wrote the eight paired books.
            Assert.Equal(8, Convert.ToInt32(authors.Rows[0]["cnt"]));
            // A lower-case fragment finds СИДОРОВА, so the name filter ignores case.
            Assert.Single(sc.db.GetBooksAuthors('A', "сид").Rows);
            Assert.Empty(sc.db.GetBooksAuthors('A', "Я").Rows);
            // A filter starting with a comparison sign is applied as a comparison, not as a name
            // fragment.
            Assert.Equal("СИДОРОВА;АННА;;;;", sc.db.GetBooksAuthors('A', ">=с").Rows.Cast<DataRow>().Single()["name"]);
            Assert.Empty(sc.db.GetBooksAuthors('T', "").Rows);
            Assert.Single(sc.db.GetBooksByPerson(Convert.ToInt32(authors.Rows[1]["id"]), 'A').Rows);
            DataTable genres = sc.db.GetBooksGenres("s");
            // Every Fb2 text carries the single genre sf, so all nine books share it.
            Assert.Equal(9, Convert.ToInt32(genres.Rows.Cast<DataRow>().Single()["cnt"]));
            Assert.Equal(9, sc.db.GetBooksByGenre(Convert.ToInt32(genres.Rows[0]["id"])).Rows.Count);
            DataTable series = sc.db.GetBooksSeries("");
            Assert.Equal("Цикл", series.Rows.Cast<DataRow>().Single()["name"]);
            DataTable books = sc.db.GetBooksBySeries(Convert.ToInt32(series.Rows[0]["id"]));
            Assert.Equal("Одна", books.Rows.Cast<DataRow>().Single()["title"]);
            Assert.Equal("Цикл", books.Rows[0]["sname"]);
            // Dates are shifted by direct SQL because the library offers no call for it. Only Одна
            // is moved three days back.
            new FirebirdSql.Data.FirebirdClient.FbCommand("update book set date_upd = dateadd(-3 day to current_date) where title = 'Одна'", sc.db.CurConnection).ExecuteNonQuery();
            DataTable dates = sc.db.GetBooksDates("");
            Assert.Equal(8, Convert.ToInt32(dates.Rows.Cast<DataRow>().Single()["cnt"]));
            // A quoted date after "<" selects no date group when all dates are yesterday or later.
            Assert.Empty(sc.db.GetBooksDates("<'" + DateTime.Today.AddDays(-1).ToString("yyyy-MM-dd") + "'").Rows);
            Assert.Single(sc.db.GetBooksDates(">= " + DateTime.Today.AddDays(-3).ToString("yyyy-MM-dd")).Rows);
            // With argument 3 the single shifted book is returned.
            Assert.Single(sc.db.GetBooksByDate(3).Rows);
            sc.db.Disconnect();
        }

        [Fact]
        public void BookNameComesFromTemplateScript()
        {
            BookFile bf = new BookFile();
            bf.Title = "Книга";
            bf.lstAuthors.Add(new BookPerson("Иван", "Петров", "", "", "", ""));
            // The template is C# text that appends to result from bf. GetNameStr gives surname
            // then first name, hence "Петров Иван".
            BookNameMacroLib.BookNameMacro m = new BookNameMacroLib.BookNameMacro("result.Append(bf.lstAuthors[0].GetNameStr() + \" - \" + bf.Title);");
            Assert.Equal("Петров Иван - Книга", m.GetBookName(bf));
            // An unknown field fails at construction, not at GetBookName, and the message carries
            // the script's line number.
            ArgumentException e = Assert.Throws<ArgumentException>(() => new BookNameMacroLib.BookNameMacro("result.Append(bf.NoSuchField);"));
            Assert.Contains("Line: 1", e.Message);
        }

        [Fact]
        public void ExternalProgramRunsOnTemporaryCopy()
        {
            // The program runs on this temporary copy, while the file name it reports is the one
            // passed as the original.
            string tmp = TestData.Write(TestData.NewFolder(), "copy.fb2", "text");
            ExternalProcessesList epl = new ExternalProcessesList();
            System.Threading.ManualResetEvent closed = new System.Threading.ManualResetEvent(false);
            ExtProcess got = new ExtProcess();
            // procclosed is invoked when a program ends, and the event lets the test wait for
            // that.
            epl.procclosed = ep => { got = ep; closed.Set(); };
            ExtProcess started = epl.Add("cat", "", "/books/a.fb2", tmp, 7, DBDataMode.Scan, "", "", "", 0, DBDataMode.Main);
            // Add hashes the copy when it starts the program, so f1MD5 matches the file as it was
            // before any edit.
            Assert.Equal(FileScanner.getMd5HashFile(tmp), started.f1MD5);
            Assert.True(closed.WaitOne(10000));
            // The closed entry carries the book id, mode and original file name given to Add.
            Assert.Equal(new object[] { 7, DBDataMode.Scan, "/books/a.fb2" }, new object[] { got.bookid1, got.modef1, got.filename1 });
            for (int i = 0; i < 50 && epl.processes.Count > 0; i++)
                System.Threading.Thread.Sleep(100);
            Assert.Empty(epl.processes);
            // programs that end together are each reported once and leave the list
            int closedcount = 0;
            // Interlocked is used because exit callbacks can arrive on several threads at once.
            epl.procclosed = ep => System.Threading.Interlocked.Increment(ref closedcount);
            for (int i = 0; i < 50; i++)
                epl.Add("true", "", "", "", i, DBDataMode.Main, "", "", "", 0, DBDataMode.Main);
            // Waiting continues until the list empties and all 50 reports arrive, for at most
            // about ten seconds.
            for (int i = 0; i < 100 && (epl.processes.Count > 0 || closedcount < 50); i++)
                System.Threading.Thread.Sleep(100);
            Assert.Equal(50, closedcount);
            Assert.Empty(epl.processes);
            // A program that cannot start throws from Add and leaves no entry behind.
            Assert.Throws<System.ComponentModel.Win32Exception>(() => epl.Add("/no/such/program", "", "", tmp, 1, DBDataMode.Main, "", "", "", 0, DBDataMode.Main));
            Assert.Empty(epl.processes);
        }
    }
}
