/*
 * Takes a token of up to four characters, forced to capitals, and hands it to the owning panel's
 * removal routine. Confirming, by click or by the Enter key through the accept button, passes the
 * text on and closes the dialog, while cancelling by click or Escape only closes it. Focus is
 * steered so that no control is focused when the dialog opens and a button drops focus as soon as
 * it gets it. Hover handlers swap each button's blue and white colours.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace Sentron
{
    /// <summary>
    /// Formulário para exclusão de equipamento.
    /// </summary>
    public class Token : Form
    {
        /// <summary>
        /// Receives the token; set once in the constructor and used only when confirming.
        /// </summary>
        readonly Painel _painel;

        private System.ComponentModel.IContainer components;
        private TextBox textBoxToken;
        private Label labelAlerta;
        private Button buttonConfirma;
        private Button buttonCancela;

        /// <summary>
        /// Cria a tela de confirmação.
        /// </summary>
        /// <param name="painel">Painel do equipamento.</param>
        public Token(Painel painel)
        {
            InitializeComponent();
            _painel = painel;
        }

        /// <summary>
        /// Evita o foco inicial no campo do token.
        /// </summary>
        private void Token_Load(object sender, EventArgs e)
        {
            // The buttons have tab stops off and the label takes no focus, so with this off no
            // control takes the initial focus.
            textBoxToken.TabStop = false;
        }

        private void Token_Shown(object sender, EventArgs e)
        {
            // Turned back on once the form is visible, so Tab still reaches the field.
            textBoxToken.TabStop = true;
        }

        /// <summary>
        /// Altera estilo do botão Confirma.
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
        /// Reseta o foco
        /// </summary>
        private void buttonConfirma_Enter(object sender, EventArgs e)
        {
            // Clearing the active control takes focus straight off the button, so a button never
            // holds it.
            ActiveControl = null;
        }

        /// <summary>
        /// Altera estilo do botão Cancela.
        /// </summary>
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

        /// <summary>
        /// Reseta o foco.
        /// </summary>
        private void buttonCancela_Enter(object sender, EventArgs e)
        {
            ActiveControl = null;
        }

        /// <summary>
        /// Envia o token informado e ordena exclusão.
        /// </summary>
        private void buttonConfirma_Click(object sender, EventArgs e)
        {
            // The text goes as typed, possibly empty, and any check of it is left to
            // ExcluiEquipamento; the dialog then closes.
            _painel.ExcluiEquipamento(textBoxToken.Text);
            Close();
        }

        private void buttonCancela_Click(object sender, EventArgs e)
        {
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

        private void InitializeComponent()
        {
            textBoxToken = new TextBox();
            labelAlerta = new Label();
            buttonConfirma = new Button();
            buttonCancela = new Button();
            SuspendLayout();

            // textBoxToken
            textBoxToken.CharacterCasing = CharacterCasing.Upper;
            textBoxToken.ForeColor = Color.FromArgb(35, 91, 123);
            textBoxToken.Location = new Point(12, 45);
            textBoxToken.MaxLength = 4;
            textBoxToken.Name = "textBoxToken";
            textBoxToken.Size = new Size(160, 20);
            textBoxToken.TabIndex = 1;

            // labelAlerta
            labelAlerta.Location = new Point(12, 12);
            labelAlerta.Name = "labelAlerta";
            labelAlerta.Size = new Size(160, 30);
            labelAlerta.TabIndex = 0;
            labelAlerta.Text = "Insira o token da usina para finalizar o processo.";

            // buttonConfirma
            buttonConfirma.Cursor = Cursors.Hand;
            buttonConfirma.DialogResult = DialogResult.Cancel;
            buttonConfirma.FlatAppearance.BorderColor = Color.FromArgb(35, 91, 123);
            buttonConfirma.FlatAppearance.BorderSize = 0;
            buttonConfirma.FlatAppearance.MouseOverBackColor = Color.FromArgb(35, 91, 123);
            buttonConfirma.FlatStyle = FlatStyle.Flat;
            buttonConfirma.Location = new Point(12, 76);
            buttonConfirma.Name = "buttonConfirma";
            buttonConfirma.Size = new Size(75, 23);
            buttonConfirma.TabIndex = 2;
            buttonConfirma.TabStop = false;
            buttonConfirma.Text = "Confirmar";
            buttonConfirma.UseVisualStyleBackColor = true;
            buttonConfirma.Click += buttonConfirma_Click;
            buttonConfirma.Enter += buttonConfirma_Enter;
            buttonConfirma.MouseEnter += buttonConfirma_MouseEnter;
            buttonConfirma.MouseLeave += buttonConfirma_MouseLeave;

            // buttonCancela
            buttonCancela.Cursor = Cursors.Hand;
            buttonCancela.DialogResult = DialogResult.Cancel;
            buttonCancela.FlatAppearance.BorderColor = Color.FromArgb(35, 91, 123);
            buttonCancela.FlatAppearance.MouseOverBackColor = Color.FromArgb(35, 91, 123);
            buttonCancela.FlatStyle = FlatStyle.Flat;
            buttonCancela.Location = new Point(97, 76);
            buttonCancela.Name = "buttonCancela";
            buttonCancela.Size = new Size(75, 23);
            buttonCancela.TabIndex = 3;
            buttonCancela.TabStop = false;
            buttonCancela.Text = "Cancelar";
            buttonCancela.UseVisualStyleBackColor = true;
            buttonCancela.Click += buttonCancela_Click;
            buttonCancela.Enter += buttonCancela_Enter;
            buttonCancela.MouseEnter += buttonCancela_MouseEnter;
            buttonCancela.MouseLeave += buttonCancela_MouseLeave;

            // Token
            AcceptButton = buttonConfirma;
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.White;
            CancelButton = buttonCancela;
            ClientSize = new Size(184, 111);
            Controls.Add(textBoxToken);
            Controls.Add(labelAlerta);
            Controls.Add(buttonConfirma);
            Controls.Add(buttonCancela);
            ForeColor = Color.FromArgb(35, 91, 123);
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            Name = "Token";
            StartPosition = FormStartPosition.CenterParent;
            Text = "Atenção";
            TopMost = true;
            Load += Token_Load;
            Shown += Token_Shown;
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
