using System.Data;

namespace FileScannerLib
{
    /// <summary>
    /// Requests pages from a data source to support a
    /// PagedDataSource
    /// </summary>
    public interface IDataPageRetriever
    {
        /// <summary>
        /// Gets a page of data from the underlying data source.
        /// </summary>
        /// <param name="lowerPageBoundary">The lower boundary of the page of
        /// data to retrieve.</param>
        /// <param name="rowsPerPage">The number of rows in the page
        /// of data to retrieve.</param>
        /// <returns>A page of data from a data source.</returns>
        DataTable SupplyPageOfData(int lowerPageBoundary,
                    int rowsPerPage);
    }
}
