/*
 * Dialog that collects the plant token typed by the user, up to four characters upper-cased by the
 * text box, and passes it unchecked to the panel's ExcluiEquipamento on confirm. Cancel, or Escape
 * through CancelButton, just closes it. The handlers keep the text box from taking focus while the
 * form loads, clear focus from the buttons and swap their colours on hover.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace KM3P
{
    public partial class Token : Form
    {
        private Painel _painel;

        public Token(Painel painel)
        {
            InitializeComponent();
            _painel = painel;
        }

        private void Token_Load(object sender, EventArgs e)
        {
            //Define TabStop da textbox em false para evitar que o cursor 'pisque' activecontrol ao carregar form
            textBoxToken.TabStop = false;
        }

        private void Token_Shown(object sender, EventArgs e)
        {
            // Turned back on once the form is visible so Tab can reach the text box again.
            textBoxToken.TabStop = true;
        }

        private void buttonConfirma_MouseEnter(object sender, EventArgs e)
        {
            // Hover inverts the colours to a blue background with white text; MouseLeave restores
            // white with blue text.
            buttonConfirma.BackColor = Color.FromArgb(35, 91, 123);
            buttonConfirma.ForeColor = Color.White;
        }

        private void buttonConfirma_MouseLeave(object sender, EventArgs e)
        {
            buttonConfirma.BackColor = Color.White;
            buttonConfirma.ForeColor = Color.FromArgb(35, 91, 123);
        }

        private void buttonConfirma_Enter(object sender, EventArgs e)
        {
            // Clearing ActiveControl whenever a button would take focus leaves no control focused
            // instead.
            this.ActiveControl = null;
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
            this.ActiveControl = null;
        }

        private void buttonConfirma_Click(object sender, EventArgs e)
        {
            // Pressing Enter also lands here through AcceptButton; the text may be empty or
            // shorter than four characters.
            _painel.ExcluiEquipamento(textBoxToken.Text);
            this.Close();
        }

        private void buttonCancela_Click(object sender, EventArgs e)
        {
            // The button also carries DialogResult.Cancel, so the dialog reports a cancel either
            // way.
            this.Close();
        }
    }
}
