using FileScannerLib;

namespace BookNameMacroLib
{
    /// <summary>
    /// Defines a macro
    /// </summary>
    public interface IMacro
    {
        /// <summary>
        /// Gets a book name from variables produced by book parsing
        /// </summary>
        /// <param name="bf">Variables produced by book parsing</param>
        /// <returns>New book name</returns>
        string GetBookName(BookFile bf);

    }
}
