/*
 * Dialog that asks for the plant token before a device is removed. The text box takes at most four
 * characters and turns them to upper case. Confirming passes the typed text to
 * Painel.ExcluiEquipamento and closes the dialog, and Esc or Cancel just closes it. The two flat
 * buttons fill with blue and white text while the mouse is over them.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace MIC90
{
    public partial class Token : Form
    {
        Painel _painel;

        public Token(Painel painel)
        {
            InitializeComponent();
            _painel = painel;
        }

        private void Token_Load(object sender, EventArgs e)
        {
            // The text box is kept out of the tab order while loading and added back in
            // Token_Shown.
            textBoxToken.TabStop = false;
        }

        private void Token_Shown(object sender, EventArgs e)
        {
            textBoxToken.TabStop = true;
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

        private void buttonConfirma_Enter(object sender, EventArgs e)
        {
            // Clearing the active control keeps focus off the buttons, so no focus rectangle is
            // drawn on the flat style.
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

        private void buttonConfirma_Click(object sender, EventArgs e)
        {
            // The token is not checked here; it goes through the panel to the main form.
            _painel.ExcluiEquipamento(textBoxToken.Text);
            Close();
        }

        private void buttonCancela_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
