namespace MIC90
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

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Painel));
            this.labelCima = new System.Windows.Forms.Label();
            this.labelBaixo = new System.Windows.Forms.Label();
            this.timerRegistro = new System.Windows.Forms.Timer(this.components);
            this.pictureBoxLED = new System.Windows.Forms.PictureBox();
            this.buttonMenu = new System.Windows.Forms.PictureBox();
            this.contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.configuraçõesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.excluirToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.painelTransparente = new PainelTransparente();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxLED)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.buttonMenu)).BeginInit();
            this.contextMenuStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelCima
            // 
            this.labelCima.BackColor = System.Drawing.Color.Transparent;
            this.labelCima.Font = new System.Drawing.Font("Register", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelCima.Location = new System.Drawing.Point(31, 33);
            this.labelCima.Name = "labelCima";
            this.labelCima.Size = new System.Drawing.Size(137, 17);
            this.labelCima.TabIndex = 1;
            this.labelCima.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // labelBaixo
            // 
            this.labelBaixo.BackColor = System.Drawing.Color.Transparent;
            this.labelBaixo.Font = new System.Drawing.Font("Register", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelBaixo.Location = new System.Drawing.Point(31, 52);
            this.labelBaixo.Name = "labelBaixo";
            this.labelBaixo.Size = new System.Drawing.Size(137, 17);
            this.labelBaixo.TabIndex = 2;
            this.labelBaixo.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // timerRegistro
            // 
            this.timerRegistro.Enabled = true;
            this.timerRegistro.Interval = 300000;
            this.timerRegistro.Tick += new System.EventHandler(this.timerRegistro_Tick);
            // 
            // pictureBoxLED
            // 
            this.pictureBoxLED.BackColor = System.Drawing.Color.Transparent;
            this.pictureBoxLED.BackgroundImage = global::MIC90.Properties.Resources.Desligado;
            this.pictureBoxLED.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pictureBoxLED.Location = new System.Drawing.Point(139, 108);
            this.pictureBoxLED.Name = "pictureBoxLED";
            this.pictureBoxLED.Size = new System.Drawing.Size(16, 16);
            this.pictureBoxLED.TabIndex = 9;
            this.pictureBoxLED.TabStop = false;
            // 
            // buttonMenu
            // 
            this.buttonMenu.BackColor = System.Drawing.Color.Transparent;
            this.buttonMenu.Cursor = System.Windows.Forms.Cursors.Hand;
            this.buttonMenu.Location = new System.Drawing.Point(26, 132);
            this.buttonMenu.Name = "buttonMenu";
            this.buttonMenu.Size = new System.Drawing.Size(28, 28);
            this.buttonMenu.TabIndex = 5;
            this.buttonMenu.TabStop = false;
            this.buttonMenu.Click += new System.EventHandler(this.buttonMenu_Click);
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
            this.painelTransparente.ContextMenuStrip = this.contextMenuStrip;
            this.painelTransparente.Dock = System.Windows.Forms.DockStyle.Fill;
            this.painelTransparente.Location = new System.Drawing.Point(0, 0);
            this.painelTransparente.Name = "painelTransparente";
            this.painelTransparente.Size = new System.Drawing.Size(198, 198);
            this.painelTransparente.TabIndex = 0;
            // 
            // Painel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(189)))), ((int)(((byte)(239)))), ((int)(((byte)(32)))));
            this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
            this.ClientSize = new System.Drawing.Size(198, 198);
            this.Controls.Add(this.painelTransparente);
            this.Controls.Add(this.pictureBoxLED);
            this.Controls.Add(this.labelBaixo);
            this.Controls.Add(this.labelCima);
            this.Controls.Add(this.buttonMenu);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "Painel";
            this.Load += new System.EventHandler(this.Painel_Load);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.Painel_Paint);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxLED)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.buttonMenu)).EndInit();
            this.contextMenuStrip.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.PictureBox buttonMenu;
        private System.Windows.Forms.Label labelCima;
        private System.Windows.Forms.Label labelBaixo;
        private System.Windows.Forms.Timer timerRegistro;
        private System.Windows.Forms.PictureBox pictureBoxLED;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip;
        private PainelTransparente painelTransparente;
        private System.Windows.Forms.ToolStripMenuItem configuraçõesToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem excluirToolStripMenuItem;
    }
}
