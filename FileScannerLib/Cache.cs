/*
 * Caches up to two pages of rows from an IDataPageRetriever, so a virtual-mode grid can read
 * single cells without fetching each one. RetrieveElement serves a row from a loaded page that
 * covers it. On a miss it loads the page-aligned block into the other slot, so the two slots are
 * replaced in turn. Clear drops both pages.
 */
using System.Data;

namespace FileScannerLib
{
    /// <summary>
    /// Кэш страниц данных для таблицы в виртуальном режиме
    /// </summary>
    public class Cache
    {
        private const int PageCount = 2;

        private IDataPageRetriever dataSupply;
        private int rowsPerPage;
        /// <summary>
        /// Slot i holds rows starting at lowerBounds[i]. A slot only counts while its page is
        /// non-null, so the zero bounds of empty slots never match.
        /// </summary>
        private DataTable[] pages = new DataTable[PageCount];
        private int[] lowerBounds = new int[PageCount];
        /// <summary>
        /// Starts at 0, so the first miss fills slot 1.
        /// </summary>
        private int lastPage = 0;

        public Cache(IDataPageRetriever dataSupplier, int rowsPerPage)
        {
            dataSupply = dataSupplier;
            this.rowsPerPage = rowsPerPage;
        }

        /// <summary>
        /// Значение ячейки; недостающая страница запрашивается у источника и вытесняет самую старую
        /// </summary>
        public string RetrieveElement(int rowIndex, int columnIndex)
        {
            for (int i = 0; i < PageCount; i++)
            {
                if (pages[i] != null && rowIndex >= lowerBounds[i] && rowIndex < lowerBounds[i] + rowsPerPage)
                {
                    return GetElement(pages[i], rowIndex - lowerBounds[i], columnIndex);
                }
            }
            lastPage = (lastPage + 1) % PageCount;
            // Rounds down to a page start: with 25 rows per page, row 57 loads rows 50 to 74.
            // rowsPerPage must be positive because it divides here.
            lowerBounds[lastPage] = (rowIndex / rowsPerPage) * rowsPerPage;
            pages[lastPage] = dataSupply.SupplyPageOfData(lowerBounds[lastPage], rowsPerPage);
            return GetElement(pages[lastPage], rowIndex - lowerBounds[lastPage], columnIndex);
        }

        private static string GetElement(DataTable table, int row, int columnIndex)
        {
            // The last page can be shorter than rowsPerPage, and rows past its end read as empty
            // text.
            if (row >= table.Rows.Count)
            {
                return string.Empty;
            }
            return table.Rows[row][columnIndex].ToString();
        }

        /// <summary>
        /// Сбросить страницы после изменения данных источника
        /// </summary>
        public void Clear()
        {
            for (int i = 0; i < PageCount; i++)
            {
                // The bounds are left unchanged; the null page alone stops a slot from matching.
                pages[i] = null;
            }
        }
    }
}
