/*
 * Supplies a Firebird query page by page. A subclass builds the inner SELECT in GetSQL, RowCount
 * wraps it in COUNT(*) and caches the number, and SupplyPageOfData wraps it in FIRST/SKIP with an
 * optional ORDER BY. FbDataDoubleRetriever builds its query from sc_book or book, joined with
 * per-book maxima from book_double, and narrows it with a WHERE clause made from a bit mask of
 * result bands. GetBookWorkResult maps a row's result, result_s and updated values back onto the
 * same bands. Setting FilterMask or calling Refresh marks the cached count stale, so the next
 * RowCount queries again.
 */
using System;
using System.Data;
using System.Globalization;
using System.Text;
using FirebirdSql.Data.FirebirdClient;

namespace FileScannerLib
{
    public class FbDataRetriever:IDataPageRetriever
    {
        #region IDataPageRetriever Members

        /// <summary>
        /// One command and one adapter serve every query of the instance. RowCount and
        /// SupplyPageOfData therefore each set CommandText immediately before running it, and
        /// overlapping calls would overwrite each other's text.
        /// </summary>
        protected FbDataAdapter adapter = new FbDataAdapter();
        protected FbCommand command;
        protected FbConnection connection;
        /// <summary>
        /// -1 marks a count that has never been read. Together with bRowCountChange, it decides
        /// whether RowCount may return the cached value.
        /// </summary>
        protected int rowCountValue = -1;
        protected bool bRowCountChange = false;
        public string OrderBy;

        public FbDataRetriever(FbConnection connection)
        {
            this.connection = connection;
            command = connection.CreateCommand();
        }

        public int RowCount
        {
            get
            {
                if (rowCountValue != -1 && !bRowCountChange)
                    return rowCountValue;

                // The subclass query becomes a derived table, so the count honours its joins and
                // WHERE clause but ignores OrderBy.
                command.CommandText = "SELECT COUNT(*) FROM ("+GetSQL()+")";
                try
                {
                    rowCountValue = Convert.ToInt32(command.ExecuteScalar());
                }
                catch
                {
                    // Any failure of the count query, such as query text that does not parse, is
                    // reported as zero rows instead of an exception.
                    rowCountValue = 0;
                }
                // The flag is cleared even after a failure, so a zero from a failed query stays
                // cached until the next Refresh or FilterMask change.
                bRowCountChange = false;
                return rowCountValue;
            }
        }

        /// <summary>
        /// Only marks the count stale; no query runs until RowCount is read again.
        /// </summary>
        public void Refresh()
        {
            bRowCountChange = true;
        }
        
        /// <summary>
        /// Get a DataTable with Skip and First values.
        /// </summary>
        /// <returns>DataTable with lowerPageBoundary-rowsPerPage rows</returns>
        public DataTable SupplyPageOfData(int lowerPageBoundary, int rowsPerPage)
        {
            // Firebird applies FIRST and SKIP after the ORDER BY of the same SELECT, so pages
            // follow OrderBy. For example, lowerPageBoundary 100 and rowsPerPage 50 yield rows 101
            // to 150 of the ordered set. An empty OrderBy leaves the row order to the server.
            command.CommandText = "Select FIRST "+rowsPerPage+ " SKIP " + lowerPageBoundary +" * from("+
                GetSQL()+")"+(OrderBy == string.Empty ? "" : " order by " +OrderBy);

            adapter.SelectCommand = command;
            var table = new DataTable();
            table.Locale = CultureInfo.InvariantCulture;
            adapter.Fill(table);

            return table;
        }

        #endregion

        /// <summary>
        /// Subclasses return the inner SELECT that RowCount and SupplyPageOfData embed as a derived
        /// table.
        /// </summary>
        protected virtual string GetSQL()
        {
            return "";
        }
    }

    /// <summary>
    /// Режим отображения/диапазон книг
    /// </summary>
    public enum DBDataMode: byte
    {
        /// <summary>
        /// These are the same numbers that GetSQL compares with book_double.mode1 and mode2.
        /// </summary>
        Main = 1,
        Scan
    };

    public class FbDataDoubleRetriever : FbDataRetriever
    {
        public const int FilterMaskNew = 0x01;          //не найдено точных совпадений и нет книг с текстом сведений
        public const int FilterMaskNewWarn = 0x02;      //не найдено точных совпадений, но есть книги с текстом сведений
        public const int FilterMaskNewVer = 0x04;       //есть совпадения без текста сведений
        public const int FilterMaskNewVerWarn = 0x08;   //есть совпадения с текстом сведений
        public const int FilterMaskUpdated = 0x10;      //файлы были обновлены
        public const int FilterMaskDifDesc = 0x20;      //различия в тексте сведений
        public const int FilterMaskDiffer = 0x40;       //совпадения без текста сведений
        public const int FilterMaskOldVer = 0x80;       //лучшие варианты есть в базе
        public const int FilterMaskEqual = 0x100;       //книги совпадают полностью
        public const int FilterMaskError = 0x200;       //книги не могут быть проиндексированы
        /// <summary>
        /// This is the OR of the ten bits above. In Scan mode, a mask with all of them set adds no
        /// WHERE clause.
        /// </summary>
        public const int FilterMaskAll = 0x3FF;         //все

        private DBDataMode mode;
        private int iFilterMask = FilterMaskAll;    //фильтр для вывода книг (определяется пользователем) 
        /// <summary>
        /// In Main mode, false limits the aggregated book_double rows to those with difmark = 0. It
        /// has no effect in Scan mode.
        /// </summary>
        public bool ViewDiffer;                     //отображать книги с итогом сравнения ... 

        public FbDataDoubleRetriever(FbConnection connection, DBDataMode mode)
            : base(connection)
        {
            this.mode = mode;

            OrderBy = "FILENAME";
        }

        public int FilterMask
        {
            get { return iFilterMask; }
            set
            {
                // A zero mask is stored as FilterMaskAll. Every assignment, even of the current
                // value, marks the count stale.
                if (value == 0)
                    iFilterMask = FilterMaskAll;
                else
                    iFilterMask = value;
                bRowCountChange = true;
            }
        }

        /// <summary>
        /// Формирует фрагмент SQL-запроса, который соответствует выбранному фильтру
        /// </summary>
        private string GetResultConditions()
        {
            // Builds an OR of result bands, then ANDs or ORs the Updated and ferror terms. Bands
            // are tested in ascending order, so a band next to the previous clause widens that
            // clause's upper bound instead of adding another OR; a band with a result_s term is
            // ORed inside that clause.
            StringBuilder s = new StringBuilder();
            bool first = true;
            if ((iFilterMask & FilterMaskNew) != 0 && (iFilterMask & FilterMaskNewWarn) != 0)
            {
                // When both New bands are wanted, result_s does not matter, so only a missing or
                // zero result is tested. The coalesce makes books with no book_double row count as
                // result 0.
                s.Append(" coalesce(result,0) = 0");
                first = false;
            }
            else if ((iFilterMask & FilterMaskNew) != 0)
            {
                s.Append(" (coalesce(result,0) = 0 and coalesce(result_s,0) = 0) ");
                first = false;
            }
            else if ((iFilterMask & FilterMaskNewWarn) != 0)
            {
                s.Append(" (coalesce(result,0) = 0 and result_s > 0) ");
                first = false;
            }
            if ((iFilterMask & FilterMaskDiffer) != 0)
            {
                if (!first)
                    s.Append(" OR");
                else
                    first = false;
                // Result > 0 keeps zero results, which the New bands cover, out of Differ.
                s.Append(" (Result > 0  AND Result < 1048576)");
            }
            if ((iFilterMask & FilterMaskDifDesc) != 0)
            {
                // For example, with Differ set, ' (Result > 0  AND Result < 1048576)' becomes '
                // (Result > 0  AND Result < 2097152)'.
                if (s.Length > 8 && s.ToString().Substring(s.Length - 8, 7) == "1048576")
                {
                    s.Replace("1048576", "2097152", s.Length - 8, 7);
                }
                else
                {
                    if (!first)
                        s.Append(" OR");
                    else
                        first = false;
                    s.Append(" (Result >= 1048576 AND Result < 2097152)");
                }
            }
            if ((iFilterMask & FilterMaskNewVer) != 0)
            {
                if (s.Length > 8 && s.ToString().Substring(s.Length - 8, 7) == "2097152")
                {
                    // AND binds before OR, so the result_s term stays with the NewVer band and
                    // leaves the earlier bands of the clause whole.
                    string sRep = "4194304";
                    // Without NewVerWarn, the NewVer band must exclude rows with result_s > 0, so
                    // the bound cannot simply be widened. Instead, a NewVer-only term is ORed in.
                    // The clause then ends in '= 0)', so a following OldVer appends a clause of
                    // its own.
                    if ((iFilterMask & FilterMaskNewVerWarn) == 0)
                        sRep = "2097152 OR Result >= 2097152 AND Result < 4194304 and coalesce(result_s,0) = 0";
                    s.Replace("2097152", sRep, s.Length - 8, 7);
                }
                else
                {
                    if (!first)
                        s.Append(" OR");
                    else
                        first = false;
                    if ((iFilterMask & FilterMaskNewVerWarn) != 0)
                        s.Append(" (Result >= 2097152 AND Result < 4194304)");
                    else
                        s.Append(" (Result >= 2097152 AND Result < 4194304 and coalesce(result_s,0) = 0)");
                }
            }
            else if ((iFilterMask & FilterMaskNewVerWarn) != 0) // FilterMaskNewVerWarn - есть совпадения с текстом сведений
            {
                if (s.Length > 8 && s.ToString().Substring(s.Length - 8, 7) == "2097152")
                {
                    // The earlier bands keep their 2097152 bound, and a term is added for
                    // NewVerWarn rows only, those with result_s > 0.
                    string sRep = "2097152 OR Result >= 2097152 AND Result < 4194304 and result_s > 0";
                    s.Replace("2097152", sRep, s.Length - 8, 7);
                }
                else
                {
                    if (!first)
                        s.Append(" OR");
                    else
                        first = false;
                    s.Append(" (Result >= 2097152 AND Result < 4194304 and result_s > 0)");
                }
            }
            if ((iFilterMask & FilterMaskOldVer) != 0)         // FilterMaskOldVer - лучшие версии книг есть в базе
            {
                if (s.Length > 8 && s.ToString().Substring(s.Length - 8, 7) == "4194304")
                {
                    s.Replace("4194304", "8388608", s.Length - 8, 7);
                }
                else
                {
                    if (!first)
                        s.Append(" OR");
                    else
                        first = false;
                    s.Append(" (Result >= 4194304 AND Result < 8388608)");
                }
            }
            if ((iFilterMask & FilterMaskEqual) != 0)
            {
                if (s.ToString() == " (Result < 8388608)")
                {
                    s.Remove(0, s.Length);
                    first = true;
                }
                else if (s.Length > 8 && s.ToString().Substring(s.Length - 8, 7) == "8388608")
                {
                    // Deletes the 21 characters ' AND Result < 8388608' that sit just before the
                    // final parenthesis, leaving the clause without an upper bound. For example, '
                    // (Result >= 4194304 AND Result < 8388608)' becomes ' (Result >= 4194304)'.
                    s.Replace(" AND Result < 8388608", "", s.Length - 22, 21);
                }
                else
                {
                    if (!first)
                        s.Append(" OR");
                    else
                        first = false;
                    // Equal is the open band of results from 8388608 upward.
                    s.Append(" Result >= 8388608");
                }
            }
            if ((iFilterMask & FilterMaskUpdated) != 0)      // FilterMaskUpdated - файлы были обновлены
            {
                if (!first)
                    s.Append(" OR");
                else
                    first = false;
                // This term is ORed in without grouping. Because AND binds tighter than OR,
                // updated rows are added whatever their result band.
                s.Append(" Updated > 0");
            }
            else
            {
                // Without the Updated bit, the chosen bands are grouped and updated rows are
                // removed. If no band was chosen, nothing is added here.
                if (!first)
                {
                    s.Insert(1, "(");
                    s.Append(") AND");
                    s.Append(" coalesce(Updated,0) = 0");
                }
            }

            // FilterMaskError - файла нет или произошла ошибка чтения
            if ((iFilterMask & FilterMaskError) != 0) 
            {
                // Wrapping the expression so far in parentheses and ORing ferror > 0 lists error
                // rows regardless of band.
                if(!first)
                {
                    s.Insert(1, "(");
                    s.Append(") OR");
                }
                else first = false;
                s.Append(" ferror > 0");
            }
            else
            {
                if (!first)
                {
                    s.Insert(1, "(");
                    s.Append(") AND");
                }
                else first = false;
                // Worked example for mask 0x60 (Differ and DifDesc), which produces ' (((Result >
                // 0  AND Result < 2097152)) AND coalesce(Updated,0) = 0) AND coalesce(ferror,0) =
                // 0'.
                s.Append(" coalesce(ferror,0) = 0");
            }
            return s.ToString();
        }
        protected override string GetSQL()
        {
            StringBuilder s = new StringBuilder();
            if (mode == DBDataMode.Scan)          // сопоставление с базами
                                                  //сведения о книге
            {
                // Scan mode lists every sc_book row. The left joins keep books with no book_double
                // match, and their null result and result_s later coalesce to 0. r1 takes the
                // highest result and updated over pairs with mode1 >= 2 and mode2 = 1, and r2
                // takes the highest result over pairs where both modes are 2, exposed as result_s.
                s.Append("select id,ferror,FILENAME,FNAMEINARC,result,result_s,updated from sc_book sb\r\n" +
                             "                             left join (select bd.book_id1, max(bd.result) as result, max(bd.updated) as updated from book_double bd\r\n" +
                             "                             where bd.mode1 >= 2 and bd.mode2 = 1 group by bd.book_id1) r1\r\n" +
                             "                             on r1.book_id1 = sb.id\r\n" +
                             "                             left join (select bd.book_id1, max(bd.result) as result_s from book_double bd\r\n" +
                             "                             where bd.mode1 = 2 and bd.mode2 = 2 group by bd.book_id1) r2\r\n" +
                             "                             on r2.book_id1 = sb.id");

                // With every bit set, no WHERE clause is added, so all rows are listed, including
                // those with ferror > 0.
                if ((iFilterMask & FilterMaskAll) != FilterMaskAll )
                {
                    s.Append(" where " + GetResultConditions());
                }
            }
            else                                    //работа с основной базой
            {
                string s_differ = ViewDiffer ? "" : " and difmark = 0";
                // Main mode uses an inner join, so only books with at least one qualifying
                // book_double row appear. Here result_s and updated are the constant 0, so filters
                // on Updated > 0 or result_s > 0 never match.
                s.AppendLine("select id,ferror,FILENAME,FNAMEINARC,result,0 as result_s, 0 as updated from book sb, "+
                    " (select bd.book_id1, max(bd.result) as result from book_double bd where bd.mode1 = 1 and bd.mode2 = 1" +
                    s_differ + " group by bd.book_id1) r1 where r1.book_id1 = sb.id");
                    
                // The Error bit is left out of this test because error rows come from the UNION
                // below. For example, mask 0x1FF adds no WHERE clause, while 0x1FE, with New
                // cleared, wraps the query and filters it.
                if (((iFilterMask & FilterMaskAll) | FilterMaskError) != FilterMaskAll ) //все файлы с ошибками
                {
                    s.Insert(0, "select id,ferror,FILENAME,FNAMEINARC,result,result_s,updated from (");
                    s.Append(") where " + GetResultConditions());
                }
                if ((iFilterMask & FilterMaskError) != 0)
                {
                    // Adds every book with ferror > 0, with result 0, whether or not it has a
                    // book_double row.
                    s.AppendLine(" union select id,ferror,FILENAME,FNAMEINARC,0 as result,0 as result_s,  0 as updated from book "+
                        " where ferror > 0");
                }
            }
            return s.ToString();
        }
        /// <summary>
        /// Проверка результата сравнения документа с книгой
        /// </summary>

        public BookWorkResult GetBookWorkResult(int result, int s_result, int updated)
        {
            // Updated takes precedence over every band in Scan mode, but in Main mode only when
            // result is 0.
            if (updated != 0 && (mode == DBDataMode.Scan || result == 0))
                return BookWorkResult.Updated;

            // The bands mirror the WHERE bounds of GetResultConditions: 0 gives New or NewWarn,
            // below 1048576 gives Differ, below 2097152 gives DifDesc, below 4194304 gives NewVer
            // or NewVerWarn, below 8388608 gives OldVer, and anything higher gives Equal. For
            // example, result 3000000 with s_result 5 gives NewVerWarn.
            if (result == 0)
            {
                if (s_result == 0)
                    return BookWorkResult.New;
                else
                    return BookWorkResult.NewWarn;
            }
            else if (result < 1048576)
                return BookWorkResult.Differ;
            else if (result < 2097152)
                return BookWorkResult.DifDesc;
            else if (result < 4194304)
            {
                if (s_result == 0)
                    return BookWorkResult.NewVer;
                else
                    return BookWorkResult.NewVerWarn;
            }
            else if (result < 8388608)
                return BookWorkResult.OldVer;
            else
                return BookWorkResult.Equal;
        }
    }

    /// <summary>
    /// Lists every book row, ordered by file name, with no filter and no comparison columns.
    /// </summary>
    public class FbDataBooksRetriever : FbDataRetriever
    {
        public FbDataBooksRetriever(FbConnection connection):base(connection)
        {
            OrderBy = "FILENAME";
        }

        protected override string GetSQL()
        {
            return "select id,ferror,FILENAME,FNAMEINARC from book";
        }
    }
}
