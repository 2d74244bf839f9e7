using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using FileScannerLib;
using Xunit;

namespace FB2Duplicates.Tests
{
    public class LibraryTests
    {
        [Fact]
        public void SoundCodesMatchNameVariants()
        {
            Assert.Contains("474659", DaitchMokotoffLib.DaitchMokotoff.Soundex("Schwarzenegger"));
            Assert.False(BookFile.FindCommonStrIn(DaitchMokotoffLib.DaitchMokotoff.Soundex("Иванов"), DaitchMokotoffLib.DaitchMokotoff.Soundex("Петров")));
            Assert.True(BookFile.FindCommonStrIn(DaitchMokotoffLib.DaitchMokotoff.Soundex("Иванов"), DaitchMokotoffLib.DaitchMokotoff.Soundex("Ivanov")));
        }

        [Fact]
        public void BookIsStoredAndReadBackWhole()
        {
            Scanner sc = TestData.NewScanner();
            BookFile bf = new BookFile();
            bf.Title = "Заголовок"; bf.SrcTitle = "Title"; bf.Date = "2001"; bf.Lang = "ru"; bf.SrcLang = "en";
            bf.DocID = "doc-1"; bf.DocDate = new DateTime(2005, 3, 4); bf.Version = "1.5"; bf.Publisher = "Изд";
            bf.Pub_City = "Город"; bf.Pub_Year = "2002"; bf.FileMD5 = "f1"; bf.BodyMD5 = "b1"; bf.Format = "fb2";
            bf.FileName = "/x/a.zip"; bf.FNameInArc = "a.fb2"; bf.FileDate = new DateTime(2010, 1, 2, 3, 4, 5); bf.FileSize = 123;
            bf.Valid = true; bf.Annotation = "Аннотация"; bf.Coverpage = System.Text.Encoding.Unicode.GetBytes("cover");
            bf.lstGenges.Add(new BookGenre("sf", 60)); bf.lstGenges.Add(new BookGenre("det", 40));
            bf.lstAuthors.Add(new BookPerson("Иван", "Петров", "", "", "", ""));
            bf.lstSrcAuthors.Add(new BookPerson("John", "Smith", "", "", "", ""));
            bf.lstDocAuthors.Add(new BookPerson("", "", "", "nick", "", ""));
            bf.lstTranslaters.Add(new BookPerson("Анна", "Сидорова", "", "", "", ""));
            bf.lstSeries.Add(new BookSeries("Серия", 2)); bf.lstSrcSeries.Add(new BookSeries("Series", -1));
            bf.lstISBN.Add("5-1-2");
            Assert.True(sc.db.InsertBook(bf, DBDataMode.Main, true));

            BookFile rd = sc.db.GetBookData(bf.id, DBDataMode.Main);
            Assert.Equal(0, rd.fError);
            BookFileCompareResult cr = BookFile.Compare(bf, rd);
            foreach (CompareResult3 r in new[] { cr.Title, cr.SrcTitle, cr.Date, cr.Lang, cr.SrcLang, cr.DocId, cr.DocDate, cr.Version,
                cr.Publisher, cr.Pub_City, cr.Pub_Year, cr.FileMD5, cr.BodyMD5, cr.FileDate, cr.FileSize, cr.Format, cr.Coverpage })
                Assert.Equal(CompareResult3.Equal, r);
            foreach (CompareResult3[,] r in new[] { cr.Genres, cr.Authors, cr.SrcAuthors, cr.DocAuthors, cr.Translaters, cr.Series, cr.SrcSeries, cr.ISBN })
                foreach (CompareResult3 x in r)
                    Assert.Equal(CompareResult3.Equal, x);
            Assert.Equal(new[] { "/x/a.zip", "a.fb2", "Аннотация" }, new[] { rd.FileName, rd.FNameInArc, rd.Annotation });
            Assert.True(rd.Valid);
            sc.db.Disconnect();
        }
    }
}
