/*
 * A confirmation dialog for closing the program. The designer code builds a question label and two
 * flat buttons, and the click handlers decide what happens next. Enter triggers Sim through
 * AcceptButton and Esc triggers Cancelar through CancelButton. Mouse-enter and mouse-leave
 * handlers invert each button's colours for a hover effect.
 */
namespace DbWatcher
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// Asks the user to confirm closing. Sim ends the whole application; Cancelar only closes
    /// this dialog.
    /// </summary>
    public class Logout : Form
    {
        /// <summary>
        /// Never assigned in InitializeComponent, so it stays null and Dispose skips it.
        /// </summary>
        private IContainer components;

        private Button buttonCancela;

        private Button buttonSim;

        private Label labelAlerta;

        public Logout()
        {
            InitializeComponent();
        }

        private void Logout_Load(object sender, EventArgs e)
        {
            
        }

        private void Logout_Shown(object sender, EventArgs e)
        {
            
        }

        /// <summary>
        /// Hover colours swap with the resting ones set in MouseLeave; keep both in step with
        /// FlatAppearance.MouseOverBackColor.
        /// </summary>
        private void buttonSim_MouseEnter(object sender, EventArgs e)
        {
            buttonSim.BackColor = Color.FromArgb(35, 91, 123);
            buttonSim.ForeColor = Color.White;
        }

        /// <summary>
        /// Restores the designer look: a White background and the form's ForeColor, which the
        /// button inherits.
        /// </summary>
        private void buttonSim_MouseLeave(object sender, EventArgs e)
        {
            buttonSim.BackColor = Color.White;
            buttonSim.ForeColor = Color.FromArgb(35, 91, 123);
        }

        /// <summary>
        /// Drops focus as soon as a button gets it, so no button keeps keyboard focus; Enter and
        /// Esc still reach the buttons through AcceptButton and CancelButton.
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

        private void buttonSim_Click(object sender, EventArgs e)
        {
            // Exit closes every open form, not just this one.
            Application.Exit();
        }

        /// <summary>
        /// DialogResult.Cancel on this button already ends a ShowDialog call, and Close also ends
        /// the form when it was opened with Show.
        /// </summary>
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
            ComponentResourceManager resources = new ComponentResourceManager(typeof(Logout));
            this.buttonCancela = new Button();
            this.buttonSim = new Button();
            this.labelAlerta = new Label();
            this.SuspendLayout();

            this.buttonCancela.BackColor = Color.White;
            this.buttonCancela.Cursor = Cursors.Hand;
            this.buttonCancela.DialogResult = DialogResult.Cancel;
            this.buttonCancela.FlatAppearance.BorderColor = Color.FromArgb(35, 91, 123);
            this.buttonCancela.FlatAppearance.MouseOverBackColor = Color.FromArgb(35, 91, 123);
            this.buttonCancela.FlatStyle = FlatStyle.Flat;
            this.buttonCancela.Location = new Point(97, 56);
            this.buttonCancela.Name = "buttonCancela";
            this.buttonCancela.Size = new Size(75, 23);
            this.buttonCancela.TabIndex = 2;
            this.buttonCancela.TabStop = false;
            this.buttonCancela.Text = "Cancelar";
            this.buttonCancela.UseVisualStyleBackColor = false;
            this.buttonCancela.Click += new EventHandler(this.buttonCancela_Click);
            this.buttonCancela.Enter += new EventHandler(this.buttonCancela_Enter);
            this.buttonCancela.MouseEnter += new EventHandler(this.buttonCancela_MouseEnter);
            this.buttonCancela.MouseLeave += new EventHandler(this.buttonCancela_MouseLeave);

            this.buttonSim.BackColor = Color.White;
            this.buttonSim.Cursor = Cursors.Hand;
            this.buttonSim.FlatAppearance.BorderColor = Color.FromArgb(35, 91, 123);
            this.buttonSim.FlatAppearance.BorderSize = 0;
            this.buttonSim.FlatAppearance.MouseOverBackColor = Color.FromArgb(35, 91, 123);
            this.buttonSim.FlatStyle = FlatStyle.Flat;
            this.buttonSim.Location = new Point(12, 56);
            this.buttonSim.Name = "buttonSim";
            this.buttonSim.Size = new Size(75, 23);
            this.buttonSim.TabIndex = 1;
            this.buttonSim.TabStop = false;
            this.buttonSim.Text = "Sim";
            this.buttonSim.UseVisualStyleBackColor = false;
            this.buttonSim.Click += new EventHandler(this.buttonSim_Click);
            this.buttonSim.Enter += new EventHandler(this.buttonSim_Enter);
            this.buttonSim.MouseEnter += new EventHandler(this.buttonSim_MouseEnter);
            this.buttonSim.MouseLeave += new EventHandler(this.buttonSim_MouseLeave);

            this.labelAlerta.BackColor = Color.White;
            this.labelAlerta.Location = new Point(12, 12);
            this.labelAlerta.Name = "labelAlerta";
            this.labelAlerta.Size = new Size(160, 30);
            this.labelAlerta.TabIndex = 0;
            this.labelAlerta.Text = "Tem certeza que deseja fechar o programa?";

            this.AcceptButton = this.buttonSim;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.White;
            this.CancelButton = this.buttonCancela;
            this.ClientSize = new Size(184, 91);
            this.Controls.Add(this.labelAlerta);
            this.Controls.Add(this.buttonSim);
            this.Controls.Add(this.buttonCancela);
            this.ForeColor = Color.FromArgb(35, 91, 123);
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.Icon = (Icon)resources.GetObject("$this.Icon");
            this.Name = "Logout";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Atenção";
            this.TopMost = true;
            this.Load += new EventHandler(this.Logout_Load);
            this.Shown += new EventHandler(this.Logout_Shown);
            this.ResumeLayout(false);
        }
    }
}
