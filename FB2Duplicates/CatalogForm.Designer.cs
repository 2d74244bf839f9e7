namespace FB2Duplicates
{
    partial class CatalogForm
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
            this.pnlTop = new System.Windows.Forms.FlowLayoutPanel();
            this.cbKind = new System.Windows.Forms.ComboBox();
            this.tbFilter = new System.Windows.Forms.TextBox();
            this.btnFilter = new System.Windows.Forms.Button();
            this.split = new System.Windows.Forms.SplitContainer();
            this.dgvEntries = new System.Windows.Forms.DataGridView();
            this.dgvBooks = new System.Windows.Forms.DataGridView();
            this.pnlTop.SuspendLayout();
            this.split.Panel1.SuspendLayout();
            this.split.Panel2.SuspendLayout();
            this.split.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvEntries)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvBooks)).BeginInit();
            this.SuspendLayout();
            // 
            // pnlTop: вид списка, фильтр (Enter нажимает кнопку)
            // 
            this.pnlTop.AutoSize = true;
            this.pnlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlTop.Controls.Add(this.cbKind);
            this.pnlTop.Controls.Add(this.tbFilter);
            this.pnlTop.Controls.Add(this.btnFilter);
            this.cbKind.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbKind.Items.AddRange(new object[] { "Авторы", "Авторы документа", "Переводчики", "Жанры", "Серии", "Даты" });
            this.cbKind.Width = 160;
            this.cbKind.SelectedIndexChanged += new System.EventHandler(this.btnFilter_Click);
            this.tbFilter.Width = 250;
            this.btnFilter.AutoSize = true;
            this.btnFilter.Text = "Фильтр";
            this.btnFilter.Click += new System.EventHandler(this.btnFilter_Click);
            // 
            // split: записи слева, книги справа
            // 
            this.split.Dock = System.Windows.Forms.DockStyle.Fill;
            this.split.Size = new System.Drawing.Size(900, 520);
            this.split.SplitterDistance = 250;
            this.split.Panel1.Controls.Add(this.dgvEntries);
            this.split.Panel2.Controls.Add(this.dgvBooks);
            this.dgvEntries.AllowUserToAddRows = false;
            this.dgvEntries.AllowUserToDeleteRows = false;
            this.dgvEntries.ReadOnly = true;
            this.dgvEntries.RowHeadersVisible = false;
            this.dgvEntries.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvEntries.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvEntries.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvEntries_CellClick);
            this.dgvBooks.AllowUserToAddRows = false;
            this.dgvBooks.AllowUserToDeleteRows = false;
            this.dgvBooks.ReadOnly = true;
            this.dgvBooks.RowHeadersVisible = false;
            this.dgvBooks.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvBooks.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvBooks.CellValueNeeded += new System.Windows.Forms.DataGridViewCellValueEventHandler(this.dgvBooks_CellValueNeeded);
            // 
            // CatalogForm
            // 
            this.AcceptButton = this.btnFilter;
            this.ClientSize = new System.Drawing.Size(900, 550);
            this.Controls.Add(this.split);
            this.Controls.Add(this.pnlTop);
            this.Name = "CatalogForm";
            this.Text = "Каталог коллекции";
            this.pnlTop.ResumeLayout(false);
            this.pnlTop.PerformLayout();
            this.split.Panel1.ResumeLayout(false);
            this.split.Panel2.ResumeLayout(false);
            this.split.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgvEntries)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvBooks)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.FlowLayoutPanel pnlTop;
        internal System.Windows.Forms.ComboBox cbKind;
        internal System.Windows.Forms.TextBox tbFilter;
        private System.Windows.Forms.Button btnFilter;
        private System.Windows.Forms.SplitContainer split;
        internal System.Windows.Forms.DataGridView dgvEntries;
        internal System.Windows.Forms.DataGridView dgvBooks;
    }
}
