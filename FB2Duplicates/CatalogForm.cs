/*
 * Shows a two-pane catalog of the database behind a DBWork: the left grid lists entries of the
 * kind chosen in cbKind, narrowed by the text in tbFilter, and the right grid lists books.
 * Changing the kind or pressing the filter button runs FillEntries, which rebinds the entry list
 * and then calls ShowAllBooks. ShowAllBooks puts dgvBooks into virtual mode, where each cell is
 * read through fcache from fretriever. Clicking an entry runs ShowEntryBooks, which leaves virtual
 * mode and binds a DataTable instead. Both fill methods read cbKind.SelectedIndex the same way: 3,
 * 4 and 5 choose genres, series and dates, and 0 to 2 pick a character from "ADT".
 */
using System;
using System.Data;
using System.Windows.Forms;
using FileScannerLib;

namespace FB2Duplicates
{
    /// <summary>
    /// Каталог коллекции: списки авторов, переводчиков, жанров, серий и дат и книги выбранной записи.
    /// Пока запись не выбрана, показаны все книги постранично.
    /// </summary>
    public partial class CatalogForm : Form
    {
        /// <summary>
        /// Applied by position in ShowEntryBooks, so a bound table with more than these eleven
        /// columns would index past the end of this array.
        /// </summary>
        private static readonly string[] bookHeaders = { "Код", "Название", "Файл", "Файл в архиве", "Формат", "Версия", "Добавлена", "Обновлена", "Язык", "Серия", "Номер" };

        private DBWork fdb;
        private FbDataBooksRetriever fretriever;
        private Cache fcache;

        public CatalogForm(DBWork db)
        {
            InitializeComponent();
            fdb = db;
            fretriever = new FbDataBooksRetriever(db.CurConnection);
            // The cache reads its values through fretriever, so the two are reset together in
            // ShowAllBooks: the retriever is refreshed first and the cache cleared after.
            fcache = new Cache(fretriever, 100);
            // первое заполнение после создания окна: таблица при создании пересоздаёт свои столбцы
            Load += delegate { cbKind.SelectedIndex = 0; };
        }

        /// <summary>
        /// Список записей выбранного вида с фильтром; книги снова все
        /// </summary>
        internal void FillEntries()
        {
            // Kinds 0 to 2 follow the combo order Authors, Document authors, Translators and
            // become the characters 'A', 'D' and 'T'; for example, kind 2 passes 'T'.
            int kind = cbKind.SelectedIndex;
            string filter = tbFilter.Text;
            DataTable t;
            if (kind == 3)
                t = fdb.GetBooksGenres(filter);
            else if (kind == 4)
                t = fdb.GetBooksSeries(filter);
            else if (kind == 5)
                t = fdb.GetBooksDates(filter);
            else
                t = fdb.GetBooksAuthors("ADT"[kind], filter);
            dgvEntries.DataSource = t;
            // Column 0 holds the id that ShowEntryBooks reads back, so it is hidden but must stay
            // first.
            dgvEntries.Columns[0].Visible = false;
            dgvEntries.Columns[1].HeaderText = "Название";
            dgvEntries.Columns[2].HeaderText = "Книг";
            ShowAllBooks();
        }

        internal void ShowAllBooks()
        {
            // The data source is detached before the columns are cleared, and the four unbound
            // columns are added before RowCount is set, because RowCount makes the grid start
            // raising CellValueNeeded; each column index is passed unchanged to the cache.
            dgvBooks.DataSource = null;
            dgvBooks.Columns.Clear();
            dgvBooks.Columns.Add("id", "Код");
            dgvBooks.Columns.Add("ferror", "Ошибка");
            dgvBooks.Columns.Add("FILENAME", "Файл");
            dgvBooks.Columns.Add("FNAMEINARC", "Файл в архиве");
            dgvBooks.VirtualMode = true;
            fretriever.Refresh();
            fcache.Clear();
            dgvBooks.RowCount = fretriever.RowCount;
        }

        /// <summary>
        /// Книги записи из строки row списка
        /// </summary>
        internal void ShowEntryBooks(int row)
        {
            int id = Convert.ToInt32(dgvEntries.Rows[row].Cells[0].Value);
            int kind = cbKind.SelectedIndex;
            DataTable t;
            if (kind == 3)
                t = fdb.GetBooksByGenre(id);
            else if (kind == 4)
                t = fdb.GetBooksBySeries(id);
            else if (kind == 5)
                t = fdb.GetBooksByDate(id);
            else
                t = fdb.GetBooksByPerson(id, "ADT"[kind]);
            // Virtual mode is switched off before binding, so CellValueNeeded no longer reads the
            // cache for the bound rows.
            dgvBooks.VirtualMode = false;
            dgvBooks.Columns.Clear();
            dgvBooks.DataSource = t;
            for (int i = 0; i < dgvBooks.Columns.Count; i++)
                dgvBooks.Columns[i].HeaderText = bookHeaders[i];
        }

        private void btnFilter_Click(object sender, EventArgs e)
        {
            FillEntries();
        }

        private void dgvEntries_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            // A click on the header row arrives with RowIndex -1 and is ignored.
            if (e.RowIndex >= 0)
                ShowEntryBooks(e.RowIndex);
        }

        private void dgvBooks_CellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
        {
            e.Value = fcache.RetrieveElement(e.RowIndex, e.ColumnIndex);
        }
    }
}
