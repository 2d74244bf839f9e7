/*
 * Reads book descriptions from fb2 files, fb2 entries inside zip archives, and fbd files that
 * describe a neighbouring file of any format. DoPath walks a folder and sends each candidate
 * through DoFile, which calls ReadBook and passes each BookFile to the caller's callback. ReadBook
 * gets the raw bytes and hashes, then ParseDescription fills in the metadata. Setting State to
 * Cancel from a callback or UI handler stops the walk between books. The remaining public methods
 * copy, extract, write back or delete a book, addressed by a file name plus an optional entry name
 * inside an archive.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Globalization;
using System.Security.Cryptography;
using ICSharpCode.SharpZipLib.Zip;
using FileScannerLib.Properties;

namespace FileScannerLib
{
    /// <summary>
    /// Чтение файлов книг (fb2, fb2 в zip-архивах, fbd-описания)
    /// </summary>
    public class FileScanner
    {
        /// <summary>
        /// Set to Run when DoPath starts and to Finish only when it completes the walk. Writing
        /// Cancel from outside stops the walk.
        /// </summary>
        public FileScannerState State = FileScannerState.InActive;
        /// <summary>
        /// Called with true before a book is read and with false after it is handed on.
        /// </summary>
        public DoLogFile OnLogFile = null;
        public DoLogError OnLogError = null;

        /// <summary>
        /// Обход папки: каждая книга передается в dobook; ошибка одного файла не прерывает обход
        /// </summary>
        public void DoPath(string path, bool subdirs, DoBookFile dobook, bool inmem)
        {
            State = FileScannerState.Run;
            // Any other extension is skipped. Directory.GetFiles lists the whole tree before the
            // loop starts, so files added during the walk are not seen.
            foreach (string fn in Directory.GetFiles(path, "*", subdirs ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly))
            {
                string ext = Path.GetExtension(fn).ToLower();
                if (ext == ".zip")
                {
                    try
                    {
                        using (ZipFile zf = new ZipFile(fn))
                        {
                            foreach (ZipEntry ze in zf)
                            {
                                // DoFile returns false only after a cancel, which ends this
                                // archive early. The check below then ends the whole walk.
                                if (ze.IsFile && Path.GetExtension(ze.Name).ToLower() == ".fb2" && !DoFile(fn, ze.Name, dobook, inmem))
                                    break;
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        // An unreadable archive is reported once and the walk moves on to the next
                        // file.
                        LogError(fn, e.Message);
                    }
                }
                else if (ext == ".fb2" || ext == ".fbd")
                {
                    DoFile(fn, string.Empty, dobook, inmem);
                }
                if (State == FileScannerState.Cancel)
                    return;
            }
            // Not reached after a cancel, so State stays Cancel in that case.
            State = FileScannerState.Finish;
        }

        private bool DoFile(string filename, string fnameinarc, DoBookFile dobook, bool inmem)
        {
            // Runs pending Windows Forms messages, so a handler that sets State to Cancel can act
            // before the next book.
            System.Windows.Forms.Application.DoEvents();
            if (State == FileScannerState.Cancel)
                return false;
            if (OnLogFile != null)
                OnLogFile(filename, fnameinarc, true);
            try
            {
                // Any exception from reading or from the callback is logged under the file name,
                // and the walk continues. The callback's return value is ignored.
                dobook(ReadBook(filename, fnameinarc, inmem));
            }
            catch (Exception e)
            {
                LogError(filename, e.Message);
            }
            if (OnLogFile != null)
                OnLogFile(filename, fnameinarc, false);
            // True means continue. The callback cannot stop the walk except by setting State.
            return true;
        }

        private void LogError(string filename, string msg)
        {
            if (OnLogError != null)
                OnLogError(filename, msg);
        }

        /// <summary>
        /// Прочитать одну книгу: файл (fnameinarc пустое) или файл в архиве
        /// </summary>
        public BookFile ReadBook(string filename, string fnameinarc, bool inmem)
        {
            BookFile bf = new BookFile();
            bf.FileName = filename;
            bf.FNameInArc = fnameinarc;
            bf.Format = "fb2";
            // Every text field starts empty, so missing description elements leave "" rather than
            // null.
            bf.Title = bf.SrcTitle = bf.Date = bf.Lang = bf.SrcLang = bf.DocID = bf.Version = string.Empty;
            bf.Publisher = bf.Pub_City = bf.Pub_Year = bf.Annotation = bf.FileMD5 = bf.BodyMD5 = string.Empty;
            byte[] data = null;
            // An fbd is recognised only as a plain file, never as an archive entry.
            bool isfbd = fnameinarc == string.Empty && Path.GetExtension(filename).ToLower() == ".fbd";
            try
            {
                if (fnameinarc == string.Empty)
                {
                    data = File.ReadAllBytes(filename);
                    bf.FileDate = File.GetLastWriteTime(filename);
                }
                else
                {
                    using (ZipFile zf = new ZipFile(filename))
                    {
                        ZipEntry ze = zf.GetEntry(fnameinarc);
                        if (ze == null)
                            throw new FileNotFoundException(Resources.stErrFileNotFoundInArc);
                        bf.FileDate = ze.DateTime;
                        // inmem chooses between copying the entry into memory and extracting it to
                        // a temporary file that is read back. The temp file is deleted in the
                        // finally block even if reading fails.
                        if (inmem)
                        {
                            using (MemoryStream ms = new MemoryStream())
                            {
                                zf.GetInputStream(ze).CopyTo(ms);
                                data = ms.ToArray();
                            }
                        }
                        else
                        {
                            string tmp = Path.GetTempFileName();
                            try
                            {
                                using (FileStream fs = File.Create(tmp))
                                    zf.GetInputStream(ze).CopyTo(fs);
                                data = File.ReadAllBytes(tmp);
                            }
                            finally
                            {
                                File.Delete(tmp);
                            }
                        }
                    }
                }
                bf.FileSize = data.Length;
                // Both hashes cover the whole file at first. BodyMD5 is replaced later if the
                // document has body elements.
                bf.FileMD5 = bf.BodyMD5 = GetMd5Hash(data);
            }
            catch (Exception e)
            {
                // Error 1 means the bytes could not be read. The book is still returned so the
                // caller sees it.
                bf.fError = 1;
                LogError(filename, e.Message);
                return bf;
            }
            try
            {
                if (isfbd)
                {
                    // Looks for a sibling with the same base name. For book.fbd beside book.pdf,
                    // the pattern "book.*" matches both, and the fbd itself is filtered out.
                    string[] rel = Directory.GetFiles(Path.GetDirectoryName(Path.GetFullPath(filename)), Path.GetFileNameWithoutExtension(filename) + ".*");
                    // If several siblings qualify, the first one in the listing order wins.
                    string relfile = Array.Find(rel, f => Path.GetExtension(f).ToLower() != ".fbd");
                    if (relfile == null)
                        throw new FileNotFoundException(Resources.stErrNoRelFBDFile);
                    // File identity, format, size, date and hashes now describe the related file,
                    // while the description below is still parsed from the fbd's own bytes.
                    bf.FileName = relfile;
                    bf.Format = Path.GetExtension(relfile).TrimStart('.').ToLower();
                    // The length is narrowed to int.
                    bf.FileSize = (int)new FileInfo(relfile).Length;
                    bf.FileDate = File.GetLastWriteTime(relfile);
                    bf.FileMD5 = bf.BodyMD5 = getMd5HashFile(relfile);
                }
                XmlDocument xDoc = new XmlDocument();
                using (MemoryStream ms = new MemoryStream(data))
                    xDoc.Load(ms);
                ParseDescription(bf, xDoc);
            }
            catch (Exception e)
            {
                // Covers a missing fbd partner, malformed XML and parse failures, all as error 1.
                bf.fError = 1;
                LogError(filename, e.Message);
            }
            // Valid is set only here, on the path that reached parsing.
            bf.Valid = bf.fError == 0;
            return bf;
        }

        private void ParseDescription(BookFile bf, XmlDocument xDoc)
        {
            // A document without description gets error 2. The file hashes stay, but no metadata
            // is filled in.
            XmlElement desc = Child(xDoc.DocumentElement, "description");
            if (desc == null)
            {
                bf.fError = 2;
                LogError(bf.FileName, Resources.stErrNoDescription);
                return;
            }
            StringBuilder body = new StringBuilder();
            // Concatenates the markup of every top-level body and hashes it as UTF-8. This makes
            // BodyMD5 independent of the file's encoding and of changes in the description.
            foreach (XmlNode n in xDoc.DocumentElement.ChildNodes)
            {
                if (n.LocalName == "body")
                    body.Append(n.OuterXml);
            }
            if (body.Length > 0)
                bf.BodyMD5 = GetMd5Hash(Encoding.UTF8.GetBytes(body.ToString()));

            string coverid = null;
            foreach (XmlNode n in ChildNodes(desc, "title-info"))
            {
                switch (n.LocalName)
                {
                    case "genre":
                        int percent;
                        XmlAttribute m = n.Attributes["match"];
                        // A match attribute that is missing or not an integer counts as 100.
                        bf.lstGenges.Add(new BookGenre(n.InnerText.Trim(), m != null && int.TryParse(m.Value, out percent) ? percent : 100));
                        break;
                    case "author": bf.lstAuthors.Add(ReadPerson(n)); break;
                    case "translator": bf.lstTranslaters.Add(ReadPerson(n)); break;
                    case "book-title": bf.Title = n.InnerText.Trim(); break;
                    case "annotation": bf.Annotation = n.InnerText.Trim(); break;
                    case "date": bf.Date = n.InnerText.Trim(); break;
                    case "lang": bf.Lang = n.InnerText.Trim(); break;
                    case "src-lang": bf.SrcLang = n.InnerText.Trim(); break;
                    case "sequence": bf.lstSeries.Add(ReadSeries(n)); break;
                    case "coverpage":
                        XmlElement img = Child(n, "image");
                        if (img != null)
                        {
                            foreach (XmlAttribute a in img.Attributes)
                                if (a.LocalName == "href")
                                    coverid = a.Value.TrimStart('#');
                        }
                        break;
                }
            }
            foreach (XmlNode n in ChildNodes(desc, "src-title-info"))
            {
                switch (n.LocalName)
                {
                    case "book-title": bf.SrcTitle = n.InnerText.Trim(); break;
                    case "author": bf.lstSrcAuthors.Add(ReadPerson(n)); break;
                    case "sequence": bf.lstSrcSeries.Add(ReadSeries(n)); break;
                }
            }
            foreach (XmlNode n in ChildNodes(desc, "document-info"))
            {
                switch (n.LocalName)
                {
                    case "author": bf.lstDocAuthors.Add(ReadPerson(n)); break;
                    case "id": bf.DocID = n.InnerText.Trim(); break;
                    case "version": bf.Version = n.InnerText.Trim(); break;
                    case "date":
                        XmlAttribute v = n.Attributes["value"];
                        // The value attribute takes priority over the element text and is parsed
                        // with the invariant culture. If parsing fails, TryParse leaves DocDate at
                        // the default DateTime.
                        DateTime.TryParse(v != null ? v.Value : n.InnerText, CultureInfo.InvariantCulture, DateTimeStyles.None, out bf.DocDate);
                        break;
                }
            }
            foreach (XmlNode n in ChildNodes(desc, "publish-info"))
            {
                switch (n.LocalName)
                {
                    case "publisher": bf.Publisher = n.InnerText.Trim(); break;
                    case "city": bf.Pub_City = n.InnerText.Trim(); break;
                    case "year": bf.Pub_Year = n.InnerText.Trim(); break;
                    case "isbn": bf.lstISBN.Add(n.InnerText.Trim()); break;
                }
            }
            if (coverid != null)
            {
                foreach (XmlNode n in xDoc.DocumentElement.ChildNodes)
                {
                    // If several binaries share the id, the last one wins.
                    if (n.LocalName == "binary" && n.Attributes["id"] != null && n.Attributes["id"].Value == coverid)
                        bf.Coverpage = Encoding.Unicode.GetBytes(n.InnerText);
                }
            }
        }

        /// <summary>
        /// Returns the first child with that local name in any namespace. Returns null if there is
        /// none, or if the first match is not an element.
        /// </summary>
        private static XmlElement Child(XmlNode parent, string name)
        {
            foreach (XmlNode n in parent.ChildNodes)
            {
                if (n.LocalName == name)
                    return n as XmlElement;
            }
            return null;
        }

        private static XmlNodeList ChildNodes(XmlNode parent, string name)
        {
            XmlElement e = Child(parent, name);
            // A missing section yields the child list of a new, unattached element, which is
            // empty. Callers can loop without a null check.
            return e != null ? e.ChildNodes : parent.OwnerDocument.CreateElement("x").ChildNodes;
        }

        private static BookPerson ReadPerson(XmlNode n)
        {
            // Each missing part of the name becomes an empty string.
            return new BookPerson(Text(n, "first-name"), Text(n, "last-name"), Text(n, "middle-name"), Text(n, "nickname"), Text(n, "home-page"), Text(n, "email"));
        }

        private static string Text(XmlNode n, string name)
        {
            XmlElement e = Child(n, name);
            return e != null ? e.InnerText.Trim() : string.Empty;
        }

        private static BookSeries ReadSeries(XmlNode n)
        {
            int num;
            XmlAttribute name = n.Attributes["name"];
            XmlAttribute number = n.Attributes["number"];
            // The name becomes empty if missing. The number is -1 when it is absent or not an
            // integer.
            return new BookSeries(name != null ? name.Value.Trim() : string.Empty, number != null && int.TryParse(number.Value, out num) ? num : -1);
        }

        /// <summary>
        /// Временная копия книги (файл из архива извлекается) под ее собственным именем
        /// </summary>
        public string ExtractToTemp(string filename, string fnameinarc)
        {
            // A new GUID-named folder per call lets the copy keep the book's own file name without
            // clashing with earlier extractions.
            string tmpdir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(tmpdir);
            // For an archive entry, only the file name part of the entry name is used.
            string tmp = Path.Combine(tmpdir, Path.GetFileName(fnameinarc == string.Empty ? filename : fnameinarc));
            CopyBook(filename, fnameinarc, tmp, false);
            return tmp;
        }

        /// <summary>
        /// Скопировать (переместить) книгу под новым именем; книга из архива извлекается
        /// </summary>
        public void CopyBook(string filename, string fnameinarc, string newname, bool move)
        {
            // Names whose base part is blank are rejected before anything is touched.
            if (Path.GetFileNameWithoutExtension(newname).Trim() == string.Empty)
                throw new ArgumentException(Resources.stErrEmptyName);
            string dir = Path.GetDirectoryName(newname);
            // Creates the target folder only when newname contains a folder part.
            if (dir != string.Empty)
                Directory.CreateDirectory(dir);
            if (fnameinarc == string.Empty)
            {
                if (move)
                    File.Move(filename, newname);
                else
                    File.Copy(filename, newname, true);
                return;
            }
            using (ZipFile zf = new ZipFile(filename))
            {
                ZipEntry ze = zf.GetEntry(fnameinarc);
                if (ze == null)
                    throw new FileNotFoundException(Resources.stErrFileNotFoundInArc);
                // File.Create overwrites any existing target.
                using (FileStream fs = File.Create(newname))
                    zf.GetInputStream(ze).CopyTo(fs);
            }
            if (move)
                DeleteBookFile(filename, fnameinarc);
        }

        /// <summary>
        /// Записать измененную копию обратно: в файл или в архив
        /// </summary>
        public void WriteBack(string tmpfile, string filename, string fnameinarc)
        {
            if (fnameinarc == string.Empty)
            {
                File.Copy(tmpfile, filename, true);
                return;
            }
            try
            {
                using (ZipFile zf = new ZipFile(filename))
                {
                    zf.BeginUpdate();
                    // Adds tmpfile to the archive under the entry's name within the update; the
                    // change is written by CommitUpdate.
                    zf.Add(tmpfile, fnameinarc);
                    zf.CommitUpdate();
                }
            }
            catch (Exception e)
            {
                // Any failure, including opening the archive, is rethrown as IOException with the
                // original as inner exception.
                throw new IOException(Resources.stErrZipAdd + ": " + e.Message, e);
            }
        }

        /// <summary>
        /// Удалить файл книги или книгу из архива
        /// </summary>
        public void DeleteBookFile(string filename, string fnameinarc)
        {
            if (fnameinarc == string.Empty)
            {
                File.Delete(filename);
                return;
            }
            try
            {
                using (ZipFile zf = new ZipFile(filename))
                {
                    zf.BeginUpdate();
                    // Delete returns false when no entry has that name. That case is reported as
                    // not found and wrapped below like every other failure.
                    if (!zf.Delete(fnameinarc))
                        throw new FileNotFoundException(Resources.stErrFileNotFoundInArc);
                    zf.CommitUpdate();
                }
            }
            catch (Exception e)
            {
                throw new IOException(Resources.stErrCantDelFile + ": " + e.Message, e);
            }
        }

        private static string GetMd5Hash(byte[] data)
        {
            using (MD5 md5 = MD5.Create())
            {
                // Lowercase hex with no separators, always 32 characters.
                return BitConverter.ToString(md5.ComputeHash(data)).Replace("-", "").ToLower();
            }
        }

        /// <summary>
        /// MD5 содержимого файла в виде строки, как FileMD5
        /// </summary>
        public static string getMd5HashFile(string file)
        {
            // Reads the whole file into memory. Its output has the same format as FileMD5, so the
            // two can be compared directly.
            return GetMd5Hash(File.ReadAllBytes(file));
        }
    }
}
