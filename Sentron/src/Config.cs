/*
 * Edits one device's Modbus protocol (RTU or TCP), name and id or IP address, all stored in an INI
 * section, starting from the values Config_Load reads. The RTU radio button's CheckedChanged
 * handler sets _modbus and reshapes the id box between a short numeric id and an IP address, and
 * KeyPress filters typed characters to match the protocol. Confirm checks the required fields,
 * then name and id clashes with every other section, then the id range or IP format. It then
 * writes the section, reads it back into the Painel and closes with Configurado() true, while
 * Cancel leaves it false.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Net;
using System.Windows.Forms;

namespace Sentron
{
    /// <summary>
    /// Dialog that edits the meter settings stored in the INI section named by _alias; the caller
    /// reads Configurado() afterwards to learn whether anything was saved.
    /// </summary>
    public class Config : Form
    {
        private Painel _painel;
        private string _alias;
        /// <summary>
        /// Holds the protocol currently selected, "RTU" or "TCP", and decides both the key filter
        /// and which checks run on confirm.
        /// </summary>
        private string _modbus;
        /// <summary>
        /// These hold the values stored when the dialog loaded. They let an unchanged name or id
        /// pass the duplicate checks, and they decide whether switching protocol restores the
        /// stored id or clears the box.
        /// </summary>
        private string _modbusAtual;
        private string _nomeAtual;
        private string _idAtual;
        /// <summary>
        /// Becomes true only after a fully successful save and is otherwise left false.
        /// </summary>
        private bool _configurado;
        private IContainer components;
        private TextBox textBoxNome;
        private Label labelNome;
        private Button buttonCancela;
        private Button buttonConfirma;
        private TextBox textBoxId;
        private Label labelId;
        private RadioButton radioButtonTCP;
        private RadioButton radioButtonRTU;

        public Config(Painel painel, string alias)
        {
            InitializeComponent();
            _painel = painel;
            _alias = alias;
        }

        private void Config_Load(object sender, EventArgs e)
        {
            // Tab stops are switched off while the form loads so that neither text box takes the
            // initial focus; Config_Shown turns them back on.
            textBoxNome.TabStop = false;
            textBoxId.TabStop = false;
            // Each key is read with "" as its fallback, so a section without these keys loads as a
            // fresh device on RTU.
            _modbusAtual = ArquivoIniHelper.LeValor(_alias, "Modbus", "");
            _nomeAtual = ArquivoIniHelper.LeValor(_alias, "Nome", "");
            _idAtual = ArquivoIniHelper.LeValor(_alias, "Id", "");
            // An empty stored value defaults to RTU. Any other value that is neither RTU nor TCP
            // leaves _modbus unset until a radio button changes.
            if (_modbusAtual != "")
            {
                if (_modbusAtual == "RTU")
                {
                    radioButtonRTU.Checked = true;
                    // RTU is already checked by the designer, so this assignment raises no
                    // CheckedChanged event and _modbus has to be set here directly.
                    _modbus = "RTU";
                }
                else if (_modbusAtual == "TCP")
                {
                    // Checking TCP unchecks RTU, which fires radioButtonRTU_CheckedChanged and
                    // switches the Id box to the IP layout.
                    radioButtonTCP.Checked = true;
                    _modbus = "TCP";
                }
            }
            else
            {
                radioButtonRTU.Checked = true;
                _modbus = "RTU";
            }
            // These are set after the protocol is chosen, so the stored values are what end up
            // shown.
            textBoxNome.Text = _nomeAtual;
            textBoxId.Text = _idAtual;
        }

        private void Config_Shown(object sender, EventArgs e)
        {
            textBoxNome.TabStop = true;
            textBoxId.TabStop = true;
        }

        private void buttonConfirma_MouseEnter(object sender, EventArgs e)
        {
            buttonConfirma.BackColor = Color.FromArgb(35, 91, 123);
            buttonConfirma.ForeColor = Color.White;
        }

        private void buttonConfirma_MouseLeave(object sender, EventArgs e)
        {
            buttonConfirma.BackColor = Color.White;
            buttonConfirma.ForeColor = Color.FromArgb(35, 91, 123);
        }

        /// <summary>
        /// Taking focus away as soon as the button gets it means the button never keeps focus.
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

        /// <summary>
        /// Control characters are let through so Backspace still works. TCP mode also allows '.'
        /// for the address.
        /// </summary>
        private void textBoxId_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Any _modbus value other than "RTU", including an unset one, gets the TCP filter,
            // which also accepts dots.
            if (_modbus == "RTU")
            {
                if (!char.IsControl(e.KeyChar) && !char.IsDigit(e.KeyChar))
                {
                    e.Handled = true;
                }
            }
            else
            {
                if (!char.IsControl(e.KeyChar) && !char.IsDigit(e.KeyChar) && e.KeyChar != '.')
                {
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// The caller reads this after the dialog closes. It is true only if the last confirm saved
        /// everything, and false after a cancel or a close without confirming.
        /// </summary>
        public bool Configurado()
        {
            return _configurado;
        }

        /// <summary>
        /// This fires on both check and uncheck, and only RTU is wired to it, so the else branch is
        /// the TCP case.
        /// </summary>
        private void radioButtonRTU_CheckedChanged(object sender, EventArgs e)
        {
            if (radioButtonRTU.Checked)
            {
                _modbus = "RTU";
                labelId.Text = "Id";
                // This is the RTU layout, a narrow box of 3 characters, enough for the ids 1 to
                // 247 that confirm accepts.
                textBoxId.Location = new Point(122, 61);
                textBoxId.Size = new Size(50, 20);
                textBoxId.MaxLength = 3;
                // The stored id is restored only when switching back to the stored protocol.
                // Otherwise the box is cleared so an id is not read as an IP address, or the
                // reverse.
                if (_modbusAtual == "RTU")
                {
                    textBoxId.Text = _idAtual;
                }
                else
                {
                    textBoxId.Clear();
                }
            }
            else
            {
                _modbus = "TCP";
                labelId.Text = "Endereço IP";
                textBoxId.Location = new Point(84, 61);
                textBoxId.Size = new Size(88, 20);
                textBoxId.MaxLength = 15;
                if (_modbusAtual == "TCP")
                {
                    textBoxId.Text = _idAtual;
                }
                else
                {
                    textBoxId.Clear();
                }
            }
        }

        /// <summary>
        /// Checks run in this order: required fields, duplicates, range and format. Only then are
        /// the values written.
        /// </summary>
        private void buttonConfirma_Click(object sender, EventArgs e)
        {
            // When either box is empty, the outer else shows the required-fields message and
            // nothing is written.
            if (textBoxNome.Text != "" && textBoxId.Text != "")
            {
                // The loop leaves out this device's own section, so a new protocol or address is
                // never refused as a duplicate of the device's own stored values.
                foreach (string secao in ArquivoIniHelper.LeSecoes().Where(s => s != _alias))
                {
                    // Missing keys in another section read as "", so an empty id there only
                    // matches an empty typed id, which cannot get this far.
                    string modbus = ArquivoIniHelper.LeValor(secao, "Modbus", "");
                    string nome = ArquivoIniHelper.LeValor(secao, "Nome", "");
                    string id = ArquivoIniHelper.LeValor(secao, "Id", "");
                    // A name clash is ignored when the typed name equals this device's stored
                    // name.
                    if (nome == textBoxNome.Text && textBoxNome.Text != _nomeAtual)
                    {
                        MessageBox.Show("Não foi possível adicionar esse equipamento pois já existe um equipamento com o nome inserido.", "Atenção", MessageBoxButtons.OK);
                        return;
                    }
                    if (modbus == "RTU")
                    {
                        if (_modbus == "RTU")
                        {
                            if (id == textBoxId.Text && textBoxId.Text != _idAtual)
                            {
                                MessageBox.Show("Não foi possível adicionar esse equipamento pois já existe um equipamento com o Id inserido.", "Atenção", MessageBoxButtons.OK);
                                return;
                            }
                        }
                        else
                        {
                            Console.WriteLine();
                            if (id == textBoxId.Text.Substring(textBoxId.Text.LastIndexOf('.') + 1) && textBoxId.Text != _idAtual)
                            {
                                MessageBox.Show("Não foi possível adicionar esse equipamento pois já existe um equipamento com o endereço IP inserido.", "Atenção", MessageBoxButtons.OK);
                                return;
                            }
                        }
                    }
                    else
                    {
                        // A section whose Modbus key is missing or empty also lands here and is
                        // compared as TCP.
                        if (_modbus == "RTU")
                        {
                            // Here the stored address's last octet is compared with the typed RTU
                            // id. A stored value without dots is compared whole, because
                            // LastIndexOf returns -1 and Substring(0) keeps the full string.
                            if (id.Substring(id.LastIndexOf('.') + 1) == textBoxId.Text && textBoxId.Text != _idAtual)
                            {
                                MessageBox.Show("Não foi possível adicionar esse equipamento pois já existe um equipamento com o Id inserido.", "Atenção", MessageBoxButtons.OK);
                                return;
                            }
                        }
                        else
                        {
                            if (id == textBoxId.Text && textBoxId.Text != _idAtual)
                            {
                                MessageBox.Show("Não foi possível adicionar esse equipamento pois já existe um equipamento com o endereço IP inserido.", "Atenção", MessageBoxButtons.OK);
                                return;
                            }
                        }
                    }
                }
                if (_modbus == "RTU")
                {
                    // TryParse rejects non-numeric text, and the range check then refuses values
                    // such as "0" or "300" while "247" passes.
                    if (!int.TryParse(textBoxId.Text, out int idNumerico) || idNumerico < 1 || idNumerico > 247)
                    {
                        MessageBox.Show("O Id do equipamento deve estar entre 1 e 247.", "Atenção", MessageBoxButtons.OK);
                        return;
                    }
                }
                if (_modbus == "TCP")
                {
                    // IPAddress.TryParse also accepts short forms such as "10.1", so the checks
                    // below still require four dotted parts, each 0–255.
                    if (!IPAddress.TryParse(textBoxId.Text, out IPAddress address))
                    {
                        MessageBox.Show("Endereço IP inválido.", "Atenção", MessageBoxButtons.OK);
                        return;
                    }
                    // An address such as "10.1" passes IPAddress.TryParse but splits into only two
                    // parts, so it is refused here.
                    string[] octetos = textBoxId.Text.Split('.');
                    if (octetos.Length != 4)
                    {
                        MessageBox.Show("Endereço IP inválido.", "Atenção", MessageBoxButtons.OK);
                        return;
                    }
                    // Each part must parse as a byte, so an empty part or a value over 255 is
                    // refused.
                    if (!octetos.All(o => byte.TryParse(o, out byte valorOcteto)))
                    {
                        MessageBox.Show("Endereço IP inválido.", "Atenção", MessageBoxButtons.OK);
                        return;
                    }
                }
                // Modelo and Tipo are written every time. Nome and Id are written only when they
                // changed, and an unchanged value counts as written.
                bool modelo = ArquivoIniHelper.EscreveValor(_alias, "Modelo", "Sentron");
                bool tipo = ArquivoIniHelper.EscreveValor(_alias, "Tipo", "Energia");
                bool modbusEscrito = true;
                // The stored protocol is taken from the radio buttons themselves rather than from
                // _modbus.
                if (radioButtonRTU.Checked)
                {
                    modbusEscrito = ArquivoIniHelper.EscreveValor(_alias, "Modbus", "RTU");
                }
                else if (radioButtonTCP.Checked)
                {
                    modbusEscrito = ArquivoIniHelper.EscreveValor(_alias, "Modbus", "TCP");
                }
                bool nomeEscrito = true;
                if (textBoxNome.Text != _nomeAtual)
                {
                    nomeEscrito = ArquivoIniHelper.EscreveValor(_alias, "Nome", textBoxNome.Text);
                }
                bool idEscrito = true;
                if (textBoxId.Text != _idAtual)
                {
                    idEscrito = ArquivoIniHelper.EscreveValor(_alias, "Id", textBoxId.Text);
                }
                // If any write fails, the values already written are kept, and the dialog stays
                // open so the user can retry.
                if (modelo && tipo && modbusEscrito && nomeEscrito && idEscrito)
                {
                    // The values are read back from the INI so the panel shows what was actually
                    // stored.
                    string ModbusAlias = ArquivoIniHelper.LeValor(_alias, "Modbus", "");
                    string NomeAlias = ArquivoIniHelper.LeValor(_alias, "Nome", "");
                    string IdAlias = ArquivoIniHelper.LeValor(_alias, "Id", "");
                    _painel.AtualizaParametros(ModbusAlias, NomeAlias, IdAlias);
                    // This is the only place the flag is set, so Configurado() is true only after
                    // this path succeeds.
                    _configurado = true;
                    Close();
                }
                else
                {
                    MessageBox.Show("Ocorreu um erro durante a configuração. Por favor, tente novamente.", "Atenção", MessageBoxButtons.OK);
                }

            }
            else
            {
                MessageBox.Show("Preencha todos os campos requeridos.", "Atenção", MessageBoxButtons.OK);
            }
        }

        /// <summary>
        /// _configurado is cleared so a cancelled dialog reports that nothing was saved.
        /// </summary>
        private void buttonCancela_Click(object sender, EventArgs e)
        {
            _configurado = false;
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The designer starts with RTU checked and a 3-character id box, and Config_Load then
        /// applies the stored protocol. AcceptButton and CancelButton send Enter and Escape to the
        /// confirm and cancel handlers.
        /// </summary>
        private void InitializeComponent()
        {
            textBoxNome = new TextBox();
            labelNome = new Label();
            buttonCancela = new Button();
            buttonConfirma = new Button();
            textBoxId = new TextBox();
            labelId = new Label();
            radioButtonTCP = new RadioButton();
            radioButtonRTU = new RadioButton();
            SuspendLayout();
            // 
            // textBoxNome
            // 
            textBoxNome.ForeColor = Color.FromArgb(35, 91, 123);
            textBoxNome.Location = new Point(53, 35);
            textBoxNome.MaxLength = 30;
            textBoxNome.Name = "textBoxNome";
            textBoxNome.Size = new Size(119, 20);
            textBoxNome.TabIndex = 3;
            // 
            // labelNome
            // 
            labelNome.AutoSize = true;
            labelNome.Location = new Point(12, 38);
            labelNome.Name = "labelNome";
            labelNome.Size = new Size(35, 13);
            labelNome.TabIndex = 2;
            labelNome.Text = "Nome";
            // 
            // buttonCancela
            // 
            buttonCancela.Cursor = Cursors.Hand;
            buttonCancela.DialogResult = DialogResult.Cancel;
            buttonCancela.FlatAppearance.BorderColor = Color.FromArgb(35, 91, 123);
            buttonCancela.FlatAppearance.MouseOverBackColor = Color.FromArgb(35, 91, 123);
            buttonCancela.FlatStyle = FlatStyle.Flat;
            buttonCancela.Location = new Point(97, 96);
            buttonCancela.Name = "buttonCancela";
            buttonCancela.Size = new Size(75, 23);
            buttonCancela.TabIndex = 7;
            buttonCancela.TabStop = false;
            buttonCancela.Text = "Cancelar";
            buttonCancela.UseVisualStyleBackColor = true;
            buttonCancela.Click += buttonCancela_Click;
            buttonCancela.Enter += buttonCancela_Enter;
            buttonCancela.MouseEnter += buttonCancela_MouseEnter;
            buttonCancela.MouseLeave += buttonCancela_MouseLeave;
            // 
            // buttonConfirma
            // 
            buttonConfirma.Cursor = Cursors.Hand;
            buttonConfirma.FlatAppearance.BorderColor = Color.FromArgb(35, 91, 123);
            buttonConfirma.FlatAppearance.BorderSize = 0;
            buttonConfirma.FlatAppearance.MouseOverBackColor = Color.FromArgb(35, 91, 123);
            buttonConfirma.FlatStyle = FlatStyle.Flat;
            buttonConfirma.Location = new Point(12, 96);
            buttonConfirma.Name = "buttonConfirma";
            buttonConfirma.Size = new Size(75, 23);
            buttonConfirma.TabIndex = 6;
            buttonConfirma.TabStop = false;
            buttonConfirma.Text = "Confirmar";
            buttonConfirma.UseVisualStyleBackColor = true;
            buttonConfirma.Click += buttonConfirma_Click;
            buttonConfirma.Enter += buttonConfirma_Enter;
            buttonConfirma.MouseEnter += buttonConfirma_MouseEnter;
            buttonConfirma.MouseLeave += buttonConfirma_MouseLeave;
            // 
            // textBoxId
            // 
            textBoxId.ForeColor = Color.FromArgb(35, 91, 123);
            textBoxId.Location = new Point(120, 61);
            textBoxId.MaxLength = 3;
            textBoxId.Name = "textBoxId";
            textBoxId.Size = new Size(52, 20);
            textBoxId.TabIndex = 5;
            textBoxId.TextAlign = HorizontalAlignment.Right;
            textBoxId.KeyPress += textBoxId_KeyPress;
            // 
            // labelId
            // 
            labelId.AutoSize = true;
            labelId.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            labelId.Location = new Point(12, 64);
            labelId.Name = "labelId";
            labelId.Size = new Size(16, 13);
            labelId.TabIndex = 4;
            labelId.Text = "Id";
            // 
            // radioButtonTCP
            // 
            radioButtonTCP.AutoSize = true;
            radioButtonTCP.Location = new Point(106, 12);
            radioButtonTCP.Name = "radioButtonTCP";
            radioButtonTCP.Size = new Size(46, 17);
            radioButtonTCP.TabIndex = 1;
            radioButtonTCP.TabStop = true;
            radioButtonTCP.Text = "TCP";
            radioButtonTCP.UseVisualStyleBackColor = true;
            // 
            // radioButtonRTU
            // 
            radioButtonRTU.AutoSize = true;
            radioButtonRTU.Checked = true;
            radioButtonRTU.Location = new Point(32, 12);
            radioButtonRTU.Name = "radioButtonRTU";
            radioButtonRTU.Size = new Size(48, 17);
            radioButtonRTU.TabIndex = 0;
            radioButtonRTU.TabStop = true;
            radioButtonRTU.Text = "RTU";
            radioButtonRTU.UseVisualStyleBackColor = true;
            radioButtonRTU.CheckedChanged += radioButtonRTU_CheckedChanged;
            // 
            // Config
            // 
            AcceptButton = buttonConfirma;
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.White;
            CancelButton = buttonCancela;
            ClientSize = new Size(184, 131);
            Controls.Add(radioButtonTCP);
            Controls.Add(radioButtonRTU);
            Controls.Add(textBoxNome);
            Controls.Add(labelNome);
            Controls.Add(buttonCancela);
            Controls.Add(buttonConfirma);
            Controls.Add(textBoxId);
            Controls.Add(labelId);
            ForeColor = Color.FromArgb(35, 91, 123);
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            Name = "Config";
            StartPosition = FormStartPosition.CenterParent;
            Text = "Configuração";
            TopMost = true;
            Load += Config_Load;
            Shown += Config_Shown;
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
