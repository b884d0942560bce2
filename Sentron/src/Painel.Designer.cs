namespace Sentron
{
    partial class Painel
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
            this.components = new System.ComponentModel.Container();
            this.labelDisplay1 = new System.Windows.Forms.Label();
            this.labelDisplay2 = new System.Windows.Forms.Label();
            this.labelDisplay3 = new System.Windows.Forms.Label();
            this.labelDisplay4 = new System.Windows.Forms.Label();
            this.labelTela = new System.Windows.Forms.Label();
            this.timerRegistro = new System.Windows.Forms.Timer(this.components);
            this.buttonCima = new System.Windows.Forms.PictureBox();
            this.buttonBaixo = new System.Windows.Forms.PictureBox();
            this.painelTransparente = new Sentron.PainelTransparente();
            this.contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.configuraçõesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.excluirToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            ((System.ComponentModel.ISupportInitialize)(this.buttonCima)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.buttonBaixo)).BeginInit();
            this.contextMenuStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelDisplay1
            // 
            this.labelDisplay1.BackColor = System.Drawing.Color.Transparent;
            this.labelDisplay1.Font = new System.Drawing.Font("DSEG7 Classic", 14.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelDisplay1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(35)))), ((int)(((byte)(91)))), ((int)(((byte)(123)))));
            this.labelDisplay1.Location = new System.Drawing.Point(20, 30);
            this.labelDisplay1.Name = "labelDisplay1";
            this.labelDisplay1.Size = new System.Drawing.Size(110, 24);
            this.labelDisplay1.TabIndex = 1;
            this.labelDisplay1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // labelDisplay2
            // 
            this.labelDisplay2.BackColor = System.Drawing.Color.Transparent;
            this.labelDisplay2.Font = new System.Drawing.Font("DSEG7 Classic", 14.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelDisplay2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(35)))), ((int)(((byte)(91)))), ((int)(((byte)(123)))));
            this.labelDisplay2.Location = new System.Drawing.Point(20, 60);
            this.labelDisplay2.Name = "labelDisplay2";
            this.labelDisplay2.Size = new System.Drawing.Size(110, 24);
            this.labelDisplay2.TabIndex = 2;
            this.labelDisplay2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // labelDisplay3
            // 
            this.labelDisplay3.BackColor = System.Drawing.Color.Transparent;
            this.labelDisplay3.Font = new System.Drawing.Font("DSEG7 Classic", 14.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelDisplay3.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(35)))), ((int)(((byte)(91)))), ((int)(((byte)(123)))));
            this.labelDisplay3.Location = new System.Drawing.Point(20, 90);
            this.labelDisplay3.Name = "labelDisplay3";
            this.labelDisplay3.Size = new System.Drawing.Size(110, 24);
            this.labelDisplay3.TabIndex = 3;
            this.labelDisplay3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // labelDisplay4
            // 
            this.labelDisplay4.BackColor = System.Drawing.Color.Transparent;
            this.labelDisplay4.Font = new System.Drawing.Font("DSEG7 Classic", 14.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelDisplay4.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(35)))), ((int)(((byte)(91)))), ((int)(((byte)(123)))));
            this.labelDisplay4.Location = new System.Drawing.Point(20, 120);
            this.labelDisplay4.Name = "labelDisplay4";
            this.labelDisplay4.Size = new System.Drawing.Size(110, 24);
            this.labelDisplay4.TabIndex = 4;
            this.labelDisplay4.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // labelTela
            // 
            this.labelTela.BackColor = System.Drawing.Color.Transparent;
            this.labelTela.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelTela.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(35)))), ((int)(((byte)(91)))), ((int)(((byte)(123)))));
            this.labelTela.Location = new System.Drawing.Point(20, 8);
            this.labelTela.Name = "labelTela";
            this.labelTela.Size = new System.Drawing.Size(110, 18);
            this.labelTela.TabIndex = 5;
            this.labelTela.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // timerRegistro
            // 
            this.timerRegistro.Enabled = true;
            this.timerRegistro.Interval = 300000;
            this.timerRegistro.Tick += new System.EventHandler(this.timerRegistro_Tick);
            // 
            // buttonCima
            // 
            this.buttonCima.BackColor = System.Drawing.Color.Transparent;
            this.buttonCima.Cursor = System.Windows.Forms.Cursors.Hand;
            this.buttonCima.Location = new System.Drawing.Point(150, 117);
            this.buttonCima.Name = "buttonCima";
            this.buttonCima.Size = new System.Drawing.Size(21, 21);
            this.buttonCima.TabIndex = 6;
            this.buttonCima.TabStop = false;
            this.buttonCima.Click += new System.EventHandler(this.buttonCima_Click);
            // 
            // buttonBaixo
            // 
            this.buttonBaixo.BackColor = System.Drawing.Color.Transparent;
            this.buttonBaixo.Cursor = System.Windows.Forms.Cursors.Hand;
            this.buttonBaixo.Location = new System.Drawing.Point(150, 161);
            this.buttonBaixo.Name = "buttonBaixo";
            this.buttonBaixo.Size = new System.Drawing.Size(21, 21);
            this.buttonBaixo.TabIndex = 7;
            this.buttonBaixo.TabStop = false;
            this.buttonBaixo.Click += new System.EventHandler(this.buttonBaixo_Click);
            // 
            // painelTransparente
            // 
            this.painelTransparente.ContextMenuStrip = this.contextMenuStrip;
            this.painelTransparente.Dock = System.Windows.Forms.DockStyle.Fill;
            this.painelTransparente.Location = new System.Drawing.Point(0, 0);
            this.painelTransparente.Name = "painelTransparente";
            this.painelTransparente.Size = new System.Drawing.Size(198, 198);
            this.painelTransparente.TabIndex = 0;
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
            // Painel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.BackgroundImage = global::Sentron.Properties.Resources.Sentron;
            this.ClientSize = new System.Drawing.Size(198, 198);
            this.Controls.Add(this.painelTransparente);
            this.Controls.Add(this.buttonBaixo);
            this.Controls.Add(this.buttonCima);
            this.Controls.Add(this.labelTela);
            this.Controls.Add(this.labelDisplay4);
            this.Controls.Add(this.labelDisplay3);
            this.Controls.Add(this.labelDisplay2);
            this.Controls.Add(this.labelDisplay1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "Painel";
            this.Text = "Principal";
            this.Load += new System.EventHandler(this.Painel_Load);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.Painel_Paint);
            ((System.ComponentModel.ISupportInitialize)(this.buttonCima)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.buttonBaixo)).EndInit();
            this.contextMenuStrip.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion

        private System.Windows.Forms.Label labelDisplay1;
        private System.Windows.Forms.Label labelDisplay2;
        private System.Windows.Forms.Label labelDisplay3;
        private System.Windows.Forms.Label labelDisplay4;
        private System.Windows.Forms.Label labelTela;
        private System.Windows.Forms.Timer timerRegistro;
        private System.Windows.Forms.PictureBox buttonCima;
        private System.Windows.Forms.PictureBox buttonBaixo;
        private PainelTransparente painelTransparente;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip;
        private System.Windows.Forms.ToolStripMenuItem configuraçõesToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem excluirToolStripMenuItem;
    }
}
