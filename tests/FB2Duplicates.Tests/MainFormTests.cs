/*
 * Drives the main window headless through the calls its menus would make, each test on a new
 * program folder and database. Open sets MainForm.ProgramPath before constructing the form,
 * because the form takes its database and settings file from there. Tests that raise confirmations
 * start the AnswerYes timer and then pump messages with WaitFor until a background result shows.
 * External viewers and compare programs are small shell scripts whose effects on files are checked
 * afterwards. Each test closes the form, which saves settings and releases the database.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using FileScannerLib;
using FB2Duplicates.Properties;
using Xunit;

namespace FB2Duplicates.Tests
{
    /// <summary>
    /// The main window as Program starts it, in a new program folder (under the test host
    /// Application.StartupPath is the host's folder).
    /// </summary>
    public class MainFormTests
    {
        static MainForm Open()
        {
            // ProgramPath is static, so it must be set before the form is constructed and before
            // any other test opens one.
            MainForm.ProgramPath = TestData.DbFolder();
            MainForm form = new MainForm();
            form.Show();
            return form;
        }

        [Fact]
        public void OpensNewDatabaseAndSavesSettingsOnClose()
        {
            MainForm form = Open();
            // Opening on an empty folder creates the database file from the copied schema.
            Assert.True(File.Exists(Path.Combine(MainForm.ProgramPath, "FB2DOUBLES.FDB")));
            Assert.Equal(Resources.CaptionModeMain, form.Text);
            Assert.Equal(0, form.dgvBooks.RowCount);
            form.settings.ScanPath = "/tmp/новые";
            form.settings.bTranslit = true;
            form.Close();
            // the database is detached on close, not left in the client's pool: it can be dropped
            FirebirdSql.Data.FirebirdClient.FbConnection.DropDatabase(form.scanner.db.CurConnection.ConnectionString);

            AppSettings rd = new AppSettings();
            rd.LoadFromFile(MainForm.SettingsFile);
            Assert.Equal("/tmp/новые", rd.ScanPath);
            Assert.True(rd.bTranslit);
            // bExtractToMem, never set by the test, is also read back as true.
            Assert.True(rd.bExtractToMem);
        }

        [Fact]
        public void ScanShowsBooksResultsAndDoublesAndFilterNarrows()
        {
            string coll = TestData.NewFolder(), scan = TestData.NewFolder();
            TestData.Write(coll, "a.fb2", TestData.Fb2("Сад", "Иван Петров", "текст"));
            TestData.Write(scan, "a2.fb2", TestData.Fb2("Сад", "Иван Петров", "текст"));
            TestData.Write(scan, "b.fb2", TestData.Fb2("Лес", "Анна Сидорова", "другой текст"));
            MainForm form = Open();
            form.settings.CollectionPath = coll;
            form.settings.ScanPath = scan;
            // The collection must be loaded before scanning so that a2.fb2 can be matched against
            // a.fb2.
            form.UpdateCollection();
            form.ScanBooks();

            Assert.Equal(Resources.CaptionModeScan, form.Text);
            Assert.Equal(2, form.dgvBooks.RowCount);
            // Column 0 holds the full path and column 2 the status text.
            Assert.Equal(Path.Combine(scan, "a2.fb2"), form.dgvBooks[0, 0].Value);
            Assert.Equal(Resources.stBookEqual, form.dgvBooks[2, 0].Value);
            Assert.Equal(Resources.stBookNew, form.dgvBooks[2, 1].Value);
            // Selecting a row fills the doubles grid and the compare grid for that book.
            form.dgvBooks.CurrentCell = form.dgvBooks[0, 0];
            Assert.Equal(1, form.dgvDoubles.RowCount);
            Assert.Equal(Path.Combine(coll, "a.fb2"), form.dgvDoubles[0, 0].Value);
            Assert.Equal(Resources.stBookEqual, form.dgvDoubles[2, 0].Value);
            // Each compare row gives the field label, then the value from each of the two books.
            Assert.Equal(new object[] { Resources.stTitle, "Сад", "Сад" }, new[] { form.dgvCompare[0, 0].Value, form.dgvCompare[1, 0].Value, form.dgvCompare[2, 0].Value });

            form.SetFilter(FbDataDoubleRetriever.FilterMaskNew);
            Assert.Equal(1, form.dgvBooks.RowCount);
            Assert.Equal(Path.Combine(scan, "b.fb2"), form.dgvBooks[0, 0].Value);
            form.Close();
        }

        [Fact]
        public void PairMarkedDifferentLeavesList()
        {
            string coll = TestData.NewFolder();
            TestData.Write(coll, "a.fb2", TestData.Fb2("Сад", "Иван Петров", "текст"));
            // Same title and author with different text makes the two books doubles of each other.
            TestData.Write(coll, "b.fb2", TestData.Fb2("Сад", "Иван Петров", "другой текст"));
            MainForm form = Open();
            form.settings.CollectionPath = coll;
            form.UpdateCollection();
            form.FindDoubles();
            Assert.Equal(2, form.dgvBooks.RowCount);

            form.dgvBooks.CurrentCell = form.dgvBooks[0, 1];
            Assert.Equal(1, form.dgvDoubles.RowCount);
            // Marking the pair different removes both books, since neither has another double.
            form.MarkDiffer(true);
            Assert.Equal(0, form.dgvBooks.RowCount);
            form.Close();
        }
        /// <summary>
        /// Answers every message box with its first button (Yes, OK) while the job runs.
        /// </summary>
        static Timer AnswerYes()
        {
            // A Windows Forms timer ticks on the UI thread, so it fires only while a modal box or
            // DoEvents pumps messages.
            Timer t = new Timer { Interval = 100 };
            t.Tick += delegate
            {
                // The box is found by type name, and its first control is clicked as the Yes or OK
                // answer.
                Form f = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.GetType().Name == "MessageBoxForm");
                if (f != null)
                    ((Button)f.Controls[0]).PerformClick();
            };
            t.Start();
            return t;
        }

        static void WaitFor(Func<bool> done)
        {
            // The check is retried up to 200 times at 50 ms, about ten seconds, and messages are
            // pumped each time.
            for (int i = 0; i < 200 && !done(); i++)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(50);
            }
        }

        static string Script(string text)
        {
            string fn = TestData.Write(TestData.NewFolder(), "prog.sh", "#!/bin/sh\n" + text + "\n");
            // The test waits for chmod to finish so the script is executable before anything runs
            // it.
            System.Diagnostics.Process.Start("chmod", "+x " + fn).WaitForExit();
            return fn;
        }

        /// <summary>
        /// A collection of a.fb2 and b.fb2 inside books.zip, and c.fb2 beside it.
        /// </summary>
        static MainForm Collection(out string coll)
        {
            coll = TestData.NewFolder();
            string a = TestData.Write(coll, "a.fb2", TestData.Fb2("Сад", "Иван Петров", "текст"));
            string b = TestData.Write(coll, "b.fb2", TestData.Fb2("Сад", "Иван Петров", "дом"));
            // a.fb2 and b.fb2 are packed into books.zip and the loose files deleted, so these two
            // books exist only inside the archive.
            using (ICSharpCode.SharpZipLib.Zip.ZipFile zf = ICSharpCode.SharpZipLib.Zip.ZipFile.Create(Path.Combine(coll, "books.zip")))
            {
                zf.BeginUpdate();
                zf.Add(a, "a.fb2");
                zf.Add(b, "b.fb2");
                zf.CommitUpdate();
            }
            File.Delete(a);
            File.Delete(b);
            TestData.Write(coll, "c.fb2", TestData.Fb2("Лес", "Анна Сидорова", "лес"));
            MainForm form = Open();
            form.settings.CollectionPath = coll;
            // A separate backup folder lets tests check the archive as it was before a change.
            form.settings.BackupPath = TestData.NewFolder();
            form.UpdateCollection();
            return form;
        }

        [Fact]
        public void EditedCopyIsWrittenBackIntoArchive()
        {
            string coll;
            MainForm form = Collection(out coll);
            string zip = Path.Combine(coll, "books.zip");
            int id = TestData.BookId(form.scanner.db, zip, "a.fb2");
            // The viewer script rewrites the title in whatever file it is handed.
            form.settings.ExternalViewer = Script("sed -i 's/Сад/Пруд/' \"$1\"");
            Timer t = AnswerYes();
            form.ViewBook(id, DBDataMode.Main);
            // The database title changes only after the edited copy has been written back, so the
            // test waits for it.
            WaitFor(() => form.scanner.db.GetBookData(id, DBDataMode.Main).Title == "Пруд");
            t.Stop();
            Assert.Equal("Пруд", form.scanner.db.GetBookData(id, DBDataMode.Main).Title);
            Assert.Equal("Пруд", form.scanner.fscanner.ReadBook(zip, "a.fb2", true).Title);
            // The backup holds the archive from before the edit.
            Assert.Equal("Сад", form.scanner.fscanner.ReadBook(Path.Combine(form.settings.BackupPath, "books.zip"), "a.fb2", true).Title);
            form.Close();
        }

        [Fact]
        public void CompareRunsOnCopiesAndMissingFileIsMarked()
        {
            string coll;
            MainForm form = Collection(out coll);
            string log = Path.Combine(TestData.NewFolder(), "log");
            // The compare script writes both files it receives into the log, so both bodies must
            // appear.
            form.settings.ComparePath = Script("cat \"$1\" \"$2\" > " + log);
            form.CompareBooks();
            // The program runs outside the test, so the test waits until the log has content.
            WaitFor(() => File.Exists(log) && new FileInfo(log).Length > 0);
            Assert.Contains("<p>текст</p>", File.ReadAllText(log));
            Assert.Contains("<p>дом</p>", File.ReadAllText(log));

            int id = TestData.BookId(form.scanner.db, Path.Combine(coll, "c.fb2"), "");
            // The file is removed behind the database's back, so viewing it must fail.
            File.Delete(Path.Combine(coll, "c.fb2"));
            Timer t = AnswerYes();
            form.ViewBook(id, DBDataMode.Main);
            t.Stop();
            Assert.True(form.scanner.db.GetBookData(id, DBDataMode.Main).fError > 0);
            // The failed book's status in the grid becomes the error text.
            Assert.Contains(Resources.stBookError, Enumerable.Range(0, form.dgvBooks.RowCount).Select(i => form.dgvBooks[2, i].Value));
            form.Close();
        }

        [Fact]
        public void DeletedBookLeavesArchiveAndCollection()
        {
            string coll;
            MainForm form = Collection(out coll);
            string zip = Path.Combine(coll, "books.zip");
            Timer t = AnswerYes();
            form.DeleteBook(TestData.BookId(form.scanner.db, zip, "b.fb2"), DBDataMode.Main);
            t.Stop();
            Assert.Equal(2, form.scanner.db.GetBookCount());
            // An fError of 1 reading b.fb2 from the archive shows the entry is gone, while the
            // backup copy still has it.
            Assert.Equal(1, form.scanner.fscanner.ReadBook(zip, "b.fb2", true).fError);
            Assert.Equal("Сад", form.scanner.fscanner.ReadBook(Path.Combine(form.settings.BackupPath, "books.zip"), "b.fb2", true).Title);
            form.Close();
        }

        [Fact]
        public void ScannedBookIsCopiedIntoCollectionUnderTemplateName()
        {
            string coll;
            MainForm form = Collection(out coll);
            form.settings.ScanPath = TestData.NewFolder();
            TestData.Write(form.settings.ScanPath, "new.fb2", TestData.Fb2("Новая книга", "Петр Иванов", "новая"));
            form.settings.CopyPath = coll;
            // The template is taken from the test build output, and transliteration with space
            // replacement shapes the name below.
            form.settings.fnTemplate = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Template", "default.tmpl");
            form.settings.bTranslit = form.settings.bReplaceSpace = true;
            form.ScanBooks();
            form.CopyToCollection(1);
            string copy = Path.Combine(coll, "Ivanov_Petr_-_Novaya_kniga.fb2");
            Assert.True(File.Exists(copy), string.Join(",", Directory.GetFiles(coll)));
            Assert.True(TestData.BookId(form.scanner.db, copy, "") > 0);
            // After copying, the scanned book's status becomes Updated.
            Assert.Equal(Resources.stBookUpdated, form.dgvBooks[2, 0].Value);
            form.Close();
        }

        [Fact]
        public void CollectionIsCleared()
        {
            string coll;
            MainForm form = Collection(out coll);
            Timer t = AnswerYes();
            // Clearing asks for confirmation, which AnswerYes answers.
            form.ClearCollection();
            t.Stop();
            Assert.Equal(0, form.scanner.db.GetBookCount());
            form.Close();
        }
    }
}
