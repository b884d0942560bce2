namespace DbWatcher
{
    partial class Principal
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Principal));
            this.timerConexao = new System.Windows.Forms.Timer(this.components);
            this.labelNuvem = new System.Windows.Forms.Label();
            this.timerNuvem = new System.Windows.Forms.Timer(this.components);
            this.buttonProximo = new CustomButton();
            this.buttonAnterior = new CustomButton();
            this.timerOcorrencias = new System.Windows.Forms.Timer(this.components);
            this.buttonMinimiza = new CustomButton();
            this.buttonFecha = new CustomButton();
            this.panelControle = new System.Windows.Forms.Panel();
            this.labelUsina = new System.Windows.Forms.Label();
            this.buttonBackup = new CustomButton();
            this.progressBarBackup = new System.Windows.Forms.ProgressBar();
            this.buttonAdicao = new CustomButton();
            this.buttonConfig = new CustomButton();
            this.buttonMaximiza = new CustomButton();
            this.panelMove = new System.Windows.Forms.PictureBox();
            this.panelStatus = new System.Windows.Forms.Panel();
            this.pictureBoxErroExportacao = new System.Windows.Forms.PictureBox();
            this.labelExportacao = new System.Windows.Forms.Label();
            this.labelControlador = new System.Windows.Forms.Label();
            this.pictureBoxControlador = new System.Windows.Forms.PictureBox();
            this.pictureBoxNuvem = new System.Windows.Forms.PictureBox();
            this.timerDesconectados = new System.Windows.Forms.Timer(this.components);
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.panelControle.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panelMove)).BeginInit();
            this.panelStatus.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxErroExportacao)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxControlador)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxNuvem)).BeginInit();
            this.SuspendLayout();
            // 
            // timerConexao
            // 
            this.timerConexao.Enabled = true;
            this.timerConexao.Interval = 10000;
            this.timerConexao.Tick += new System.EventHandler(this.timerConexao_Tick);
            // 
            // labelNuvem
            // 
            this.labelNuvem.AutoSize = true;
            this.labelNuvem.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelNuvem.ForeColor = System.Drawing.Color.White;
            this.labelNuvem.Location = new System.Drawing.Point(43, 3);
            this.labelNuvem.Name = "labelNuvem";
            this.labelNuvem.Size = new System.Drawing.Size(0, 18);
            this.labelNuvem.TabIndex = 0;
            this.labelNuvem.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // timerNuvem
            // 
            this.timerNuvem.Interval = 600000;
            this.timerNuvem.Tick += new System.EventHandler(this.timerNuvem_Tick);
            // 
            // buttonProximo
            // 
            this.buttonProximo.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonProximo.BackgroundImage")));
            this.buttonProximo.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.buttonProximo.Cursor = System.Windows.Forms.Cursors.Hand;
            this.buttonProximo.FlatAppearance.BorderSize = 0;
            this.buttonProximo.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonProximo.Location = new System.Drawing.Point(666, 120);
            this.buttonProximo.Name = "buttonProximo";
            this.buttonProximo.Size = new System.Drawing.Size(42, 42);
            this.buttonProximo.TabIndex = 3;
            this.buttonProximo.TabStop = false;
            this.buttonProximo.UseVisualStyleBackColor = true;
            this.buttonProximo.Visible = false;
            this.buttonProximo.Click += new System.EventHandler(this.buttonProximo_Click);
            // 
            // buttonAnterior
            // 
            this.buttonAnterior.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonAnterior.BackgroundImage")));
            this.buttonAnterior.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.buttonAnterior.Cursor = System.Windows.Forms.Cursors.Hand;
            this.buttonAnterior.FlatAppearance.BorderSize = 0;
            this.buttonAnterior.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonAnterior.Location = new System.Drawing.Point(6, 120);
            this.buttonAnterior.Name = "buttonAnterior";
            this.buttonAnterior.Size = new System.Drawing.Size(42, 42);
            this.buttonAnterior.TabIndex = 2;
            this.buttonAnterior.TabStop = false;
            this.buttonAnterior.UseVisualStyleBackColor = true;
            this.buttonAnterior.Visible = false;
            this.buttonAnterior.Click += new System.EventHandler(this.buttonAnterior_Click);
            // 
            // timerOcorrencias
            // 
            this.timerOcorrencias.Enabled = true;
            this.timerOcorrencias.Interval = 60000;
            this.timerOcorrencias.Tick += new System.EventHandler(this.timerOcorrencias_Tick);
            // 
            // buttonMinimiza
            // 
            this.buttonMinimiza.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonMinimiza.BackgroundImage")));
            this.buttonMinimiza.Cursor = System.Windows.Forms.Cursors.Hand;
            this.buttonMinimiza.Dock = System.Windows.Forms.DockStyle.Right;
            this.buttonMinimiza.FlatAppearance.BorderSize = 0;
            this.buttonMinimiza.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonMinimiza.Location = new System.Drawing.Point(666, 0);
            this.buttonMinimiza.Name = "buttonMinimiza";
            this.buttonMinimiza.Size = new System.Drawing.Size(24, 24);
            this.buttonMinimiza.TabIndex = 5;
            this.buttonMinimiza.TabStop = false;
            this.buttonMinimiza.UseVisualStyleBackColor = true;
            this.buttonMinimiza.Click += new System.EventHandler(this.buttonMinimiza_Click);
            // 
            // buttonFecha
            // 
            this.buttonFecha.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonFecha.BackgroundImage")));
            this.buttonFecha.Cursor = System.Windows.Forms.Cursors.Hand;
            this.buttonFecha.Dock = System.Windows.Forms.DockStyle.Right;
            this.buttonFecha.FlatAppearance.BorderSize = 0;
            this.buttonFecha.FlatAppearance.MouseOverBackColor = System.Drawing.Color.OrangeRed;
            this.buttonFecha.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonFecha.Location = new System.Drawing.Point(690, 0);
            this.buttonFecha.Name = "buttonFecha";
            this.buttonFecha.Size = new System.Drawing.Size(24, 24);
            this.buttonFecha.TabIndex = 6;
            this.buttonFecha.TabStop = false;
            this.buttonFecha.UseVisualStyleBackColor = true;
            this.buttonFecha.Click += new System.EventHandler(this.buttonFecha_Click);
            this.buttonFecha.MouseEnter += new System.EventHandler(this.buttonFecha_MouseEnter);
            this.buttonFecha.MouseLeave += new System.EventHandler(this.buttonFecha_MouseLeave);
            // 
            // panelControle
            // 
            this.panelControle.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(35)))), ((int)(((byte)(91)))), ((int)(((byte)(123)))));
            this.panelControle.Controls.Add(this.labelUsina);
            this.panelControle.Controls.Add(this.buttonBackup);
            this.panelControle.Controls.Add(this.progressBarBackup);
            this.panelControle.Controls.Add(this.buttonAdicao);
            this.panelControle.Controls.Add(this.buttonConfig);
            this.panelControle.Controls.Add(this.buttonMinimiza);
            this.panelControle.Controls.Add(this.buttonFecha);
            this.panelControle.Location = new System.Drawing.Point(0, 0);
            this.panelControle.Name = "panelControle";
            this.panelControle.Size = new System.Drawing.Size(714, 24);
            this.panelControle.TabIndex = 0;
            this.panelControle.MouseDown += new System.Windows.Forms.MouseEventHandler(this.panelControle_MouseDown);
            // 
            // labelUsina
            // 
            this.labelUsina.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelUsina.ForeColor = System.Drawing.Color.White;
            this.labelUsina.Location = new System.Drawing.Point(148, 3);
            this.labelUsina.Name = "labelUsina";
            this.labelUsina.Size = new System.Drawing.Size(418, 18);
            this.labelUsina.TabIndex = 4;
            this.labelUsina.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.labelUsina.MouseDown += new System.Windows.Forms.MouseEventHandler(this.labelUsina_MouseDown);
            // 
            // buttonBackup
            // 
            this.buttonBackup.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonBackup.BackgroundImage")));
            this.buttonBackup.Cursor = System.Windows.Forms.Cursors.Hand;
            this.buttonBackup.Dock = System.Windows.Forms.DockStyle.Left;
            this.buttonBackup.FlatAppearance.BorderSize = 0;
            this.buttonBackup.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonBackup.Location = new System.Drawing.Point(48, 0);
            this.buttonBackup.Name = "buttonBackup";
            this.buttonBackup.Size = new System.Drawing.Size(24, 24);
            this.buttonBackup.TabIndex = 2;
            this.buttonBackup.TabStop = false;
            this.buttonBackup.UseVisualStyleBackColor = true;
            this.buttonBackup.Click += new System.EventHandler(this.buttonBackup_Click);
            // 
            // progressBarBackup
            // 
            this.progressBarBackup.Location = new System.Drawing.Point(78, 9);
            this.progressBarBackup.MarqueeAnimationSpeed = 36;
            this.progressBarBackup.Name = "progressBarBackup";
            this.progressBarBackup.Size = new System.Drawing.Size(60, 6);
            this.progressBarBackup.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
            this.progressBarBackup.TabIndex = 3;
            this.progressBarBackup.Visible = false;
            // 
            // buttonAdicao
            // 
            this.buttonAdicao.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonAdicao.BackgroundImage")));
            this.buttonAdicao.Cursor = System.Windows.Forms.Cursors.Hand;
            this.buttonAdicao.Dock = System.Windows.Forms.DockStyle.Left;
            this.buttonAdicao.FlatAppearance.BorderSize = 0;
            this.buttonAdicao.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonAdicao.Location = new System.Drawing.Point(24, 0);
            this.buttonAdicao.Name = "buttonAdicao";
            this.buttonAdicao.Size = new System.Drawing.Size(24, 24);
            this.buttonAdicao.TabIndex = 1;
            this.buttonAdicao.TabStop = false;
            this.buttonAdicao.UseVisualStyleBackColor = true;
            this.buttonAdicao.Click += new System.EventHandler(this.buttonAdicao_Click);
            // 
            // buttonConfig
            // 
            this.buttonConfig.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonConfig.BackgroundImage")));
            this.buttonConfig.Cursor = System.Windows.Forms.Cursors.Hand;
            this.buttonConfig.Dock = System.Windows.Forms.DockStyle.Left;
            this.buttonConfig.FlatAppearance.BorderSize = 0;
            this.buttonConfig.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonConfig.Location = new System.Drawing.Point(0, 0);
            this.buttonConfig.Name = "buttonConfig";
            this.buttonConfig.Size = new System.Drawing.Size(24, 24);
            this.buttonConfig.TabIndex = 0;
            this.buttonConfig.TabStop = false;
            this.buttonConfig.UseVisualStyleBackColor = true;
            this.buttonConfig.Click += new System.EventHandler(this.buttonConfig_Click);
            // 
            // buttonMaximiza
            // 
            this.buttonMaximiza.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(35)))), ((int)(((byte)(91)))), ((int)(((byte)(123)))));
            this.buttonMaximiza.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonMaximiza.BackgroundImage")));
            this.buttonMaximiza.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.buttonMaximiza.Cursor = System.Windows.Forms.Cursors.Hand;
            this.buttonMaximiza.FlatAppearance.BorderSize = 0;
            this.buttonMaximiza.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonMaximiza.Location = new System.Drawing.Point(465, 3);
            this.buttonMaximiza.Name = "buttonMaximiza";
            this.buttonMaximiza.Size = new System.Drawing.Size(18, 18);
            this.buttonMaximiza.TabIndex = 1;
            this.buttonMaximiza.TabStop = false;
            this.buttonMaximiza.UseVisualStyleBackColor = false;
            this.buttonMaximiza.Visible = false;
            this.buttonMaximiza.Click += new System.EventHandler(this.buttonMaximiza_Click);
            // 
            // panelMove
            // 
            this.panelMove.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(35)))), ((int)(((byte)(91)))), ((int)(((byte)(123)))));
            this.panelMove.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("panelMove.BackgroundImage")));
            this.panelMove.Cursor = System.Windows.Forms.Cursors.Hand;
            this.panelMove.Location = new System.Drawing.Point(3, 3);
            this.panelMove.Name = "panelMove";
            this.panelMove.Size = new System.Drawing.Size(18, 18);
            this.panelMove.TabIndex = 6;
            this.panelMove.TabStop = false;
            this.panelMove.Visible = false;
            this.panelMove.MouseDown += new System.Windows.Forms.MouseEventHandler(this.panelMove_MouseDown);
            // 
            // panelStatus
            // 
            this.panelStatus.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(47)))), ((int)(((byte)(121)))), ((int)(((byte)(164)))));
            this.panelStatus.Controls.Add(this.pictureBoxErroExportacao);
            this.panelStatus.Controls.Add(this.labelExportacao);
            this.panelStatus.Controls.Add(this.labelControlador);
            this.panelStatus.Controls.Add(this.pictureBoxControlador);
            this.panelStatus.Controls.Add(this.pictureBoxNuvem);
            this.panelStatus.Controls.Add(this.labelNuvem);
            this.panelStatus.Location = new System.Drawing.Point(0, 258);
            this.panelStatus.Name = "panelStatus";
            this.panelStatus.Size = new System.Drawing.Size(714, 24);
            this.panelStatus.TabIndex = 4;
            // 
            // pictureBoxErroExportacao
            // 
            this.pictureBoxErroExportacao.BackColor = System.Drawing.Color.Transparent;
            this.pictureBoxErroExportacao.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxErroExportacao.Image")));
            this.pictureBoxErroExportacao.Location = new System.Drawing.Point(537, 3);
            this.pictureBoxErroExportacao.Name = "pictureBoxErroExportacao";
            this.pictureBoxErroExportacao.Size = new System.Drawing.Size(24, 18);
            this.pictureBoxErroExportacao.TabIndex = 14;
            this.pictureBoxErroExportacao.TabStop = false;
            this.toolTip.SetToolTip(this.pictureBoxErroExportacao, "Ocorreu um erro durante a última exportação de dados. Verifique sua conexão com a internet e aguarde a próxima tentativa de exportação.\r\n");
            this.pictureBoxErroExportacao.Visible = false;
            // 
            // labelExportacao
            // 
            this.labelExportacao.AutoSize = true;
            this.labelExportacao.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelExportacao.ForeColor = System.Drawing.Color.White;
            this.labelExportacao.Location = new System.Drawing.Point(567, 3);
            this.labelExportacao.Name = "labelExportacao";
            this.labelExportacao.Size = new System.Drawing.Size(0, 18);
            this.labelExportacao.TabIndex = 2;
            this.labelExportacao.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelControlador
            // 
            this.labelControlador.AutoSize = true;
            this.labelControlador.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelControlador.ForeColor = System.Drawing.Color.White;
            this.labelControlador.Location = new System.Drawing.Point(207, 3);
            this.labelControlador.Name = "labelControlador";
            this.labelControlador.Size = new System.Drawing.Size(0, 18);
            this.labelControlador.TabIndex = 1;
            this.labelControlador.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // pictureBoxControlador
            // 
            this.pictureBoxControlador.BackColor = System.Drawing.Color.Transparent;
            this.pictureBoxControlador.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxControlador.Image")));
            this.pictureBoxControlador.Location = new System.Drawing.Point(183, 3);
            this.pictureBoxControlador.Name = "pictureBoxControlador";
            this.pictureBoxControlador.Size = new System.Drawing.Size(18, 18);
            this.pictureBoxControlador.TabIndex = 5;
            this.pictureBoxControlador.TabStop = false;
            this.toolTip.SetToolTip(this.pictureBoxControlador, "Controlador digital instalado na usina.");
            // 
            // pictureBoxNuvem
            // 
            this.pictureBoxNuvem.BackColor = System.Drawing.Color.Transparent;
            this.pictureBoxNuvem.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxNuvem.Image")));
            this.pictureBoxNuvem.Location = new System.Drawing.Point(6, 3);
            this.pictureBoxNuvem.Name = "pictureBoxNuvem";
            this.pictureBoxNuvem.Size = new System.Drawing.Size(31, 18);
            this.pictureBoxNuvem.TabIndex = 4;
            this.pictureBoxNuvem.TabStop = false;
            this.toolTip.SetToolTip(this.pictureBoxNuvem, "Status da conexão com o servidor remoto.");
            // 
            // timerDesconectados
            // 
            this.timerDesconectados.Enabled = true;
            this.timerDesconectados.Interval = 10000;
            this.timerDesconectados.Tick += new System.EventHandler(this.timerDesconectados_Tick);
            // 
            // Principal
            // 
            this.AllowDrop = true;
            this.BackColor = System.Drawing.Color.Azure;
            this.ClientSize = new System.Drawing.Size(714, 282);
            this.Controls.Add(this.panelStatus);
            this.Controls.Add(this.panelMove);
            this.Controls.Add(this.buttonMaximiza);
            this.Controls.Add(this.buttonProximo);
            this.Controls.Add(this.buttonAnterior);
            this.Controls.Add(this.panelControle);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Location = new System.Drawing.Point(0, 0);
            this.MaximizeBox = false;
            this.Name = "Principal";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.TopMost = true;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Principal_FormClosing);
            this.Load += new System.EventHandler(this.Principal_Load);
            this.Shown += new System.EventHandler(this.Principal_Shown);
            this.DragDrop += new System.Windows.Forms.DragEventHandler(this.Principal_DragDrop);
            this.DragEnter += new System.Windows.Forms.DragEventHandler(this.Principal_DragEnter);
            this.panelControle.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.panelMove)).EndInit();
            this.panelStatus.ResumeLayout(false);
            this.panelStatus.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxErroExportacao)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxControlador)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxNuvem)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Timer timerConexao;
        private System.Windows.Forms.Label labelNuvem;
        private System.Windows.Forms.Timer timerNuvem;
        private CustomButton buttonAnterior;
        private CustomButton buttonProximo;
        private System.Windows.Forms.Timer timerOcorrencias;
        private CustomButton buttonMinimiza;
        private CustomButton buttonFecha;
        private System.Windows.Forms.Panel panelControle;
        private CustomButton buttonMaximiza;
        private System.Windows.Forms.PictureBox panelMove;
        private System.Windows.Forms.Panel panelStatus;
        private System.Windows.Forms.PictureBox pictureBoxNuvem;
        private System.Windows.Forms.Label labelControlador;
        private System.Windows.Forms.PictureBox pictureBoxControlador;
        private CustomButton buttonConfig;
        private CustomButton buttonAdicao;
        private System.Windows.Forms.Label labelUsina;
        private CustomButton buttonBackup;
        private System.Windows.Forms.ProgressBar progressBarBackup;
        private System.Windows.Forms.Timer timerDesconectados;
        private System.Windows.Forms.ToolTip toolTip;
        private System.Windows.Forms.Label labelExportacao;
        private System.Windows.Forms.PictureBox pictureBoxErroExportacao;
    }
}
