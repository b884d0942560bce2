/*
 * Edits the Nome and Id of one device, kept in the INI section named by _alias. Load reads the
 * stored values into the text boxes and also keeps them in _nomeAtual and _idAtual. Confirm uses
 * those two copies to tell a changed value from the device's own current one. A valid confirm
 * writes to the INI, reads the values back, passes them to the panel and sets _configurado before
 * closing. Cancel closes with _configurado false.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace TFC
{
    /// <summary>
    /// Dialog that edits the totalizer settings stored in the INI section named by _alias; the
    /// caller reads Configurado() afterwards to learn whether anything was saved.
    /// </summary>
    public class Config : Form
    {
        /// <summary>
        /// Receives the saved values through AtualizaParametros, and only after every write
        /// succeeded.
        /// </summary>
        private Painel _painel;
        private string _alias;
        /// <summary>
        /// Set at Load from the INI, or to "" when the key is missing. They let the duplicate check
        /// accept the device's own values and let confirm skip rewriting unchanged fields.
        /// </summary>
        private string _nomeAtual;
        private string _idAtual;
        /// <summary>
        /// Stays false through validation failures and write errors; only a complete save sets it.
        /// </summary>
        private bool _configurado;
        private IContainer components;
        private TextBox textBoxNome;
        private Label labelNome;
        private Button buttonCancela;
        private Button buttonConfirma;
        private TextBox textBoxId;
        private Label labelId;

        /// <summary>
        /// The alias names the INI section that Load reads and confirm writes; it is not checked
        /// here.
        /// </summary>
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
            // With the "" default, a section that has no values yet opens with both boxes empty.
            _nomeAtual = ArquivoIniHelper.LeValor(_alias, "Nome", "");
            _idAtual = ArquivoIniHelper.LeValor(_alias, "Id", "");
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
        /// Control characters are let through so Backspace still works.
        /// </summary>
        private void textBoxId_KeyPress(object sender, KeyPressEventArgs e)
        {
            // For example, '7' and Backspace pass, while 'a' or '-' is discarded, so typed input
            // holds only digits.
            if (!char.IsControl(e.KeyChar) && !char.IsDigit(e.KeyChar))
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Gives a meaningful answer once the dialog has closed: true only after a confirm that
        /// saved everything.
        /// </summary>
        public bool Configurado()
        {
            return _configurado;
        }

        /// <summary>
        /// Checks run in this order: required fields, duplicates, range. Only then are the values
        /// written.
        /// </summary>
        private void buttonConfirma_Click(object sender, EventArgs e)
        {
            // Only exactly empty text is rejected, so a name made only of spaces passes this
            // check.
            if (textBoxNome.Text != "" && textBoxId.Text != "")
            {
                // The loop includes this device's own section. It is skipped only because its
                // values equal _nomeAtual or _idAtual, not by its name.
                foreach (string secao in ArquivoIniHelper.LeSecoes())
                {
                    string nome = ArquivoIniHelper.LeValor(secao, "Nome", "");
                    string id = ArquivoIniHelper.LeValor(secao, "Id", "");
                    // Example: with current name "A", typing "A" again passes because it equals
                    // _nomeAtual, while "B" fails when another section already holds "B".
                    if (nome == textBoxNome.Text && textBoxNome.Text != _nomeAtual)
                    {
                        MessageBox.Show("Não foi possível adicionar esse equipamento pois já existe um equipamento com o nome inserido.", "Atenção", MessageBoxButtons.OK);
                        return;
                    }
                    // A TCP device's address is compared by its last octet; an RTU id has no dot
                    // and is compared whole.
                    if (id.Substring(id.LastIndexOf('.') + 1) == textBoxId.Text && textBoxId.Text != _idAtual)
                    {
                        MessageBox.Show("Não foi possível adicionar esse equipamento pois já existe um equipamento com o Id inserido.", "Atenção", MessageBoxButtons.OK);
                        return;
                    }
                }
                // This runs after the duplicate loop, so a duplicate message wins over a range
                // message. Typed input here is one to three digits, so "0" and "248" both land
                // here and are rejected.
                if (Convert.ToInt32(textBoxId.Text) < 1 || Convert.ToInt32(textBoxId.Text) > 247)
                {
                    MessageBox.Show("O Id do equipamento deve estar entre 1 e 247.", "Atenção", MessageBoxButtons.OK);
                    return;
                }
                // Modelo and Tipo are written every time. Nome and Id are written only when they
                // changed, and an unchanged value counts as written.
                bool modelo = ArquivoIniHelper.EscreveValor(_alias, "Modelo", "TFC");
                bool tipo = ArquivoIniHelper.EscreveValor(_alias, "Tipo", "Vazao");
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
                if (modelo && tipo && nomeEscrito && idEscrito)
                {
                    // The values are read back from the INI so the panel shows what was actually
                    // stored.
                    string NomeAlias = ArquivoIniHelper.LeValor(_alias, "Nome", "");
                    string IdAlias = ArquivoIniHelper.LeValor(_alias, "Id", "");
                    // The panel is updated before _configurado is set and the form closes, so it
                    // already holds the new values when the caller checks the result.
                    _painel.AtualizaParametros(NomeAlias, IdAlias);
                    _configurado = true;
                    Close();
                }
                else
                {
                    // Nothing is rolled back; the fields keep their text for another try.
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
            // Escape also reaches this handler, since buttonCancela is the CancelButton.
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
        /// The Id box is limited to 3 characters and the name box to 30. Both buttons have TabStop
        /// false, so Tab moves only between the two text boxes. Enter triggers confirm through
        /// AcceptButton.
        /// </summary>
        private void InitializeComponent()
        {
            textBoxNome = new TextBox();
            labelNome = new Label();
            buttonCancela = new Button();
            buttonConfirma = new Button();
            textBoxId = new TextBox();
            labelId = new Label();
            SuspendLayout();
            // 
            // textBoxNome
            // 
            textBoxNome.ForeColor = Color.FromArgb(35, 91, 123);
            textBoxNome.Location = new Point(53, 12);
            textBoxNome.MaxLength = 30;
            textBoxNome.Name = "textBoxNome";
            textBoxNome.Size = new Size(119, 20);
            textBoxNome.TabIndex = 1;
            // 
            // labelNome
            // 
            labelNome.AutoSize = true;
            labelNome.Location = new Point(12, 15);
            labelNome.Name = "labelNome";
            labelNome.Size = new Size(35, 13);
            labelNome.TabIndex = 0;
            labelNome.Text = "Nome";
            // 
            // buttonCancela
            // 
            buttonCancela.Cursor = Cursors.Hand;
            buttonCancela.DialogResult = DialogResult.Cancel;
            buttonCancela.FlatAppearance.BorderColor = Color.FromArgb(35, 91, 123);
            buttonCancela.FlatAppearance.MouseOverBackColor = Color.FromArgb(35, 91, 123);
            buttonCancela.FlatStyle = FlatStyle.Flat;
            buttonCancela.Location = new Point(97, 73);
            buttonCancela.Name = "buttonCancela";
            buttonCancela.Size = new Size(75, 23);
            buttonCancela.TabIndex = 5;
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
            buttonConfirma.Location = new Point(12, 73);
            buttonConfirma.Name = "buttonConfirma";
            buttonConfirma.Size = new Size(75, 23);
            buttonConfirma.TabIndex = 4;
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
            textBoxId.Location = new Point(120, 38);
            textBoxId.MaxLength = 3;
            textBoxId.Name = "textBoxId";
            textBoxId.Size = new Size(52, 20);
            textBoxId.TabIndex = 3;
            textBoxId.TextAlign = HorizontalAlignment.Right;
            textBoxId.KeyPress += textBoxId_KeyPress;
            // 
            // labelId
            // 
            labelId.AutoSize = true;
            labelId.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            labelId.Location = new Point(12, 41);
            labelId.Name = "labelId";
            labelId.Size = new Size(16, 13);
            labelId.TabIndex = 2;
            labelId.Text = "Id";
            // 
            // Config
            // 
            AcceptButton = buttonConfirma;
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.White;
            CancelButton = buttonCancela;
            ClientSize = new Size(184, 108);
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
