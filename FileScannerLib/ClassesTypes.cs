using System.Windows.Forms;
using System.Diagnostics;

namespace FileScannerLib
{
    /// <summary>
    /// Возможные состояния сканирования
    /// </summary>
    public enum FileScannerState
    {
        /// <summary>
        /// Finish is 0, so an unset FileScannerState reads as finished.
        /// </summary>
        Finish = 0,
        Cancel,
        Error,
        Run,
        InActive
    }
    
    /// <summary>
    /// Возвращает результат итерации
    /// </summary>
    /// <param name="bf">Информация из распазованного файла</param>
    public delegate bool DoBookFile(BookFile bf);

    /// <summary>
    /// Действия с обработанным файлом
    /// </summary>
    public delegate void DoLogFile(string sFileName, string sFNameInArc, bool isstart);

    /// <summary>
    /// Действия при обнаружении ошибок
    /// </summary>
    public delegate void DoLogError(string sFileName, string sErrMsg);

    /// <summary>
    /// Fields suffixed 1 and 2 describe the two sides of one comparison. As a struct it is copied
    /// on assignment, so edits to a copy do not reach the stored value.
    /// </summary>
    public struct ExtProcess
    {
        public string cmd;
        public Process process;
        public string filename1;
        public string filename2;
        public string zipname1;
        public string zipname2;
        public string tempfilename1;
        public string tempfilename2;
        public string f1MD5;
        public string f2MD5;
        public int bookid1;
        public int bookid2;
        public DBDataMode modef1;
        public DBDataMode modef2;
    }
}
