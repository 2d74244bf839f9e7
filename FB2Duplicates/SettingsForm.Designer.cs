namespace FB2Duplicates
{
    partial class SettingsForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.table = new System.Windows.Forms.TableLayoutPanel();
            this.lblCollPath = new System.Windows.Forms.Label();
            this.tbCollPath = new System.Windows.Forms.TextBox();
            this.btnCollPath = new System.Windows.Forms.Button();
            this.lblScanPath = new System.Windows.Forms.Label();
            this.tbScanPath = new System.Windows.Forms.TextBox();
            this.btnScanPath = new System.Windows.Forms.Button();
            this.lblTemplate = new System.Windows.Forms.Label();
            this.tbTemplate = new System.Windows.Forms.TextBox();
            this.btnTemplate = new System.Windows.Forms.Button();
            this.lblComparePath = new System.Windows.Forms.Label();
            this.tbComparePath = new System.Windows.Forms.TextBox();
            this.btnComparePath = new System.Windows.Forms.Button();
            this.lblCopyPath = new System.Windows.Forms.Label();
            this.tbCopyPath = new System.Windows.Forms.TextBox();
            this.btnCopyPath = new System.Windows.Forms.Button();
            this.lblViewer = new System.Windows.Forms.Label();
            this.tbViewer = new System.Windows.Forms.TextBox();
            this.btnViewer = new System.Windows.Forms.Button();
            this.lblBackupPath = new System.Windows.Forms.Label();
            this.tbBackupPath = new System.Windows.Forms.TextBox();
            this.btnBackupPath = new System.Windows.Forms.Button();
            this.cbCopyFileAuto = new System.Windows.Forms.CheckBox();
            this.cbTranslit = new System.Windows.Forms.CheckBox();
            this.cbReplaceSpace = new System.Windows.Forms.CheckBox();
            this.cbMoveFile = new System.Windows.Forms.CheckBox();
            this.cbViewDifferent = new System.Windows.Forms.CheckBox();
            this.cbBackup = new System.Windows.Forms.CheckBox();
            this.cbExtractToMem = new System.Windows.Forms.CheckBox();
            this.pnlButtons = new System.Windows.Forms.FlowLayoutPanel();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.table.SuspendLayout();
            this.pnlButtons.SuspendLayout();
            this.SuspendLayout();
            // 
            // table: a path with its browse button on each row, then the switches
            // 
            this.table.ColumnCount = 3;
            this.table.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.table.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.table.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.table.Dock = System.Windows.Forms.DockStyle.Fill;
            this.table.Name = "table";
            this.lblCollPath.AutoSize = true;
            this.lblCollPath.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblCollPath.Text = "Папка коллекции";
            this.tbCollPath.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnCollPath.AutoSize = true;
            this.btnCollPath.Text = "...";
            this.btnCollPath.Click += new System.EventHandler(this.btnBrowse_Click);
            this.table.Controls.Add(this.lblCollPath, 0, 0);
            this.table.Controls.Add(this.tbCollPath, 1, 0);
            this.table.Controls.Add(this.btnCollPath, 2, 0);
            this.lblScanPath.AutoSize = true;
            this.lblScanPath.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblScanPath.Text = "Папка новых книг";
            this.tbScanPath.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnScanPath.AutoSize = true;
            this.btnScanPath.Text = "...";
            this.btnScanPath.Click += new System.EventHandler(this.btnBrowse_Click);
            this.table.Controls.Add(this.lblScanPath, 0, 1);
            this.table.Controls.Add(this.tbScanPath, 1, 1);
            this.table.Controls.Add(this.btnScanPath, 2, 1);
            this.lblTemplate.AutoSize = true;
            this.lblTemplate.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblTemplate.Text = "Шаблон имени файла";
            this.tbTemplate.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnTemplate.AutoSize = true;
            this.btnTemplate.Text = "...";
            this.btnTemplate.Click += new System.EventHandler(this.btnBrowse_Click);
            this.table.Controls.Add(this.lblTemplate, 0, 2);
            this.table.Controls.Add(this.tbTemplate, 1, 2);
            this.table.Controls.Add(this.btnTemplate, 2, 2);
            this.lblComparePath.AutoSize = true;
            this.lblComparePath.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblComparePath.Text = "Программа сравнения";
            this.tbComparePath.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnComparePath.AutoSize = true;
            this.btnComparePath.Text = "...";
            this.btnComparePath.Click += new System.EventHandler(this.btnBrowse_Click);
            this.table.Controls.Add(this.lblComparePath, 0, 3);
            this.table.Controls.Add(this.tbComparePath, 1, 3);
            this.table.Controls.Add(this.btnComparePath, 2, 3);
            this.lblCopyPath.AutoSize = true;
            this.lblCopyPath.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblCopyPath.Text = "Папка для копирования";
            this.tbCopyPath.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnCopyPath.AutoSize = true;
            this.btnCopyPath.Text = "...";
            this.btnCopyPath.Click += new System.EventHandler(this.btnBrowse_Click);
            this.table.Controls.Add(this.lblCopyPath, 0, 4);
            this.table.Controls.Add(this.tbCopyPath, 1, 4);
            this.table.Controls.Add(this.btnCopyPath, 2, 4);
            this.lblViewer.AutoSize = true;
            this.lblViewer.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblViewer.Text = "Программа просмотра";
            this.tbViewer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnViewer.AutoSize = true;
            this.btnViewer.Text = "...";
            this.btnViewer.Click += new System.EventHandler(this.btnBrowse_Click);
            this.table.Controls.Add(this.lblViewer, 0, 5);
            this.table.Controls.Add(this.tbViewer, 1, 5);
            this.table.Controls.Add(this.btnViewer, 2, 5);
            this.lblBackupPath.AutoSize = true;
            this.lblBackupPath.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblBackupPath.Text = "Папка резервных копий";
            this.tbBackupPath.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnBackupPath.AutoSize = true;
            this.btnBackupPath.Text = "...";
            this.btnBackupPath.Click += new System.EventHandler(this.btnBrowse_Click);
            this.table.Controls.Add(this.lblBackupPath, 0, 6);
            this.table.Controls.Add(this.tbBackupPath, 1, 6);
            this.table.Controls.Add(this.btnBackupPath, 2, 6);
            this.cbCopyFileAuto.AutoSize = true;
            this.cbCopyFileAuto.Text = "Копировать файлы автоматически";
            this.table.Controls.Add(this.cbCopyFileAuto, 0, 7);
            this.table.SetColumnSpan(this.cbCopyFileAuto, 3);
            this.cbTranslit.AutoSize = true;
            this.cbTranslit.Text = "Транслитерация имен файлов";
            this.table.Controls.Add(this.cbTranslit, 0, 8);
            this.table.SetColumnSpan(this.cbTranslit, 3);
            this.cbReplaceSpace.AutoSize = true;
            this.cbReplaceSpace.Text = "Заменять пробелы в именах файлов";
            this.table.Controls.Add(this.cbReplaceSpace, 0, 9);
            this.table.SetColumnSpan(this.cbReplaceSpace, 3);
            this.cbMoveFile.AutoSize = true;
            this.cbMoveFile.Text = "Перемещать файлы вместо копирования";
            this.table.Controls.Add(this.cbMoveFile, 0, 10);
            this.table.SetColumnSpan(this.cbMoveFile, 3);
            this.cbViewDifferent.AutoSize = true;
            this.cbViewDifferent.Text = "Показывать книги, помеченные как разные";
            this.table.Controls.Add(this.cbViewDifferent, 0, 11);
            this.table.SetColumnSpan(this.cbViewDifferent, 3);
            this.cbBackup.AutoSize = true;
            this.cbBackup.Text = "Делать резервные копии";
            this.table.Controls.Add(this.cbBackup, 0, 12);
            this.table.SetColumnSpan(this.cbBackup, 3);
            this.cbExtractToMem.AutoSize = true;
            this.cbExtractToMem.Text = "Распаковывать архивы в память";
            this.table.Controls.Add(this.cbExtractToMem, 0, 13);
            this.table.SetColumnSpan(this.cbExtractToMem, 3);
            // 
            // pnlButtons
            // 
            this.pnlButtons.AutoSize = true;
            this.pnlButtons.Controls.Add(this.btnCancel);
            this.pnlButtons.Controls.Add(this.btnOK);
            this.pnlButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlButtons.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Text = "OK";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Text = "Отмена";
            // 
            // SettingsForm
            // 
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(520, 420);
            this.Controls.Add(this.table);
            this.Controls.Add(this.pnlButtons);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SettingsForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Настройки";
            this.table.ResumeLayout(false);
            this.table.PerformLayout();
            this.pnlButtons.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel table;
        private System.Windows.Forms.Label lblCollPath;
        private System.Windows.Forms.TextBox tbCollPath;
        private System.Windows.Forms.Button btnCollPath;
        private System.Windows.Forms.Label lblScanPath;
        private System.Windows.Forms.TextBox tbScanPath;
        private System.Windows.Forms.Button btnScanPath;
        private System.Windows.Forms.Label lblTemplate;
        private System.Windows.Forms.TextBox tbTemplate;
        private System.Windows.Forms.Button btnTemplate;
        private System.Windows.Forms.Label lblComparePath;
        private System.Windows.Forms.TextBox tbComparePath;
        private System.Windows.Forms.Button btnComparePath;
        private System.Windows.Forms.Label lblCopyPath;
        private System.Windows.Forms.TextBox tbCopyPath;
        private System.Windows.Forms.Button btnCopyPath;
        private System.Windows.Forms.Label lblViewer;
        private System.Windows.Forms.TextBox tbViewer;
        private System.Windows.Forms.Button btnViewer;
        private System.Windows.Forms.Label lblBackupPath;
        private System.Windows.Forms.TextBox tbBackupPath;
        private System.Windows.Forms.Button btnBackupPath;
        private System.Windows.Forms.CheckBox cbCopyFileAuto;
        private System.Windows.Forms.CheckBox cbTranslit;
        private System.Windows.Forms.CheckBox cbReplaceSpace;
        private System.Windows.Forms.CheckBox cbMoveFile;
        private System.Windows.Forms.CheckBox cbViewDifferent;
        private System.Windows.Forms.CheckBox cbBackup;
        private System.Windows.Forms.CheckBox cbExtractToMem;
        private System.Windows.Forms.FlowLayoutPanel pnlButtons;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
    }
}
