namespace FB2Duplicates
{
    partial class MainForm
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
            this.toolStrip = new System.Windows.Forms.ToolStrip();
            this.cbJob = new System.Windows.Forms.ToolStripComboBox();
            this.btnGo = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.btnModeMain = new System.Windows.Forms.ToolStripButton();
            this.btnModeScan = new System.Windows.Forms.ToolStripButton();
            this.ddFilter = new System.Windows.Forms.ToolStripDropDownButton();
            this.btnViewDiffer = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.btnSettings = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.btnView = new System.Windows.Forms.ToolStripButton();
            this.btnCompare = new System.Windows.Forms.ToolStripButton();
            this.btnDelete = new System.Windows.Forms.ToolStripButton();
            this.btnCopy = new System.Windows.Forms.ToolStripButton();
            this.btnClear = new System.Windows.Forms.ToolStripButton();
            this.btnCatalog = new System.Windows.Forms.ToolStripButton();
            this.statusStrip = new System.Windows.Forms.StatusStrip();
            this.lblStatus = new System.Windows.Forms.ToolStripStatusLabel();
            this.lblFilter = new System.Windows.Forms.ToolStripStatusLabel();
            this.splitMain = new System.Windows.Forms.SplitContainer();
            this.splitLeft = new System.Windows.Forms.SplitContainer();
            this.splitRight = new System.Windows.Forms.SplitContainer();
            this.dgvBooks = new System.Windows.Forms.DataGridView();
            this.colFile = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colArc = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colResult = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dgvDoubles = new System.Windows.Forms.DataGridView();
            this.colDblFile = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colDblArc = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colDblResult = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.pnlPair = new System.Windows.Forms.FlowLayoutPanel();
            this.btnMarkDiffer = new System.Windows.Forms.Button();
            this.btnUnmarkDiffer = new System.Windows.Forms.Button();
            this.dgvCompare = new System.Windows.Forms.DataGridView();
            this.colField = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colBook1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colBook2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.toolStrip.SuspendLayout();
            this.statusStrip.SuspendLayout();
            this.splitMain.Panel1.SuspendLayout();
            this.splitMain.Panel2.SuspendLayout();
            this.splitMain.SuspendLayout();
            this.splitLeft.Panel1.SuspendLayout();
            this.splitLeft.Panel2.SuspendLayout();
            this.splitLeft.SuspendLayout();
            this.splitRight.Panel1.SuspendLayout();
            this.splitRight.Panel2.SuspendLayout();
            this.splitRight.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStrip
            // 
            this.toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.cbJob, this.btnGo, this.toolStripSeparator1, this.btnModeMain, this.btnModeScan,
            this.ddFilter, this.btnViewDiffer, this.toolStripSeparator2, this.btnSettings, this.toolStripSeparator3,
            this.btnView, this.btnCompare, this.btnDelete, this.btnCopy, this.btnClear, this.btnCatalog});
            this.toolStrip.Name = "toolStrip";
            this.cbJob.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbJob.Items.AddRange(new object[] { "Обновить коллекцию", "Сканировать новые книги", "Найти дубликаты в коллекции" });
            this.cbJob.Size = new System.Drawing.Size(170, 25);
            this.btnGo.Image = global::FB2Duplicates.Properties.Resources.GO;
            this.btnGo.Text = "Пуск";
            this.btnGo.Click += new System.EventHandler(this.btnGo_Click);
            this.btnModeMain.Text = "Коллекция";
            this.btnModeMain.Click += new System.EventHandler(this.btnModeMain_Click);
            this.btnModeScan.Text = "Новые книги";
            this.btnModeScan.Click += new System.EventHandler(this.btnModeScan_Click);
            this.ddFilter.Text = "Фильтр";
            this.btnViewDiffer.CheckOnClick = true;
            this.btnViewDiffer.Text = "Показывать разные";
            this.btnViewDiffer.Click += new System.EventHandler(this.btnViewDiffer_Click);
            this.btnSettings.Text = "Настройки";
            this.btnSettings.Click += new System.EventHandler(this.btnSettings_Click);
            this.btnView.Text = "Просмотр";
            this.btnView.Click += new System.EventHandler(this.btnView_Click);
            this.btnCompare.Text = "Сравнить";
            this.btnCompare.Click += new System.EventHandler(this.btnCompare_Click);
            this.btnDelete.Text = "Удалить";
            this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
            this.btnCopy.Text = "В коллекцию";
            this.btnCopy.Click += new System.EventHandler(this.btnCopy_Click);
            this.btnClear.Text = "Очистить коллекцию";
            this.btnClear.Click += new System.EventHandler(this.btnClear_Click);
            this.btnCatalog.Text = "Каталог";
            this.btnCatalog.Click += new System.EventHandler(this.btnCatalog_Click);
            // 
            // statusStrip
            // 
            this.statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { this.lblStatus, this.lblFilter });
            this.statusStrip.Name = "statusStrip";
            this.lblStatus.Spring = true;
            this.lblStatus.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // splitMain: books and their doubles on the left, the selected pair on the right
            // 
            this.splitMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitMain.Name = "splitMain";
            this.splitMain.Panel1.Controls.Add(this.splitLeft);
            this.splitMain.Panel2.Controls.Add(this.splitRight);
            this.splitLeft.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitLeft.Name = "splitLeft";
            this.splitLeft.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.splitLeft.Panel1.Controls.Add(this.dgvBooks);
            this.splitLeft.Panel2.Controls.Add(this.dgvDoubles);
            this.splitRight.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitRight.Name = "splitRight";
            this.splitRight.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.splitRight.Panel1.Controls.Add(this.pnlPair);
            this.splitRight.Panel2.Controls.Add(this.dgvCompare);
            // 
            // dgvBooks
            // 
            this.dgvBooks.AllowUserToAddRows = false;
            this.dgvBooks.AllowUserToDeleteRows = false;
            this.dgvBooks.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] { this.colFile, this.colArc, this.colResult });
            this.dgvBooks.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvBooks.MultiSelect = false;
            this.dgvBooks.Name = "dgvBooks";
            this.dgvBooks.ReadOnly = true;
            this.dgvBooks.RowHeadersVisible = false;
            this.dgvBooks.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvBooks.VirtualMode = true;
            this.dgvBooks.CellValueNeeded += new System.Windows.Forms.DataGridViewCellValueEventHandler(this.dgvBooks_CellValueNeeded);
            this.dgvBooks.SelectionChanged += new System.EventHandler(this.dgvBooks_SelectionChanged);
            this.colFile.HeaderText = "Файл";
            this.colFile.Width = 200;
            this.colArc.HeaderText = "Имя в архиве";
            this.colResult.HeaderText = "Результат";
            // 
            // dgvDoubles
            // 
            this.dgvDoubles.AllowUserToAddRows = false;
            this.dgvDoubles.AllowUserToDeleteRows = false;
            this.dgvDoubles.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] { this.colDblFile, this.colDblArc, this.colDblResult });
            this.dgvDoubles.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvDoubles.MultiSelect = false;
            this.dgvDoubles.Name = "dgvDoubles";
            this.dgvDoubles.ReadOnly = true;
            this.dgvDoubles.RowHeadersVisible = false;
            this.dgvDoubles.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvDoubles.SelectionChanged += new System.EventHandler(this.dgvDoubles_SelectionChanged);
            this.dgvDoubles.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvDoubles_CellDoubleClick);
            this.colDblFile.HeaderText = "Дубликат";
            this.colDblFile.Width = 200;
            this.colDblArc.HeaderText = "Имя в архиве";
            this.colDblResult.HeaderText = "Результат";
            // 
            // pnlPair: buttons for the selected pair
            // 
            this.pnlPair.Controls.Add(this.btnMarkDiffer);
            this.pnlPair.Controls.Add(this.btnUnmarkDiffer);
            this.pnlPair.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlPair.Name = "pnlPair";
            this.btnMarkDiffer.AutoSize = true;
            this.btnMarkDiffer.Text = "Пометить как разные";
            this.btnMarkDiffer.Click += new System.EventHandler(this.btnMarkDiffer_Click);
            this.btnUnmarkDiffer.AutoSize = true;
            this.btnUnmarkDiffer.Text = "Снять пометку";
            this.btnUnmarkDiffer.Click += new System.EventHandler(this.btnUnmarkDiffer_Click);
            // 
            // dgvCompare
            // 
            this.dgvCompare.AllowUserToAddRows = false;
            this.dgvCompare.AllowUserToDeleteRows = false;
            this.dgvCompare.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] { this.colField, this.colBook1, this.colBook2 });
            this.dgvCompare.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvCompare.Name = "dgvCompare";
            this.dgvCompare.ReadOnly = true;
            this.dgvCompare.RowHeadersVisible = false;
            this.colField.HeaderText = "";
            this.colBook1.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.colBook1.HeaderText = "Книга";
            this.colBook2.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.colBook2.HeaderText = "Дубликат";
            // 
            // MainForm
            // 
            this.ClientSize = new System.Drawing.Size(600, 400);
            this.Controls.Add(this.splitMain);
            this.Controls.Add(this.statusStrip);
            this.Controls.Add(this.toolStrip);
            this.Name = "MainForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm_FormClosing);
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.toolStrip.ResumeLayout(false);
            this.toolStrip.PerformLayout();
            this.statusStrip.ResumeLayout(false);
            this.statusStrip.PerformLayout();
            this.splitMain.Panel1.ResumeLayout(false);
            this.splitMain.Panel2.ResumeLayout(false);
            this.splitMain.ResumeLayout(false);
            this.splitLeft.Panel1.ResumeLayout(false);
            this.splitLeft.Panel2.ResumeLayout(false);
            this.splitLeft.ResumeLayout(false);
            this.splitRight.Panel1.ResumeLayout(false);
            this.splitRight.Panel2.ResumeLayout(false);
            this.splitRight.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.ToolStrip toolStrip;
        private System.Windows.Forms.ToolStripComboBox cbJob;
        private System.Windows.Forms.ToolStripButton btnGo;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripButton btnModeMain;
        private System.Windows.Forms.ToolStripButton btnModeScan;
        private System.Windows.Forms.ToolStripDropDownButton ddFilter;
        private System.Windows.Forms.ToolStripButton btnViewDiffer;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripButton btnSettings;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripButton btnView;
        private System.Windows.Forms.ToolStripButton btnCompare;
        private System.Windows.Forms.ToolStripButton btnDelete;
        private System.Windows.Forms.ToolStripButton btnCopy;
        private System.Windows.Forms.ToolStripButton btnClear;
        private System.Windows.Forms.ToolStripButton btnCatalog;
        private System.Windows.Forms.StatusStrip statusStrip;
        private System.Windows.Forms.ToolStripStatusLabel lblStatus;
        private System.Windows.Forms.ToolStripStatusLabel lblFilter;
        private System.Windows.Forms.SplitContainer splitMain;
        private System.Windows.Forms.SplitContainer splitLeft;
        private System.Windows.Forms.SplitContainer splitRight;
        internal System.Windows.Forms.DataGridView dgvBooks;
        private System.Windows.Forms.DataGridViewTextBoxColumn colFile;
        private System.Windows.Forms.DataGridViewTextBoxColumn colArc;
        private System.Windows.Forms.DataGridViewTextBoxColumn colResult;
        internal System.Windows.Forms.DataGridView dgvDoubles;
        private System.Windows.Forms.DataGridViewTextBoxColumn colDblFile;
        private System.Windows.Forms.DataGridViewTextBoxColumn colDblArc;
        private System.Windows.Forms.DataGridViewTextBoxColumn colDblResult;
        private System.Windows.Forms.FlowLayoutPanel pnlPair;
        private System.Windows.Forms.Button btnMarkDiffer;
        private System.Windows.Forms.Button btnUnmarkDiffer;
        internal System.Windows.Forms.DataGridView dgvCompare;
        private System.Windows.Forms.DataGridViewTextBoxColumn colField;
        private System.Windows.Forms.DataGridViewTextBoxColumn colBook1;
        private System.Windows.Forms.DataGridViewTextBoxColumn colBook2;
    }
}
