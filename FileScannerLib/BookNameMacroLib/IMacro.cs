using FileScannerLib;

namespace BookNameMacroLib
{
    // Summary:
    //     Defines a macro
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
