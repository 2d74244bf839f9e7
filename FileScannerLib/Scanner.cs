/*
 * Drives scans by clearing DBWork's scan tables, walking a folder with the FileScanner, and
 * passing a DBWork insert method as the callback for each item found. Each scan then stores the
 * time taken at its start as the last collection update. FillLikeBooks clears the earlier
 * duplicate data for the chosen mode before refilling it.
 */
using System;

using BookNameMacroLib;

namespace FileScannerLib
{
    public class Scanner
    {
        public FileScanner fscanner = new FileScanner();
        public DBWork db = new DBWork();
        public BookNameMacro macro;

        public void ReFillBookCollection(string aCollPth, bool inmem)
        {
            // Taken before the walk, so the stored time marks when the scan began, not when it
            // ended.
            DateTime dt = DateTime.Now;
            db.ClearScanTables();
            fscanner.DoPath(aCollPth, true, db.InsertBookDataInCollection, inmem);
            db.BookCountAtStart = -1;
            db.UpdateLastCollUpdTime(dt);
        }

        public void ScanBook(string inpth, bool inmem)
        {
            DateTime dt = DateTime.Now;
            db.ClearScanTables();
            db.ClearDoubleForScan(false);
            fscanner.DoPath(inpth, true, db.InsertBookDataInScanner, inmem);
            db.UpdateLastCollUpdTime(dt);
        }

        public void FillLikeBooks(DBDataMode mode, bool isrefresh)
        {
            // Only Scan mode uses isrefresh; every other mode clears duplicates without it.
            if (mode == DBDataMode.Scan)
            {
                db.ClearDoubleForScan(isrefresh);
            }
            else
            {
                db.ClearDoubleForMain();
            }
            db.FillLikeBooks(mode);
        }

    }
}
