/*
 * Asks whether to delete a device, with one button to go ahead and one to cancel. The constructor
 * keeps the panel and token for the yes button, which picks one of two removal paths by whether
 * the token is empty. Enter and Escape trigger the yes and cancel buttons through AcceptButton and
 * CancelButton. Both buttons swap white and dark blue while hovered.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace MIC92
{
    /// <summary>
    /// Asks the user to confirm removing a device before the panel acts on it.
    /// </summary>
    public class Confirmacao : Form
    {
        private Painel _painel;
        private string _token;
        private IContainer components;
        private Label labelAlerta;
        private Button buttonSim;
        private Button buttonCancela;

        public Confirmacao(Painel painel, string token)
        {
            InitializeComponent();
            _painel = painel;
            _token = token;
        }

        private void buttonSim_MouseEnter(object sender, EventArgs e)
        {
            // The hover colors reverse the resting ones set on MouseLeave.
            // FlatAppearance.MouseOverBackColor uses the same blue, so the background looks the
            // same while the pointer is over the button.
            buttonSim.BackColor = Color.FromArgb(35, 91, 123);
            buttonSim.ForeColor = Color.White;
        }

        private void buttonSim_MouseLeave(object sender, EventArgs e)
        {
            buttonSim.BackColor = Color.White;
            buttonSim.ForeColor = Color.FromArgb(35, 91, 123);
        }

        /// <summary>
        /// Taking focus away as soon as the button gets it means the button never keeps focus.
        /// </summary>
        private void buttonSim_Enter(object sender, EventArgs e)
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
        /// With a non-empty token, the removal goes through the Token dialog, which is shown
        /// modally. Otherwise the panel removes the device directly. The dialog closes either way.
        /// </summary>
        private void buttonSim_Click(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(_token))
            {
                Token form = new Token(_painel);
                form.ShowDialog();
                // A form shown with ShowDialog is not disposed when it closes, so it is disposed
                // here after it returns.
                form.Dispose();
            }
            else
            {
                _painel.ExcluiEquipamento(string.Empty);
            }
            // This runs only after the modal Token dialog returns, so this dialog stays open
            // beneath it until then.
            Close();
        }

        private void buttonCancela_Click(object sender, EventArgs e)
        {
            // The button's DialogResult of Cancel already closes a form shown modally. This Close
            // also covers a form opened with Show.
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

        private void InitializeComponent()
        {
            this.labelAlerta = new System.Windows.Forms.Label();
            this.buttonSim = new System.Windows.Forms.Button();
            this.buttonCancela = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // labelAlerta
            // 
            this.labelAlerta.Location = new System.Drawing.Point(12, 12);
            this.labelAlerta.Name = "labelAlerta";
            this.labelAlerta.Size = new System.Drawing.Size(160, 30);
            this.labelAlerta.TabIndex = 0;
            this.labelAlerta.Text = "Tem certeza que deseja excluir este equipamento?";
            // 
            // buttonSim
            // 
            this.buttonSim.Cursor = System.Windows.Forms.Cursors.Hand;
            this.buttonSim.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(35, 91, 123);
            this.buttonSim.FlatAppearance.BorderSize = 0;
            this.buttonSim.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(35, 91, 123);
            this.buttonSim.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonSim.Location = new System.Drawing.Point(12, 56);
            this.buttonSim.Name = "buttonSim";
            this.buttonSim.Size = new System.Drawing.Size(75, 23);
            this.buttonSim.TabIndex = 1;
            this.buttonSim.TabStop = false;
            this.buttonSim.Text = "Sim";
            this.buttonSim.UseVisualStyleBackColor = true;
            this.buttonSim.Click += new System.EventHandler(this.buttonSim_Click);
            this.buttonSim.Enter += new System.EventHandler(this.buttonSim_Enter);
            this.buttonSim.MouseEnter += new System.EventHandler(this.buttonSim_MouseEnter);
            this.buttonSim.MouseLeave += new System.EventHandler(this.buttonSim_MouseLeave);
            // 
            // buttonCancela
            // 
            this.buttonCancela.Cursor = System.Windows.Forms.Cursors.Hand;
            this.buttonCancela.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancela.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(35, 91, 123);
            this.buttonCancela.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(35, 91, 123);
            this.buttonCancela.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonCancela.Location = new System.Drawing.Point(97, 56);
            this.buttonCancela.Name = "buttonCancela";
            this.buttonCancela.Size = new System.Drawing.Size(75, 23);
            this.buttonCancela.TabIndex = 2;
            this.buttonCancela.TabStop = false;
            this.buttonCancela.Text = "Cancelar";
            this.buttonCancela.UseVisualStyleBackColor = true;
            this.buttonCancela.Click += new System.EventHandler(this.buttonCancela_Click);
            this.buttonCancela.Enter += new System.EventHandler(this.buttonCancela_Enter);
            this.buttonCancela.MouseEnter += new System.EventHandler(this.buttonCancela_MouseEnter);
            this.buttonCancela.MouseLeave += new System.EventHandler(this.buttonCancela_MouseLeave);
            // 
            // Confirmacao
            // 
            this.AcceptButton = this.buttonSim;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.CancelButton = this.buttonCancela;
            this.ClientSize = new System.Drawing.Size(184, 91);
            this.Controls.Add(this.labelAlerta);
            this.Controls.Add(this.buttonSim);
            this.Controls.Add(this.buttonCancela);
            this.ForeColor = System.Drawing.Color.FromArgb(35, 91, 123);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "Confirmacao";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Atenção";
            this.TopMost = true;
            this.ResumeLayout(false);
        }
    }
}
