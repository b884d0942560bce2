/*
 * Shows a small settings dialog for the serial baud rate, serial port and demand, which are stored
 * under the "Geral" section of an INI file. The Load handler reads the three saved values, keeps
 * them as a baseline and fills the two tabs. On confirm, only values that differ from that
 * baseline are written back. A change to baud rate or port is reread from the file and passed to
 * the Usina given to the constructor. The dialog stays open if a write fails, or if a Modbus value
 * changed while either Modbus field is empty.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO.Ports;
using System.Linq;
using System.Windows.Forms;
using UsinaLibrary;

namespace DbWatcher
{
    public class Config : Form
    {
        private Usina _usina;

        /// <summary>
        /// These hold the values read in the Load handler, and the confirm handler compares the
        /// controls against them to decide what to write.
        /// </summary>
        private string _baudrateAtual;

        private string _portaSerialAtual;

        private string _demandaAtual;

        private IContainer components;

        private Label labelPorta;

        private Button buttonConfirma;

        private ComboBox comboBoxPorta;

        private Label labelBaudrate;

        private ComboBox comboBoxBaudrate;

        private Button buttonCancela;

        private TabPage tabPageModbus;

        private TabPage tabPageRedeEletrica;

        private Label labelDemanda;

        private Label labelUnidade;

        private TextBox textBoxDemanda;

        private TabControl tabControlConfig;

        public Config(Usina usina)
        {
            InitializeComponent();
            _usina = usina;
        }

        private void Configuração_Load(object sender, EventArgs e)
        {
            // The input fields are not tab stops while the form loads; Config_Shown turns them
            // back on.
            comboBoxBaudrate.TabStop = false;
            comboBoxPorta.TabStop = false;
            textBoxDemanda.TabStop = false;

            // Each missing key reads as an empty string, which counts as "nothing saved" below.
            _baudrateAtual = ArquivoIniHelper.LeValor("Geral", "Baudrate", "");
            _portaSerialAtual = ArquivoIniHelper.LeValor("Geral", "PortaSerial", "");
            _demandaAtual = ArquivoIniHelper.LeValor("Geral", "Demanda", "");

            List<string> portas = SerialPort.GetPortNames().ToList();

            // A saved port that is not currently present, for example COM7 when only COM1 and COM3
            // exist, is still listed so it can be shown as selected.
            if (!String.IsNullOrEmpty(_portaSerialAtual) && !portas.Contains(_portaSerialAtual))
            {
                portas.Add(_portaSerialAtual);
            }

            // Names are sorted by length and then by text, so COM2 comes before COM10 and names
            // of any form, such as /dev/ttyS0, are accepted.
            foreach (var item in portas.OrderBy(p => p.Length).ThenBy(p => p).ToList())
            {
                comboBoxPorta.Items.Add(item);
            }

            // A saved baud rate missing from the list is added too, so that confirming without
            // touching it does not write it empty.
            if (!String.IsNullOrEmpty(_baudrateAtual) && !comboBoxBaudrate.Items.Contains(_baudrateAtual))
            {
                comboBoxBaudrate.Items.Add(_baudrateAtual);
            }

            // The lists already contain the saved values, so these selections find their items.
            comboBoxBaudrate.SelectedItem = _baudrateAtual;
            comboBoxPorta.SelectedItem = _portaSerialAtual;
            textBoxDemanda.Text = _demandaAtual;
        }

        private void Config_Shown(object sender, EventArgs e)
        {
            comboBoxBaudrate.TabStop = true;
            comboBoxPorta.TabStop = true;
            textBoxDemanda.TabStop = true;
        }

        private void buttonConfirma_MouseEnter(object sender, EventArgs e)
        {
            // MouseEnter and MouseLeave swap the same two colors, so leaving the button always
            // restores its resting look.
            buttonConfirma.BackColor = Color.FromArgb(35, 91, 123);
            buttonConfirma.ForeColor = Color.White;
        }

        private void buttonConfirma_MouseLeave(object sender, EventArgs e)
        {
            buttonConfirma.BackColor = Color.White;
            buttonConfirma.ForeColor = Color.FromArgb(35, 91, 123);
        }

        /// <summary>
        /// Focus is cleared as soon as the button receives it, so the button never keeps keyboard
        /// focus.
        /// </summary>
        private void buttonConfirma_Enter(object sender, EventArgs e)
        {
            ActiveControl = null;
        }

        private void buttonCancela_MouseEnter(object sender, EventArgs e)
        {
            buttonCancela.BackColor = Color.FromArgb(35, 91, 123);
            buttonCancela.ForeColor = Color.White;
        }

        private void buttonCancela_MouseLeave(object sender, EventArgs e)
        {
            buttonCancela.BackColor = Color.White;
            buttonCancela.ForeColor = Color.FromArgb(35, 91, 123);
        }

        private void buttonCancela_Enter(object sender, EventArgs e)
        {
            ActiveControl = null;
        }

        private void textBoxDemanda_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Only digits and control keys such as Backspace get through, so a typed '.' or '-' is
            // dropped and "12.5" cannot be entered.
            if (!(Char.IsControl(e.KeyChar) || Char.IsDigit(e.KeyChar)))
            {
                e.Handled = true;
            }
        }

        private void buttonConfirma_Click(object sender, EventArgs e)
        {
            // The write flags start true, so a value that was not changed counts as written.
            bool baudrateGravado = true;
            bool portaGravada = true;
            bool demandaGravada = true;
            bool modbusAlterado = false;

            if (comboBoxBaudrate.Text != _baudrateAtual)
            {
                baudrateGravado = ArquivoIniHelper.EscreveValor("Geral", "Baudrate", comboBoxBaudrate.Text);
                modbusAlterado = true;
            }

            if (comboBoxPorta.Text != _portaSerialAtual)
            {
                portaGravada = ArquivoIniHelper.EscreveValor("Geral", "PortaSerial", comboBoxPorta.Text);
                modbusAlterado = true;
            }

            if (textBoxDemanda.Text != _demandaAtual)
            {
                demandaGravada = ArquivoIniHelper.EscreveValor("Geral", "Demanda", textBoxDemanda.Text);
            }

            if (modbusAlterado == true)
            {
                // Example: the port changes to COM3 and the baud rate stays "9600". The baud flag
                // stays true, only the port is written, and both values are then read back.
                if (!String.IsNullOrEmpty(comboBoxBaudrate.Text) && !String.IsNullOrEmpty(comboBoxPorta.Text) && baudrateGravado && portaGravada)
                {
                    // Both values are taken from the file, not from the combo boxes, so Usina gets
                    // what was actually stored.
                    Int32 baudrate = Convert.ToInt32(ArquivoIniHelper.LeValor("Geral", "Baudrate", ""));

                    String porta = ArquivoIniHelper.LeValor("Geral", "PortaSerial", "");

                    _usina.AtualizaParametrosModbus(baudrate, porta);
                }
                else
                {
                    // The demand has already been written at this point if it changed; only
                    // closing is skipped.
                    return;
                }
            }

            if (!demandaGravada)
            {
                return;
            }

            Close();
        }

        private void buttonCancela_Click(object sender, EventArgs e)
        {
            // Escape also reaches this handler through CancelButton, and nothing is written.
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Enter triggers confirm through AcceptButton; the baud rate list starts with the fixed
        /// rates, and the Load and Shown handlers are attached at the end.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(Config));
            this.labelPorta = new Label();
            this.buttonConfirma = new Button();
            this.comboBoxPorta = new ComboBox();
            this.labelBaudrate = new Label();
            this.comboBoxBaudrate = new ComboBox();
            this.buttonCancela = new Button();
            this.tabControlConfig = new TabControl();
            this.tabPageModbus = new TabPage();
            this.tabPageRedeEletrica = new TabPage();
            this.labelUnidade = new Label();
            this.textBoxDemanda = new TextBox();
            this.labelDemanda = new Label();
            this.tabControlConfig.SuspendLayout();
            this.tabPageModbus.SuspendLayout();
            this.tabPageRedeEletrica.SuspendLayout();
            this.SuspendLayout();

            this.labelPorta.AutoSize = true;
            this.labelPorta.BackColor = Color.White;
            this.labelPorta.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.labelPorta.ForeColor = Color.FromArgb(35, 91, 123);
            this.labelPorta.Location = new Point(12, 42);
            this.labelPorta.Name = "labelPorta";
            this.labelPorta.Size = new Size(59, 13);
            this.labelPorta.TabIndex = 2;
            this.labelPorta.Text = "Porta COM";

            this.buttonConfirma.BackColor = Color.White;
            this.buttonConfirma.Cursor = Cursors.Hand;
            this.buttonConfirma.FlatAppearance.BorderColor = Color.FromArgb(35, 91, 123);
            this.buttonConfirma.FlatAppearance.BorderSize = 0;
            this.buttonConfirma.FlatAppearance.MouseOverBackColor = Color.FromArgb(35, 91, 123);
            this.buttonConfirma.FlatStyle = FlatStyle.Flat;
            this.buttonConfirma.ForeColor = Color.FromArgb(35, 91, 123);
            this.buttonConfirma.Location = new Point(12, 126);
            this.buttonConfirma.Name = "buttonConfirma";
            this.buttonConfirma.Size = new Size(74, 23);
            this.buttonConfirma.TabIndex = 2;
            this.buttonConfirma.TabStop = false;
            this.buttonConfirma.Text = "Confirmar";
            this.buttonConfirma.UseVisualStyleBackColor = false;
            this.buttonConfirma.Click += new EventHandler(this.buttonConfirma_Click);
            this.buttonConfirma.Enter += new EventHandler(this.buttonConfirma_Enter);
            this.buttonConfirma.MouseEnter += new EventHandler(this.buttonConfirma_MouseEnter);
            this.buttonConfirma.MouseLeave += new EventHandler(this.buttonConfirma_MouseLeave);

            this.comboBoxPorta.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBoxPorta.FlatStyle = FlatStyle.Flat;
            this.comboBoxPorta.ForeColor = Color.FromArgb(35, 91, 123);
            this.comboBoxPorta.FormattingEnabled = true;
            this.comboBoxPorta.Location = new Point(100, 39);
            this.comboBoxPorta.Name = "comboBoxPorta";
            this.comboBoxPorta.Size = new Size(64, 21);
            this.comboBoxPorta.TabIndex = 3;

            this.labelBaudrate.AutoSize = true;
            this.labelBaudrate.BackColor = Color.White;
            this.labelBaudrate.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.labelBaudrate.ForeColor = Color.FromArgb(35, 91, 123);
            this.labelBaudrate.Location = new Point(12, 15);
            this.labelBaudrate.Name = "labelBaudrate";
            this.labelBaudrate.Size = new Size(50, 13);
            this.labelBaudrate.TabIndex = 0;
            this.labelBaudrate.Text = "Baudrate";

            this.comboBoxBaudrate.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBoxBaudrate.FlatStyle = FlatStyle.Flat;
            this.comboBoxBaudrate.ForeColor = Color.FromArgb(35, 91, 123);
            this.comboBoxBaudrate.FormattingEnabled = true;
            this.comboBoxBaudrate.Items.AddRange(new object[] {
                "4800",
                "9600",
                "19200"});
            this.comboBoxBaudrate.Location = new Point(100, 12);
            this.comboBoxBaudrate.Name = "comboBoxBaudrate";
            this.comboBoxBaudrate.Size = new Size(64, 21);
            this.comboBoxBaudrate.TabIndex = 1;

            this.buttonCancela.BackColor = Color.White;
            this.buttonCancela.Cursor = Cursors.Hand;
            this.buttonCancela.DialogResult = DialogResult.Cancel;
            this.buttonCancela.FlatAppearance.BorderColor = Color.FromArgb(35, 91, 123);
            this.buttonCancela.FlatAppearance.MouseOverBackColor = Color.FromArgb(35, 91, 123);
            this.buttonCancela.FlatStyle = FlatStyle.Flat;
            this.buttonCancela.ForeColor = Color.FromArgb(35, 91, 123);
            this.buttonCancela.Location = new Point(98, 126);
            this.buttonCancela.Name = "buttonCancela";
            this.buttonCancela.Size = new Size(74, 23);
            this.buttonCancela.TabIndex = 1;
            this.buttonCancela.TabStop = false;
            this.buttonCancela.Text = "Cancelar";
            this.buttonCancela.UseVisualStyleBackColor = false;
            this.buttonCancela.Click += new EventHandler(this.buttonCancela_Click);
            this.buttonCancela.Enter += new EventHandler(this.buttonCancela_Enter);
            this.buttonCancela.MouseEnter += new EventHandler(this.buttonCancela_MouseEnter);
            this.buttonCancela.MouseLeave += new EventHandler(this.buttonCancela_MouseLeave);

            this.tabControlConfig.Controls.Add(this.tabPageModbus);
            this.tabControlConfig.Controls.Add(this.tabPageRedeEletrica);
            this.tabControlConfig.ImeMode = ImeMode.NoControl;
            this.tabControlConfig.Location = new Point(0, 0);
            this.tabControlConfig.Multiline = true;
            this.tabControlConfig.Name = "tabControlConfig";
            this.tabControlConfig.SelectedIndex = 0;
            this.tabControlConfig.Size = new Size(184, 120);
            this.tabControlConfig.TabIndex = 0;
            this.tabControlConfig.TabStop = false;

            this.tabPageModbus.BackColor = Color.White;
            this.tabPageModbus.Controls.Add(this.labelBaudrate);
            this.tabPageModbus.Controls.Add(this.comboBoxBaudrate);
            this.tabPageModbus.Controls.Add(this.comboBoxPorta);
            this.tabPageModbus.Controls.Add(this.labelPorta);
            this.tabPageModbus.Location = new Point(4, 22);
            this.tabPageModbus.Name = "tabPageModbus";
            this.tabPageModbus.Padding = new Padding(3);
            this.tabPageModbus.Size = new Size(176, 94);
            this.tabPageModbus.TabIndex = 0;
            this.tabPageModbus.Text = "Modbus RTU";

            this.tabPageRedeEletrica.BackColor = Color.White;
            this.tabPageRedeEletrica.Controls.Add(this.labelUnidade);
            this.tabPageRedeEletrica.Controls.Add(this.textBoxDemanda);
            this.tabPageRedeEletrica.Controls.Add(this.labelDemanda);
            this.tabPageRedeEletrica.Location = new Point(4, 22);
            this.tabPageRedeEletrica.Name = "tabPageRedeEletrica";
            this.tabPageRedeEletrica.Padding = new Padding(3);
            this.tabPageRedeEletrica.Size = new Size(176, 94);
            this.tabPageRedeEletrica.TabIndex = 1;
            this.tabPageRedeEletrica.Text = "Rede Elétrica";

            this.labelUnidade.AutoSize = true;
            this.labelUnidade.BackColor = Color.White;
            this.labelUnidade.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.labelUnidade.ForeColor = Color.FromArgb(35, 91, 123);
            this.labelUnidade.Location = new Point(140, 15);
            this.labelUnidade.Name = "labelUnidade";
            this.labelUnidade.Size = new Size(24, 13);
            this.labelUnidade.TabIndex = 2;
            this.labelUnidade.Text = "kW";

            this.textBoxDemanda.ForeColor = Color.FromArgb(35, 91, 123);
            this.textBoxDemanda.Location = new Point(71, 12);
            this.textBoxDemanda.Name = "textBoxDemanda";
            this.textBoxDemanda.Size = new Size(63, 20);
            this.textBoxDemanda.TabIndex = 1;
            this.textBoxDemanda.KeyPress += new KeyPressEventHandler(this.textBoxDemanda_KeyPress);

            this.labelDemanda.AutoSize = true;
            this.labelDemanda.BackColor = Color.White;
            this.labelDemanda.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.labelDemanda.ForeColor = Color.FromArgb(35, 91, 123);
            this.labelDemanda.Location = new Point(12, 15);
            this.labelDemanda.Name = "labelDemanda";
            this.labelDemanda.Size = new Size(53, 13);
            this.labelDemanda.TabIndex = 0;
            this.labelDemanda.Text = "Demanda";

            this.AcceptButton = this.buttonConfirma;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.White;
            this.CancelButton = this.buttonCancela;
            this.ClientSize = new Size(184, 161);
            this.Controls.Add(this.tabControlConfig);
            this.Controls.Add(this.buttonCancela);
            this.Controls.Add(this.buttonConfirma);
            this.ForeColor = Color.FromArgb(35, 91, 123);
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.Icon = (Icon)resources.GetObject("$this.Icon");
            this.Name = "Config";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Configuração";
            this.TopMost = true;
            this.Load += new EventHandler(this.Configuração_Load);
            this.Shown += new EventHandler(this.Config_Shown);
            this.tabControlConfig.ResumeLayout(false);
            this.tabPageModbus.ResumeLayout(false);
            this.tabPageModbus.PerformLayout();
            this.tabPageRedeEletrica.ResumeLayout(false);
            this.tabPageRedeEletrica.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
