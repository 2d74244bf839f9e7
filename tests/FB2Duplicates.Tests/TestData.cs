/*
 * Supplies test fixtures: unique temporary folders, program folders holding the schema and a link
 * to the Firebird client, connected scanners, minimal FB2 texts, a reader that turns the double
 * list into file name to result pairs, and lookups of book ids by file. Parallel test runs are
 * disabled for the assembly because MainForm.ProgramPath is static and the window tests change it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using FileScannerLib;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FB2Duplicates.Tests
{
    /// <summary>
    /// A temporary folder with the schema and the Firebird client link, as beside the built program.
    /// </summary>
    public static class TestData
    {
        public static string NewFolder()
        {
            // A GUID in the name keeps folders from separate tests apart.
            string dir = Path.Combine(Path.GetTempPath(), "fb2d_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        public static string DbFolder()
        {
            string dir = NewFolder();
            string bin = AppDomain.CurrentDomain.BaseDirectory;
            Directory.CreateDirectory(Path.Combine(dir, "SQL"));
            File.Copy(Path.Combine(bin, "SQL", "create_data.sql"), Path.Combine(dir, "SQL", "create_data.sql"));
            // The client library is linked rather than copied, and WaitForExit makes sure the link
            // exists before a connection is opened.
            Process.Start("ln", "-s \"" + Path.Combine(bin, "Client64\\fbembed.dll") + "\" \"" + Path.Combine(dir, "Client64\\fbembed.dll") + "\"").WaitForExit();
            return dir;
        }

        public static Scanner NewScanner()
        {
            Scanner sc = new Scanner();
            // Each scanner connects to a folder of its own, so every call starts with an empty
            // database.
            sc.db.Connect(DbFolder());
            return sc;
        }

        /// <summary>
        /// A tiny FB2 text; body gives the book's text, extra goes into title-info.
        /// </summary>
        public static string Fb2(string title, string author, string body, string docid = "", string version = "1.0", string extra = "")
        {
            // The author string must hold at least two space-separated words. a[0] becomes the
            // first name, a[1] the last name, and any further words are dropped.
            string[] a = author.Split(' ');
            return "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<FictionBook xmlns=\"http://www.gribuser.ru/xml/fictionbook/2.0\"><description><title-info>" +
                "<genre>sf</genre><author><first-name>" + a[0] + "</first-name><last-name>" + a[1] + "</last-name></author>" +
                "<book-title>" + title + "</book-title><lang>ru</lang>" + extra + "</title-info>" +
                "<document-info><id>" + docid + "</id><version>" + version + "</version></document-info></description>" +
                "<body><p>" + body + "</p></body></FictionBook>";
        }

        /// <summary>
        /// The listed books, read through the cache as the main window reads them: file name to result.
        /// </summary>
        public static Dictionary<string, BookWorkResult> Results(FbDataDoubleRetriever r, Cache c)
        {
            // The retriever is refreshed and the cache cleared first, so rows cached under an
            // earlier filter mask are not read.
            r.Refresh();
            c.Clear();
            Dictionary<string, BookWorkResult> res = new Dictionary<string, BookWorkResult>();
            for (int i = 0; i < r.RowCount; i++)
            {
                int[] v = new int[3];
                for (int j = 0; j < 3; j++)
                    int.TryParse(c.RetrieveElement(i, 4 + j), out v[j]);
                // Keys are bare file names, so two listed files with the same name in different
                // folders would share one entry. Any error value other than "0" in column 1
                // overrides the band.
                res[Path.GetFileName(c.RetrieveElement(i, 2))] = c.RetrieveElement(i, 1) != "0" ? BookWorkResult.Error : r.GetBookWorkResult(v[0], v[1], v[2]);
            }
            return res;
        }

        public static int BookId(DBWork db, string file, string inarc)
        {
            int id;
            string fmd5, bmd5;
            // Only the id is returned, and the two MD5 values are discarded.
            db.BookExists(file, inarc, out id, out fmd5, out bmd5);
            return id;
        }

        public static string Write(string dir, string name, string text, Encoding enc = null)
        {
            string fn = Path.Combine(dir, name);
            // UTF-8 is written without a byte order mark unless another encoding is given.
            File.WriteAllText(fn, text, enc ?? new UTF8Encoding(false));
            return fn;
        }
    }
}
