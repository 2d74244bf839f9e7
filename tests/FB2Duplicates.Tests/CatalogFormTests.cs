/*
 * Fills a collection from three books by two authors and drives CatalogForm. It expects the full
 * book list first, then only the books of the author whose entry shows a count of 2. A filter that
 * matches nothing should empty the entry list and restore all three books.
 */
using FileScannerLib;
using Xunit;

namespace FB2Duplicates.Tests
{
    public class CatalogFormTests
    {
        [Fact]
        public void ListsAllBooksThenBooksOfPickedAuthor()
        {
            Scanner sc = TestData.NewScanner();
            string dir = TestData.NewFolder();
            TestData.Write(dir, "a1.fb2", TestData.Fb2("Первая", "Иван Петров", "Один"));
            TestData.Write(dir, "a2.fb2", TestData.Fb2("Вторая", "Иван Петров", "Два"));
            TestData.Write(dir, "b.fb2", TestData.Fb2("Третья", "Анна Сидорова", "Три"));
            sc.ReFillBookCollection(dir, true);

            CatalogForm form = new CatalogForm(sc.db);
            form.Show();
            // The expected layout: the first entry column is hidden and the third holds the book
            // count.
            Assert.False(form.dgvEntries.Columns[0].Visible);
            Assert.Equal("Книг", form.dgvEntries.Columns[2].HeaderText);
            Assert.Equal(3, form.dgvBooks.RowCount);
            // Column 2 of the book grid is expected to hold the file path.
            Assert.EndsWith("a1.fb2", (string)form.dgvBooks.Rows[0].Cells[2].Value);

            form.cbKind.SelectedIndex = 0;
            form.FillEntries();
            Assert.Equal(2, form.dgvEntries.Rows.Count);
            // Entry order is not fixed, so the row is chosen by its count of 2, which is Иван
            // Петров with two books.
            int row = form.dgvEntries.Rows[0].Cells[2].Value.ToString() == "2" ? 0 : 1;
            form.ShowEntryBooks(row);
            // Showing one entry's books is expected to switch the grid out of virtual mode.
            Assert.False(form.dgvBooks.VirtualMode);
            Assert.Equal(2, form.dgvBooks.Rows.Count);
            Assert.Equal("Название", form.dgvBooks.Columns[1].HeaderText);

            form.tbFilter.Text = "Яяя";
            form.FillEntries();
            Assert.Equal(0, form.dgvEntries.Rows.Count);
            // When no entry matches, the book grid is expected to list all three books again.
            Assert.Equal(3, form.dgvBooks.RowCount);
            form.Dispose();
            sc.db.Disconnect();
        }
    }
}
