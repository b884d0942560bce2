/*
 * Confirms removing a device and then hands the removal to the panel's ExcluiEquipamento. If a
 * token was given, Sim opens the Token dialog modally, and that dialog calls ExcluiEquipamento
 * with whatever text the user typed. Otherwise Sim calls it directly with an empty string. Cancel
 * closes without calling the panel.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace TFC
{
    /// <summary>
    /// Asks the user to confirm removing a device before the panel acts on it.
    /// </summary>
    public class Confirmacao : Form
    {
        private Painel _painel;
        /// <summary>
        /// Only tested for emptiness; its value is neither compared with the typed token nor passed
        /// on here.
        /// </summary>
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
                // Token gets the same panel, so its own confirm makes the ExcluiEquipamento call.
                Token form = new Token(_painel);
                form.ShowDialog();
                // ShowDialog blocks until Token closes. The form is then disposed because a
                // modally shown form is not disposed when it closes.
                form.Dispose();
            }
            else
            {
                _painel.ExcluiEquipamento(string.Empty);
            }
            // Runs after the Token dialog has closed, whether the user confirmed or cancelled
            // there.
            Close();
        }

        private void buttonCancela_Click(object sender, EventArgs e)
        {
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
        /// Sim is the AcceptButton and Cancelar the CancelButton, so Enter and Escape act like
        /// clicking them.
        /// </summary>
        private void InitializeComponent()
        {
            labelAlerta = new Label();
            buttonSim = new Button();
            buttonCancela = new Button();
            SuspendLayout();
            // 
            // labelAlerta
            // 
            labelAlerta.Location = new Point(12, 12);
            labelAlerta.Name = "labelAlerta";
            labelAlerta.Size = new Size(160, 30);
            labelAlerta.TabIndex = 0;
            labelAlerta.Text = "Tem certeza que deseja excluir este equipamento?";
            // 
            // buttonSim
            // 
            buttonSim.Cursor = Cursors.Hand;
            buttonSim.FlatAppearance.BorderColor = Color.FromArgb(35, 91, 123);
            buttonSim.FlatAppearance.BorderSize = 0;
            buttonSim.FlatAppearance.MouseOverBackColor = Color.FromArgb(35, 91, 123);
            buttonSim.FlatStyle = FlatStyle.Flat;
            buttonSim.Location = new Point(12, 56);
            buttonSim.Name = "buttonSim";
            buttonSim.Size = new Size(75, 23);
            buttonSim.TabIndex = 1;
            buttonSim.TabStop = false;
            buttonSim.Text = "Sim";
            buttonSim.UseVisualStyleBackColor = true;
            buttonSim.Click += buttonSim_Click;
            buttonSim.Enter += buttonSim_Enter;
            buttonSim.MouseEnter += buttonSim_MouseEnter;
            buttonSim.MouseLeave += buttonSim_MouseLeave;
            // 
            // buttonCancela
            // 
            buttonCancela.Cursor = Cursors.Hand;
            buttonCancela.DialogResult = DialogResult.Cancel;
            buttonCancela.FlatAppearance.BorderColor = Color.FromArgb(35, 91, 123);
            buttonCancela.FlatAppearance.MouseOverBackColor = Color.FromArgb(35, 91, 123);
            buttonCancela.FlatStyle = FlatStyle.Flat;
            buttonCancela.Location = new Point(97, 56);
            buttonCancela.Name = "buttonCancela";
            buttonCancela.Size = new Size(75, 23);
            buttonCancela.TabIndex = 2;
            buttonCancela.TabStop = false;
            buttonCancela.Text = "Cancelar";
            buttonCancela.UseVisualStyleBackColor = true;
            buttonCancela.Click += buttonCancela_Click;
            buttonCancela.Enter += buttonCancela_Enter;
            buttonCancela.MouseEnter += buttonCancela_MouseEnter;
            buttonCancela.MouseLeave += buttonCancela_MouseLeave;
            // 
            // Confirmacao
            // 
            AcceptButton = buttonSim;
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.White;
            CancelButton = buttonCancela;
            ClientSize = new Size(184, 91);
            Controls.Add(labelAlerta);
            Controls.Add(buttonSim);
            Controls.Add(buttonCancela);
            ForeColor = Color.FromArgb(35, 91, 123);
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            Name = "Confirmacao";
            StartPosition = FormStartPosition.CenterParent;
            Text = "Atenção";
            TopMost = true;
            ResumeLayout(false);
        }
    }
}
