namespace TALRAVEL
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
            this.labelDisplay5 = new System.Windows.Forms.Label();
            this.timerRegistro = new System.Windows.Forms.Timer(this.components);
            this.buttonCima = new System.Windows.Forms.PictureBox();
            this.buttonBaixo = new System.Windows.Forms.PictureBox();
            this.pictureBoxLEDV = new System.Windows.Forms.PictureBox();
            this.pictureBoxLEDVLL = new System.Windows.Forms.PictureBox();
            this.pictureBoxLEDI = new System.Windows.Forms.PictureBox();
            this.pictureBoxLEDCosO = new System.Windows.Forms.PictureBox();
            this.pictureBoxLEDPF = new System.Windows.Forms.PictureBox();
            this.pictureBoxLEDP = new System.Windows.Forms.PictureBox();
            this.pictureBoxLEDQ = new System.Windows.Forms.PictureBox();
            this.pictureBoxLEDS = new System.Windows.Forms.PictureBox();
            this.pictureBoxLEDTHD = new System.Windows.Forms.PictureBox();
            this.painelTransparente = new TALRAVEL.PainelTransparente();
            this.contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.configuraçõesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.excluirToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            ((System.ComponentModel.ISupportInitialize)(this.buttonCima)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.buttonBaixo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxLEDV)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxLEDVLL)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxLEDI)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxLEDCosO)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxLEDPF)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxLEDP)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxLEDQ)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxLEDS)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxLEDTHD)).BeginInit();
            this.contextMenuStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelDisplay1
            // 
            this.labelDisplay1.BackColor = System.Drawing.Color.Transparent;
            this.labelDisplay1.Font = new System.Drawing.Font("DSEG7 Classic", 14.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelDisplay1.ForeColor = System.Drawing.Color.Red;
            this.labelDisplay1.Location = new System.Drawing.Point(33, 26);
            this.labelDisplay1.Name = "labelDisplay1";
            this.labelDisplay1.Size = new System.Drawing.Size(62, 24);
            this.labelDisplay1.TabIndex = 1;
            this.labelDisplay1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // labelDisplay2
            // 
            this.labelDisplay2.BackColor = System.Drawing.Color.Transparent;
            this.labelDisplay2.Font = new System.Drawing.Font("DSEG7 Classic", 14.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelDisplay2.ForeColor = System.Drawing.Color.Red;
            this.labelDisplay2.Location = new System.Drawing.Point(33, 57);
            this.labelDisplay2.Name = "labelDisplay2";
            this.labelDisplay2.Size = new System.Drawing.Size(62, 24);
            this.labelDisplay2.TabIndex = 2;
            this.labelDisplay2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // labelDisplay3
            // 
            this.labelDisplay3.BackColor = System.Drawing.Color.Transparent;
            this.labelDisplay3.Font = new System.Drawing.Font("DSEG7 Classic", 14.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelDisplay3.ForeColor = System.Drawing.Color.Red;
            this.labelDisplay3.Location = new System.Drawing.Point(34, 88);
            this.labelDisplay3.Name = "labelDisplay3";
            this.labelDisplay3.Size = new System.Drawing.Size(62, 24);
            this.labelDisplay3.TabIndex = 3;
            this.labelDisplay3.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // labelDisplay4
            // 
            this.labelDisplay4.BackColor = System.Drawing.Color.Transparent;
            this.labelDisplay4.Font = new System.Drawing.Font("DSEG7 Classic", 14.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelDisplay4.ForeColor = System.Drawing.Color.Red;
            this.labelDisplay4.Location = new System.Drawing.Point(33, 131);
            this.labelDisplay4.Name = "labelDisplay4";
            this.labelDisplay4.Size = new System.Drawing.Size(62, 24);
            this.labelDisplay4.TabIndex = 4;
            this.labelDisplay4.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // labelDisplay5
            // 
            this.labelDisplay5.BackColor = System.Drawing.Color.Transparent;
            this.labelDisplay5.Font = new System.Drawing.Font("DSEG7 Classic", 14.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelDisplay5.ForeColor = System.Drawing.Color.Red;
            this.labelDisplay5.Location = new System.Drawing.Point(33, 162);
            this.labelDisplay5.Name = "labelDisplay5";
            this.labelDisplay5.Size = new System.Drawing.Size(62, 24);
            this.labelDisplay5.TabIndex = 5;
            this.labelDisplay5.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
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
            this.buttonCima.Location = new System.Drawing.Point(138, 117);
            this.buttonCima.Name = "buttonCima";
            this.buttonCima.Size = new System.Drawing.Size(21, 21);
            this.buttonCima.TabIndex = 5;
            this.buttonCima.TabStop = false;
            this.buttonCima.Click += new System.EventHandler(this.buttonCima_Click);
            // 
            // buttonBaixo
            // 
            this.buttonBaixo.BackColor = System.Drawing.Color.Transparent;
            this.buttonBaixo.Cursor = System.Windows.Forms.Cursors.Hand;
            this.buttonBaixo.Location = new System.Drawing.Point(138, 161);
            this.buttonBaixo.Name = "buttonBaixo";
            this.buttonBaixo.Size = new System.Drawing.Size(21, 21);
            this.buttonBaixo.TabIndex = 6;
            this.buttonBaixo.TabStop = false;
            this.buttonBaixo.Click += new System.EventHandler(this.buttonBaixo_Click);
            // 
            // pictureBoxLEDV
            // 
            this.pictureBoxLEDV.BackColor = System.Drawing.Color.Transparent;
            this.pictureBoxLEDV.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pictureBoxLEDV.Location = new System.Drawing.Point(98, 14);
            this.pictureBoxLEDV.Name = "pictureBoxLEDV";
            this.pictureBoxLEDV.Size = new System.Drawing.Size(8, 8);
            this.pictureBoxLEDV.TabIndex = 13;
            this.pictureBoxLEDV.TabStop = false;
            // 
            // pictureBoxLEDVLL
            // 
            this.pictureBoxLEDVLL.BackColor = System.Drawing.Color.Transparent;
            this.pictureBoxLEDVLL.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pictureBoxLEDVLL.Location = new System.Drawing.Point(98, 25);
            this.pictureBoxLEDVLL.Name = "pictureBoxLEDVLL";
            this.pictureBoxLEDVLL.Size = new System.Drawing.Size(8, 8);
            this.pictureBoxLEDVLL.TabIndex = 14;
            this.pictureBoxLEDVLL.TabStop = false;
            // 
            // pictureBoxLEDI
            // 
            this.pictureBoxLEDI.BackColor = System.Drawing.Color.Transparent;
            this.pictureBoxLEDI.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pictureBoxLEDI.Location = new System.Drawing.Point(98, 35);
            this.pictureBoxLEDI.Name = "pictureBoxLEDI";
            this.pictureBoxLEDI.Size = new System.Drawing.Size(8, 8);
            this.pictureBoxLEDI.TabIndex = 15;
            this.pictureBoxLEDI.TabStop = false;
            // 
            // pictureBoxLEDCosO
            // 
            this.pictureBoxLEDCosO.BackColor = System.Drawing.Color.Transparent;
            this.pictureBoxLEDCosO.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pictureBoxLEDCosO.Location = new System.Drawing.Point(98, 45);
            this.pictureBoxLEDCosO.Name = "pictureBoxLEDCosO";
            this.pictureBoxLEDCosO.Size = new System.Drawing.Size(8, 8);
            this.pictureBoxLEDCosO.TabIndex = 16;
            this.pictureBoxLEDCosO.TabStop = false;
            // 
            // pictureBoxLEDPF
            // 
            this.pictureBoxLEDPF.BackColor = System.Drawing.Color.Transparent;
            this.pictureBoxLEDPF.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pictureBoxLEDPF.Location = new System.Drawing.Point(98, 56);
            this.pictureBoxLEDPF.Name = "pictureBoxLEDPF";
            this.pictureBoxLEDPF.Size = new System.Drawing.Size(8, 8);
            this.pictureBoxLEDPF.TabIndex = 17;
            this.pictureBoxLEDPF.TabStop = false;
            // 
            // pictureBoxLEDP
            // 
            this.pictureBoxLEDP.BackColor = System.Drawing.Color.Transparent;
            this.pictureBoxLEDP.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pictureBoxLEDP.Location = new System.Drawing.Point(98, 66);
            this.pictureBoxLEDP.Name = "pictureBoxLEDP";
            this.pictureBoxLEDP.Size = new System.Drawing.Size(8, 8);
            this.pictureBoxLEDP.TabIndex = 18;
            this.pictureBoxLEDP.TabStop = false;
            // 
            // pictureBoxLEDQ
            // 
            this.pictureBoxLEDQ.BackColor = System.Drawing.Color.Transparent;
            this.pictureBoxLEDQ.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pictureBoxLEDQ.Location = new System.Drawing.Point(98, 76);
            this.pictureBoxLEDQ.Name = "pictureBoxLEDQ";
            this.pictureBoxLEDQ.Size = new System.Drawing.Size(8, 8);
            this.pictureBoxLEDQ.TabIndex = 19;
            this.pictureBoxLEDQ.TabStop = false;
            // 
            // pictureBoxLEDS
            // 
            this.pictureBoxLEDS.BackColor = System.Drawing.Color.Transparent;
            this.pictureBoxLEDS.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pictureBoxLEDS.Location = new System.Drawing.Point(98, 87);
            this.pictureBoxLEDS.Name = "pictureBoxLEDS";
            this.pictureBoxLEDS.Size = new System.Drawing.Size(8, 8);
            this.pictureBoxLEDS.TabIndex = 20;
            this.pictureBoxLEDS.TabStop = false;
            // 
            // pictureBoxLEDTHD
            // 
            this.pictureBoxLEDTHD.BackColor = System.Drawing.Color.Transparent;
            this.pictureBoxLEDTHD.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pictureBoxLEDTHD.Location = new System.Drawing.Point(98, 97);
            this.pictureBoxLEDTHD.Name = "pictureBoxLEDTHD";
            this.pictureBoxLEDTHD.Size = new System.Drawing.Size(8, 8);
            this.pictureBoxLEDTHD.TabIndex = 21;
            this.pictureBoxLEDTHD.TabStop = false;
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
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(58)))), ((int)(((byte)(18)))), ((int)(((byte)(19)))));
            this.BackgroundImage = global::TALRAVEL.Properties.Resources.TALRAVEL;
            this.ClientSize = new System.Drawing.Size(198, 198);
            this.Controls.Add(this.painelTransparente);
            this.Controls.Add(this.pictureBoxLEDTHD);
            this.Controls.Add(this.pictureBoxLEDS);
            this.Controls.Add(this.pictureBoxLEDQ);
            this.Controls.Add(this.pictureBoxLEDP);
            this.Controls.Add(this.pictureBoxLEDPF);
            this.Controls.Add(this.pictureBoxLEDCosO);
            this.Controls.Add(this.pictureBoxLEDI);
            this.Controls.Add(this.pictureBoxLEDVLL);
            this.Controls.Add(this.pictureBoxLEDV);
            this.Controls.Add(this.buttonBaixo);
            this.Controls.Add(this.buttonCima);
            this.Controls.Add(this.labelDisplay5);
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
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxLEDV)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxLEDVLL)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxLEDI)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxLEDCosO)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxLEDPF)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxLEDP)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxLEDQ)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxLEDS)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxLEDTHD)).EndInit();
            this.contextMenuStrip.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion

        private System.Windows.Forms.Label labelDisplay1;
        private System.Windows.Forms.Label labelDisplay2;
        private System.Windows.Forms.Label labelDisplay3;
        private System.Windows.Forms.Label labelDisplay4;
        private System.Windows.Forms.Label labelDisplay5;
        private System.Windows.Forms.Timer timerRegistro;
        private System.Windows.Forms.PictureBox buttonCima;
        private System.Windows.Forms.PictureBox buttonBaixo;
        private System.Windows.Forms.PictureBox pictureBoxLEDV;
        private System.Windows.Forms.PictureBox pictureBoxLEDVLL;
        private System.Windows.Forms.PictureBox pictureBoxLEDI;
        private System.Windows.Forms.PictureBox pictureBoxLEDCosO;
        private System.Windows.Forms.PictureBox pictureBoxLEDPF;
        private System.Windows.Forms.PictureBox pictureBoxLEDP;
        private System.Windows.Forms.PictureBox pictureBoxLEDQ;
        private System.Windows.Forms.PictureBox pictureBoxLEDS;
        private System.Windows.Forms.PictureBox pictureBoxLEDTHD;
        private PainelTransparente painelTransparente;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip;
        private System.Windows.Forms.ToolStripMenuItem configuraçõesToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem excluirToolStripMenuItem;
    }
}
