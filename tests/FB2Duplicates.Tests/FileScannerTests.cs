/*
 * Tests FileScanner on temporary folders built with TestData. Books handed on are collected in a
 * list, and logged errors are collected as "file name: message". Further tests fill a Scanner
 * collection and check how rescans update it and how scanned books compare with it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using FileScannerLib;
using ICSharpCode.SharpZipLib.Zip;
using Xunit;

namespace FB2Duplicates.Tests
{
    public class FileScannerTests
    {
        private readonly List<BookFile> books = new List<BookFile>();
        private readonly List<string> errors = new List<string>();
        private readonly FileScanner fscanner = new FileScanner();

        public FileScannerTests()
        {
            // Only the file name is kept, so assertions can use fixed text.
            fscanner.OnLogError = (f, msg) => errors.Add(Path.GetFileName(f) + ": " + msg);
        }

        private bool Add(BookFile bf)
        {
            books.Add(bf);
            return true;
        }

        /// <summary>
        /// Each file becomes an entry under its bare name and is then deleted, so the folder walk
        /// finds it only inside the archive.
        /// </summary>
        private static string Zip(string dir, string name, params string[] files)
        {
            string fn = Path.Combine(dir, name);
            using (ZipOutputStream zs = new ZipOutputStream(File.Create(fn)))
            {
                foreach (string f in files)
                {
                    zs.PutNextEntry(new ZipEntry(Path.GetFileName(f)));
                    byte[] data = File.ReadAllBytes(f);
                    zs.Write(data, 0, data.Length);
                    File.Delete(f);
                }
            }
            return fn;
        }

        [Fact]
        public void FolderOfPlainFilesGivesWholeDescriptions()
        {
            string dir = TestData.NewFolder();
            Directory.CreateDirectory(Path.Combine(dir, "sub"));
            // Adds elements to the description for every title-info branch of the parser,
            // including a cover link with a namespaced href.
            string extra = "<genre match=\"40\">det</genre><translator><first-name>Анна</first-name><middle-name>Б</middle-name><last-name>Сидорова</last-name>" +
                "<nickname>ann</nickname><home-page>h</home-page><email>e@x</email></translator><sequence name=\"Серия\" number=\"3\"/><sequence name=\"Без номера\"/>" +
                "<annotation><p>Про книгу</p></annotation><date>2001</date><coverpage><image xmlns:l=\"http://www.w3.org/1999/xlink\" l:href=\"#c.jpg\"/></coverpage><src-lang>en</src-lang>";
            string full = TestData.Fb2("Книга", "Иван Петров", "Текст", "id-1", "2.5", extra)
                .Replace("</description>", "<src-title-info><book-title>Book</book-title><author><first-name>John</first-name><last-name>Smith</last-name></author>" +
                    "<sequence name=\"Saga\" number=\"1\"/></src-title-info><publish-info><publisher>Изд</publisher><city>Город</city><year>2002</year><isbn>5-1</isbn></publish-info></description>")
                .Replace("<id>", "<author><nickname>doc</nickname></author><date value=\"2007-05-06\">6 мая</date><id>")
                .Replace("</FictionBook>", "<binary id=\"c.jpg\" content-type=\"image/jpeg\">QUJD</binary></FictionBook>");
            TestData.Write(dir, "a.fb2", full);
            // Same book text saved as windows-1251 with an extra newline in the description. This
            // changes the file bytes but not the body.
            TestData.Write(Path.Combine(dir, "sub"), "b.fb2", TestData.Fb2("Книга", "Иван Петров", "Текст").Replace("utf-8", "windows-1251").Replace("<description>", "<description>\n"), Encoding.GetEncoding(1251));
            TestData.Write(dir, "skip.txt", "x");
            // Non-recursive, so sub/b.fb2 is left out and skip.txt is ignored by extension.
            fscanner.DoPath(dir, false, Add, true);
            Assert.Equal(FileScannerState.Finish, fscanner.State);
            BookFile a = Assert.Single(books);
            Assert.Equal(new[] { "Книга", "Book", "2001", "ru", "en", "id-1", "2.5", "Изд", "Город", "2002", "Про книгу", "fb2", "" },
                new[] { a.Title, a.SrcTitle, a.Date, a.Lang, a.SrcLang, a.DocID, a.Version, a.Publisher, a.Pub_City, a.Pub_Year, a.Annotation, a.Format, a.FNameInArc });
            // The expected strings show the default match of 100 and the explicit 40.
            Assert.Equal(new[] { "sf", "det (40)" }, a.lstGenges.Select(g => g.GetStr()));
            Assert.Equal("ПЕТРОВ;ИВАН;;;;", a.lstAuthors.Single().GetFullStr());
            // The expected full-name format lists parts in upper case, in the order last, first,
            // middle, nickname, home page, email.
            Assert.Equal("СИДОРОВА;АННА;Б;ANN;H;E@X", a.lstTranslaters.Single().GetFullStr());
            Assert.Equal("SMITH;JOHN;;;;", a.lstSrcAuthors.Single().GetFullStr());
            Assert.Equal("DOC", a.lstDocAuthors.Single().nickname.ToUpper());
            Assert.Equal(new[] { "(Серия - 3)", "(Без номера)" }, a.lstSeries.Select(s => s.GetBracketStr()));
            // The sequence without a number reads as -1.
            Assert.Equal(-1, a.lstSeries[1].Number);
            Assert.Equal("Saga", a.lstSrcSeries.Single().Name);
            Assert.Equal("5-1", a.lstISBN.Single());
            // The value attribute wins over the Russian text "6 мая".
            Assert.Equal(new DateTime(2007, 5, 6), a.DocDate);
            Assert.Equal("QUJD", a.StrInCover);
            Assert.True(a.Valid);
            Assert.Equal(FileScanner.getMd5HashFile(Path.Combine(dir, "a.fb2")), a.FileMD5);

            // with subfolders: the windows-1251 copy of the same text gives the same body hash
            books.Clear();
            fscanner.DoPath(dir, true, Add, true);
            Assert.Equal(2, books.Count);
            Assert.Equal("Книга", books[1].Title);
            Assert.Equal(books[0].BodyMD5, books[1].BodyMD5);
            Assert.NotEqual(books[0].FileMD5, books[1].FileMD5);
            Assert.Empty(errors);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void ArchiveEntriesAreRead(bool inmem)
        {
            string dir = TestData.NewFolder();
            string f1 = TestData.Write(dir, "one.fb2", TestData.Fb2("Один", "Иван Петров", "1"));
            string md5 = FileScanner.getMd5HashFile(f1);
            // note.txt goes into the archive and is skipped there because it is not fb2.
            string zip = Zip(dir, "books.zip", f1, TestData.Write(dir, "two.fb2", TestData.Fb2("Два", "Иван Петров", "2")), TestData.Write(dir, "note.txt", "x"));
            int tmpfiles = Directory.GetFiles(Path.GetTempPath()).Length;
            fscanner.DoPath(dir, true, Add, inmem);
            // Entries are expected in the order they were written to the archive.
            Assert.Equal(new[] { "Один", "Два" }, books.Select(b => b.Title));
            Assert.Equal(new[] { zip, zip }, books.Select(b => b.FileName));
            Assert.Equal("one.fb2", books[0].FNameInArc);
            // An entry's FileMD5 equals the hash of the file it was made from.
            Assert.Equal(md5, books[0].FileMD5);
            // An unchanged temp file count shows the extracted copy was removed when inmem is
            // false.
            Assert.Equal(tmpfiles, Directory.GetFiles(Path.GetTempPath()).Length);
        }

        [Fact]
        public void FbdDescribesTheBookBesideIt()
        {
            string dir = TestData.NewFolder();
            string pdf = TestData.Write(dir, "book.pdf", "%PDF-1.4");
            TestData.Write(dir, "book.fbd", TestData.Fb2("Пдф", "Иван Петров", ""));
            TestData.Write(dir, "lonely.fbd", TestData.Fb2("Один", "Иван Петров", ""));
            fscanner.DoPath(dir, false, Add, true);
            BookFile bf = books.Single(b => b.fError == 0);
            // The PDF text "%PDF-1.4" is 8 bytes, which gives the expected size.
            Assert.Equal(new object[] { "Пдф", pdf, "pdf", 8, FileScanner.getMd5HashFile(pdf) }, new object[] { bf.Title, bf.FileName, bf.Format, bf.FileSize, bf.FileMD5 });
            // lonely.fbd has no sibling, so it is handed on with an error and this message.
            Assert.Contains("lonely.fbd: " + "отсутствует связанный fbd-файл", errors);
        }

        [Fact]
        public void BrokenBooksAreHandedOnWithError()
        {
            string dir = TestData.NewFolder();
            // Truncated XML fails to load and gives error 1. A file without description gives
            // error 2.
            TestData.Write(dir, "broken.fb2", "<FictionBook><description>");
            TestData.Write(dir, "nodesc.fb2", "<FictionBook><body/></FictionBook>");
            // The callback throws for both books, and the walk still finishes.
            fscanner.DoPath(dir, false, bf => { books.Add(bf); throw new Exception("callback"); }, true);
            Assert.Equal(2, books.Count);
            Assert.All(books, b => Assert.True(b.fError > 0 && !b.Valid));
            Assert.Contains("nodesc.fb2: нет словесного описания файла", errors);
            Assert.Equal(2, errors.Count(e => e.EndsWith("callback")));
            Assert.Equal(FileScannerState.Finish, fscanner.State);
        }

        [Fact]
        public void CancelStopsBeforeTheNextFile()
        {
            string dir = TestData.NewFolder();
            for (int i = 0; i < 3; i++)
                TestData.Write(dir, i + ".fb2", TestData.Fb2("Т" + i, "Иван Петров", i.ToString()));
            List<bool> logs = new List<bool>();
            fscanner.OnLogFile = (f, a, isstart) => logs.Add(isstart);
            // Cancelling inside the first callback still logs that book's end, then stops before
            // the second file starts.
            fscanner.DoPath(dir, false, bf => { books.Add(bf); fscanner.State = FileScannerState.Cancel; return true; }, true);
            Assert.Single(books);
            Assert.Equal(new[] { true, false }, logs);
            Assert.Equal(FileScannerState.Cancel, fscanner.State);
        }

        [Fact]
        public void CollectionIsFilledAndUpdated()
        {
            Scanner sc = TestData.NewScanner();
            string dir = TestData.NewFolder();
            string a = TestData.Write(dir, "a.fb2", TestData.Fb2("Книга", "Иван Петров", "Текст"));
            // b differs from a only by an added date, so it has the same body.
            string b = TestData.Write(dir, "b.fb2", TestData.Fb2("Книга", "Иван Петров", "Текст").Replace("<lang>", "<date>2000</date><lang>"));
            TestData.Write(dir, "c.fb2", TestData.Fb2("Другая", "Пётр Иванов", "Другой текст"));
            sc.ReFillBookCollection(dir, true);
            Assert.Equal(3, sc.db.GetBookCount());
            // The test expects two rows while a and b share title, author and body.
            sc.db.RetrieverMain.Refresh();
            Assert.Equal(2, sc.db.RetrieverMain.RowCount);

            int ida = TestData.BookId(sc.db, a, "");
            DateTime upd = sc.db.GetBookData(ida, DBDataMode.Main).FileDate;
            // Rewriting b gives it new content. A rescan is expected to update that record rather
            // than add one, and to leave a's stored date as it was.
            TestData.Write(dir, "b.fb2", TestData.Fb2("Новое", "Иван Петров", "Новый текст"));
            sc.ReFillBookCollection(dir, true);
            Assert.Equal(3, sc.db.GetBookCount());
            Assert.Equal(upd, sc.db.GetBookData(ida, DBDataMode.Main).FileDate);
            Assert.Equal("Новое", sc.db.GetBookData(TestData.BookId(sc.db, b, ""), DBDataMode.Main).Title);
            sc.db.RetrieverMain.Refresh();
            // Once b differs, no rows are expected.
            Assert.Equal(0, sc.db.RetrieverMain.RowCount);
            sc.db.Disconnect();
        }

        [Fact]
        public void ScannedBooksAreComparedWithTheCollection()
        {
            Scanner sc = TestData.NewScanner();
            string coll = TestData.NewFolder(), inp = TestData.NewFolder();
            TestData.Write(coll, "a.fb2", TestData.Fb2("Книга", "Иван Петров", "Текст"));
            TestData.Write(inp, "same.fb2", TestData.Fb2("Книга", "Иван Петров", "Текст"));
            TestData.Write(inp, "new.fb2", TestData.Fb2("Новая", "Пётр Иванов", "Новый"));
            TestData.Write(inp, "new2.fb2", TestData.Fb2("Новая", "Пётр Иванов", "Новый 2"));
            TestData.Write(inp, "other.fb2", TestData.Fb2("Другая", "Анна Сидорова", "Другой"));
            TestData.Write(inp, "body.fb2", TestData.Fb2("Иная", "Иван Петров", "Текст"));
            TestData.Write(inp, "body2.fb2", TestData.Fb2("Иная", "Иван Петров", "Текст"));
            sc.ReFillBookCollection(coll, true);
            sc.ScanBook(inp, true);
            // The expected results: same title and author but a different body gives NewWarn, and
            // the same body under another title gives DifDesc.
            sc.FillLikeBooks(DBDataMode.Scan, false);
            FbDataDoubleRetriever r = sc.db.RetrieverScan;
            Dictionary<string, BookWorkResult> res = TestData.Results(r, sc.db.CacheScan);
            Assert.Equal(6, res.Count);
            Assert.Equal(BookWorkResult.New, res["other.fb2"]);
            Assert.Equal(BookWorkResult.NewWarn, res["new.fb2"]);
            Assert.Equal(BookWorkResult.NewWarn, res["new2.fb2"]);
            Assert.Equal(BookWorkResult.Equal, res["same.fb2"]);
            Assert.Equal(BookWorkResult.DifDesc, res["body.fb2"]);
            // the new-version band's own condition leaves the descriptions band whole
            r.FilterMask = FbDataDoubleRetriever.FilterMaskDifDesc | FbDataDoubleRetriever.FilterMaskNewVer;
            Assert.Equal(new[] { "body.fb2", "body2.fb2" }, TestData.Results(r, sc.db.CacheScan).Keys);
            sc.db.Disconnect();
        }
    }
}
