/*
 * Stores the program's paths and option flags in public fields and persists them as an XML file
 * whose root element holds one child element per setting. SaveToFile writes every field as element
 * text, with bools written via ToString. LoadFromFile reads each element back through GetProperty,
 * GetBool or GetInt and falls back to a hard-coded default when the file or the element is
 * missing. Both methods clear Changed.
 */
using System;
using System.Xml;
using System.IO;

namespace FB2Duplicates
{
    public sealed class AppSettings
    {
        public String CollectionPath;
        public String ScanPath;
        public String fnTemplate;
        public String ComparePath;
        public String CopyPath;
        public bool bCopyFileAuto;
        public bool bTranslit;
        public bool bReplaceSpace;
        public bool bMoveFile;
        public bool bViewDifferent;
        public String ExternalViewer;
        public bool bBackup;
        public String BackupPath;
        public bool bExtractToMem;

        /// <summary>
        /// Reset to false after every save or load; nothing in this class sets it to true.
        /// </summary>
        public bool Changed;

        /// <summary>
        /// Looks only at direct children of the root element; reusing an existing node means a name
        /// written twice keeps one element with the last value.
        /// </summary>
        private void SetProperty(String prop_name, String value, XmlDocument xDoc)
        {
            XmlNode xn = xDoc.DocumentElement[prop_name];
            if (xn == null)
            {
                xn = xDoc.CreateElement(prop_name);
                xDoc.DocumentElement.AppendChild(xn);                
            }
            xn.InnerText = value;
        }


        /// <summary>
        /// A null document stands for a missing settings file, so every lookup then yields the
        /// caller's default.
        /// </summary>
        private String GetProperty(String prop_name, XmlDocument xDoc, String Default)
        {
            if (xDoc == null)
            {
                return Default;
            }
            XmlNode xn = xDoc.DocumentElement[prop_name];
            if (xn == null)
            {
                return Default;
            }

            return xn.InnerText;
        }


        /// <summary>
        /// The default is passed in as text so a missing key goes through the same parse; for
        /// example, an absent bBackup with default true becomes "True" and converts back to true.
        /// Text that Convert.ToBoolean rejects, such as "yes", is caught and the default kept.
        /// </summary>
        private bool GetBool(String prop_name, XmlDocument xDoc, bool Default)
        {
            String s = GetProperty(prop_name, xDoc, Default.ToString());

            bool res = Default;
            try
            {
                res = System.Convert.ToBoolean(s);
            }
            catch
            { 
            }
            return res;
        }

		/// <summary>
		/// Same fallback as GetBool: a stored value of "abc" throws in ToInt32 and the default is
		/// returned.
		/// </summary>
		private int GetInt(String prop_name, XmlDocument xDoc, int Default)
		{
			String s = GetProperty(prop_name, xDoc, Default.ToString());

			int res = Default;
			try
			{
				res = System.Convert.ToInt32(s);
			}
			catch
			{
			}
			return res;
		}


        public void SaveToFile(String fn)
        {
            XmlDocument xDoc = new XmlDocument();
            // The root must exist before SetProperty runs, because it appends to DocumentElement.
            xDoc.LoadXml("<settings></settings>");

            SetProperty("CollectionPath", CollectionPath, xDoc);
            SetProperty("ScanPath", ScanPath, xDoc);
            SetProperty("ComparePath", ComparePath, xDoc);
            SetProperty("ExternalViewer", ExternalViewer, xDoc);
            SetProperty("fnTemplate", fnTemplate, xDoc);

            SetProperty("bCopyFileAuto", bCopyFileAuto.ToString(), xDoc);
            SetProperty("bTranslit", bTranslit.ToString(), xDoc);
            SetProperty("bReplaceSpace", bReplaceSpace.ToString(), xDoc);
            SetProperty("bMoveFile", bMoveFile.ToString(), xDoc);
            SetProperty("bViewDifferent", bViewDifferent.ToString(), xDoc);
            SetProperty("bBackup", bBackup.ToString(), xDoc);
            SetProperty("BackupPath", BackupPath, xDoc);
            SetProperty("bExtractToMem", bExtractToMem.ToString(), xDoc);
            SetProperty("CopyPath", CopyPath, xDoc);
            xDoc.Save(fn);
            Changed = false;
        }


        /// <summary>
        /// Every field is reassigned here, so loading replaces all earlier values. A file that
        /// exists but is not well-formed XML makes Load throw before any field changes.
        /// </summary>
        public void LoadFromFile(String fn)
        {
            XmlDocument xDoc = null;
            
            // если подходящего файла нет - оставляем дефолтные настройки
            if (File.Exists(fn))
            {
                xDoc = new XmlDocument();
                xDoc.Load(fn);
            }

            this.CollectionPath = GetProperty("CollectionPath", xDoc, "");
            this.ScanPath = GetProperty("ScanPath", xDoc, "");
            this.ComparePath = GetProperty("ComparePath", xDoc, "");
            this.ExternalViewer = GetProperty("ExternalViewer", xDoc, "");
            this.fnTemplate = GetProperty("fnTemplate", xDoc, "Template\\default.tmpl");
            this.bCopyFileAuto = GetBool("bCopyFileAuto", xDoc, true);
            this.bTranslit = GetBool("bTranslit", xDoc, false);
            this.bReplaceSpace = GetBool("bReplaceSpace", xDoc, false);
            this.bMoveFile = GetBool("bMoveFile", xDoc, false);
            this.bViewDifferent = GetBool("bViewDifferent", xDoc, false);
            this.bBackup = GetBool("bBackup", xDoc, true);
            this.BackupPath = GetProperty("BackupPath", xDoc, "Backup");
            this.bExtractToMem = GetBool("bExtractToMem", xDoc, true);
            this.CopyPath = GetProperty("CopyPath", xDoc, "");

            Changed = false;
        }
    }   
}
