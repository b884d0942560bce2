/*
 * Shows a small top-most dialog, centred on its parent, that takes a code of at most four
 * upper-case characters and passes it to the Painel given to the constructor, then closes. Focus
 * is kept off the text box while the form loads and the box rejoins the tab order once the form is
 * shown. Both buttons give focus away whenever they receive it and swap their colours on mouse
 * hover. Confirming, cancelling or pressing Escape all close the form, but only the confirm path
 * reaches the panel.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace MIC92
{
    /// <summary>
    /// Asks for a 4-character upper-case code and hands it to the panel's deletion.
    /// </summary>
    public class Token : Form
    {

        /// <summary>
        /// Set once in the constructor and used only by the confirm handler, which passes the typed
        /// code to its ExcluiEquipamento.
        /// </summary>
        Painel _painel;

        private IContainer components = null;
        private TextBox textBoxToken;
        private Label labelAlerta;
        private Button buttonConfirma;
        private Button buttonCancela;

        public Token(Painel painel)
        {
            InitializeComponent();
            _painel = painel;
        }

        /// <summary>
        /// With TabStop off at load and both buttons non-tab-stops, the box doesn't take focus when
        /// the dialog opens.
        /// </summary>
        private void Token_Load(object sender, EventArgs e)
        {
            textBoxToken.TabStop = false;
        }

        private void Token_Shown(object sender, EventArgs e)
        {
            // Re-enabled once shown, so Tab can still reach the box.
            textBoxToken.TabStop = true;
        }
        /// <summary>
        /// Hover shows white text on the theme blue, and MouseLeave restores the reverse, so the
        /// two handlers must stay in step with each other and with the designer colours.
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

        private void buttonConfirma_Enter(object sender, EventArgs e)
        {
            // Buttons never keep focus, so no focus rectangle is drawn on them.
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
            // Also reached by Enter through AcceptButton. Whatever was typed, even empty, is
            // forwarded, and the dialog closes regardless.
            _painel.ExcluiEquipamento(textBoxToken.Text);

            Close();
        }

        private void buttonCancela_Click(object sender, EventArgs e)
        {
            // Escape also lands here, because this button is the form's CancelButton, and nothing
            // is sent to the panel on this path.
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
        /// CharacterCasing.Upper and MaxLength 4 on the box are the only limits on the code, since
        /// the confirm handler checks nothing itself.
        /// </summary>
        private void InitializeComponent()
        {
            this.textBoxToken = new System.Windows.Forms.TextBox();
            this.labelAlerta = new System.Windows.Forms.Label();
            this.buttonConfirma = new System.Windows.Forms.Button();
            this.buttonCancela = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // textBoxToken
            // 
            this.textBoxToken.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            this.textBoxToken.ForeColor = System.Drawing.Color.FromArgb(35, 91, 123);
            this.textBoxToken.Location = new System.Drawing.Point(12, 45);
            this.textBoxToken.MaxLength = 4;
            this.textBoxToken.Name = "textBoxToken";
            this.textBoxToken.Size = new System.Drawing.Size(160, 20);
            this.textBoxToken.TabIndex = 1;
            // 
            // labelAlerta
            // 
            this.labelAlerta.Location = new System.Drawing.Point(12, 12);
            this.labelAlerta.Name = "labelAlerta";
            this.labelAlerta.Size = new System.Drawing.Size(160, 30);
            this.labelAlerta.TabIndex = 0;
            this.labelAlerta.Text = "Insira o token da usina para finalizar o processo.";
            // 
            // buttonConfirma
            // 
            this.buttonConfirma.Cursor = System.Windows.Forms.Cursors.Hand;
            this.buttonConfirma.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(35, 91, 123);
            this.buttonConfirma.FlatAppearance.BorderSize = 0;
            this.buttonConfirma.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(35, 91, 123);
            this.buttonConfirma.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonConfirma.Location = new System.Drawing.Point(12, 76);
            this.buttonConfirma.Name = "buttonConfirma";
            this.buttonConfirma.Size = new System.Drawing.Size(75, 23);
            this.buttonConfirma.TabIndex = 2;
            this.buttonConfirma.TabStop = false;
            this.buttonConfirma.Text = "Confrmar";
            this.buttonConfirma.UseVisualStyleBackColor = true;
            this.buttonConfirma.Click += new System.EventHandler(this.buttonConfirma_Click);
            this.buttonConfirma.Enter += new System.EventHandler(this.buttonConfirma_Enter);
            this.buttonConfirma.MouseEnter += new System.EventHandler(this.buttonConfirma_MouseEnter);
            this.buttonConfirma.MouseLeave += new System.EventHandler(this.buttonConfirma_MouseLeave);
            // 
            // buttonCancela
            // 
            this.buttonCancela.Cursor = System.Windows.Forms.Cursors.Hand;
            this.buttonCancela.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancela.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(35, 91, 123);
            this.buttonCancela.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(35, 91, 123);
            this.buttonCancela.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonCancela.Location = new System.Drawing.Point(97, 76);
            this.buttonCancela.Name = "buttonCancela";
            this.buttonCancela.Size = new System.Drawing.Size(75, 23);
            this.buttonCancela.TabIndex = 3;
            this.buttonCancela.TabStop = false;
            this.buttonCancela.Text = "Cancelar";
            this.buttonCancela.UseVisualStyleBackColor = true;
            this.buttonCancela.Click += new System.EventHandler(this.buttonCancela_Click);
            this.buttonCancela.Enter += new System.EventHandler(this.buttonCancela_Enter);
            this.buttonCancela.MouseEnter += new System.EventHandler(this.buttonCancela_MouseEnter);
            this.buttonCancela.MouseLeave += new System.EventHandler(this.buttonCancela_MouseLeave);
            // 
            // Token
            // 
            this.AcceptButton = this.buttonConfirma;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancela;
            this.ClientSize = new System.Drawing.Size(184, 111);
            this.Controls.Add(this.textBoxToken);
            this.Controls.Add(this.labelAlerta);
            this.Controls.Add(this.buttonConfirma);
            this.Controls.Add(this.buttonCancela);
            this.ForeColor = System.Drawing.Color.FromArgb(35, 91, 123);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "Token";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Atenção";
            this.TopMost = true;
            this.Load += new System.EventHandler(this.Token_Load);
            this.Shown += new System.EventHandler(this.Token_Shown);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }

}
