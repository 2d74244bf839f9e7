/*
 * Fills each text box and check box from the AppSettings in the constructor and writes them all
 * back in btnOK_Click, which also sets Changed. Every browse button shares one handler that picks
 * a folder or file dialog by comparing the sender with each button. Because btnOK carries
 * DialogResult.OK, the dialog closes after its handler runs; Cancel has no handler, so nothing is
 * written.
 */
using System;
using System.Windows.Forms;
using FB2Duplicates.Properties;

namespace FB2Duplicates
{
    /// <summary>
    /// Edits the given AppSettings; the fields change only on OK.
    /// </summary>
    public partial class SettingsForm : Form
    {
        /// <summary>
        /// The caller's own instance: btnOK_Click writes into it directly, so the edits reach the
        /// caller without being returned.
        /// </summary>
        AppSettings settings;

        public SettingsForm(AppSettings settings)
        {
            // Must run before the field copies below, since the controls do not exist until it
            // creates them.
            InitializeComponent();
            this.settings = settings;
            tbCollPath.Text = settings.CollectionPath;
            tbScanPath.Text = settings.ScanPath;
            tbTemplate.Text = settings.fnTemplate;
            tbComparePath.Text = settings.ComparePath;
            tbCopyPath.Text = settings.CopyPath;
            tbViewer.Text = settings.ExternalViewer;
            tbBackupPath.Text = settings.BackupPath;
            cbCopyFileAuto.Checked = settings.bCopyFileAuto;
            cbTranslit.Checked = settings.bTranslit;
            cbReplaceSpace.Checked = settings.bReplaceSpace;
            cbMoveFile.Checked = settings.bMoveFile;
            cbViewDifferent.Checked = settings.bViewDifferent;
            cbBackup.Checked = settings.bBackup;
            cbExtractToMem.Checked = settings.bExtractToMem;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            settings.CollectionPath = tbCollPath.Text;
            settings.ScanPath = tbScanPath.Text;
            settings.fnTemplate = tbTemplate.Text;
            settings.ComparePath = tbComparePath.Text;
            settings.CopyPath = tbCopyPath.Text;
            settings.ExternalViewer = tbViewer.Text;
            settings.BackupPath = tbBackupPath.Text;
            settings.bCopyFileAuto = cbCopyFileAuto.Checked;
            settings.bTranslit = cbTranslit.Checked;
            settings.bReplaceSpace = cbReplaceSpace.Checked;
            settings.bMoveFile = cbMoveFile.Checked;
            settings.bViewDifferent = cbViewDifferent.Checked;
            settings.bBackup = cbBackup.Checked;
            settings.bExtractToMem = cbExtractToMem.Checked;
            // Set on every OK, even when no value differs from before.
            settings.Changed = true;
        }

        private void btnBrowse_Click(object sender, EventArgs e)
        {
            // Buttons are told apart by reference; the template button is never tested and falls
            // to the final else, as would any other sender. Copy and backup folders share the
            // generic title stFDlg.
            if (sender == btnCollPath)
                BrowseFolder(tbCollPath, Resources.stFDlgCollPath);
            else if (sender == btnScanPath)
                BrowseFolder(tbScanPath, Resources.stFDlgInpPath);
            else if (sender == btnCopyPath)
                BrowseFolder(tbCopyPath, Resources.stFDlg);
            else if (sender == btnBackupPath)
                BrowseFolder(tbBackupPath, Resources.stFDlg);
            else if (sender == btnComparePath)
                BrowseFile(tbComparePath, Resources.stFDlgCompareProg);
            else if (sender == btnViewer)
                BrowseFile(tbViewer, Resources.stFDlgViewerProg);
            else
                BrowseFile(tbTemplate, Resources.stFDlg);
        }

        static void BrowseFolder(TextBox tb, string title)
        {
            using (FolderBrowserDialog dlg = new FolderBrowserDialog())
            {
                dlg.Description = title;
                // Opening at the box's current path lets the user adjust the existing choice.
                dlg.SelectedPath = tb.Text;
                // Only a confirmed choice replaces the text; cancelling keeps the old value.
                if (dlg.ShowDialog() == DialogResult.OK)
                    tb.Text = dlg.SelectedPath;
            }
        }

        static void BrowseFile(TextBox tb, string title)
        {
            using (OpenFileDialog dlg = new OpenFileDialog())
            {
                dlg.Title = title;
                // The current path pre-fills the dialog, and as with folders the box changes only
                // on OK.
                dlg.FileName = tb.Text;
                if (dlg.ShowDialog() == DialogResult.OK)
                    tb.Text = dlg.FileName;
            }
        }
    }
}
