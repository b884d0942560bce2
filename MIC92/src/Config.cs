/*
 * Loads the device's Nome and Id into two text boxes and keeps the loaded values as the current
 * ones. Confirm requires both fields, rejects a name or Id that another INI section already uses,
 * and allows only Ids 1 to 247. It then writes the settings, reads them back and passes them to
 * the panel. The Configurado flag is set only on that successful path and cleared on Cancel.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace MIC92
{
    /// <summary>
    /// Dialog that edits the controller settings stored in the INI section named by _alias; the
    /// caller reads Configurado() afterwards to learn whether anything was saved.
    /// </summary>
    public class Config : Form
    {
        /// <summary>
        /// After a successful save, this panel receives the values read back from the INI.
        /// </summary>
        private Painel _painel;
        private string _alias;
        /// <summary>
        /// _nomeAtual and _idAtual hold the values loaded at start. They let an unchanged name or
        /// Id pass the duplicate check and skip its rewrite.
        /// </summary>
        private string _nomeAtual;
        private string _idAtual;
        /// <summary>
        /// This flag starts false and becomes true only after every write succeeds. Closing by the
        /// title bar or Esc leaves it unchanged.
        /// </summary>
        private bool _configurado;
        private IContainer components;
        private TextBox textBoxNome;
        private Label labelNome;
        private Button buttonCancela;
        private Button buttonConfirma;
        private TextBox textBoxId;
        private Label labelId;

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
            // A missing key gives an empty string, so a section with no saved Nome or Id opens
            // blank and fails the required-field check until the user types a value.
            _nomeAtual = ArquivoIniHelper.LeValor(_alias, "Nome", "");
            _idAtual = ArquivoIniHelper.LeValor(_alias, "Id", "");
            textBoxNome.Text = _nomeAtual;
            textBoxId.Text = _idAtual;
        }

        /// <summary>
        /// Shown fires after the form is first displayed, so the initial focus is already settled
        /// when Tab reaches the boxes again.
        /// </summary>
        private void Config_Shown(object sender, EventArgs e)
        {
            textBoxNome.TabStop = true;
            textBoxId.TabStop = true;
        }

        /// <summary>
        /// Hovering inverts the button colours: the fill takes the dark blue used for the text and
        /// the text turns white. MouseLeave restores the pair.
        /// </summary>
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
            if (!char.IsControl(e.KeyChar) && !char.IsDigit(e.KeyChar))
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Callers read this after ShowDialog returns to decide whether to refresh.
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
            if (textBoxNome.Text != "" && textBoxId.Text != "")
            {
                // The loop includes this device's own section. It is skipped only because its
                // values equal _nomeAtual or _idAtual, not by its name.
                foreach (string secao in ArquivoIniHelper.LeSecoes())
                {
                    // A section that lacks either key yields an empty string here. The empty
                    // string then cannot equal the non-empty text already required above.
                    string nome = ArquivoIniHelper.LeValor(secao, "Nome", "");
                    string id = ArquivoIniHelper.LeValor(secao, "Id", "");
                    // Suppose the user types "B", another section holds "B" and the loaded name
                    // was "A": the first match stops the save. If the loaded name was already "B",
                    // this check never fires.
                    if (nome == textBoxNome.Text && textBoxNome.Text != _nomeAtual)
                    {
                        MessageBox.Show("Não foi possível adicionar esse equipamento pois já existe um equipamento com o nome inserido.", "Atenção", MessageBoxButtons.OK);
                        return;
                    }
                    // A TCP device's Id is its IP address, compared by its last part; an RTU Id
                    // has no dot and is compared whole.
                    if (id.Substring(id.LastIndexOf('.') + 1) == textBoxId.Text && textBoxId.Text != _idAtual)
                    {
                        MessageBox.Show("Não foi possível adicionar esse equipamento pois já existe um equipamento com o Id inserido.", "Atenção", MessageBoxButtons.OK);
                        return;
                    }
                }
                // MaxLength 3 and digit-only typing give text from "0" to "999", so 0 and 248 to
                // 999 land here. Leading zeros convert away: "007" becomes 7 and passes, but the
                // text "007" is what gets stored.
                if (Convert.ToInt32(textBoxId.Text) < 1 || Convert.ToInt32(textBoxId.Text) > 247)
                {
                    MessageBox.Show("O Id do equipamento deve estar entre 1 e 247.", "Atenção", MessageBoxButtons.OK);
                    return;
                }
                // Modelo and Tipo are written every time. Nome and Id are written only when they
                // changed, and an unchanged value counts as written.
                bool modelo = ArquivoIniHelper.EscreveValor(_alias, "Modelo", "MIC92");
                bool tipo = ArquivoIniHelper.EscreveValor(_alias, "Tipo", "Dosagem");
                bool nomeEscrito = true;
                if (textBoxNome.Text != _nomeAtual)
                {
                    // A write that reports false sets this flag to false, and the save then stops
                    // before the panel or the flag is touched.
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
                    // The panel is updated before Close, so it shows the new values by the time
                    // the caller's ShowDialog returns.
                    _painel.AtualizaParametros(NomeAlias, IdAlias);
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

        /// <summary>
        /// The component container is released only on an explicit dispose, and then the base form
        /// is disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// AcceptButton lets Enter run Confirm. CancelButton, together with the Cancel
        /// DialogResult, lets Esc close the dialog through buttonCancela. Both buttons have TabStop
        /// off, so Tab moves only between the Nome box (MaxLength 30) and the Id box. TopMost keeps
        /// the dialog above other windows.
        /// </summary>
        private void InitializeComponent()
        {
            this.textBoxNome = new System.Windows.Forms.TextBox();
            this.labelNome = new System.Windows.Forms.Label();
            this.buttonCancela = new System.Windows.Forms.Button();
            this.buttonConfirma = new System.Windows.Forms.Button();
            this.textBoxId = new System.Windows.Forms.TextBox();
            this.labelId = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // textBoxNome
            // 
            this.textBoxNome.ForeColor = System.Drawing.Color.FromArgb(35, 91, 123);
            this.textBoxNome.Location = new System.Drawing.Point(53, 12);
            this.textBoxNome.MaxLength = 30;
            this.textBoxNome.Name = "textBoxNome";
            this.textBoxNome.Size = new System.Drawing.Size(119, 20);
            this.textBoxNome.TabIndex = 1;
            // 
            // labelNome
            // 
            this.labelNome.AutoSize = true;
            this.labelNome.Location = new System.Drawing.Point(12, 15);
            this.labelNome.Name = "labelNome";
            this.labelNome.Size = new System.Drawing.Size(35, 13);
            this.labelNome.TabIndex = 0;
            this.labelNome.Text = "Nome";
            // 
            // buttonCancela
            // 
            this.buttonCancela.Cursor = System.Windows.Forms.Cursors.Hand;
            this.buttonCancela.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancela.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(35, 91, 123);
            this.buttonCancela.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(35, 91, 123);
            this.buttonCancela.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonCancela.Location = new System.Drawing.Point(97, 73);
            this.buttonCancela.Name = "buttonCancela";
            this.buttonCancela.Size = new System.Drawing.Size(75, 23);
            this.buttonCancela.TabIndex = 5;
            this.buttonCancela.TabStop = false;
            this.buttonCancela.Text = "Cancelar";
            this.buttonCancela.UseVisualStyleBackColor = true;
            this.buttonCancela.Click += new System.EventHandler(this.buttonCancela_Click);
            this.buttonCancela.Enter += new System.EventHandler(this.buttonCancela_Enter);
            this.buttonCancela.MouseEnter += new System.EventHandler(this.buttonCancela_MouseEnter);
            this.buttonCancela.MouseLeave += new System.EventHandler(this.buttonCancela_MouseLeave);
            // 
            // buttonConfirma
            // 
            this.buttonConfirma.Cursor = System.Windows.Forms.Cursors.Hand;
            this.buttonConfirma.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(35, 91, 123);
            this.buttonConfirma.FlatAppearance.BorderSize = 0;
            this.buttonConfirma.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(35, 91, 123);
            this.buttonConfirma.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonConfirma.Location = new System.Drawing.Point(12, 73);
            this.buttonConfirma.Name = "buttonConfirma";
            this.buttonConfirma.Size = new System.Drawing.Size(75, 23);
            this.buttonConfirma.TabIndex = 4;
            this.buttonConfirma.TabStop = false;
            this.buttonConfirma.Text = "Confirmar";
            this.buttonConfirma.UseVisualStyleBackColor = true;
            this.buttonConfirma.Click += new System.EventHandler(this.buttonConfirma_Click);
            this.buttonConfirma.Enter += new System.EventHandler(this.buttonConfirma_Enter);
            this.buttonConfirma.MouseEnter += new System.EventHandler(this.buttonConfirma_MouseEnter);
            this.buttonConfirma.MouseLeave += new System.EventHandler(this.buttonConfirma_MouseLeave);
            // 
            // textBoxId
            // 
            this.textBoxId.ForeColor = System.Drawing.Color.FromArgb(35, 91, 123);
            this.textBoxId.Location = new System.Drawing.Point(122, 38);
            this.textBoxId.MaxLength = 3;
            this.textBoxId.Name = "textBoxId";
            this.textBoxId.Size = new System.Drawing.Size(50, 20);
            this.textBoxId.TabIndex = 3;
            this.textBoxId.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.textBoxId.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxId_KeyPress);
            // 
            // labelId
            // 
            this.labelId.AutoSize = true;
            this.labelId.Location = new System.Drawing.Point(12, 41);
            this.labelId.Name = "labelId";
            this.labelId.Size = new System.Drawing.Size(16, 13);
            this.labelId.TabIndex = 2;
            this.labelId.Text = "Id";
            // 
            // Config
            // 
            this.AcceptButton = this.buttonConfirma;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.CancelButton = this.buttonCancela;
            this.ClientSize = new System.Drawing.Size(184, 108);
            this.Controls.Add(this.textBoxNome);
            this.Controls.Add(this.labelNome);
            this.Controls.Add(this.buttonCancela);
            this.Controls.Add(this.buttonConfirma);
            this.Controls.Add(this.textBoxId);
            this.Controls.Add(this.labelId);
            this.ForeColor = System.Drawing.Color.FromArgb(35, 91, 123);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "Config";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Configuração";
            this.TopMost = true;
            this.Load += new System.EventHandler(this.Config_Load);
            this.Shown += new System.EventHandler(this.Config_Shown);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
