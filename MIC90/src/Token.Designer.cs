namespace MIC90
{
    partial class Token
    {
        private System.ComponentModel.IContainer components = null;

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
            this.textBoxToken = new System.Windows.Forms.TextBox();
            this.labelAlerta = new System.Windows.Forms.Label();
            this.buttonConfirma = new System.Windows.Forms.Button();
            this.buttonCancela = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // textBoxToken
            // 
            this.textBoxToken.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            this.textBoxToken.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(35)))), ((int)(((byte)(91)))), ((int)(((byte)(123)))));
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
            this.buttonConfirma.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(35)))), ((int)(((byte)(91)))), ((int)(((byte)(123)))));
            this.buttonConfirma.FlatAppearance.BorderSize = 0;
            this.buttonConfirma.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(35)))), ((int)(((byte)(91)))), ((int)(((byte)(123)))));
            this.buttonConfirma.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonConfirma.Location = new System.Drawing.Point(12, 76);
            this.buttonConfirma.Name = "buttonConfirma";
            this.buttonConfirma.Size = new System.Drawing.Size(75, 23);
            this.buttonConfirma.TabIndex = 2;
            this.buttonConfirma.TabStop = false;
            this.buttonConfirma.Text = "Confirmar";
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
            this.buttonCancela.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(35)))), ((int)(((byte)(91)))), ((int)(((byte)(123)))));
            this.buttonCancela.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(35)))), ((int)(((byte)(91)))), ((int)(((byte)(123)))));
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
            this.BackColor = System.Drawing.Color.White;
            this.CancelButton = this.buttonCancela;
            this.ClientSize = new System.Drawing.Size(184, 111);
            this.Controls.Add(this.textBoxToken);
            this.Controls.Add(this.labelAlerta);
            this.Controls.Add(this.buttonConfirma);
            this.Controls.Add(this.buttonCancela);
            this.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(35)))), ((int)(((byte)(91)))), ((int)(((byte)(123)))));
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

        private System.Windows.Forms.TextBox textBoxToken;
        private System.Windows.Forms.Label labelAlerta;
        private System.Windows.Forms.Button buttonConfirma;
        private System.Windows.Forms.Button buttonCancela;
    }
}
