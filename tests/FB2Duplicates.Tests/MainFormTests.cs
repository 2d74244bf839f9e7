using System.IO;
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
            MainForm.ProgramPath = TestData.DbFolder();
            MainForm form = new MainForm();
            form.Show();
            return form;
        }

        [Fact]
        public void OpensNewDatabaseAndSavesSettingsOnClose()
        {
            MainForm form = Open();
            Assert.True(File.Exists(Path.Combine(MainForm.ProgramPath, "FB2DOUBLES.FDB")));
            Assert.Equal(Resources.CaptionModeMain, form.Text);
            Assert.Equal(0, form.dgvBooks.RowCount);
            form.settings.ScanPath = "/tmp/новые";
            form.settings.bTranslit = true;
            form.Close();

            AppSettings rd = new AppSettings();
            rd.LoadFromFile(MainForm.SettingsFile);
            Assert.Equal("/tmp/новые", rd.ScanPath);
            Assert.True(rd.bTranslit);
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
            form.UpdateCollection();
            form.ScanBooks();

            Assert.Equal(Resources.CaptionModeScan, form.Text);
            Assert.Equal(2, form.dgvBooks.RowCount);
            Assert.Equal(Path.Combine(scan, "a2.fb2"), form.dgvBooks[0, 0].Value);
            Assert.Equal(Resources.stBookEqual, form.dgvBooks[2, 0].Value);
            Assert.Equal(Resources.stBookNew, form.dgvBooks[2, 1].Value);
            form.dgvBooks.CurrentCell = form.dgvBooks[0, 0];
            Assert.Equal(1, form.dgvDoubles.RowCount);
            Assert.Equal(Path.Combine(coll, "a.fb2"), form.dgvDoubles[0, 0].Value);
            Assert.Equal(Resources.stBookEqual, form.dgvDoubles[2, 0].Value);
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
            TestData.Write(coll, "b.fb2", TestData.Fb2("Сад", "Иван Петров", "другой текст"));
            MainForm form = Open();
            form.settings.CollectionPath = coll;
            form.UpdateCollection();
            form.FindDoubles();
            Assert.Equal(2, form.dgvBooks.RowCount);

            form.dgvBooks.CurrentCell = form.dgvBooks[0, 1];
            Assert.Equal(1, form.dgvDoubles.RowCount);
            form.MarkDiffer(true);
            Assert.Equal(0, form.dgvBooks.RowCount);
            form.Close();
        }
    }
}
