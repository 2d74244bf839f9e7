/*
 * Stores e-book metadata in an embedded Firebird database and looks for likely duplicate books.
 * Connect opens a single shared connection, creating the database from a script if it is missing;
 * every other method uses that connection, so Connect must run first and Disconnect last. The mode
 * argument picks the table set: the plain tables hold the collection and the SC_-prefixed ones
 * hold a scan. InsertBook writes a book with its genres, series, ISBNs and people in one
 * transaction and, for the collection, then calls CalcDoubles, which scores candidate pairs and
 * stores a bit mask for each pair in BOOK_DOUBLE. The remaining methods read books back, manage
 * pair and differ marks, or fill DataTables for browsing by person, genre, series or date.
 */
using System;
using System.IO;
using System.Text;
using FirebirdSql.Data.FirebirdClient;
using FirebirdSql.Data.Isql;
using System.Data;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Globalization;
using ICSharpCode.SharpZipLib.Zip;

namespace FileScannerLib
{
	/// <summary>
	/// One instance owns the database connection in CurConnection together with the retrievers and
	/// caches built on it, so all work for one database goes through the same object.
	/// </summary>
	public  class DBWork
    {
		/// <summary>
		/// Cached count of collection BOOK rows behind BookCountAtStart; -1 means the count has not
		/// been read yet.
		/// </summary>
		private int bookcount = -1;

        /// <summary>
        /// Bit flags that CompareAuthors combines into its result. CalcDoubles shifts that result
        /// left by 10 bits before storing it, so PersonCmpOrder ends up at 0x400, PersonCmpEqual at
        /// 0x4000 and PersonCmpNoAppend at 0x10000.
        /// </summary>
        public const int PersonCmpOrder = 0x00000001; // Построить порядок вхождений
		public const int PersonCmpEqLikes = 0x00000002; // Более менее похоже
		public const int PersonCmpEqInitials = 0x00000004; // Одинаковые инициалы
		public const int PersonCmpEq2Name = 0x00000008; // Одинаковые два имени
		public const int PersonCmpEqual = 0x00000010; //Полное совпадение
		/// <summary>
		/// CompareAuthors sets PersonCmpNoRemove when every person of the first book was matched,
		/// and PersonCmpNoAppend when every person of the second book was matched.
		/// </summary>
		public const int PersonCmpNoRemove = 0x00000020;
		public const int PersonCmpNoAppend = 0x00000040;
		
		/// <summary>
		/// The connection opened by Connect; each method here builds its commands on it, and
		/// commands created without a transaction run outside any explicit transaction.
		/// </summary>
		public FirebirdSql.Data.FirebirdClient.FbConnection CurConnection = null;		
        /// <summary>
        /// Connect creates these over CurConnection, one pair for scan tables and one for
        /// collection tables; FillDataTableForDoubles reads RetrieverMain.ViewDiffer.
        /// </summary>
        public FbDataDoubleRetriever RetrieverScan = null;
        public FbDataDoubleRetriever RetrieverMain = null;
        public Cache CacheScan = null;
        public Cache CacheMain = null;
        /// <summary>
        /// Set to true from outside to make a running CalcDoubles stop after the pair it is
        /// handling; CalcDoubles resets it to false each time it starts.
        /// </summary>
        public bool Stopping = false;

		public DBWork()
		{
			
		}

		/// <summary>
		/// The folder pth must hold the database file, a Client32 or Client64 subfolder with
		/// fbembed.dll, and SQL\create_data.sql for first-time creation.
		/// </summary>
		public void Connect(string pth)
		{
			string clientdll = "";
			// IntPtr.Size is 4 in a 32-bit process and 8 in a 64-bit one, so a 64-bit process
			// loads Client64\fbembed.dll; any other size leaves the suffix empty and points at a
			// folder named just Client.
			if (System.IntPtr.Size == 4)
				clientdll = "32";
			else if (System.IntPtr.Size == 8)
				clientdll = "64";
			
			FbConnectionStringBuilder connstring = new FbConnectionStringBuilder();
			// Embedded mode opens the database file in-process through the library named in
			// ClientLibrary instead of talking to a separate server.
			connstring.ServerType = FbServerType.Embedded;
			connstring.Database = System.IO.Path.Combine( pth, @"FB2DOUBLES.FDB");
			connstring.Charset = "UTF8";
			connstring.Dialect = 3;
			connstring.ClientLibrary = System.IO.Path.Combine( pth, @"Client"+clientdll+"\\fbembed.dll");
			connstring.UserID = "SYSDBA";
			connstring.Password = "masterkey";
			connstring.Pooling = false;
            // When the file is missing, an empty database is created and the schema script is run
            // before the working connection opens, so the tables exist by the time the retrievers
            // are built.
            if (!File.Exists(connstring.Database))
            {
                FbConnection.CreateDatabase(connstring.ToString());
                FbScript script = FbScript.LoadFromFile(Path.Combine(pth, @"SQL\create_data.sql"));
                script.Parse();
                // This local variable hides the CurConnection field; the script connection is
                // disposed at the end of the block and the field gets its own connection below.
                using (FbConnection CurConnection = new FbConnection(connstring.ToString()))
                {
                    FbBatchExecution fbe = new FbBatchExecution(CurConnection);
                    fbe.AppendSqlStatements(script);
                    fbe.Execute();
                }
            }

			CurConnection  = new FbConnection(connstring.ToString());
			CurConnection.Open();
            // Both retrievers share the one open connection, so it has to stay open for as long as
            // they or their caches are used.
            RetrieverScan = new FbDataDoubleRetriever(CurConnection, DBDataMode.Scan);
            CacheScan = new Cache(RetrieverScan, 64);
            RetrieverMain = new FbDataDoubleRetriever(CurConnection, DBDataMode.Main);
            CacheMain = new Cache(RetrieverMain, 64);
		}

		/// <summary>
		/// Only closes the connection; the field and the retrievers still reference it, so calling
		/// other methods afterwards uses a closed connection.
		/// </summary>
		public void Disconnect()
		{
            if (CurConnection != null)
                CurConnection.Close();
		}

		/// <summary>
		/// Removes every collection BOOK row and restarts GEN_BOOK_ID inside one transaction, so
		/// the delete and the sequence reset are committed together.
		/// </summary>
		public void DeleteAllBooks()
		{
			FbTransaction curTransaction = CurConnection.BeginTransaction();
			FbCommand fbInsCommand = new FbCommand("delete from BOOK", CurConnection, curTransaction);
			fbInsCommand.ExecuteNonQuery();
            fbInsCommand.CommandText = "ALTER SEQUENCE GEN_BOOK_ID RESTART WITH 0";
            fbInsCommand.ExecuteNonQuery();

            curTransaction.Commit();
		}

        /// <summary>
        /// Writes one BOOK_DOUBLE row pairing oldid, with mode1 3, against collection book newid,
        /// with mode2 1, after deleting the rows that would overlap it; both steps commit together.
        /// </summary>
        public void InsBookNewStateInScan(int oldid, int newid, int isupdated)
        {

            FbTransaction curTransaction = CurConnection.BeginTransaction();
            // The condition reads ((book_id1 = oldid and mode1 <> 1) or mode1 > 2) and (book_id2 =
            // newid and mode2 = 1). With oldid 5 and newid 9, rows (5,2,9,1) and (7,3,9,1) are
            // deleted while (5,1,9,1) is kept.
            FbCommand fbInsCommand = new FbCommand("delete from BOOK_DOUBLE where ((book_id1 = " + oldid + " and mode1 <> 1) or mode1 > 2) and (book_id2 = " + newid + " and mode2 = 1)", CurConnection, curTransaction);
            fbInsCommand.ExecuteNonQuery();
            // RESULT and DIFMARK start at 0; isupdated goes into UPDATED, which
            // FillDataTableForDoubles returns as one of its columns.
            fbInsCommand.CommandText = "insert into BOOK_DOUBLE (book_id1,mode1, book_id2,mode2,updated,result,difmark)" +
                "values(" + oldid + ",3," + newid + ",1,"+ isupdated + ",0,0)";
            fbInsCommand.ExecuteNonQuery();
            curTransaction.Commit();
        }

        /// <summary>
        /// The update has no where clause, so every BDINFO row gets the new LAST_COLL_UPDATE value.
        /// </summary>
        public void UpdateLastCollUpdTime(DateTime dt)
        {
            FbCommand fbInsCommand = new FbCommand("Update BDINFO set LAST_COLL_UPDATE = @LASTCU", CurConnection);

            fbInsCommand.Parameters.AddWithValue("LASTCU", dt);
            fbInsCommand.ExecuteNonQuery();
        }

		/// <summary>
		/// Empties the four SC_ tables named below and restarts their four sequences in one
		/// transaction, so the next scan numbers its rows from the sequence start again.
		/// </summary>
		public void ClearScanTables()
		{
            FbTransaction curTransaction = CurConnection.BeginTransaction();
            FbCommand fbInsCommand = new FbCommand("delete from SC_BOOK", CurConnection, curTransaction);
            
            fbInsCommand.ExecuteNonQuery();
            fbInsCommand.CommandText = "delete from SC_PERSON";
            fbInsCommand.ExecuteNonQuery();
            fbInsCommand.CommandText = "delete from SC_GENRE";
            fbInsCommand.ExecuteNonQuery();
            fbInsCommand.CommandText = "delete from SC_BSEQUENCE";
            fbInsCommand.ExecuteNonQuery();

            fbInsCommand.CommandText = "ALTER SEQUENCE SC_GEN_BOOK_ID RESTART WITH 0";
            fbInsCommand.ExecuteNonQuery();
            fbInsCommand.CommandText = "ALTER SEQUENCE SC_GEN_BSEQUENCE_ID RESTART WITH 0";
            fbInsCommand.ExecuteNonQuery();
            fbInsCommand.CommandText = "ALTER SEQUENCE SC_GEN_GENRE_ID RESTART WITH 0";
            fbInsCommand.ExecuteNonQuery();
            fbInsCommand.CommandText = "ALTER SEQUENCE SC_GEN_PERSON_ID RESTART WITH 0";
            fbInsCommand.ExecuteNonQuery();

            curTransaction.Commit();

        }

		/// <summary>
		/// A full clear removes every row with mode1 of 2 or more; a refresh removes only mode1 2,
		/// so rows written by InsBookNewStateInScan with mode1 3 survive it.
		/// </summary>
		public void ClearDoubleForScan(bool isrefresh)
		{
            string s = "";
            if (!isrefresh)
                s = "delete from BOOK_DOUBLE where mode1 >= 2";
            else
                s = "delete from BOOK_DOUBLE where mode1 = 2";
            FbCommand fbInsCommand = new FbCommand(s, CurConnection);

            fbInsCommand.ExecuteNonQuery();
			
		}

        /// <summary>
        /// Removes every pair whose first book is a collection book (mode1 1); CalcDoubles with id
        /// -1 skips pairs already present, so clearing first lets it rebuild them all.
        /// </summary>
        public void ClearDoubleForMain()
        {
            FbCommand fbInsCommand = new FbCommand("delete from BOOK_DOUBLE where mode1 = 1", CurConnection);

            fbInsCommand.ExecuteNonQuery();

        }

		/// <summary>
		/// Writes the error code on a collection book; CalcDoubles pairs only books whose ferror is
		/// 0, so a non-zero code keeps the book out of later candidate queries.
		/// </summary>
		public void SetBookError(int id, int errorcode)
		{
            FbCommand fbInsCommand = new FbCommand("update BOOK set ferror = " + errorcode + " where id = " + id, CurConnection);

            fbInsCommand.ExecuteNonQuery();
		}

		/// <summary>
		/// Removes the differ mark for a pair in either order and clears DIFMARK on both
		/// collection-to-collection BOOK_DOUBLE rows for it. Any failure rolls the transaction back
		/// and the exception is swallowed, so the caller gets no signal.
		/// </summary>
		public void DifferMarkDelete(int id1, int id2)
		{
			FbTransaction curTransaction = CurConnection.BeginTransaction();

			try
			{
                FbCommand fbInsCommand = new FbCommand("delete from BOOK_DIFFER where (BOOK_ID1 = " + id1 + " and BOOK_ID2 = " + id2 + ") or (BOOK_ID1 = " + id2 + " and BOOK_ID2 = " + id1 + ")", CurConnection, curTransaction);

                fbInsCommand.ExecuteNonQuery();
                fbInsCommand.CommandText = "update BOOK_DOUBLE set DIFMARK = 0 where (BOOK_ID1 = " + id1 + " and mode1 = 1 and BOOK_ID2 = " + id2 + "and mode2 = 1)  or (BOOK_ID2 = " + id1 + " and mode1 = 1 and BOOK_ID1 = " + id2 + "and mode2 = 1) ";
                fbInsCommand.ExecuteNonQuery();

				curTransaction.Commit();
			}
			catch
			{
				curTransaction.Rollback();
			}

		}
		
		/// <summary>
		/// Inserts the BOOK_DIFFER row in the given order only; DifferMarkDelete and CalcDoubles
		/// look it up in both orders, so one row covers the pair. DIFMARK is set to 1 on both
		/// orientations of the pair, and failures are rolled back and swallowed.
		/// </summary>
		public void DifferMarkInsert(int id1, int id2)
		{
			FbTransaction curTransaction = CurConnection.BeginTransaction();

			try
			{
                FbCommand fbInsCommand = new FbCommand("insert into BOOK_DIFFER(BOOK_ID1,BOOK_ID2) VALUES(" + id1 + "," + id2 + ")", CurConnection, curTransaction);
                fbInsCommand.ExecuteNonQuery();
                fbInsCommand.CommandText = "update BOOK_DOUBLE set DIFMARK = 1 where (BOOK_ID1 = " + id1 + " and mode1 = 1 and BOOK_ID2 = " + id2 + "and mode2 = 1)  or (BOOK_ID2 = " + id1 + " and mode1 = 1 and BOOK_ID1 = " + id2 + "and mode2 = 1) ";
                fbInsCommand.ExecuteNonQuery();

				curTransaction.Commit();
			}
			catch
			{
				curTransaction.Rollback();
			}


		}	
		
		/// <summary>
		/// Returns the PERSON id for p, looking it up first and inserting a new row only when
		/// nothing is found. It runs inside the caller's transaction, so a person inserted here is
		/// rolled back together with the book.
		/// </summary>
		public int CheckOrInsertPerson(BookPerson p, FirebirdSql.Data.FirebirdClient.FbTransaction trans, DBDataMode mode)
		{
			string tabprefix = (mode == DBDataMode.Main)? "": "SC_";
			int res;
			FbCommand fbCommand = new FbCommand("", CurConnection, trans);
			fbCommand.CommandType = CommandType.StoredProcedure;
			// FIND_PERSON (or SC_FIND_PERSON for the scan tables) matches on the GetFullStr text
			// and returns PID; a PID of 0 or below is taken as not found.
			fbCommand.CommandText = tabprefix + "FIND_PERSON";
			fbCommand.Parameters.Add("FULLSTR", FbDbType.VarChar);
			FbParameter fpID = fbCommand.Parameters.Add("PID", FbDbType.Integer);
			fpID.Direction = ParameterDirection.Output;
			fbCommand.Prepare();
			fbCommand.Parameters["FULLSTR"].Value = p.GetFullStr();
			fbCommand.ExecuteNonQuery();
			res = Convert.ToInt32(fpID.Value.ToString());
			if (res <= 0)
			{
				// RETURNING ID fills the output parameter ID during ExecuteNonQuery, which
				// supplies the new id returned below.
				FbCommand fbinsCommand = new FbCommand("insert into " + tabprefix + "PERSON (FNAME,MNAME,LNAME,NICKNAME,HOMEPAGE,EMAIL,NAMESTR,FULLSTR) values(@FNAME,@MNAME,@LNAME,@NICKNAME,@HOMEPAGE,@EMAIL,@NAMESTR,@FULLSTR) RETURNING ID ", CurConnection, trans);
				fbinsCommand.Parameters.Add("FNAME", FbDbType.VarChar);
				fbinsCommand.Parameters.Add("MNAME", FbDbType.VarChar);
				fbinsCommand.Parameters.Add("LNAME", FbDbType.VarChar);
				fbinsCommand.Parameters.Add("NICKNAME", FbDbType.VarChar);
				fbinsCommand.Parameters.Add("HOMEPAGE", FbDbType.VarChar);
				fbinsCommand.Parameters.Add("EMAIL", FbDbType.VarChar);
				fbinsCommand.Parameters.Add("NAMESTR", FbDbType.VarChar);
				fbinsCommand.Parameters.Add("FULLSTR", FbDbType.VarChar);
				FbParameter fpInsertedID = fbinsCommand.Parameters.Add("ID", FbDbType.Integer);
				fpInsertedID.Direction = ParameterDirection.Output;
				// Each value passes through UnifyString.TestLength with the limit used for its
				// column: 60 for name parts and contacts, 180 for NAMESTR, 252 for FULLSTR.
				fbinsCommand.Parameters["FNAME"].Value = UnifyString.TestLength(p.fname, 60);
				fbinsCommand.Parameters["MNAME"].Value = UnifyString.TestLength(p.mname, 60);
				fbinsCommand.Parameters["LNAME"].Value = UnifyString.TestLength(p.lname, 60);
				fbinsCommand.Parameters["NICKNAME"].Value = UnifyString.TestLength(p.nickname, 60);
				fbinsCommand.Parameters["HOMEPAGE"].Value = UnifyString.TestLength(p.homepage, 60);
				fbinsCommand.Parameters["EMAIL"].Value = UnifyString.TestLength(p.email, 60);
				// NAMESTR stores the upper-cased GetIOFStr form; FULLSTR stores the same
				// GetFullStr text that the lookup above searched on.
				fbinsCommand.Parameters["NAMESTR"].Value = UnifyString.TestLength(p.GetIOFStr().ToUpper(), 180);
				fbinsCommand.Parameters["FULLSTR"].Value = UnifyString.TestLength(p.GetFullStr(), 252);

				fbinsCommand.ExecuteNonQuery();
				res = Convert.ToInt32(fpInsertedID.Value.ToString());
			}
			return res;
		}
		
		/// <summary>
		/// With isappend true a new row is created; with false the row bf.id is rewritten and its
		/// child rows are replaced. Everything up to the commit is one transaction; any exception
		/// is rolled back and rethrown as a plain Exception carrying only the message, so a normal
		/// return always yields true.
		/// </summary>
		public bool InsertBook(BookFile bf, DBDataMode mode, bool isappend)
		{
			string tabprefix = (mode == DBDataMode.Main)? "": "SC_";
			bool res = true;
			string errtxt = "";
			int bookid = 0;
			FbTransaction curTransaction = CurConnection.BeginTransaction();
			try
			{
				FbCommand fbCommand = new FbCommand("", CurConnection, curTransaction);
				fbCommand.CommandType = CommandType.StoredProcedure;
				if (isappend)
				{
					// The append path takes the id from GET_NEXT_BOOKID and writes it into bf.id,
					// so the caller sees the new id.
					fbCommand.CommandText = tabprefix + "GET_NEXT_BOOKID";
					FbParameter fpID = fbCommand.Parameters.Add("ID", FbDbType.Integer);
					fpID.Direction = ParameterDirection.Output;
					fbCommand.ExecuteNonQuery();
					bookid = Convert.ToInt32(fpID.Value.ToString());
					bf.id = bookid;
				}
				else
				{
					bookid = bf.id;
				}
				// Version text is parsed with a dot as decimal separator and no group separator,
				// so "1.25" becomes 1.25; text that fails to parse silently leaves 0.
				double ver = 0;
				NumberFormatInfo fprovider;
				try
				{
					// The culture is created fresh with user overrides off, so changing its
					// separators here affects only this number format.
					CultureInfo ci = new CultureInfo("en-US", false);
					fprovider = ci.NumberFormat;
					fprovider.NumberDecimalSeparator = ".";
					fprovider.NumberGroupSeparator = "";
					ver = Convert.ToDouble(bf.Version, fprovider);
				}
				catch{}
				string cmdstr;
				if (isappend) 
					cmdstr = "insert into " + tabprefix + "BOOK (ID,FERROR,VALID,TITLE,TITLE_I,TITLESRC,TITLESRC_I,BOOKDATE,LANG,LANGSRC,DOCID,DOCDATE,VERSION,DATE_INP,DATE_UPD,FILENAME,FNAMEINARC,FILEDATE,FILESIZE,FILEMD5,BODYMD5,PUBLISHER,PUB_CITY,PUB_YEAR,FORMAT,COVER,ANNO) values(@id,@FERROR,@VALID,@TITLE,@TITLE_I,@TITLESRC,@TITLESRC_I,@BOOKDATE,@LANG,@LANGSRC,@DOCID,@DOCDATE,@VERSION,@DATE_INP,@DATE_UPD,@FILENAME,@FNAMEINARC,@FILEDATE,@FILESIZE,@FILEMD5,@BODYMD5,@PUBLISHER,@PUB_CITY,@PUB_YEAR,@FORMAT,@COVER,@ANNO) ";
				else
                    cmdstr = "update " + tabprefix + "BOOK SET FERROR=@FERROR,VALID=@VALID,TITLE=@TITLE,TITLE_I=@TITLE_I,TITLESRC=@TITLESRC,TITLESRC_I=@TITLESRC_I,BOOKDATE=@BOOKDATE,LANG=@LANG,LANGSRC=@LANGSRC,DOCID=@DOCID,DOCDATE=@DOCDATE,VERSION=@VERSION,FILENAME=@FILENAME,FNAMEINARC=@FNAMEINARC,DATE_UPD=@DATE_UPD,FILEDATE=@FILEDATE,FILESIZE=@FILESIZE,FILEMD5=@FILEMD5,BODYMD5=@BODYMD5,PUBLISHER=@PUBLISHER,PUB_CITY=@PUB_CITY,PUB_YEAR=@PUB_YEAR,FORMAT=@FORMAT,COVER=@COVER,ANNO=@ANNO where id = @id ";


				FbCommand fbinsCommand = new FbCommand(cmdstr, CurConnection, curTransaction);
                // Parameters are bound by name; "id" is used by both forms, as the inserted ID or
                // in the update's where clause.
                fbinsCommand.Parameters.AddWithValue("id", bookid);
                fbinsCommand.Parameters.AddWithValue("FERROR", bf.fError);
                // Valid is stored as a 16-bit 0 or 1; GetBookData reads it back with GetBoolean.
                fbinsCommand.Parameters.AddWithValue("VALID", Convert.ToInt16(bf.Valid));
                fbinsCommand.Parameters.AddWithValue("TITLE", UnifyString.TestLength(bf.Title, 252));
                fbinsCommand.Parameters.AddWithValue("TITLE_I", UnifyString.TestLength(bf.getTitleSpec(), 252));
                fbinsCommand.Parameters.AddWithValue("TITLESRC", UnifyString.TestLength(bf.SrcTitle, 252));
                fbinsCommand.Parameters.AddWithValue("TITLESRC_I", UnifyString.TestLength(bf.getTitleSpecSrc(), 252));
                fbinsCommand.Parameters.AddWithValue("BOOKDATE", UnifyString.TestLength(bf.Date, 60));
                // Language codes are limited to 3 characters.
                fbinsCommand.Parameters.AddWithValue("LANG", UnifyString.TestLength(bf.Lang, 3));
                fbinsCommand.Parameters.AddWithValue("LANGSRC", UnifyString.TestLength(bf.SrcLang, 3));
                fbinsCommand.Parameters.AddWithValue("DOCID", bf.DocID);
                fbinsCommand.Parameters.AddWithValue("DOCDATE", bf.DocDate);
                fbinsCommand.Parameters.AddWithValue("VERSION", ver);
                fbinsCommand.Parameters.AddWithValue("FILENAME", bf.FileName);
                fbinsCommand.Parameters.AddWithValue("FNAMEINARC", bf.FNameInArc);
                // An append stamps both DATE_INP and DATE_UPD with the current time; an update
                // only refreshes DATE_UPD.
                if (isappend)
                {
                    fbinsCommand.Parameters.AddWithValue("DATE_INP", System.DateTime.Now);
                    fbinsCommand.Parameters.AddWithValue("DATE_UPD", System.DateTime.Now);
                }
                else
                {
                    fbinsCommand.Parameters.AddWithValue("DATE_UPD", System.DateTime.Now);
                }

                fbinsCommand.Parameters.AddWithValue("FILEDATE", bf.FileDate);
                fbinsCommand.Parameters.AddWithValue("FILESIZE", bf.FileSize);
                fbinsCommand.Parameters.AddWithValue("FILEMD5", bf.FileMD5);
                fbinsCommand.Parameters.AddWithValue("BODYMD5", bf.BodyMD5);
                fbinsCommand.Parameters.AddWithValue("PUBLISHER", UnifyString.TestLength(bf.Publisher, 100));
                fbinsCommand.Parameters.AddWithValue("PUB_CITY", UnifyString.TestLength(bf.Pub_City, 30));
                fbinsCommand.Parameters.AddWithValue("PUB_YEAR", UnifyString.TestLength(bf.Pub_Year, 10));
                fbinsCommand.Parameters.AddWithValue("FORMAT", bf.Format);
                fbinsCommand.Parameters.AddWithValue("COVER", bf.Coverpage);
                fbinsCommand.Parameters.AddWithValue("ANNO", bf.Annotation);
                fbinsCommand.ExecuteNonQuery();

				// On update all child rows are deleted first, so the lists in bf replace the
				// stored ones rather than merging with them.
				if (!isappend)
				{
					//Удалить все связанныу записи
                    fbinsCommand.Parameters.Clear();
                    fbinsCommand.CommandText = "DELETE FROM " + tabprefix + "BOOK_GENRE where book_id = @id";
                    fbinsCommand.Parameters.AddWithValue("id", bookid);
                    fbinsCommand.ExecuteNonQuery();

                    fbinsCommand.Parameters.Clear();
                    fbinsCommand.CommandText = "delete from " + tabprefix + "BOOK_ISBN where book_id = @id";
                    fbinsCommand.Parameters.AddWithValue("id", bookid);
                    fbinsCommand.ExecuteNonQuery();

                    fbinsCommand.Parameters.Clear();
                    fbinsCommand.CommandText = "delete from " + tabprefix + "BOOK_PERSON where book_id = @id";
                    fbinsCommand.Parameters.AddWithValue("id", bookid);
					fbinsCommand.ExecuteNonQuery();

                    fbinsCommand.Parameters.Clear();
                    fbinsCommand.CommandText = "delete from " + tabprefix + "BOOK_DOCAUTH where book_id = @id";
                    fbinsCommand.Parameters.AddWithValue("id", bookid);
					fbinsCommand.ExecuteNonQuery();

                    fbinsCommand.Parameters.Clear();
                    fbinsCommand.CommandText = "delete from " + tabprefix + "BOOK_TRANSL where book_id = @id";
                    fbinsCommand.Parameters.AddWithValue("id", bookid);
					fbinsCommand.ExecuteNonQuery();

                    fbinsCommand.Parameters.Clear();
                    fbinsCommand.CommandText = "delete from " + tabprefix + "BOOK_SEQ where book_id = @id";
                    fbinsCommand.Parameters.AddWithValue("id", bookid);
					fbinsCommand.ExecuteNonQuery();
				}
				
				//Добавить жанры
                fbCommand.Parameters.Clear();
                fbCommand.CommandText = tabprefix + "INSERT_BOOK_GENRE";
				fbCommand.Parameters.Add("BOOK_ID", FbDbType.Integer);
				fbCommand.Parameters.Add("SGENRE", FbDbType.VarChar);
				fbCommand.Parameters.Add("P_ORDER", FbDbType.Integer);
				fbCommand.Parameters.Add("PERCENT", FbDbType.Integer);
				fbCommand.Prepare();
				int ix = 1;	
				foreach (BookGenre g in bf.lstGenges)
				{
					fbCommand.Parameters["BOOK_ID"].Value = bookid;
					fbCommand.Parameters["SGENRE"].Value = UnifyString.TestLength(g.genre, 25);
					fbCommand.Parameters["P_ORDER"].Value = ix;
					fbCommand.Parameters["PERCENT"].Value = g.percent;
					fbCommand.ExecuteNonQuery();
					ix++;
				}
				
				//Добавить серии
				ix = 1;
                fbCommand.Parameters.Clear();
                fbCommand.CommandText = tabprefix + "INSERT_BOOK_SEQUENCE";
				fbCommand.Parameters.Add("BOOK_ID", FbDbType.Integer);
				fbCommand.Parameters.Add("SEQ_NAME", FbDbType.VarChar);
				fbCommand.Parameters.Add("SEQ_NAME_I", FbDbType.VarChar);
				fbCommand.Parameters.Add("P_ORDER", FbDbType.Integer);
				fbCommand.Parameters.Add("S_TYPE", FbDbType.Integer);
				fbCommand.Parameters.Add("SEQ_NUM", FbDbType.Integer);
				fbCommand.Prepare();
				foreach (BookSeries s in bf.lstSeries)
				{
					fbCommand.Parameters["BOOK_ID"].Value = bookid;
					fbCommand.Parameters["SEQ_NAME"].Value = UnifyString.TestLength(s.Name, 252);
					// The name is stripped of punctuation, passed through GetANSIString,
					// upper-cased and cut to 252 characters.
					fbCommand.Parameters["SEQ_NAME_I"].Value = UnifyString.TestLength(UnifyString.GetANSIString(UnifyString.WithoutPunctuation(s.Name)).ToUpper(), 252);
					fbCommand.Parameters["P_ORDER"].Value = ix;
					fbCommand.Parameters["S_TYPE"].Value = 1;
					// A negative Number is stored as NULL, and GetBookData turns NULL back into
					// -1, so "no number" survives the round trip.
					if (s.Number >= 0)
						fbCommand.Parameters["SEQ_NUM"].Value = s.Number;
					else
						fbCommand.Parameters["SEQ_NUM"].Value = System.DBNull.Value;
					fbCommand.ExecuteNonQuery();
					ix++;
				}
				foreach (BookSeries s in bf.lstSrcSeries)
				{
					fbCommand.Parameters["BOOK_ID"].Value = bookid;
					fbCommand.Parameters["SEQ_NAME"].Value = UnifyString.TestLength(s.Name, 252);
					fbCommand.Parameters["SEQ_NAME_I"].Value = UnifyString.TestLength(UnifyString.GetANSIString(UnifyString.WithoutPunctuation(s.Name)).ToUpper(), 252);
					fbCommand.Parameters["P_ORDER"].Value = ix;
					fbCommand.Parameters["S_TYPE"].Value = 2;
					if (s.Number >= 0)
						fbCommand.Parameters["SEQ_NUM"].Value = s.Number;
					else
						fbCommand.Parameters["SEQ_NUM"].Value = System.DBNull.Value;
					fbCommand.ExecuteNonQuery();
					ix++;
				}
				
				//Добавить ISBN
                fbinsCommand.Parameters.Clear();
                fbinsCommand.CommandText = "insert into " + tabprefix + "BOOK_ISBN (BOOK_ID,ISBN) values(@BOOK_ID,@ISBN) ";
                fbinsCommand.Parameters.Add("BOOK_ID", FbDbType.Integer);
                fbinsCommand.Parameters.Add("ISBN", FbDbType.VarChar);
				fbinsCommand.Prepare();
				// ISBN rows carry no order column, so GetBookData gets them back in whatever order
				// the select returns.
				foreach (string s in bf.lstISBN)
				{
					fbinsCommand.Parameters["BOOK_ID"].Value = bookid;
					fbinsCommand.Parameters["ISBN"].Value = UnifyString.TestLength(s, 60);
					fbinsCommand.ExecuteNonQuery();
				}

				int curnum = 1;
				int personnum = -1;
				//Добавить авторов
				FbCommand insCommand = new FbCommand("insert into " + tabprefix + "BOOK_PERSON (BOOK_ID,PERSON_ID,P_ORDER,PERSON_T) values (@BOOK_ID,@PERSON_ID,@P_ORDER,@PERSON_T) ", CurConnection, curTransaction);
				insCommand.Parameters.Add("BOOK_ID", FbDbType.Integer);
				insCommand.Parameters.Add("PERSON_ID", FbDbType.Integer);
				insCommand.Parameters.Add("P_ORDER", FbDbType.Integer);
				insCommand.Parameters.Add("PERSON_T", FbDbType.Char);
				// Each person is resolved through CheckOrInsertPerson in this transaction. Authors
				// are stored with PERSON_T 'A' and source authors with 'S', and P_ORDER restarts
				// at 1 for each list, so both lists contain P_ORDER 1.
				foreach (BookPerson people in bf.lstAuthors)
				{
					personnum = CheckOrInsertPerson(people, curTransaction, mode);
					insCommand.Parameters["BOOK_ID"].Value = bookid;
					insCommand.Parameters["PERSON_ID"].Value = personnum;
					insCommand.Parameters["P_ORDER"].Value = curnum;
					insCommand.Parameters["PERSON_T"].Value = "A";
					insCommand.ExecuteNonQuery();
					curnum++;
				}

				curnum = 1;
				foreach (BookPerson people in bf.lstSrcAuthors)
				{
					personnum = CheckOrInsertPerson(people, curTransaction, mode);
					insCommand.Parameters["BOOK_ID"].Value = bookid;
					insCommand.Parameters["PERSON_ID"].Value = personnum;
					insCommand.Parameters["P_ORDER"].Value = curnum;
					insCommand.Parameters["PERSON_T"].Value = "S";
					insCommand.ExecuteNonQuery();
					curnum++;
				}

				//Документные авторы
                insCommand.Parameters.Clear();
                insCommand.CommandText = "insert into " + tabprefix + "BOOK_DOCAUTH (BOOK_ID,PERSON_ID,P_ORDER) values (@BOOK_ID,@PERSON_ID,@P_ORDER) ";
                insCommand.Parameters.Add("BOOK_ID", FbDbType.Integer);
                insCommand.Parameters.Add("PERSON_ID", FbDbType.Integer);
                insCommand.Parameters.Add("P_ORDER", FbDbType.Integer);
				curnum = 1;
				foreach (BookPerson people in bf.lstDocAuthors)
				{
					personnum = CheckOrInsertPerson(people, curTransaction, mode);
					insCommand.Parameters["BOOK_ID"].Value = bookid;
					insCommand.Parameters["PERSON_ID"].Value = personnum;
					insCommand.Parameters["P_ORDER"].Value = curnum;
					insCommand.ExecuteNonQuery();
					curnum++;
				}

				//Переводчики
                insCommand.Parameters.Clear();
                insCommand.CommandText = "insert into " + tabprefix + "BOOK_TRANSL (BOOK_ID,PERSON_ID,P_ORDER) values (@BOOK_ID,@PERSON_ID,@P_ORDER) ";
                insCommand.Parameters.Add("BOOK_ID", FbDbType.Integer);
                insCommand.Parameters.Add("PERSON_ID", FbDbType.Integer);
                insCommand.Parameters.Add("P_ORDER", FbDbType.Integer);
				curnum = 1;
				foreach (BookPerson people in bf.lstTranslaters)
				{
					personnum = CheckOrInsertPerson(people, curTransaction, mode);
					insCommand.Parameters["BOOK_ID"].Value = bookid;
					insCommand.Parameters["PERSON_ID"].Value = personnum;
					insCommand.Parameters["P_ORDER"].Value = curnum;
					insCommand.ExecuteNonQuery();
					curnum++;
				}
				
				// A rewritten collection book loses every pair in which it appears as a collection
				// book on either side, since its data changed; CalcDoubles below recomputes them.
				// A newly appended id has no pairs yet.
				if (mode == DBDataMode.Main && !isappend)
				{
                    fbinsCommand.Parameters.Clear();
                    fbinsCommand.CommandText = "DELETE FROM BOOK_DOUBLE where (book_id1 = @id and mode1 = 1) or (book_id2 = @id and mode2 = 1)";
                    fbinsCommand.Parameters.AddWithValue("id", bookid);
				    fbinsCommand.ExecuteNonQuery();
				}
				
				// CalcDoubles runs after the commit on commands of its own, so the pair rows it
				// writes are not part of this transaction. Scan books are not compared here;
				// FillLikeBooks(Scan) does that.
				curTransaction.Commit();
				if (mode == DBDataMode.Main)
					CalcDoubles(mode, bookid, isappend);
                
			}
			catch(Exception e)
			{
				// The original exception type and stack are replaced by a plain Exception with the
				// same message when rethrown below.
				errtxt = e.Message;
				if (curTransaction.Connection != null)
					curTransaction.Rollback();
				res = false;
			}
			if (!res)
				throw new Exception(errtxt);
			
			return res;
		}

		/// <summary>
		/// Deletes a book row and its pairs in one transaction. For the collection it drops pairs
		/// where the book is first with mode1 1; for a scan, pairs where mode1 is 2 or more. On the
		/// second side it matches mode2 against the enum's numeric value. Errors are rolled back
		/// and rethrown as a plain Exception.
		/// </summary>
		public bool DeleteBook(int bookid, DBDataMode mode)
		{
			string tabprefix = (mode == DBDataMode.Main)? "": "SC_";
			string modestr = (mode == DBDataMode.Main)? "= 1": ">=2";
			bool res = true;
			string errtxt = "";
			FbTransaction curTransaction = CurConnection.BeginTransaction();
			try
			{
                FbCommand fbinsCommand = new FbCommand("DELETE FROM " + tabprefix + "BOOK where id = @id", CurConnection, curTransaction);
                fbinsCommand.Parameters.AddWithValue("id", bookid);
				fbinsCommand.ExecuteNonQuery();
                fbinsCommand.Parameters.Clear();
                // (byte)mode puts the enum's number into the SQL, the same value CalcDoubles
                // stores through (int)mode.
                fbinsCommand.CommandText = "delete from book_double where (book_id1 = " + bookid + " and mode1 " + modestr + ") or (book_id2 = " + bookid + " and mode2 = " + (byte)mode + ")";
				fbinsCommand.ExecuteNonQuery();

				curTransaction.Commit();
			}
			catch(Exception e)
			{
				curTransaction.Rollback();
				errtxt = e.Message;
				res = false;
			}
			if (!res)
				throw new Exception(errtxt);
			
			return res;
		}

		/// <summary>
		/// Returns true only when a row is found and its filename is non-empty; any error is
		/// swallowed and leaves all three outputs empty.
		/// </summary>
		public bool GetBookFileName(int id, DBDataMode mode, out string filename, out string filenameinarc, out string format)
		{
			string tabprefix = (mode == DBDataMode.Main)? "": "SC_";
			
			filename = string.Empty;
			filenameinarc = string.Empty;
			format = string.Empty;
			try
			{
				FbCommand fbinsCommand = new FbCommand("select filename,fnameinarc,format from " + tabprefix + "BOOK where id = " + id, CurConnection);
				FbDataReader fbreader = fbinsCommand.ExecuteReader();
				if (fbreader.Read())
				{
					filename = fbreader.GetString(0);
					filenameinarc = fbreader.GetString(1);
					format = fbreader.GetString(2);
				}
				fbreader.Close();
			
			}
			catch{}
			
			return filename != string.Empty;
		}
		
		/// <summary>
		/// Doubles single quotes for use inside a SQL string literal, so O'Brien becomes O''Brien.
		/// </summary>
		public string GetQuoteDouble(string s)
		{
			return s.Replace("\'", "''");
		}

		/// <summary>
		/// Фильтр каталога, начатый знаком сравнения: знак остается в запросе, значение (без кавычек) передается параметром @value
		/// </summary>
		private static string GetCompareCond(string cond, out string value)
		{
			// For ">= 'ABC'" TrimStart leaves " 'ABC'", so the sign is the first 8 - 6 = 2
			// characters ">=", and trimming spaces and quotes gives value ABC; the method returns
			// " >= @value ".
			value = cond.TrimStart('<', '>', '=');
			string sign = cond.Substring(0, cond.Length - value.Length);
			value = value.Trim().Trim('\'');
			return " " + sign + " @value ";
		}

		/// <summary>
		/// Looks up collection books only and reads the first matching row; errors are swallowed
		/// and reported as not found, with id -1.
		/// </summary>
		public bool BookExists(string filename, string filenameinarc, out int id, out string fmd5, out string bmd5)
		{
			id = -1;
			fmd5 = string.Empty;
			bmd5 = string.Empty;
			try
			{
				// With an empty filenameinarc only filename is compared, so a row stored for an
				// archive member of the same file can also match.
				string fnamestr = (filenameinarc == string.Empty)?"": " and fnameinarc = @fnameinarc";
				FbCommand fbinsCommand = new FbCommand("select id,filemd5,bodymd5 from BOOK " +
				                                       					"BOOK where filename = @filename" + fnamestr, CurConnection);
				fbinsCommand.Parameters.AddWithValue("filename", filename);
				if (filenameinarc != string.Empty)
					fbinsCommand.Parameters.AddWithValue("fnameinarc", filenameinarc);
				FbDataReader fbreader = fbinsCommand.ExecuteReader();
				if (fbreader.Read())
				{
					id = fbreader.GetInt32(0);
					fmd5 = fbreader.GetString(1);
					bmd5 = fbreader.GetString(2);
				}
				fbreader.Close();
			}
			catch{}
			
			return id != -1;
		}

        public bool InsertBookDataInCollection(BookFile bf)
        {
            int exid;
            string exfmd5;
            string exbmd5;
            // When the collection held no books at the first count, the existence lookup is
            // skipped and every file is appended. The count is cached, so books added during this
            // run do not change it.
            if ((BookCountAtStart > 0) && BookExists(bf.FileName, bf.FNameInArc, out exid, out exfmd5, out exbmd5))
            {
                // A changed file or body hash rewrites the existing row in place under its old id;
                // identical hashes write nothing and still report success.
                if ((bf.FileMD5 != exfmd5) || (bf.BodyMD5 != exbmd5))
                {
                    bf.id = exid;
                    return this.InsertBook(bf, DBDataMode.Main, false);
                }
                else
                    return true;
            }
            else
                return this.InsertBook(bf, DBDataMode.Main, true);
        }

        public bool InsertBookDataInScanner(BookFile bf)
        {
            // Scan books are always appended as new SC_BOOK rows, so ClearScanTables is what keeps
            // repeat scans from piling up.
            return this.InsertBook(bf, DBDataMode.Scan, true);
        }

		
		/// <summary>
		/// Fills a BookFile from the collection or scan tables. Columns are matched by name, so
		/// column order does not matter and unknown columns are ignored. On any error the reader is
		/// closed, fError becomes 101 and the partly filled object is still returned.
		/// </summary>
		public BookFile GetBookData(int bookid, DBDataMode mode)
		{
			string tabprefix = (mode == DBDataMode.Main)? "": "SC_";
			
			BookFile res = new BookFile();
			res.id = bookid;
			FbDataReader fbreader = null;

			try
			{
				FbCommand fbinsCommand = new FbCommand("select * from " + tabprefix + "BOOK where id = " + bookid, CurConnection);
				fbreader = fbinsCommand.ExecuteReader();
				if (fbreader.Read())
				{
					for(int i = 0; i < fbreader.FieldCount; i++)
					{
						switch (fbreader.GetName(i).ToUpper())
						{
							case "FERROR":
								res.fError = fbreader.GetInt32(i);
								break;
							case "VALID":
								res.Valid = fbreader.GetBoolean(i);
								break;
							case "TITLE":
								res.Title = fbreader.GetString(i);
								break;
							case "TITLESRC":
								res.SrcTitle = fbreader.GetString(i);
								break;
							case "LANG":
								res.Lang = fbreader.GetString(i);
								break;
							case "LANGSRC":
								res.SrcLang = fbreader.GetString(i);
								break;
							case "DOCID":
								res.DocID = fbreader.GetString(i);
								break;
							case "BOOKDATE":
								res.Date = fbreader.GetString(i);
								break;
							case "DOCDATE":
								res.DocDate = fbreader.GetDateTime(i);
								break;
							case "VERSION":
								// The stored float is formatted with the invariant culture and at
								// least one decimal: 2 gives "2.0" and 1.25 gives "1.25".
								res.Version = fbreader.GetFloat(i).ToString("0.0#######", CultureInfo.InvariantCulture);
								break;
							case "FNAMEINARC":
								res.FNameInArc = fbreader.GetString(i);
								break;
							case "FILENAME":
								res.FileName = fbreader.GetString(i);
								break;
							case "FILEDATE":
								res.FileDate = fbreader.GetDateTime(i);
								break;
							case "FILESIZE":
								res.FileSize = fbreader.GetInt32(i);
								break;
							case "FILEMD5":
								res.FileMD5 = fbreader.GetString(i);
								break;
							case "BODYMD5":
								res.BodyMD5 = fbreader.GetString(i);
								break;
							case "PUBLISHER":
								res.Publisher = fbreader.GetString(i);
								break;
							case "PUB_CITY":
								res.Pub_City = fbreader.GetString(i);
								break;
							case "PUB_YEAR":
								res.Pub_Year = fbreader.GetString(i);
								break;
							case "FORMAT":
								res.Format = fbreader.GetString(i);
								break;
							case "ANNO":
								res.Annotation = fbreader.GetString(i);
								break;
							case "COVER":
								if (!fbreader.IsDBNull(i))
								{
									// The blob is read in two passes: with a null buffer GetBytes
									// returns the length, then the second call copies that many
									// bytes. A NULL cover leaves Coverpage untouched.
									long s = fbreader.GetBytes(i, 0, null, 0, int.MaxValue);
									res.Coverpage = new byte[s];
									fbreader.GetBytes(i, 0, res.Coverpage, 0, (int)s );
								}
								break;
						}
					}
				}
				fbreader.Close();
		
				// Genre names are joined back from GENRE by id and sorted by P_ORDER, so the list
				// comes back in insertion order.
				fbinsCommand.CommandText = "select g.name,bg.percent from " + tabprefix + "BOOK_GENRE bg left join " + tabprefix + "GENRE g on g.id = bg.genre_id where bg.book_id = " + bookid + " order by p_order";
			    BookGenre bg;
			    fbreader.Close();
			    fbreader = fbinsCommand.ExecuteReader();
				while (fbreader.Read())
				{
					bg = new BookGenre(fbreader.GetString(0),fbreader.GetInt32(1));
					res.lstGenges.Add(bg);
				}
				fbreader.Close();

				//Серии
				fbinsCommand.CommandText = "select s.name,bs.seq_number,bs.s_type from " + tabprefix + "BOOK_SEQ bs left join " + tabprefix + "BSEQUENCE s on s.id = bs.seq_id where bs.book_id = " + bookid + " order by p_order";
			    int sn;
			    BookSeries bs;
			    fbreader.Close();
			    fbreader = fbinsCommand.ExecuteReader();
				while (fbreader.Read())
				{
					// A NULL series number becomes -1, reversing what InsertBook stores.
					if (fbreader.IsDBNull(1))
						sn = -1;
					else
						sn = fbreader.GetInt32(1);
					bs = new BookSeries(fbreader.GetString(0), sn);
					// S_TYPE 1 goes to lstSeries; any other value goes to lstSrcSeries.
					if (fbreader.GetInt16(2) == 1)
						res.lstSeries.Add(bs);
					else
						res.lstSrcSeries.Add(bs);
				}
				fbreader.Close();
				
				fbinsCommand.CommandText = "select isbn from " + tabprefix + "BOOK_ISBN where book_id = @bookid";	
				fbinsCommand.Parameters.Clear();
	            fbinsCommand.Parameters.AddWithValue("bookid", bookid);
	            fbinsCommand.Prepare();
			    fbreader = fbinsCommand.ExecuteReader();
				while (fbreader.Read())
				{
					res.lstISBN.Add(fbreader.GetString(0));
				}
				fbreader.Close();
				
				//Авторы
				fbinsCommand.Parameters.Clear();
				// Authors and source authors come back in one query; rows whose PERSON_T is
				// neither 'A' nor 'S' are read but dropped.
				fbinsCommand.CommandText = "select bp.PERSON_T,p.FNAME,p.MNAME,p.LNAME,p.NICKNAME,p.HOMEPAGE,p.EMAIL from " + tabprefix + "BOOK_PERSON bp left join " + tabprefix + "PERSON p on p.id = bp.person_id where bp.book_id = " + bookid + " order by p_order";
			    BookPerson bp;
			    fbreader.Close();
			    fbreader = fbinsCommand.ExecuteReader();
				while (fbreader.Read())
				{
					bp = new BookPerson();
					bp.fname = fbreader.GetString(1);
					bp.mname = fbreader.GetString(2);
					bp.lname = fbreader.GetString(3);
					bp.nickname = fbreader.GetString(4);
					bp.homepage = fbreader.GetString(5);
					bp.email = fbreader.GetString(6);
					switch (fbreader.GetString(0))
					{
						case "A":
							res.lstAuthors.Add(bp);
							break;
						case "S":
							res.lstSrcAuthors.Add(bp);
							break;
					}
				}
				fbreader.Close();
				
				fbinsCommand.CommandText = "select p.FNAME,p.MNAME,p.LNAME,p.NICKNAME,p.HOMEPAGE,p.EMAIL from " + tabprefix + "BOOK_DOCAUTH bp left join " + tabprefix + "PERSON p on p.id = bp.person_id where bp.book_id = " + bookid + " order by p_order";
			    fbreader.Close();
			    fbreader = fbinsCommand.ExecuteReader();
				while (fbreader.Read())
				{
					bp = new BookPerson();
					bp.fname = fbreader.GetString(0);
					bp.mname = fbreader.GetString(1);
					bp.lname = fbreader.GetString(2);
					bp.nickname = fbreader.GetString(3);
					bp.homepage = fbreader.GetString(4);
					bp.email = fbreader.GetString(5);
					res.lstDocAuthors.Add(bp);
				}
				fbreader.Close();
				
				fbinsCommand.CommandText = "select p.FNAME,p.MNAME,p.LNAME,p.NICKNAME,p.HOMEPAGE,p.EMAIL from " + tabprefix + "BOOK_TRANSL bp left join " + tabprefix + "PERSON p on p.id = bp.person_id where bp.book_id = " + bookid + " order by p_order";
			    fbreader.Close();
			    fbreader = fbinsCommand.ExecuteReader();
				while (fbreader.Read())
				{
					bp = new BookPerson();
					bp.fname = fbreader.GetString(0);
					bp.mname = fbreader.GetString(1);
					bp.lname = fbreader.GetString(2);
					bp.nickname = fbreader.GetString(3);
					bp.homepage = fbreader.GetString(4);
					bp.email = fbreader.GetString(5);
					res.lstTranslaters.Add(bp);
				}
				fbreader.Close();
			}
			catch
			{
				if (fbreader != null)
					fbreader.Close();
				res.fError = 101;
			}
			return res;
		}
		
		/// <summary>
		/// 'D' reads document authors, 'T' reads translators, and any other character reads
		/// BOOK_PERSON without filtering PERSON_T, so authors and source authors come back
		/// together. Both kinds start P_ORDER at 1, and the query leaves the order among equal
		/// P_ORDER values open.
		/// </summary>
		public List<BookPerson> GetBookAuthors(DBDataMode mode, int bookid, char autype)
		{
			string table = "BOOK_PERSON";
			switch (autype)
			{
				case 'D':
					table = "BOOK_DOCAUTH"; 
					break;
				case 'T':
					table = "BOOK_TRANSL"; 
					break;
			}
			string tabprefix = (mode == DBDataMode.Main)? "": "SC_";
			List<BookPerson> res = new List<BookPerson>();
            
            FbCommand fbinsCommand = new FbCommand("select bp.PERSON_T,p.FNAME,p.MNAME,p.LNAME,p.NICKNAME,p.HOMEPAGE,p.EMAIL from " + tabprefix + table + " bp left join " + tabprefix + "PERSON p on p.id = bp.person_id where bp.book_id = " + bookid + " order by p_order", CurConnection);
            using (FbDataReader fbreader = fbinsCommand.ExecuteReader())
            {
                BookPerson bp;
                while (fbreader.Read())
                {
                    bp = new BookPerson();
                    bp.fname = fbreader.GetString(1);
                    bp.mname = fbreader.GetString(2);
                    bp.lname = fbreader.GetString(3);
                    bp.nickname = fbreader.GetString(4);
                    bp.homepage = fbreader.GetString(5);
                    bp.email = fbreader.GetString(6);
                    res.Add(bp);
                }
                fbreader.Close();
            }
			return res;
		}
		
		/// <summary>
		/// Matches the people of two books in four passes, each looser than the last: the exact
		/// GetFullStr text, a shared GetNameForms entry, a shared GetNameFormsShort entry, then a
		/// shared Daitch-Mokotoff Soundex code of the GetNameForSound forms. Matched people are
		/// removed from both lists. As soon as a list is empty the flag of that pass is returned
		/// with NoRemove, NoAppend and Order as they apply; otherwise the flag of the last pass
		/// that matched is returned, or 0.
		/// </summary>
		public int CompareAuthors(DBDataMode mode1, int id1, DBDataMode mode2, int id2, char atype)
		{
			int res = 0;
			int orderres = PersonCmpOrder;
			List<BookPerson> author1 = GetBookAuthors(mode1, id1, atype);
			List<BookPerson> author2 = GetBookAuthors(mode2, id2, atype);
			// If either book has no people of this type, the result is 0, the same as no match at
			// all.
			if (author1.Count == 0 || author2.Count == 0)
				return 0;
			
			// Walking both lists from the end lets RemoveAt(i) leave the lower indexes of author1
			// intact; after a match the inner loop breaks and the outer loop goes on with i - 1.
			for (int i = author1.Count - 1; i >= 0; i--)//Сравниваем полностью
				for (int j = author2.Count - 1;j >= 0; j--)
				{
					if (author1[i].GetFullStr() == author2[j].GetFullStr())
					{
						// i and j are positions in the shrinking lists. For [X,Y] against [Y,X], i
						// = 1 (Y) first meets X at j = 1 and then Y at j = 0; since 1 differs from
						// 0, the order flag is cleared.
						if (i != j)
							orderres = 0;
						author1.RemoveAt(i);
						author2.RemoveAt(j);
						res = PersonCmpEqual;
						break;
						
					}
					// DoEvents lets the window message loop run during long comparisons, which is
					// also how a Stopping request can arrive in the middle of CalcDoubles.
					System.Windows.Forms.Application.DoEvents();
				}
			// For authors [A,B] against [A], pass one leaves author2 empty with A matched at
			// positions 0 and 0, so the result is PersonCmpEqual | PersonCmpNoAppend |
			// PersonCmpOrder = 0x51.
			if (author1.Count == 0 && author2.Count == 0) //оба пустые
				return PersonCmpEqual | PersonCmpNoRemove | PersonCmpNoAppend | orderres;
			else if (author1.Count == 0) 
				return PersonCmpEqual | PersonCmpNoRemove | orderres;
			else if (author2.Count == 0) 
				return PersonCmpEqual | PersonCmpNoAppend | orderres;
			for (int i = author1.Count - 1; i >= 0; i--)//Сравниваем по имени и фамилии
			{
				List<string> auth1str = author1[i].GetNameForms();
				for (int j = author2.Count - 1; j >= 0; j--)
				{
					List<string> auth2str = author2[j].GetNameForms();
					if (BookFile.FindCommonStrIn(auth1str, auth2str))
					{
						if (i != j)
							orderres = 0;
						author1.RemoveAt(i);
						author2.RemoveAt(j);
						res = PersonCmpEq2Name;
						auth2str.Clear();
						break;
					}
					auth2str.Clear();
					System.Windows.Forms.Application.DoEvents();
				}
				auth1str.Clear();
			}
			if (author1.Count == 0 && author2.Count == 0) //оба пустые
				return PersonCmpEq2Name | PersonCmpNoRemove | PersonCmpNoAppend | orderres;
			else if (author1.Count == 0) 
				return PersonCmpEq2Name | PersonCmpNoRemove | orderres;
			else if (author2.Count == 0) 
				return PersonCmpEq2Name | PersonCmpNoAppend | orderres;
			
			for (int i = author1.Count - 1; i >= 0; i--)//Сравниваем по инициалам и фамилии
			{
				List<string> auth1str = author1[i].GetNameFormsShort();
				for (int j = author2.Count - 1; j >= 0; j--)
				{
					List<string> auth2str = author2[j].GetNameFormsShort();
					if (BookFile.FindCommonStrIn(auth1str, auth2str))
					{
						if (i != j)
							orderres = 0;
						author1.RemoveAt(i);
						author2.RemoveAt(j);
						res = PersonCmpEqInitials;
						auth2str.Clear();
						break;
					}
					auth2str.Clear();
					System.Windows.Forms.Application.DoEvents();
				}
				auth1str.Clear();
			}

			if (author1.Count == 0 && author2.Count == 0) //оба пустые
				return PersonCmpEqInitials | PersonCmpNoRemove | PersonCmpNoAppend | orderres;
			else if (author1.Count == 0) 
				return PersonCmpEqInitials | PersonCmpNoRemove | orderres;
			else if (author2.Count == 0) 
				return PersonCmpEqInitials | PersonCmpNoAppend | orderres;
			
			// For each name form of person i, its Soundex codes are compared against the codes of
			// every form of every remaining person j; the found flag breaks out of both inner
			// loops once a pair is removed, and the outer loop moves on to i - 1.
			for (int i = author1.Count - 1; i >= 0; i--)//Сравниваем по звучанию
			{
				List<string> auth1str = author1[i].GetNameForSound();
			    bool found = false;
				foreach(string key in auth1str)
				{
					List<string> fsound = DaitchMokotoffLib.DaitchMokotoff.Soundex(key);
					for (int j = author2.Count - 1; j >= 0; j--)
					{
						List<string> lstnames2 = author2[j].GetNameForSound();
						foreach(string key2 in lstnames2)
						{
							List<string> ssound = DaitchMokotoffLib.DaitchMokotoff.Soundex(key2);
							if (BookFile.FindCommonStrIn(fsound, ssound))
							{
								if (i != j)
									orderres = 0;
								author1.RemoveAt(i);
								author2.RemoveAt(j);
								res = PersonCmpEqLikes;
								found = true;
								ssound.Clear();
								break;
							}
							ssound.Clear();
							System.Windows.Forms.Application.DoEvents();
						}
						lstnames2.Clear();
						if (found)
							break;
					}
					fsound.Clear();
					if (found)
						break;
				}
				auth1str.Clear();
			}
			if (author1.Count == 0 && author2.Count == 0) //оба пустые
				return PersonCmpEqLikes | PersonCmpNoRemove | PersonCmpNoAppend | orderres;
			else if (author1.Count == 0) 
				return PersonCmpEqLikes | PersonCmpNoRemove | orderres;
			else if (author2.Count == 0) 
				return PersonCmpEqLikes | PersonCmpNoAppend | orderres;
			
			// Reached when both lists still hold people: only the flag of the last pass that
			// matched, without the NoRemove, NoAppend or Order bits, or 0 if nothing matched.
			return res;
		}
		
        /// <summary>
        /// Finds candidate pairs that are not in BOOK_DOUBLE yet, scores each into a bit mask and
        /// inserts the non-zero ones. id -1 processes every pair; id 0 or above processes only
        /// pairs whose first book is that id and also writes the mirrored row.
        /// </summary>
        public void CalcDoubles(DBDataMode mode, int id, bool isappend)
        {
            Stopping = false;
            string tabprefix = (mode == DBDataMode.Main) ? "" : "SC_";
            string bupdsubq = "";
            string query = "";
            // For the collection, BOOK is paired with itself. For a scan, SC_BOOK is paired with
            // BOOK (literal mode 1) and with SC_BOOK (literal mode 2). A pair is a candidate when
            // both books have ferror 0 and any of doc id, file hash, body hash or normalized title
            // agree.
            if (mode == DBDataMode.Main)
            {
                // With id -1 the self join yields both orders of every pair, (3,8) and (8,3), so
                // no mirror row is needed.
                if (id < 0)
                    bupdsubq = "select 1 as mode,b1.id,b2.id,b1.VERSION,b2.VERSION,b1.bodymd5,b2.bodymd5,\r\n   b1.title_i,b2.title_i, b1.filemd5,b2.filemd5,b1.docid,b2.docid\r\n     from BOOK b1, BOOK b2\r\n     where b1.id <> b2.id and b1.ferror = 0 and b2.ferror = 0 and\r\n     (b1.docid = b2.docid or\r\n      b1.filemd5 = b2.filemd5 or\r\n      b1.bodymd5 = b2.bodymd5 or\r\n      b1.title_i = b2.title_i )\r\n     and not exists (select 1 from book_double bd\r\n        where bd.book_id1 = b1.id and bd.mode1 = 1 and\r\n        bd.book_id2 = b2.id and bd.mode2 = 1)";
                else
                    bupdsubq = "select 1 as mode,b1.id,b2.id,b1.VERSION,b2.VERSION,b1.bodymd5,b2.bodymd5,\r\n   b1.title_i,b2.title_i, b1.filemd5,b2.filemd5,b1.docid,b2.docid\r\n     from BOOK b1, BOOK b2\r\n     where (b1.id = @newid)  and b1.id <> b2.id and b1.ferror = 0 and b2.ferror = 0 and\r\n     (b1.docid = b2.docid or\r\n      b1.filemd5 = b2.filemd5 or\r\n      b1.bodymd5 = b2.bodymd5 or\r\n      b1.title_i = b2.title_i )\r\n     and not exists (select 1 from book_double bd\r\n        where bd.book_id1 = b1.id and bd.mode1 = 1 and\r\n            bd.book_id2 = b2.id and bd.mode2 = 1)";
            }
            else
                bupdsubq = "select 1 as mode,b1.id,b2.id,b1.VERSION,b2.VERSION,b1.bodymd5,b2.bodymd5,\r\n   b1.title_i,b2.title_i, b1.filemd5,b2.filemd5,b1.docid,b2.docid\r\n     from SC_BOOK b1, BOOK b2\r\n     where b1.ferror = 0 and b2.ferror = 0 and \r\n     (b1.docid = b2.docid or\r\n      b1.filemd5 = b2.filemd5 or\r\n      b1.bodymd5 = b2.bodymd5 or\r\n      b1.title_i = b2.title_i ) \r\n     and not exists (select 1 from book_double bd\r\n        where bd.book_id1 = b1.id and bd.mode1 >= 2 and\r\n        bd.book_id2 = b2.id and bd.mode2 = 1)\r\nunion all\r\nselect 2 as mode,b1.id,b2.id,b1.VERSION,b2.VERSION,b1.bodymd5,b2.bodymd5,\r\n   b1.title_i,b2.title_i, b1.filemd5,b2.filemd5,b1.docid,b2.docid\r\n     from SC_BOOK b1, SC_BOOK b2\r\n     where b1.id <> b2.id and  b1.ferror = 0 and b2.ferror = 0 and\r\n     (b1.docid = b2.docid or\r\n      b1.filemd5 = b2.filemd5 or\r\n      b1.bodymd5 = b2.bodymd5 or\r\n      b1.title_i = b2.title_i )\r\n     and not exists (select 1 from book_double bd\r\n        where bd.book_id1 = b1.id and bd.mode1 = 2 and\r\n        bd.book_id2 = b2.id and bd.mode2 = 2)\r\n";
            int res = 0;
            query = bupdsubq;

            FbCommand fbCommand = new FbCommand(query, CurConnection);
            if (id >= 0)
                fbCommand.Parameters.AddWithValue("newid", id);

            using (FbDataReader fbreader = fbCommand.ExecuteReader())
            {
                while (fbreader.Read())
                {
                    res = 0; 
                    // Column 0 is the literal mode of the second book: 1 when it came from BOOK
                    // and 2 when from SC_BOOK; it also picks the table prefix for that book's ISBN
                    // lookup.
                    int rmode = fbreader.GetInt32(0);
                    int bid1 = fbreader.GetInt32(1);
                    int bid2 = fbreader.GetInt32(2);
                    float v1 = fbreader.GetFloat(3);
                    float v2 = fbreader.GetFloat(4);
                    string bm1 = fbreader.GetString(5);
                    string bm2 = fbreader.GetString(6);
                    string ttl1 = fbreader.GetString(7);
                    string ttl2 = fbreader.GetString(8);
                    string fm1 = fbreader.GetString(9);
                    string fm2 = fbreader.GetString(10);
                    string dcid1 = fbreader.GetString(11);
                    string dcid2 = fbreader.GetString(12);
                    string tabprefix2 = (rmode == 1) ? "" : "SC_";
                    int ar = 0;


                    // The same file hash and the same normalized title give 0x00800000 alone, and
                    // the author and ISBN checks are skipped.
                    if (fm1 == fm2 && ttl1 == ttl2)// т.е. и по файлу и по названию
                        res = 0x00800000; // сразу точное совпадение
                    else
                    {
                        if (bm1 == bm2)
                            res = res | 0x00100000;
                        // Authors are compared for every pair in this branch, but the result only
                        // counts when the titles also match.
                        ar = CompareAuthors(mode, bid1, (DBDataMode) rmode, bid2, 'A');
                        if (ttl1 == ttl2)
                        {
                            if (ar != 0)
                            {
                                // In C#, << binds tighter than |, so ar is shifted before the OR.
                                // Authors all matched exactly in the same order give ar 0x71,
                                // shifted 0x1C400, so res becomes 0x80000 | 0x1C400 | 0x20000 =
                                // 0xBC400.
                                res = res | 0x00080000 | ar << 10 | 0x00020000;
                            }
                            else
                            {
                                // When the titles match but no people matched, any ISBN shared
                                // between the two books sets 0x20000 and bit 1, which the shifted
                                // author flags never use because they start at bit 10.
                                FbCommand fbCommand2 = new FbCommand("select count(*) from " + tabprefix +
                                                                     "book_isbn bi1, " + tabprefix2 +
                                                                     "book_isbn bi2 where bi1.book_id = @id1 and bi2.book_id = @id2 and bi1.isbn = bi2.isbn",
                                                                     CurConnection);
                                fbCommand2.Parameters.AddWithValue("id1", bid1);
                                fbCommand2.Parameters.AddWithValue("id2", bid2);
                                int a = Convert.ToInt32(fbCommand2.ExecuteScalar());
                                if (a > 0)
                                    res = res | 0x00020000
                                          | 1;
                            }
                        }
                        // Empty doc ids never count as a match, even when both sides are empty.
                        if (dcid1 == dcid2 && dcid1 != string.Empty)
                        {
                            res = res | 0x00040000;
                            // 0x7C400 is 0x40000 | 0x20000 | (PersonCmpOrder | PersonCmpEqual |
                            // PersonCmpNoRemove | PersonCmpNoAppend) << 10, so versions are
                            // compared only when the doc ids match and every author matched
                            // exactly in the same order. Continuing the example, 0xBC400 | 0x40000
                            // = 0xFC400 passes, and v1 2.0 above v2 1.0 makes it 0x2FC400.
                            if ((res & 0x0007C400) == 0x0007C400)
                            {
                                if (v1 > v2)
                                    res = res | 0x00200000;
                                else if (v1 < v2)
                                    res = res | 0x00400000;
                            }
                        }
                    }

                    // Pairs scoring 0 are not stored, so the not-exists filter offers them again
                    // on every later run.
                    if (res != 0)
                    {
                        int difmark = 0;
                        // The differ mark is looked up only when re-scoring
                        // collection-to-collection pairs outside an append; new books and scan
                        // pairs get 0.
                        if (!isappend && (int) mode == rmode && mode == DBDataMode.Main)
                        {
                            FbCommand fbCommand3 = new FbCommand("select count(*) from book_differ \r\n               where (book_id1 = @id1 and book_id2 = @id2) or (book_id2 = @id1 and book_id1 = @id2)", CurConnection);
                            fbCommand3.Parameters.AddWithValue("id1", bid1);
                            fbCommand3.Parameters.AddWithValue("id2", bid2);
                            difmark = Convert.ToInt32(fbCommand3.ExecuteScalar()) == 0 ? 0 : 1;
                        }

                        FbCommand fbCommand2 = new FbCommand("insert into book_double(book_id1,mode1, book_id2,mode2,result,difmark)\r\n          values(@id1,@mode1, @id2,@mode2, @rslt,@difmark)", CurConnection);
                        fbCommand2.Parameters.AddWithValue("id1", bid1);
                        fbCommand2.Parameters.AddWithValue("mode1", (int)mode);
                        fbCommand2.Parameters.AddWithValue("id2", bid2);
                        fbCommand2.Parameters.AddWithValue("mode2", rmode);
                        fbCommand2.Parameters.AddWithValue("rslt", res);
                        fbCommand2.Parameters.AddWithValue("difmark", difmark);
                        fbCommand2.ExecuteNonQuery();

                        // A single-book query yields only rows with the new book first, so the
                        // mirror row is written here with the sides swapped and the two version
                        // bits exchanged: 0x2FC400 becomes 0x4FC400.
                        if (id >= 0)
                        {
                            fbCommand2.Parameters["id1"].Value = bid2;
                            fbCommand2.Parameters["mode1"].Value = rmode;
                            fbCommand2.Parameters["id2"].Value = bid1;
                            fbCommand2.Parameters["mode2"].Value = (int)mode;
                            if (((res & 0x00200000) == 0x00200000))
                            {
                                res = (res ^ 0x00200000) | 0x00400000;
                            }
                            else if ((res & 0x00400000) == 0x00400000)
                            {
                                res = (res ^ 0x00400000) | 0x00200000;
                            }

                            fbCommand2.Parameters["rslt"].Value = res;
                            fbCommand2.Parameters["difmark"].Value = difmark;
                            fbCommand2.ExecuteNonQuery();
                        }
                    }
                    // The stop check comes after the current pair's rows are written, so stopping
                    // keeps every row already inserted.
                    System.Windows.Forms.Application.DoEvents();
                    if (Stopping)
                        break;
                }
                fbreader.Close();
            }
        }
	
		
		public void FillLikeBooks(DBDataMode mode)
		{
            // A full rebuild for one mode, run as a non-append, so collection pairs pick up their
            // differ marks.
            CalcDoubles(mode, -1, false);
		}
		
		/// <summary>
		/// Loads the pairs whose first book is id into table, with the second book's file name
		/// taken from the tables of mode2.
		/// </summary>
		public void FillDataTableForDoubles(System.Data.DataTable table, int id, DBDataMode mode1, DBDataMode mode2)
		{
			string tabprefix = (mode2 == DBDataMode.Main)? "": "SC_";
			// Scan books paired with collection books are matched with >=, so rows whose mode1 is
			// at or above the scan value also appear.
			string mode2more = (mode2 == DBDataMode.Main) && (mode1 == DBDataMode.Scan)? ">= " : "= ";
            string diffmodefilter = "";
            // When ViewDiffer is off, collection-to-collection pairs marked as different are left
            // out.
            if ((mode1 == DBDataMode.Main) && (mode2 == DBDataMode.Main) && (!RetrieverMain.ViewDiffer))
                diffmodefilter = " and difmark = 0";
			// Sorting by result descending puts numerically larger masks first, so an exact
			// 0x800000 row comes before 0x2FC400 and both before 0x20001.
			FbCommand fbCommand = new FbCommand("select book_id2, result, b.filename, b.fnameinarc, updated, DIFMARK  from book_double bd, " + tabprefix + "book b where bd.book_id1 = " + id + " and bd.mode1 " + mode2more + (int)mode1 + " and b.id = bd.book_id2 and bd.mode2 = " + (int)mode2 + diffmodefilter +" order by bd.result desc", CurConnection);
			FbDataAdapter fbda = new FbDataAdapter(fbCommand);
			fbda.Fill(table);
		}

		public int GetBookCount()
		{
			// Counts collection books only; scan tables are not included.
			FbCommand fbinsCommand = new FbCommand("select count(*) from BOOK", CurConnection);
			int recordscount = Convert.ToInt32(fbinsCommand.ExecuteScalar());
			return recordscount;
		}

        /// <summary>
        /// The first get reads the count and caches it, and later gets return the cached value even
        /// after inserts; assigning -1 makes the next get read it again.
        /// </summary>
        public int BookCountAtStart
		{
            get
            {
                if (bookcount < 0)
                    bookcount = GetBookCount();
                return bookcount;
            }
            set
            {
                bookcount = value;
            }

        }
		
		/// <summary>
		/// Lists collection people who appear in the chosen link table, with cnt as the number of
		/// link rows each one has.
		/// </summary>
		public DataTable GetBooksAuthors(char persontype, string filter)
		{
			string table = "BOOK_PERSON";
			switch (persontype)
			{
				case 'D':
					table = "BOOK_DOCAUTH"; 
					break;
				case 'T':
					table = "BOOK_TRANSL"; 
					break;
			}
			

			// The filter is trimmed and upper-cased. One starting with <, > or = becomes a
			// parameter comparison; anything else becomes a literal prefix match with quotes
			// doubled, so o'bri gives " like 'O''BRI%' ".
			string cond = filter.Trim().ToUpper();
			string value = string.Empty;
			if (cond != string.Empty)
				if ((cond[0] != '<') && (cond[0] != '>') && (cond[0] != '='))
					cond = " like '" + GetQuoteDouble(cond) + "%' ";
				else
					cond = GetCompareCond(cond, out value);
			
			// The column name goes in front of the condition, giving for example " and FULLSTR
			// like 'TOL%' ".
			string filterwhere1 = string.Empty;
			if (cond != string.Empty)
				filterwhere1 = " and FULLSTR";
			
			// The grouped subquery yields only people with at least one link row, so people
			// without books are not listed.
			FbCommand fbCommand = new FbCommand("select p.id,p.FULLSTR as name,pp.cnt from Person p,\r\n(select bp.person_id, count(person_id) cnt from " + table + " bp\r\n group by person_id\r\n) pp\r\nwhere p.id =  pp.person_id" + filterwhere1 + cond + " order by FULLSTR", CurConnection);
			fbCommand.Parameters.AddWithValue("value", value);
			FbDataAdapter fbda = new FbDataAdapter(fbCommand);
			System.Data.DataTable tab = new System.Data.DataTable();
			// DataTable.Locale sets the culture used for string comparison when the table is later
			// sorted or filtered.
			tab.Locale = CultureInfo.InvariantCulture;
			fbda.Fill(tab);
			return tab;
		}

		public DataTable GetBooksGenres(string filter)
		{
			// Genre filters are not upper-cased, so they are compared with name as typed.
			string cond = filter.Trim();
			string value = string.Empty;
			if (cond != string.Empty)
				if ((cond[0] != '<') && (cond[0] != '>') && (cond[0] != '='))
					cond = " like '" + GetQuoteDouble(cond) + "%' ";
				else
					cond = GetCompareCond(cond, out value);

			string filterwhere1 = string.Empty;
			if (cond != string.Empty)
				filterwhere1 = " and name";
			
			FbCommand fbCommand = new FbCommand("select g.id,g.name,pp.cnt from genre g,\r\n(select bg.genre_id, count(genre_id) cnt from book_genre bg\r\n group by genre_id\r\n) pp\r\nwhere g.id =  pp.genre_id" + filterwhere1 + cond + " order by name", CurConnection);
			fbCommand.Parameters.AddWithValue("value", value);
			FbDataAdapter fbda = new FbDataAdapter(fbCommand);
			System.Data.DataTable tab = new System.Data.DataTable();
			tab.Locale = CultureInfo.InvariantCulture;
			fbda.Fill(tab);
			return tab;			
		}

		public DataTable GetBooksSeries(string filter)
		{
			// Series filters are upper-cased and compared with name_i, while the visible column is
			// name.
			string cond = filter.Trim().ToUpper();
			string value = string.Empty;
			if (cond != string.Empty)
				if ((cond[0] != '<') && (cond[0] != '>') && (cond[0] != '='))
					cond = " like '" + GetQuoteDouble(cond) + "%' ";
				else
					cond = GetCompareCond(cond, out value);

			string filterwhere1 = string.Empty;
			if (cond != string.Empty)
				filterwhere1 = " and name_i";
				
			FbCommand fbCommand = new FbCommand("select g.id,g.name,pp.cnt from BSEQUENCE g,\r\n(select bg.seq_id, count(seq_id) cnt from book_seq bg\r\n group by seq_id\r\n) pp\r\nwhere g.id =  pp.seq_id" + filterwhere1 + cond + " order by name", CurConnection);
			fbCommand.Parameters.AddWithValue("value", value);
			FbDataAdapter fbda = new FbDataAdapter(fbCommand);
			System.Data.DataTable tab = new System.Data.DataTable();
			tab.Locale = CultureInfo.InvariantCulture;
			fbda.Fill(tab);
			return tab;			
		}

		
		public DataTable GetBooksDates(string filter)
		{
			// Groups collection books by the day of DATE_UPD: id is the number of days back, name
			// is that day's date, and rows are sorted with the largest id, the oldest day, first.
			string cond = filter.Trim();
			string value = string.Empty;
			if (cond != string.Empty)
				if ((cond[0] != '<') && (cond[0] != '>') && (cond[0] != '='))
					cond = "like '" + GetQuoteDouble(cond) + "%' ";
				else
					cond = GetCompareCond(cond, out value);

			string filterwhere1 = string.Empty;
			if (cond != string.Empty)
				filterwhere1 = " and current_date - datediff(day,  date_upd , current_date) ";
				
			
			FbCommand fbCommand = new FbCommand("select datediff(day,  date_upd , current_date) as id,\r\n"+
			                                    "current_date - datediff(day,  date_upd , current_date) as name , count(*) as cnt\r\n"+
			                                    "from book, (select min(date_upd) mindate from book) md \r\n"+
			                                    "where datediff(day,  date_upd , current_date) < datediff(day,  mindate , current_date) "+filterwhere1 + cond +
			                                    " group by  datediff(day,  date_upd,  current_date) order by datediff(day,  date_upd, current_date) desc", CurConnection);
			fbCommand.Parameters.AddWithValue("value", value);
			FbDataAdapter fbda = new FbDataAdapter(fbCommand);
			System.Data.DataTable tab = new System.Data.DataTable();
			tab.Locale = CultureInfo.InvariantCulture;
			fbda.Fill(tab);
			return tab;
			
		}
		
		/// <summary>
		/// Lists collection books linked to one person in the chosen link table, with each book's
		/// first own series (P_ORDER 1, S_TYPE 1), or NULLs when it has none.
		/// </summary>
		public DataTable GetBooksByPerson(int personid, char persontype)
		{
			string table = "BOOK_PERSON";
			switch (persontype)
			{
				case 'D':
					table = "BOOK_DOCAUTH"; 
					break;
				case 'T':
					table = "BOOK_TRANSL"; 
					break;
			}
			
			// The PLAN clause names FK_ plus the table name plus _2, FK_BOOK_SEQ_1, PK_BOOK and
			// PK_BSEQUENCE, so indexes with exactly those names must exist for the query to run.
			FbCommand fbCommand = new FbCommand("select b.id, b.title,b.FILENAME,b.FNAMEINARC,b.FORMAT,b.VERSION,b.DATE_INP,b.DATE_UPD,b.LANG,\r\n" +
			                                    "s1.sname,s1.seq_number\r\n"+
			                                    "from " + table + " bp inner join Book b on b.id = bp.book_id\r\n" +
			                                    "left join (select bs.book_id, s.name as sname,bs.seq_number from book_seq bs, bsequence s\r\n"+
			                                    "where bs.seq_id = s.id and bs.p_order = 1 and bs.s_type = 1) s1 on s1.book_id = b.id \r\n"+
			                                    "where bp.person_id = " + personid + " "+
			                                        " PLAN JOIN (JOIN (BP INDEX (FK_"+table + "_2), B INDEX (PK_BOOK)), "+
			                                 		" JOIN (S1 BS INDEX (FK_BOOK_SEQ_1), S1 S INDEX (PK_BSEQUENCE)))" ,
			                                    CurConnection);
			FbDataAdapter fbda = new FbDataAdapter(fbCommand);
			System.Data.DataTable tab = new System.Data.DataTable();
			tab.Locale = CultureInfo.InvariantCulture;
			fbda.Fill(tab);
			return tab;
		}
		
		/// <summary>
		/// Lists books of one genre with the same first-series columns; the PLAN names
		/// FK_BOOK_GENRE_2, FK_BOOK_SEQ_1, PK_BOOK and PK_BSEQUENCE, so those indexes must exist
		/// under those names.
		/// </summary>
		public DataTable GetBooksByGenre(int genreid)
		{
			FbCommand fbCommand = new FbCommand("select b.id, b.title,b.FILENAME,b.FNAMEINARC,b.FORMAT,b.VERSION,b.DATE_INP,b.DATE_UPD,b.LANG,\r\n" +
			                                    "s1.sname,s1.seq_number\r\n"+
			                                    "from book_genre bg inner join Book b on b.id = bg.book_id \r\n" +
			                                    "left join (select bs.book_id, s.name as sname,bs.seq_number from book_seq bs, bsequence s\r\n"+
			                                    "where bs.seq_id = s.id and bs.p_order = 1 and bs.s_type = 1) s1 on s1.book_id = b.id \r\n"+
			                                    "where bg.genre_id = " + genreid +
			                                        " PLAN JOIN (JOIN (BG INDEX (FK_BOOK_GENRE_2), B INDEX (PK_BOOK)), "+
			                                 		" JOIN (S1 BS INDEX (FK_BOOK_SEQ_1), S1 S INDEX (PK_BSEQUENCE)))" ,
												CurConnection);

			FbDataAdapter fbda = new FbDataAdapter(fbCommand);
			System.Data.DataTable tab = new System.Data.DataTable();
			tab.Locale = CultureInfo.InvariantCulture;
			fbda.Fill(tab);
			return tab;
		}
		
		/// <summary>
		/// A book appears once for each BOOK_SEQ row it has with this seq_id, while the joined
		/// series columns always show its first own series, which may be a different one.
		/// </summary>
		public DataTable GetBooksBySeries(int seriesid)
		{
			FbCommand fbCommand = new FbCommand("select b.id, b.title,b.FILENAME,b.FNAMEINARC,b.FORMAT,b.VERSION,b.DATE_INP,b.DATE_UPD,b.LANG,\r\n" +
			                                    "s1.sname,s1.seq_number\r\n"+
			                                    "from book_seq bg inner join Book b on b.id = bg.book_id\r\n" +
			                                    "left join (select bs.book_id, s.name as sname,bs.seq_number from book_seq bs, bsequence s\r\n"+
			                                    "where bs.seq_id = s.id and bs.p_order = 1 and bs.s_type = 1) s1 on s1.book_id = b.id \r\n"+
			                                    "where bg.seq_id = " + seriesid +
			                                        " PLAN JOIN (JOIN (BG INDEX (FK_BOOK_SEQ_2), B INDEX (PK_BOOK)), "+
			                                 		" JOIN (S1 BS INDEX (FK_BOOK_SEQ_1), S1 S INDEX (PK_BSEQUENCE)))" ,
												CurConnection);
				
			FbDataAdapter fbda = new FbDataAdapter(fbCommand);
			System.Data.DataTable tab = new System.Data.DataTable();
			tab.Locale = CultureInfo.InvariantCulture;
			fbda.Fill(tab);
			return tab;
		}
		
		/// <summary>
		/// dayfromnow matches the id column from GetBooksDates, but here a NULL DATE_UPD falls back
		/// to DATE_INP, while GetBooksDates groups on DATE_UPD alone.
		/// </summary>
		public DataTable GetBooksByDate(int dayfromnow)
		{
			FbCommand fbCommand = new FbCommand("select b.id, b.title,b.FILENAME,b.FNAMEINARC,b.FORMAT,b.VERSION,b.DATE_INP,b.DATE_UPD,b.LANG,\r\n" +
			                                    "s1.sname,s1.seq_number\r\n"+
			                                    "from Book b\r\n" +
			                                    "left join (select bs.book_id, s.name as sname,bs.seq_number from book_seq bs, bsequence s\r\n"+
			                                    "where bs.seq_id = s.id and bs.p_order = 1 and bs.s_type = 1) s1 on s1.book_id = b.id \r\n"+
			                                    "where  datediff(day,  coalesce(date_upd,date_inp) , current_date) = " + dayfromnow,
												CurConnection);

			FbDataAdapter fbda = new FbDataAdapter(fbCommand);
			System.Data.DataTable tab = new System.Data.DataTable();
			tab.Locale = CultureInfo.InvariantCulture;
			fbda.Fill(tab);
			return tab;
		}
		
	}
}
