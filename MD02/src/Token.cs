using System;
using System.Drawing;
using System.Windows.Forms;

namespace MD02
{
    public partial class Token : Form
    {
        // Declaração de variáveis
        private Painel _painel;

        // Construtor
        public Token(Painel painel)
        {
            InitializeComponent();
            
            _painel = painel;
        }

        /// <summary>
        /// Both buttons have TabStop off in the designer, so no control in this form is a tab stop
        /// until Shown turns the box back on.
        /// </summary>
        private void Token_Load(object sender, EventArgs e)
        {
            // Desabilita o campo
            textBoxToken.TabStop = false;
        }

        private void Token_Shown(object sender, EventArgs e)
        {
            // Habilita o campo após a tela amostrar
            textBoxToken.TabStop = true;
        }

        #region Botão Confirma

        // MouseEnter
        private void buttonConfirma_MouseEnter(object sender, EventArgs e)
        {
            // Hover swaps the fore and back colours, and MouseLeave restores them.
            buttonConfirma.BackColor = Color.FromArgb(35, 91, 123);
            buttonConfirma.ForeColor = Color.White;
        }

        // MouseLeave
        private void buttonConfirma_MouseLeave(object sender, EventArgs e)
        {
            buttonConfirma.BackColor = Color.White;
            buttonConfirma.ForeColor = Color.FromArgb(35, 91, 123);
        }

        // Evento Enter
        private void buttonConfirma_Enter(object sender, EventArgs e)
        {
            // Tira dos controles o foco
            ActiveControl = null;
        }
        #endregion

        #region Botão Cancela

        // MouseEnter
        private void buttonCancela_MouseEnter(object sender, EventArgs e)
        {
            buttonCancela.BackColor = Color.FromArgb(35, 91, 123);
            buttonCancela.ForeColor = Color.White;
        }

        // MouseLeave
        private void buttonCancela_MouseLeave(object sender, EventArgs e)
        {
            buttonCancela.BackColor = Color.White;
            buttonCancela.ForeColor = Color.FromArgb(35, 91, 123);
        }

        // Evento Enter
        private void buttonCancela_Enter(object sender, EventArgs e)
        {
            // Tira dos controles o foco
            ActiveControl = null;
        }

        #endregion

        // ClickEvents
        private void buttonConfirma_Click(object sender, EventArgs e)
        {
            //Passa o token para a tela Principal, chamando o método de apagar o equipamento
            // Pressing Enter in the box also lands here through AcceptButton. The text is at most
            // four characters, upper-cased by the box, and may be empty; it is passed on without
            // any check here.
            _painel.ExcluiEquipamento(textBoxToken.Text);
            // The dialog closes whatever the outcome of the removal.
            Close();
        }

        private void buttonCancela_Click(object sender, EventArgs e)
        {
            // Escape also lands here, since this button is the form's CancelButton.
            Close();
        }
    }
}
