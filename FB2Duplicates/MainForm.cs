/*
 * Runs the duplicate-finding jobs and shows their results for either the collection (Main) or the
 * scanned new books (Scan); mode chooses which retriever and cache feed the views. RunWork
 * executes each job on the UI thread, with the toolbar's Go button doubling as Stop. dgvBooks is a
 * virtual grid filled from the cache. Its selection drives dgvDoubles, which lists candidate
 * doubles, and dgvDoubles' selection drives dgvCompare, a field-by-field comparison coloured by
 * CompareResult3. The filling flag stops these selection chains while grids are being rebuilt. The
 * file actions extract temporary copies for external programs and write back any copy that was
 * changed when the program closes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using FileScannerLib;
using BookNameMacroLib;
using FB2Duplicates.Properties;

namespace FB2Duplicates
{
    public partial class MainForm : Form
    {
        // Both indexed by BookWorkResult; the mask bits are named one by one, since the enum
        // cannot be cast to them.
        static readonly int[] FilterBits = { FbDataDoubleRetriever.FilterMaskNew, FbDataDoubleRetriever.FilterMaskNewWarn,
            FbDataDoubleRetriever.FilterMaskNewVer, FbDataDoubleRetriever.FilterMaskNewVerWarn, FbDataDoubleRetriever.FilterMaskUpdated,
            FbDataDoubleRetriever.FilterMaskDifDesc, FbDataDoubleRetriever.FilterMaskDiffer, FbDataDoubleRetriever.FilterMaskOldVer,
            FbDataDoubleRetriever.FilterMaskEqual, FbDataDoubleRetriever.FilterMaskError };
        /// <summary>
        /// The constructor pairs ResultTexts[i] with FilterBits[i] for each filter menu item, and
        /// grid cells index this array by casting a BookWorkResult, so the entries must keep the
        /// enum's order.
        /// </summary>
        static readonly string[] ResultTexts = { Resources.stBookNew, Resources.stBookNewWarn, Resources.stBookNewVer,
            Resources.stBookNewVerWarn, Resources.stBookUpdated, Resources.stBookDescDiffer, Resources.stBookDiffer,
            Resources.stBookOldVer, Resources.stBookEqual, Resources.stBookError };
        // Indexed by CompareResult3: NotEqual, Equal, Like, EqualNoOrder, LikeNoOrder
        static readonly Color[] CompareColors = { Color.MistyRose, Color.PaleGreen, Color.LightYellow, Color.Honeydew, Color.LemonChiffon };

        /// <summary>
        /// Owns the database through scanner.db; CatalogForm receives the same DBWork instance.
        /// </summary>
        internal Scanner scanner = new Scanner();
        internal AppSettings settings = new AppSettings();
        FormSettings formsettings = new FormSettings();
        ExternalProcessesList extprocesses = new ExternalProcessesList();
        /// <summary>
        /// Chooses the retriever and cache used by the Retriever and BookCache properties, and the
        /// data set that the current book's id belongs to.
        /// </summary>
        DBDataMode mode = DBDataMode.Main;
        /// <summary>
        /// True while RunWork is inside the job; btnGo_Click and the closing handler read it to
        /// decide between stopping and starting or closing.
        /// </summary>
        bool running;
        /// <summary>
        /// Set by StopWork and reset at the start of each job; ScanBooks and RunWork check it after
        /// the work returns.
        /// </summary>
        bool cancelled;
        /// <summary>
        /// Number of finished files counted by LogFile; reset to zero at the start of each job.
        /// </summary>
        int filecount;
        bool filling;   // the lists are being refilled or disposed: their selection events wait
        /// <summary>
        /// The "set all" filter item; it has no mask bit of its own and is skipped when the mask is
        /// built.
        /// </summary>
        ToolStripItem miFilterAll;

        // The program's folder, where the database, its client and the settings file lie.
        internal static string ProgramPath = Application.StartupPath;

        internal static string SettingsFile
        {
            // The settings file sits beside the program, in ProgramPath.
            get { return Path.Combine(ProgramPath, "settings.xml"); }
        }

        FbDataDoubleRetriever Retriever
        {
            // Retriever and BookCache switch on the same mode value, so the cache always reads
            // from the retriever that matches the current view.
            get { return mode == DBDataMode.Main ? scanner.db.RetrieverMain : scanner.db.RetrieverScan; }
        }

        Cache BookCache
        {
            get { return mode == DBDataMode.Main ? scanner.db.CacheMain : scanner.db.CacheScan; }
        }

        public MainForm()
        {
            InitializeComponent();
            // Settings are loaded before bViewDifferent is copied to the toolbar button further
            // down.
            settings.LoadFromFile(SettingsFile);
            Location = formsettings.FormLocation;
            Size = formsettings.FormSize;
            scanner.fscanner.OnLogFile = LogFile;
            // The callback is posted with BeginInvoke so that ProcessClosed, which shows dialogs
            // and refreshes grids, runs on this window's thread.
            extprocesses.procclosed = ep => BeginInvoke(new Action<ExtProcess>(ProcessClosed), ep);
            // Index 1 selects scanning new books as the default job.
            cbJob.SelectedIndex = 1;
            btnViewDiffer.Checked = settings.bViewDifferent;
            for (int i = 0; i < FilterBits.Length; i++)
            {
                ToolStripMenuItem mi = new ToolStripMenuItem(ResultTexts[i], null, miFilter_Click);
                // Every item starts checked, which gives the full mask; Tag carries the bit that
                // miFilter_Click ORs into the mask.
                mi.Checked = mi.CheckOnClick = true;
                mi.Tag = FilterBits[i];
                ddFilter.DropDownItems.Add(mi);
            }
            miFilterAll = ddFilter.DropDownItems.Add(Resources.stFilterSetAll, null, miFilter_Click);
        }

        private void MainForm_Load(object sender, EventArgs e)
        {
            if (formsettings.frmWindowMaximized)
                WindowState = FormWindowState.Maximized;
            // Splitter distances are restored in Load rather than in the constructor, after the
            // window state has been set.
            splitMain.SplitterDistance = formsettings.LeftWinWidth;
            splitLeft.SplitterDistance = formsettings.HorSplitterDistance;
            splitRight.SplitterDistance = formsettings.PanelMainRHeght;
            try
            {
                // If the connection fails, the window reports the error and closes, and nothing
                // further is set up.
                scanner.db.Connect(ProgramPath);
            }
            catch (Exception ex)
            {
                MessageBox.Show(Resources.stDBOpenError + "\n" + ex.Message, Resources.stError);
                Close();
                return;
            }
            // The view-differ flag is applied only to the Main retriever; the Scan retriever is
            // not given it.
            scanner.db.RetrieverMain.ViewDiffer = settings.bViewDifferent;
            SetMode(DBDataMode.Main);
        }

        private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // A job runs inside this window's message loop: stop it and let it end first.
            if (running)
            {
                // A running job only gets a stop request here and the close is refused; the window
                // stays open, and a later close after the job has finished goes through.
                StopWork();
                e.Cancel = true;
                return;
            }
            // Temporary copies still open in external programs could no longer be written back, so
            // closing needs a Yes first.
            if (extprocesses.processes.Count > 0 &&
                MessageBox.Show(Resources.stErrNotClosedFiles, Resources.stConfirm, MessageBoxButtons.YesNo) != DialogResult.Yes)
            {
                e.Cancel = true;
                return;
            }
            // When the window is maximized or minimized, RestoreBounds supplies the normal
            // position and size, so that is what is saved.
            Rectangle r = WindowState == FormWindowState.Normal ? Bounds : RestoreBounds;
            formsettings.FormLocation = r.Location;
            formsettings.FormSize = r.Size;
            formsettings.frmWindowMaximized = WindowState == FormWindowState.Maximized;
            formsettings.LeftWinWidth = splitMain.SplitterDistance;
            formsettings.HorSplitterDistance = splitLeft.SplitterDistance;
            formsettings.PanelMainRHeght = splitRight.SplitterDistance;
            formsettings.Save();
            settings.SaveToFile(SettingsFile);
            // Raised before Disconnect so that selection events from grids being torn down do not
            // query the closed database.
            filling = true;
            scanner.db.Disconnect();
        }

        #region Jobs

        internal void UpdateCollection()
        {
            if (!Directory.Exists(settings.CollectionPath))
            {
                MessageBox.Show(Resources.stCollPathNotExistsError, Resources.stError);
                return;
            }
            // Runs with an empty status text; LogFile fills the status line as files finish.
            RunWork("", delegate { scanner.ReFillBookCollection(settings.CollectionPath, settings.bExtractToMem); });
        }

        internal void ScanBooks()
        {
            if (!Directory.Exists(settings.ScanPath))
            {
                MessageBox.Show(Resources.stInpPathNotExistsError, Resources.stError);
                return;
            }
            RunWork("", delegate
            {
                // Doubles are matched only when the scan was not cancelled. SetMode(Scan) below
                // runs in either case and refreshes the grids a second time, now for the Scan set.
                scanner.ScanBook(settings.ScanPath, settings.bExtractToMem);
                if (!cancelled)
                    scanner.FillLikeBooks(DBDataMode.Scan, false);
            });
            SetMode(DBDataMode.Scan);
        }

        internal void FindDoubles()
        {
            RunWork(Resources.stFindDoubles, delegate { scanner.FillLikeBooks(DBDataMode.Main, false); });
        }

        /// <summary>
        /// Runs a job on this thread; the library keeps the window alive with Application.DoEvents.
        /// </summary>
        void RunWork(string status, Action work)
        {
            // Every toolbar item except btnGo is disabled so that the same button can act as Stop,
            // and the panels are disabled so the grids cannot be used mid-job. The finally block
            // restores them even if work throws, but the final status text and RefreshData run
            // only when work returns normally.
            running = true;
            cancelled = false;
            filecount = 0;
            lblStatus.Text = status;
            btnGo.Image = Resources.STOP;
            btnGo.Text = "Стоп";
            foreach (ToolStripItem item in toolStrip.Items)
                item.Enabled = item == btnGo;
            splitMain.Enabled = false;
            try
            {
                work();
            }
            finally
            {
                running = false;
                btnGo.Image = Resources.GO;
                btnGo.Text = "Пуск";
                foreach (ToolStripItem item in toolStrip.Items)
                    item.Enabled = true;
                splitMain.Enabled = true;
            }
            lblStatus.Text = cancelled ? Resources.stWorkCancel : Resources.stWorkEnd;
            RefreshData();
        }

        void StopWork()
        {
            // Returns at once after setting cancel flags on the scanner and the database objects;
            // control comes back to RunWork when work() returns.
            cancelled = true;
            scanner.fscanner.State = FileScannerState.Cancel;
            scanner.db.Stopping = true;
        }

        void LogFile(string sFileName, string sFNameInArc, bool isstart)
        {
            // Only end-of-file calls are counted; for example, the third call with isstart false
            // shows 3 through stCalcFiles.
            if (!isstart)
                lblStatus.Text = string.Format(Resources.stCalcFiles, ++filecount);
        }

        private void btnGo_Click(object sender, EventArgs e)
        {
            // Index 0 updates the collection, 1 scans new books, and any other index searches the
            // collection for doubles.
            if (running)
                StopWork();
            else if (cbJob.SelectedIndex == 0)
                UpdateCollection();
            else if (cbJob.SelectedIndex == 1)
                ScanBooks();
            else
                FindDoubles();
        }

        #endregion

        #region View

        internal void SetMode(DBDataMode m)
        {
            mode = m;
            Text = m == DBDataMode.Main ? Resources.CaptionModeMain : Resources.CaptionModeScan;
            btnModeMain.Checked = m == DBDataMode.Main;
            btnModeScan.Checked = m == DBDataMode.Scan;
            // Marking pairs as different is possible only in Main mode; MarkDiffer does not check
            // this itself.
            btnMarkDiffer.Enabled = btnUnmarkDiffer.Enabled = m == DBDataMode.Main;
            RefreshData();
        }

        internal void SetFilter(int mask)
        {
            // Both retrievers get the same mask, so switching mode keeps the filter; the label
            // stays empty only when the mask equals FilterMaskAll.
            scanner.db.RetrieverMain.FilterMask = scanner.db.RetrieverScan.FilterMask = mask;
            lblFilter.Text = Retriever.FilterMask == FbDataDoubleRetriever.FilterMaskAll ? "" : Resources.stFilterSet;
            RefreshData();
        }

        internal void RefreshData()
        {
            // The retriever is refreshed before the cache is cleared, so no stale page is served.
            // Setting RowCount to 0 before the real count drops every virtual row, so all cells
            // are requested again even when the count is unchanged. filling suppresses the
            // selection events this causes, and ShowDoubles then runs once explicitly.
            Retriever.Refresh();
            BookCache.Clear();
            filling = true;
            dgvBooks.RowCount = 0;
            dgvBooks.RowCount = Retriever.RowCount;
            filling = false;
            ShowDoubles();
        }

        int BookValue(int row, int column)
        {
            int v;
            // A value that does not parse, such as an empty cell, leaves v at 0.
            int.TryParse(BookCache.RetrieveElement(row, column), out v);
            return v;
        }

        /// <summary>
        /// Grid columns 0 and 1 map to page columns 2 and 3 (file name and name in archive); for
        /// example, grid column 1 reads FNAMEINARC. The result column shows the error text when
        /// ferror is above 0; otherwise it uses result, result_s and updated, read from page
        /// columns 4 to 6, to pick the BookWorkResult text.
        /// </summary>
        private void dgvBooks_CellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
        {
            // Page columns: id,ferror,FILENAME,FNAMEINARC,result,result_s,updated
            if (e.ColumnIndex < 2)
                e.Value = BookCache.RetrieveElement(e.RowIndex, e.ColumnIndex + 2);
            else if (BookValue(e.RowIndex, 1) > 0)
                e.Value = Resources.stBookError;
            else
                e.Value = ResultTexts[(int)Retriever.GetBookWorkResult(BookValue(e.RowIndex, 4), BookValue(e.RowIndex, 5), BookValue(e.RowIndex, 6))];
        }

        void ShowDoubles()
        {
            // filling keeps dgvDoubles_SelectionChanged from calling ShowPair for each row added;
            // ShowPair runs once at the end.
            filling = true;
            dgvDoubles.Rows.Clear();
            if (dgvBooks.CurrentRow != null)
            {
                int id = BookValue(dgvBooks.CurrentRow.Index, 0);
                // Doubles are always looked up in the collection; in Scan mode the book's doubles
                // among the other scanned books are added after them.
                AddDoubles(id, mode, DBDataMode.Main);
                if (mode == DBDataMode.Scan)
                    AddDoubles(id, DBDataMode.Scan, DBDataMode.Scan);
            }
            filling = false;
            ShowPair();
        }

        void AddDoubles(int id, DBDataMode mode1, DBDataMode mode2)
        {
            DataTable table = new DataTable();
            scanner.db.FillDataTableForDoubles(table, id, mode1, mode2);
            foreach (DataRow r in table.Rows)
            {
                // Only the stored result is passed on, with zeros for the other two arguments. The
                // Tag keeps the double's id and the set it belongs to, which ShowPair,
                // CompareBooks, MarkDiffer and the double-click handler read back.
                int i = dgvDoubles.Rows.Add(r["filename"], r["fnameinarc"], ResultTexts[(int)Retriever.GetBookWorkResult(Convert.ToInt32(r["result"]), 0, 0)]);
                dgvDoubles.Rows[i].Tag = new int[] { Convert.ToInt32(r["book_id2"]), (int)mode2 };
            }
        }

        void ShowPair()
        {
            dgvCompare.Rows.Clear();
            // A pair needs a current row in both grids; otherwise the comparison grid stays empty.
            if (dgvBooks.CurrentRow == null || dgvDoubles.CurrentRow == null)
                return;
            int[] d = (int[])dgvDoubles.CurrentRow.Tag;
            BookFile b1 = scanner.db.GetBookData(BookValue(dgvBooks.CurrentRow.Index, 0), mode);
            BookFile b2 = scanner.db.GetBookData(d[0], (DBDataMode)d[1]);
            // Both books go through UnifyData before Compare, and the values shown in the rows are
            // the ones after that step.
            b1.UnifyData();
            b2.UnifyData();
            BookFileCompareResult c = BookFile.Compare(b1, b2);
            AddRow(Resources.stTitle, b1.Title, b2.Title, c.Title);
            AddList(Resources.stAuthor, b1.lstAuthors, b2.lstAuthors, p => p.GetNameStr(), c.Authors);
            AddList(Resources.stGenre, b1.lstGenges, b2.lstGenges, g => g.GetStr(), c.Genres);
            AddList(Resources.stSeries, b1.lstSeries, b2.lstSeries, s => s.GetBracketStr(), c.Series);
            AddRow(Resources.stSrcTitle, b1.SrcTitle, b2.SrcTitle, c.SrcTitle);
            AddList(Resources.stSrcAuthor, b1.lstSrcAuthors, b2.lstSrcAuthors, p => p.GetNameStr(), c.SrcAuthors);
            AddList(Resources.stTranslate, b1.lstTranslaters, b2.lstTranslaters, p => p.GetNameStr(), c.Translaters);
            AddRow(Resources.stDate, b1.Date, b2.Date, c.Date);
            AddRow(Resources.stLang, b1.Lang, b2.Lang, c.Lang);
            AddList(Resources.stDocAuthor, b1.lstDocAuthors, b2.lstDocAuthors, p => p.GetNameStr(), c.DocAuthors);
            AddRow(Resources.stDocDate, b1.DocDate.ToShortDateString(), b2.DocDate.ToShortDateString(), c.DocDate);
            AddRow(Resources.stID, b1.DocID, b2.DocID, c.DocId);
            AddRow(Resources.stVersion, b1.Version, b2.Version, c.Version);
            AddRow(Resources.stPublisher, b1.Publisher, b2.Publisher, c.Publisher);
            AddRow(Resources.stCity, b1.Pub_City, b2.Pub_City, c.Pub_City);
            AddRow(Resources.stYear, b1.Pub_Year, b2.Pub_Year, c.Pub_Year);
            AddList(Resources.stISBN, b1.lstISBN, b2.lstISBN, s => s, c.ISBN);
            // The file row's colour is decided here rather than by Compare: Equal only when both
            // the path and the name in the archive match.
            AddRow(Resources.stFile, Path.Combine(b1.FileName, b1.FNameInArc), Path.Combine(b2.FileName, b2.FNameInArc),
                b1.FileName == b2.FileName && b1.FNameInArc == b2.FNameInArc ? CompareResult3.Equal : CompareResult3.NotEqual);
            AddRow(Resources.stLength, b1.FileSize.ToString(), b2.FileSize.ToString(), c.FileSize);
            AddRow(Resources.stFileMD5, b1.FileMD5, b2.FileMD5, c.FileMD5);
            AddRow(Resources.stBodyMD5, b1.BodyMD5, b2.BodyMD5, c.BodyMD5);
            AddRow(Resources.stFormat, b1.Format, b2.Format, c.Format);
            // The cover is shown by its length, or empty when the book has none.
            AddRow(Resources.stCoverPage, b1.Coverpage == null ? "" : b1.Coverpage.Length.ToString(),
                b2.Coverpage == null ? "" : b2.Coverpage.Length.ToString(), c.Coverpage);
        }

        void AddRow(string label, string v1, string v2, CompareResult3 r)
        {
            AddRow(label, v1, v2, r, r);
        }

        void AddRow(string label, string v1, string v2, CompareResult3 r1, CompareResult3 r2)
        {
            // The colour comes from CompareColors by the enum's integer value, so each cell can be
            // coloured independently for list rows.
            DataGridViewRow row = dgvCompare.Rows[dgvCompare.Rows.Add(label, v1, v2)];
            row.Cells[1].Style.BackColor = CompareColors[(int)r1];
            row.Cells[2].Style.BackColor = CompareColors[(int)r2];
        }

        /// <summary>
        /// One row per list item; c is null when both lists are empty.
        /// </summary>
        void AddList<T>(string label, List<T> l1, List<T> l2, Func<T, string> str, CompareResult3[,] c)
        {
            // The i == 0 condition forces one row even when both lists are empty, so the label
            // always appears. Otherwise there is one row per item of the longer list; for example,
            // with 2 items on the left and 3 on the right, the third row has an empty left cell. c
            // must hold entries for that many rows.
            for (int i = 0; i == 0 || i < Math.Max(l1.Count, l2.Count); i++)
            {
                AddRow(i == 0 ? label : "", i < l1.Count ? str(l1[i]) : "", i < l2.Count ? str(l2[i]) : "",
                    c == null ? CompareResult3.Equal : c[0, i], c == null ? CompareResult3.Equal : c[1, i]);
            }
        }

        private void dgvBooks_SelectionChanged(object sender, EventArgs e)
        {
            if (!filling)
                ShowDoubles();
        }

        private void dgvDoubles_SelectionChanged(object sender, EventArgs e)
        {
            if (!filling)
                ShowPair();
        }

        private void btnModeMain_Click(object sender, EventArgs e)
        {
            SetMode(DBDataMode.Main);
        }

        private void btnModeScan_Click(object sender, EventArgs e)
        {
            SetMode(DBDataMode.Scan);
        }

        private void miFilter_Click(object sender, EventArgs e)
        {
            // The mask is rebuilt from the checked items on every click. The "set all" item checks
            // all the others first, and if no item is checked the mask is 0.
            int mask = 0;
            foreach (ToolStripItem item in ddFilter.DropDownItems)
            {
                ToolStripMenuItem mi = (ToolStripMenuItem)item;
                if (item == miFilterAll)
                    continue;
                if (sender == miFilterAll)
                    mi.Checked = true;
                if (mi.Checked)
                    mask |= (int)mi.Tag;
            }
            SetFilter(mask);
        }

        private void btnViewDiffer_Click(object sender, EventArgs e)
        {
            // Only the Main retriever takes this flag, and it is stored in the settings that are
            // saved on closing.
            settings.bViewDifferent = scanner.db.RetrieverMain.ViewDiffer = btnViewDiffer.Checked;
            RefreshData();
        }

        #endregion

        #region Pair and settings

        internal void MarkDiffer(bool differ)
        {
            if (dgvBooks.CurrentRow == null || dgvDoubles.CurrentRow == null)
                return;
            // The double's set in the Tag is not used here; the buttons are enabled only in Main
            // mode.
            int id1 = BookValue(dgvBooks.CurrentRow.Index, 0);
            int id2 = ((int[])dgvDoubles.CurrentRow.Tag)[0];
            if (differ)
                scanner.db.DifferMarkInsert(id1, id2);
            else
                scanner.db.DifferMarkDelete(id1, id2);
            RefreshData();
        }

        private void btnMarkDiffer_Click(object sender, EventArgs e)
        {
            MarkDiffer(true);
        }

        private void btnUnmarkDiffer_Click(object sender, EventArgs e)
        {
            MarkDiffer(false);
        }

        private void btnSettings_Click(object sender, EventArgs e)
        {
            using (SettingsForm f = new SettingsForm(settings))
            {
                if (f.ShowDialog(this) != DialogResult.OK)
                    return;
            }
            // Clearing the macro makes CopyToCollection rebuild it from the template file, which
            // the new settings may name differently.
            settings.SaveToFile(SettingsFile);
            scanner.macro = null;
            btnViewDiffer.Checked = scanner.db.RetrieverMain.ViewDiffer = settings.bViewDifferent;
            RefreshData();
        }

        #endregion
        #region File jobs

        void ShowError(Exception ex)
        {
            MessageBox.Show(Resources.stFileWorkError + "\n" + ex.Message, Resources.stError);
        }

        /// <summary>
        /// Временная копия книги; null, если файла книги нет (книга помечается ошибкой)
        /// </summary>
        string TempCopy(int id, DBDataMode m, out string filename, out string fnameinarc)
        {
            // On a missing file the book gets error code 3 and the grids are refreshed, so the
            // result column shows the error. Otherwise the returned path is the copy that
            // ExtractToTemp makes from the file or archive entry.
            string format;
            scanner.db.GetBookFileName(id, m, out filename, out fnameinarc, out format);
            if (!File.Exists(filename))
            {
                MessageBox.Show(Resources.stFileNotFound + ": " + filename, Resources.stError);
                scanner.db.SetBookError(id, 3); // файл не найден
                RefreshData();
                return null;
            }
            return scanner.fscanner.ExtractToTemp(filename, fnameinarc);
        }

        internal void ViewBook(int id, DBDataMode m)
        {
            try
            {
                string fn, fa;
                string tmp = TempCopy(id, m, out fn, out fa);
                // With no external viewer set, the temporary file itself is passed as the program.
                // The second-book arguments are left empty, and SaveChanged returns at once for an
                // empty temporary name.
                if (tmp != null)
                    extprocesses.Add(settings.ExternalViewer == "" ? tmp : settings.ExternalViewer, fa, fn, tmp, id, m, "", "", "", 0, m);
            }
            catch (Exception ex)
            {
                ShowError(ex);
            }
        }

        internal void CompareBooks()
        {
            if (dgvBooks.CurrentRow == null || dgvDoubles.CurrentRow == null)
                return;
            int id1 = BookValue(dgvBooks.CurrentRow.Index, 0);
            int[] d = (int[])dgvDoubles.CurrentRow.Tag;
            try
            {
                string fn1, fa1, fn2 = "", fa2 = "";
                string tmp1 = TempCopy(id1, mode, out fn1, out fa1);
                // The second copy is made only if the first one succeeded, and the compare program
                // starts only when both copies exist.
                string tmp2 = tmp1 == null ? null : TempCopy(d[0], (DBDataMode)d[1], out fn2, out fa2);
                if (tmp2 != null)
                    extprocesses.Add(settings.ComparePath, fa1, fn1, tmp1, id1, mode, fa2, fn2, tmp2, d[0], (DBDataMode)d[1]);
            }
            catch (Exception ex)
            {
                ShowError(ex);
            }
        }

        /// <summary>
        /// Внешняя программа закрыта: измененные временные копии записываются обратно
        /// </summary>
        void ProcessClosed(ExtProcess ep)
        {
            // Each book is checked on its own, so for a plain view only the first copy can lead to
            // a write-back.
            SaveChanged(ep.tempfilename1, ep.f1MD5, ep.filename1, ep.zipname1, ep.bookid1, ep.modef1);
            SaveChanged(ep.tempfilename2, ep.f2MD5, ep.filename2, ep.zipname2, ep.bookid2, ep.modef2);
        }

        /// <summary>
        /// Копия, чей MD5 отличается от взятого при запуске, изменена: по согласию записать ее обратно
        /// </summary>
        void SaveChanged(string tmp, string md5, string filename, string fnameinarc, int id, DBDataMode m)
        {
            // Returns without doing anything when there is no copy, when the copy's MD5 still
            // equals the one recorded at launch, or when the user declines.
            if (tmp == "" || FileScanner.getMd5HashFile(tmp) == md5 ||
                MessageBox.Show(string.Format(Resources.stFileChageReq, Path.Combine(filename, fnameinarc)), Resources.stConfirm, MessageBoxButtons.YesNo) != DialogResult.Yes)
                return;
            try
            {
                // The backup is taken before the original is overwritten. The book is then read
                // again and stored under its old id, so its database record describes the new
                // content. RefreshData runs even if a step fails.
                Backup(filename);
                scanner.fscanner.WriteBack(tmp, filename, fnameinarc);
                BookFile bf = scanner.fscanner.ReadBook(filename, fnameinarc, settings.bExtractToMem);
                bf.id = id;
                scanner.db.InsertBook(bf, m, false);
            }
            catch (Exception ex)
            {
                ShowError(ex);
            }
            RefreshData();
        }

        void Backup(string filename)
        {
            // The whole file, archive or plain, is copied under its own name into BackupPath; the
            // book is copied, not moved.
            if (settings.bBackup)
                scanner.fscanner.CopyBook(filename, "", Path.Combine(settings.BackupPath, Path.GetFileName(filename)), false);
        }

        internal void DeleteBook(int id, DBDataMode m)
        {
            string fn, fa, format;
            scanner.db.GetBookFileName(id, m, out fn, out fa, out format);
            if (MessageBox.Show(string.Format(Resources.stDeleteConfirm, Path.Combine(fn, fa)), Resources.stConfirm, MessageBoxButtons.YesNo) != DialogResult.Yes)
                return;
            try
            {
                // If the backup throws, the outer handler reports it and nothing is deleted. If
                // the file deletion throws, the method returns without touching the database or
                // refreshing. The database record is removed only after the file is gone.
                Backup(fn);
                try
                {
                    scanner.fscanner.DeleteBookFile(fn, fa);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(Resources.stFileDelErr + "\n" + ex.Message, Resources.stError);
                    return;
                }
                scanner.db.DeleteBook(id, m);
            }
            catch (Exception ex)
            {
                ShowError(ex);
            }
            RefreshData();
        }

        /// <summary>
        /// Скопировать новую книгу в коллекцию под именем из шаблона
        /// </summary>
        internal void CopyToCollection(int id)
        {
            if (!Directory.Exists(settings.CopyPath))
            {
                MessageBox.Show(Resources.stPathNotExists + ": " + settings.CopyPath, Resources.stError);
                return;
            }
            try
            {
                // The macro is built once from the template file and kept on the scanner until the
                // settings dialog resets it.
                if (scanner.macro == null)
                    scanner.macro = new BookNameMacro(File.ReadAllText(settings.fnTemplate));
                BookFile bf = scanner.db.GetBookData(id, DBDataMode.Scan);
                string name = scanner.macro.GetBookName(bf);
                // Transliteration is applied before spaces are replaced; for example, "Author -
                // Title" becomes "Author_-_Title" and then gets a dot and bf.Format appended.
                if (settings.bTranslit)
                    name = UnifyString.TranslitFront(name);
                if (settings.bReplaceSpace)
                    name = name.Replace(' ', '_');
                string newname = Path.Combine(settings.CopyPath, name + "." + bf.Format);
                if (!settings.bCopyFileAuto)
                {
                    using (SaveFileDialog dlg = new SaveFileDialog())
                    {
                        dlg.FileName = newname;
                        if (dlg.ShowDialog(this) != DialogResult.OK)
                            return;
                        newname = dlg.FileName;
                    }
                }
                // The new file is read as a plain file, with no name in an archive, and added to
                // the collection. The scan record is then updated with the new book's id.
                scanner.fscanner.CopyBook(bf.FileName, bf.FNameInArc, newname, settings.bMoveFile);
                BookFile nb = scanner.fscanner.ReadBook(newname, "", settings.bExtractToMem);
                scanner.db.InsertBookDataInCollection(nb);
                scanner.db.InsBookNewStateInScan(id, nb.id, 1);
            }
            catch (Exception ex)
            {
                ShowError(ex);
            }
            RefreshData();
        }

        internal void ClearCollection()
        {
            // The confirmation text reuses the button's caption followed by a question mark.
            if (MessageBox.Show(btnClear.Text + "?", Resources.stConfirm, MessageBoxButtons.YesNo) != DialogResult.Yes)
                return;
            scanner.db.DeleteAllBooks();
            RefreshData();
        }

        private void btnView_Click(object sender, EventArgs e)
        {
            if (dgvBooks.CurrentRow != null)
                ViewBook(BookValue(dgvBooks.CurrentRow.Index, 0), mode);
        }

        private void dgvDoubles_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex >= 0)
            {
                // The double is opened from the set recorded in its Tag, which may differ from the
                // current mode.
                int[] d = (int[])dgvDoubles.Rows[e.RowIndex].Tag;
                ViewBook(d[0], (DBDataMode)d[1]);
            }
        }

        private void btnCompare_Click(object sender, EventArgs e)
        {
            CompareBooks();
        }

        private void btnDelete_Click(object sender, EventArgs e)
        {
            if (dgvBooks.CurrentRow != null)
                DeleteBook(BookValue(dgvBooks.CurrentRow.Index, 0), mode);
        }

        private void btnCopy_Click(object sender, EventArgs e)
        {
            // Copying into the collection applies only to books in the Scan view.
            if (dgvBooks.CurrentRow != null && mode == DBDataMode.Scan)
                CopyToCollection(BookValue(dgvBooks.CurrentRow.Index, 0));
        }

        private void btnClear_Click(object sender, EventArgs e)
        {
            ClearCollection();
        }

        private void btnCatalog_Click(object sender, EventArgs e)
        {
            // Opened without waiting, owned by this window, and sharing the scanner's database
            // object and its connection.
            new CatalogForm(scanner.db).Show(this);
        }

        #endregion
    }
}
