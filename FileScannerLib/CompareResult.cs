/*
 * Declares the types that carry the outcome of comparing books: a per-field result record, an
 * overall verdict for a book, and the five-valued per-field result that the record is built from.
 * FbDataDoubleRetriever.GetBookWorkResult returns BookWorkResult, working from the result numbers
 * stored with each book.
 */
using System;

namespace FileScannerLib
{
    /// <summary>
    /// Подробный результат сравнения параметров книги
    /// </summary>
    public struct BookFileCompareResult
    {
        public CompareResult3 Title;
        public CompareResult3 SrcTitle;
        public CompareResult3 Date;
        public CompareResult3 Coverpage;
        public CompareResult3 Lang;
        public CompareResult3 SrcLang;
        public CompareResult3 DocId;
        public CompareResult3 DocDate;
        public CompareResult3 Version;

        public CompareResult3 Publisher;
        public CompareResult3 Pub_City;
        public CompareResult3 Pub_Year;
        public CompareResult3 FileMD5;
        public CompareResult3 BodyMD5;
        public CompareResult3 FileDate;
        public CompareResult3 FileSize;
        public CompareResult3 Format;

        /// <summary>
        /// Multi-valued fields get two-dimensional arrays instead of a single value. Because arrays
        /// are reference types, they stay null in a default struct until something allocates them.
        /// </summary>
        public CompareResult3[,] ISBN;
        public CompareResult3[,] Genres;
        public CompareResult3[,] Authors;
        public CompareResult3[,] SrcAuthors;
        public CompareResult3[,] DocAuthors;
        public CompareResult3[,] Translaters;
        public CompareResult3[,] Series;
        public CompareResult3[,] SrcSeries;

        public bool IsDataFill;//для с использованием массивов вложенных структур типа строк
    }

    /// <summary>
    /// Результат стравнения книг
    /// </summary>
    public enum BookWorkResult
    {
        /// <summary>
        /// The ordinal order matches the FilterMask bits of FbDataDoubleRetriever, with each
        /// value's bit equal to 1 shifted left by its ordinal. For example, Updated = 4 pairs with
        /// 0x10 and Error = 9 pairs with 0x200.
        /// </summary>
        New = 0,
        NewWarn,
        NewVer,
        NewVerWarn,
        Updated,
        DifDesc,
        Differ,
        OldVer,
        Equal,
        Error
    };

    /// <summary>
    /// Результат сравнения параметра книги
    /// </summary>
    public enum CompareResult3 : byte
    {
        NotEqual = 0,
        Equal = 0x01,
        Like = 0x02,
        EqualNoOrder = 0x03,
        LikeNoOrder = 0x04
    };
}
