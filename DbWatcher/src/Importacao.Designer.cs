namespace DbWatcher
{
    partial class Importacao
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

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Importacao));
            this.labelImportacao = new System.Windows.Forms.Label();
            this.comboBoxEquipamentos = new System.Windows.Forms.ComboBox();
            this.buttonConfirma = new System.Windows.Forms.Button();
            this.buttonCancela = new System.Windows.Forms.Button();
            this.pictureBoxPainel = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxPainel)).BeginInit();
            this.SuspendLayout();
            // 
            // labelImportacao
            // 
            this.labelImportacao.AutoSize = true;
            this.labelImportacao.BackColor = System.Drawing.Color.White;
            this.labelImportacao.ForeColor = System.Drawing.Color.FromArgb(35, 91, 123);
            this.labelImportacao.Location = new System.Drawing.Point(12, 12);
            this.labelImportacao.Name = "labelImportacao";
            this.labelImportacao.Size = new System.Drawing.Size(135, 13);
            this.labelImportacao.TabIndex = 0;
            this.labelImportacao.Text = "Selecione um equipamento";
            // 
            // comboBoxEquipamentos
            // 
            this.comboBoxEquipamentos.BackColor = System.Drawing.Color.White;
            this.comboBoxEquipamentos.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxEquipamentos.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.comboBoxEquipamentos.ForeColor = System.Drawing.Color.FromArgb(35, 91, 123);
            this.comboBoxEquipamentos.FormattingEnabled = true;
            this.comboBoxEquipamentos.Location = new System.Drawing.Point(12, 28);
            this.comboBoxEquipamentos.Name = "comboBoxEquipamentos";
            this.comboBoxEquipamentos.Size = new System.Drawing.Size(160, 21);
            this.comboBoxEquipamentos.TabIndex = 1;
            this.comboBoxEquipamentos.TabStop = false;
            this.comboBoxEquipamentos.SelectedIndexChanged += new System.EventHandler(this.comboBoxEquipamentos_SelectedIndexChanged);
            // 
            // buttonConfirma
            // 
            this.buttonConfirma.BackColor = System.Drawing.Color.White;
            this.buttonConfirma.Cursor = System.Windows.Forms.Cursors.Hand;
            this.buttonConfirma.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(35, 91, 123);
            this.buttonConfirma.FlatAppearance.BorderSize = 0;
            this.buttonConfirma.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(35, 91, 123);
            this.buttonConfirma.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonConfirma.ForeColor = System.Drawing.Color.FromArgb(35, 91, 123);
            this.buttonConfirma.Location = new System.Drawing.Point(12, 236);
            this.buttonConfirma.Name = "buttonConfirma";
            this.buttonConfirma.Size = new System.Drawing.Size(75, 23);
            this.buttonConfirma.TabIndex = 2;
            this.buttonConfirma.TabStop = false;
            this.buttonConfirma.Text = "Confirmar";
            this.buttonConfirma.UseVisualStyleBackColor = false;
            this.buttonConfirma.Click += new System.EventHandler(this.buttonConfirma_Click);
            this.buttonConfirma.Enter += new System.EventHandler(this.buttonConfirma_Enter);
            this.buttonConfirma.MouseEnter += new System.EventHandler(this.buttonConfirma_MouseEnter);
            this.buttonConfirma.MouseLeave += new System.EventHandler(this.buttonConfirma_MouseLeave);
            // 
            // buttonCancela
            // 
            this.buttonCancela.BackColor = System.Drawing.Color.White;
            this.buttonCancela.Cursor = System.Windows.Forms.Cursors.Hand;
            this.buttonCancela.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancela.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(35, 91, 123);
            this.buttonCancela.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(35, 91, 123);
            this.buttonCancela.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonCancela.ForeColor = System.Drawing.Color.FromArgb(35, 91, 123);
            this.buttonCancela.Location = new System.Drawing.Point(97, 236);
            this.buttonCancela.Name = "buttonCancela";
            this.buttonCancela.Size = new System.Drawing.Size(75, 23);
            this.buttonCancela.TabIndex = 3;
            this.buttonCancela.TabStop = false;
            this.buttonCancela.Text = "Cancelar";
            this.buttonCancela.UseVisualStyleBackColor = false;
            this.buttonCancela.Click += new System.EventHandler(this.buttonCancela_Click);
            this.buttonCancela.Enter += new System.EventHandler(this.buttonCancela_Enter);
            this.buttonCancela.MouseEnter += new System.EventHandler(this.buttonCancela_MouseEnter);
            this.buttonCancela.MouseLeave += new System.EventHandler(this.buttonCancela_MouseLeave);
            // 
            // pictureBoxPainel
            // 
            this.pictureBoxPainel.Location = new System.Drawing.Point(12, 55);
            this.pictureBoxPainel.Name = "pictureBoxPainel";
            this.pictureBoxPainel.Size = new System.Drawing.Size(160, 160);
            this.pictureBoxPainel.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBoxPainel.TabIndex = 4;
            this.pictureBoxPainel.TabStop = false;
            // 
            // Importacao
            // 
            this.AcceptButton = this.buttonConfirma;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.CancelButton = this.buttonCancela;
            this.ClientSize = new System.Drawing.Size(184, 271);
            this.Controls.Add(this.pictureBoxPainel);
            this.Controls.Add(this.buttonCancela);
            this.Controls.Add(this.buttonConfirma);
            this.Controls.Add(this.comboBoxEquipamentos);
            this.Controls.Add(this.labelImportacao);
            this.ForeColor = System.Drawing.Color.FromArgb(35, 91, 123);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "Importacao";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Novo equipamento";
            this.TopMost = true;
            this.Load += new System.EventHandler(this.Importacao_Load);
            this.Shown += new System.EventHandler(this.Importacao_Shown);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxPainel)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label labelImportacao;
        private System.Windows.Forms.ComboBox comboBoxEquipamentos;
        private System.Windows.Forms.Button buttonConfirma;
        private System.Windows.Forms.Button buttonCancela;
        private System.Windows.Forms.PictureBox pictureBoxPainel;
    }
}
