namespace MD02
{
    partial class Painel
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.PictureBox buttonTemperatura;
        private System.Windows.Forms.PictureBox buttonUmidade;
        private System.Windows.Forms.Label labelTemperatura;
        private System.Windows.Forms.Label labelUmidade;
        private System.Windows.Forms.Timer timerRegistro;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip;
        private System.Windows.Forms.ToolStripMenuItem configuraçõesToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem excluirToolStripMenuItem;
        private PainelTransparente painelTransparente;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Painel));
            this.buttonTemperatura = new System.Windows.Forms.PictureBox();
            this.buttonUmidade = new System.Windows.Forms.PictureBox();
            this.labelTemperatura = new System.Windows.Forms.Label();
            this.labelUmidade = new System.Windows.Forms.Label();
            this.timerRegistro = new System.Windows.Forms.Timer(this.components);
            this.contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.configuraçõesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.excluirToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.painelTransparente = new MD02.PainelTransparente();
            ((System.ComponentModel.ISupportInitialize)(this.buttonTemperatura)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.buttonUmidade)).BeginInit();
            this.contextMenuStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonTemperatura
            // 
            this.buttonTemperatura.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(47)))), ((int)(((byte)(121)))), ((int)(((byte)(164)))));
            this.buttonTemperatura.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonTemperatura.BackgroundImage")));
            this.buttonTemperatura.Cursor = System.Windows.Forms.Cursors.Hand;
            this.buttonTemperatura.Location = new System.Drawing.Point(0, 3);
            this.buttonTemperatura.Name = "buttonTemperatura";
            this.buttonTemperatura.Size = new System.Drawing.Size(6, 18);
            this.buttonTemperatura.TabIndex = 0;
            this.buttonTemperatura.TabStop = false;
            this.buttonTemperatura.Click += new System.EventHandler(this.buttonTemperatura_Click);
            // 
            // buttonUmidade
            // 
            this.buttonUmidade.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(47)))), ((int)(((byte)(121)))), ((int)(((byte)(164)))));
            this.buttonUmidade.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonUmidade.BackgroundImage")));
            this.buttonUmidade.Cursor = System.Windows.Forms.Cursors.Hand;
            this.buttonUmidade.Location = new System.Drawing.Point(85, 3);
            this.buttonUmidade.Name = "buttonUmidade";
            this.buttonUmidade.Size = new System.Drawing.Size(10, 18);
            this.buttonUmidade.TabIndex = 1;
            this.buttonUmidade.TabStop = false;
            this.buttonUmidade.Click += new System.EventHandler(this.buttonUmidade_Click);
            // 
            // labelTemperatura
            // 
            this.labelTemperatura.AutoSize = true;
            this.labelTemperatura.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelTemperatura.ForeColor = System.Drawing.Color.White;
            this.labelTemperatura.Location = new System.Drawing.Point(18, 3);
            this.labelTemperatura.Name = "labelTemperatura";
            this.labelTemperatura.Size = new System.Drawing.Size(0, 18);
            this.labelTemperatura.TabIndex = 1;
            // 
            // labelUmidade
            // 
            this.labelUmidade.AutoSize = true;
            this.labelUmidade.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelUmidade.ForeColor = System.Drawing.Color.White;
            this.labelUmidade.Location = new System.Drawing.Point(107, 3);
            this.labelUmidade.Name = "labelUmidade";
            this.labelUmidade.Size = new System.Drawing.Size(0, 18);
            this.labelUmidade.TabIndex = 2;
            // 
            // timerRegistro
            // 
            this.timerRegistro.Enabled = true;
            this.timerRegistro.Interval = 300000;
            this.timerRegistro.Tick += new System.EventHandler(this.timerRegistro_Tick);
            // 
            // contextMenuStrip
            // 
            this.contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.configuraçõesToolStripMenuItem,
            this.excluirToolStripMenuItem});
            this.contextMenuStrip.Name = "contextMenuStrip";
            this.contextMenuStrip.Size = new System.Drawing.Size(152, 48);
            // 
            // configuraçõesToolStripMenuItem
            // 
            this.configuraçõesToolStripMenuItem.Name = "configuraçõesToolStripMenuItem";
            this.configuraçõesToolStripMenuItem.Size = new System.Drawing.Size(151, 22);
            this.configuraçõesToolStripMenuItem.Text = "Configurações";
            this.configuraçõesToolStripMenuItem.Click += new System.EventHandler(this.configuraçõesToolStripMenuItem_Click);
            // 
            // excluirToolStripMenuItem
            // 
            this.excluirToolStripMenuItem.Name = "excluirToolStripMenuItem";
            this.excluirToolStripMenuItem.Size = new System.Drawing.Size(151, 22);
            this.excluirToolStripMenuItem.Text = "Excluir";
            this.excluirToolStripMenuItem.Click += new System.EventHandler(this.excluirToolStripMenuItem_Click);
            // 
            // painelTransparente
            // 
            this.painelTransparente.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(47)))), ((int)(((byte)(121)))), ((int)(((byte)(164)))));
            this.painelTransparente.ContextMenuStrip = this.contextMenuStrip;
            this.painelTransparente.Dock = System.Windows.Forms.DockStyle.Fill;
            this.painelTransparente.Location = new System.Drawing.Point(0, 0);
            this.painelTransparente.Name = "painelTransparente";
            this.painelTransparente.Size = new System.Drawing.Size(171, 24);
            this.painelTransparente.TabIndex = 0;
            // 
            // Painel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(47)))), ((int)(((byte)(121)))), ((int)(((byte)(164)))));
            this.ClientSize = new System.Drawing.Size(171, 24);
            this.Controls.Add(this.painelTransparente);
            this.Controls.Add(this.labelUmidade);
            this.Controls.Add(this.labelTemperatura);
            this.Controls.Add(this.buttonUmidade);
            this.Controls.Add(this.buttonTemperatura);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "Painel";
            this.Text = "Principal";
            ((System.ComponentModel.ISupportInitialize)(this.buttonTemperatura)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.buttonUmidade)).EndInit();
            this.contextMenuStrip.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
