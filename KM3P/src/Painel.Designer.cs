using System.ComponentModel;
using System.Windows.Forms;

namespace KM3P
{
    partial class Painel
    {
        /// <summary>
        ///  Variável de designer necessária.
        /// </summary>
        private IContainer components = null;

        /// <summary>
        ///  Limpar os recursos que estão sendo usados.
        /// </summary>
        /// <param name="disposing">true se for necessário descartar os recursos gerenciados; caso contrário, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Código gerado pelo Windows Form Designer

        /// <summary>
        ///  Método necessário para suporte ao Designer - não modifique 
        ///  o conteúdo deste método com o editor de código.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.labelValor1 = new System.Windows.Forms.Label();
            this.contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.configuraçõesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.excluirToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.labelAlarme = new System.Windows.Forms.Label();
            this.labelMAN = new System.Windows.Forms.Label();
            this.labelCelsius = new System.Windows.Forms.Label();
            this.labelFahrenheit = new System.Windows.Forms.Label();
            this.labelSaida1 = new System.Windows.Forms.Label();
            this.labelSaida2 = new System.Windows.Forms.Label();
            this.labelSaida3 = new System.Windows.Forms.Label();
            this.labelSaida4 = new System.Windows.Forms.Label();
            this.labelValor2 = new System.Windows.Forms.Label();
            this.timerRegistro = new System.Windows.Forms.Timer(this.components);
            this.painelTransparente = new KM3P.PainelTransparente();
            this.contextMenuStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelValor1
            // 
            this.labelValor1.BackColor = System.Drawing.Color.Transparent;
            this.labelValor1.Font = new System.Drawing.Font("Digital-7 Italic", 63.75F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelValor1.ForeColor = System.Drawing.Color.Red;
            this.labelValor1.Location = new System.Drawing.Point(0, 30);
            this.labelValor1.Name = "labelValor1";
            this.labelValor1.Size = new System.Drawing.Size(198, 70);
            this.labelValor1.TabIndex = 1;
            this.labelValor1.TextAlign = System.Drawing.ContentAlignment.TopRight;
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
            // labelAlarme
            // 
            this.labelAlarme.BackColor = System.Drawing.Color.Red;
            this.labelAlarme.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelAlarme.Location = new System.Drawing.Point(18, 112);
            this.labelAlarme.Name = "labelAlarme";
            this.labelAlarme.Size = new System.Drawing.Size(24, 24);
            this.labelAlarme.TabIndex = 2;
            this.labelAlarme.Text = "AL";
            this.labelAlarme.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.labelAlarme.Visible = false;
            // 
            // labelMAN
            // 
            this.labelMAN.BackColor = System.Drawing.Color.OliveDrab;
            this.labelMAN.Font = new System.Drawing.Font("Arial", 6F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelMAN.Location = new System.Drawing.Point(18, 140);
            this.labelMAN.Name = "labelMAN";
            this.labelMAN.Size = new System.Drawing.Size(24, 10);
            this.labelMAN.TabIndex = 3;
            this.labelMAN.Text = "MAN";
            this.labelMAN.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.labelMAN.Visible = false;
            // 
            // labelCelsius
            // 
            this.labelCelsius.BackColor = System.Drawing.Color.OliveDrab;
            this.labelCelsius.Font = new System.Drawing.Font("Arial", 6F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelCelsius.Location = new System.Drawing.Point(46, 112);
            this.labelCelsius.Name = "labelCelsius";
            this.labelCelsius.Size = new System.Drawing.Size(24, 10);
            this.labelCelsius.TabIndex = 4;
            this.labelCelsius.Text = "°C";
            this.labelCelsius.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // labelFahrenheit
            // 
            this.labelFahrenheit.BackColor = System.Drawing.Color.OliveDrab;
            this.labelFahrenheit.Font = new System.Drawing.Font("Arial", 6F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelFahrenheit.Location = new System.Drawing.Point(74, 112);
            this.labelFahrenheit.Name = "labelFahrenheit";
            this.labelFahrenheit.Size = new System.Drawing.Size(24, 10);
            this.labelFahrenheit.TabIndex = 5;
            this.labelFahrenheit.Text = "°F";
            this.labelFahrenheit.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.labelFahrenheit.Visible = false;
            // 
            // labelSaida1
            // 
            this.labelSaida1.BackColor = System.Drawing.Color.Red;
            this.labelSaida1.Font = new System.Drawing.Font("Arial", 6F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelSaida1.Location = new System.Drawing.Point(46, 126);
            this.labelSaida1.Name = "labelSaida1";
            this.labelSaida1.Size = new System.Drawing.Size(24, 10);
            this.labelSaida1.TabIndex = 6;
            this.labelSaida1.Text = "1";
            this.labelSaida1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.labelSaida1.Visible = false;
            // 
            // labelSaida2
            // 
            this.labelSaida2.BackColor = System.Drawing.Color.Red;
            this.labelSaida2.Font = new System.Drawing.Font("Arial", 6F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelSaida2.Location = new System.Drawing.Point(74, 126);
            this.labelSaida2.Name = "labelSaida2";
            this.labelSaida2.Size = new System.Drawing.Size(24, 10);
            this.labelSaida2.TabIndex = 7;
            this.labelSaida2.Text = "2";
            this.labelSaida2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.labelSaida2.Visible = false;
            // 
            // labelSaida3
            // 
            this.labelSaida3.BackColor = System.Drawing.Color.Red;
            this.labelSaida3.Font = new System.Drawing.Font("Arial", 6F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelSaida3.Location = new System.Drawing.Point(46, 140);
            this.labelSaida3.Name = "labelSaida3";
            this.labelSaida3.Size = new System.Drawing.Size(24, 10);
            this.labelSaida3.TabIndex = 8;
            this.labelSaida3.Text = "3";
            this.labelSaida3.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.labelSaida3.Visible = false;
            // 
            // labelSaida4
            // 
            this.labelSaida4.BackColor = System.Drawing.Color.Red;
            this.labelSaida4.Font = new System.Drawing.Font("Arial", 6F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelSaida4.Location = new System.Drawing.Point(74, 140);
            this.labelSaida4.Name = "labelSaida4";
            this.labelSaida4.Size = new System.Drawing.Size(24, 10);
            this.labelSaida4.TabIndex = 9;
            this.labelSaida4.Text = "4";
            this.labelSaida4.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.labelSaida4.Visible = false;
            // 
            // labelValor2
            // 
            this.labelValor2.BackColor = System.Drawing.Color.Transparent;
            this.labelValor2.Font = new System.Drawing.Font("Digital-7 Italic", 24F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelValor2.ForeColor = System.Drawing.Color.OliveDrab;
            this.labelValor2.Location = new System.Drawing.Point(101, 110);
            this.labelValor2.Name = "labelValor2";
            this.labelValor2.Size = new System.Drawing.Size(85, 45);
            this.labelValor2.TabIndex = 10;
            this.labelValor2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // timerRegistro
            // 
            this.timerRegistro.Enabled = true;
            this.timerRegistro.Interval = 300000;
            this.timerRegistro.Tick += new System.EventHandler(this.timerRegistro_Tick);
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
            this.BackColor = System.Drawing.Color.Black;
            this.BackgroundImage = global::KM3P.Properties.Resources.KM3P;
            this.ClientSize = new System.Drawing.Size(198, 198);
            this.Controls.Add(this.painelTransparente);
            this.Controls.Add(this.labelValor2);
            this.Controls.Add(this.labelSaida4);
            this.Controls.Add(this.labelSaida3);
            this.Controls.Add(this.labelSaida2);
            this.Controls.Add(this.labelSaida1);
            this.Controls.Add(this.labelFahrenheit);
            this.Controls.Add(this.labelCelsius);
            this.Controls.Add(this.labelMAN);
            this.Controls.Add(this.labelAlarme);
            this.Controls.Add(this.labelValor1);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "Painel";
            this.Load += new System.EventHandler(this.Painel_Load);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.Painel_Paint);
            this.contextMenuStrip.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
        private Label labelValor1;
        private Label labelAlarme;
        private Label labelMAN;
        private Label labelCelsius;
        private Label labelFahrenheit;
        private Label labelSaida1;
        private Label labelSaida2;
        private Label labelSaida3;
        private Label labelSaida4;
        private Label labelValor2;
        private Timer timerRegistro;
        private PainelTransparente painelTransparente;
        private ContextMenuStrip contextMenuStrip;
        private ToolStripMenuItem configuraçõesToolStripMenuItem;
        private ToolStripMenuItem excluirToolStripMenuItem;
    }
}
