/*
 * A borderless WinForms panel that shows one Modbus device on a two-line simulated display with
 * four indicator images, and passes reads, event logging and uploads to an Equipamento instance it
 * owns. The owning form drives it by calling LeEquipamento, AtualizaDisplay, GravaOcorrencias and
 * UpaRegistros; each wrapper catches exceptions and only writes the message to the console. The
 * _tela field picks which of four screens AtualizaDisplay renders, and clicking the menu image
 * cycles it and redraws at once. Renaming and deletion reach the owner through reflection calls to
 * methods named AtualizaEquipamento and ExcluiEquipamento, so the owner form must expose methods
 * with those names and argument lists. A designer timer stores a record every five minutes while
 * Modbus is connected.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using System.Reflection;
using FirebirdSql.Data.FirebirdClient;
using MIC92.Properties;

namespace MIC92
{
    /// <summary>
    /// One instance per device; both constructors build the layout first and then the Equipamento
    /// that holds the device state.
    /// </summary>
    public class Painel : Form
    {

        //Variáveis
        Form _principal;
        Equipamento _equipamento;
        /// <summary>
        /// True in the full 198x198 layout and false in the compact strip; Painel_Paint reads it to
        /// pick the border width.
        /// </summary>
        bool _maximizado;
        /// <summary>
        /// Screen index from 0 to 3, advanced by buttonMenu_Click and read by AtualizaDisplay.
        /// </summary>
        int _tela;
        /// <summary>
        /// Kept only to hand to the Confirmacao dialog when the user asks to delete.
        /// </summary>
        String _token;

        //Componentes
        private IContainer components;
        private Timer timerRegistro;
        private PictureBox buttonMenu;
        private Label labelCima;
        private Label labelBaixo;
        private PictureBox pictureBoxLED1;
        private PictureBox pictureBoxLED2;
        private PictureBox pictureBoxLED3;
        private PictureBox pictureBoxLED4;
        private PainelTransparente painelTransparente;
        private ContextMenuStrip contextMenuStrip;
        private ToolStripMenuItem configuraçõesToolStripMenuItem;
        private ToolStripMenuItem excluirToolStripMenuItem;

        //Contrutor
        public Painel(Form principal, String token, String alias)
        {
            // Controls are created before the Equipamento receives this panel, so the panel it
            // gets already has its labels and images.
            InitializeComponent();
            _principal = principal;
            _token = token;
            _equipamento = new Equipamento(this, token, alias);
        }

        /// <summary>
        /// Every setting arrives as a string and is handed on unchanged to Equipamento.
        /// </summary>
        public Painel(Form principal, String token, String alias, String modbus, String nome, String id, String minimo, String maximo)
        {
            InitializeComponent();
            _principal = principal;
            _token = token;
            _equipamento = new Equipamento(this, token, alias, modbus, nome, id, minimo, maximo);
        }

        //Método de carregamento do form
        private void Painel_Load(object sender, EventArgs e)
        {
            _tela = 0;
            // 198 is the height Maximiza sets, and with no border the form height equals the
            // client height; any other height, such as the 36 set by Minimiza, counts as compact.
            if (Size.Height == 198)
            {
                _maximizado = true;
            } else
            {
                _maximizado = false;
            }    
        }

        //Método que desenha a borda
        private void Painel_Paint(object sender, PaintEventArgs e)
        {

            // The full layout draws a zero-width border because its background image already
            // frames it; the compact strip gets a 1-pixel black outline.
            if (_maximizado)
            {
                ControlPaint.DrawBorder(e.Graphics, ClientRectangle, Color.Black, 0,
                ButtonBorderStyle.Solid, Color.Black, 0, ButtonBorderStyle.Solid,
              Color.Black, 0, ButtonBorderStyle.Solid, Color.Black, 0, ButtonBorderStyle.Solid);
            } else
            {
                ControlPaint.DrawBorder(e.Graphics, ClientRectangle, Color.Black, 1,
                ButtonBorderStyle.Solid, Color.Black, 1, ButtonBorderStyle.Solid,
              Color.Black, 1, ButtonBorderStyle.Solid, Color.Black, 1, ButtonBorderStyle.Solid);
            }
            
        }

        //Métodos de minimização e maximização da tela
        public void Minimiza()
        {
            // Compact strip of 130x36: the two 17-pixel labels sit at y=0 and y=19, and the menu
            // is hidden so screens cannot be cycled. The LED images stay at x=139, which is
            // outside the 130-pixel width.
            buttonMenu.Visible = false;
            labelCima.Location = new Point(0, 0);
            labelBaixo.Location = new Point(0, 19);
            labelCima.Size = new Size(130, 17);
            labelBaixo.Size = new Size(130, 17);
            BackgroundImage = null;
            Size = new Size(130, 36);
            _maximizado = false;
        }

        public void Maximiza()
        {
            // Restores exactly the size and positions set in InitializeComponent.
            Size = new Size(198, 198);
            BackgroundImage = Resources.MIC92;
            labelCima.Location = new Point(31, 33);
            labelBaixo.Location = new Point(31, 52);
            labelCima.Size = new Size(137, 17);
            labelBaixo.Size = new Size(137, 17);
            buttonMenu.Visible = true;
            _maximizado = true;
        }

        //Atualiza label na listbox
        public void AtualizaParametros(String nome, String id)
        {
            // The owner is told before the fields change, so it gets the alias, the old name and
            // the new name and id in one call.
            _principal.GetType().InvokeMember("AtualizaEquipamento", BindingFlags.InvokeMethod, null, _principal,
                new Object[] { _equipamento.Alias, _equipamento.Nome, nome, id });
            _equipamento.Nome = nome;
            // Convert.ToByte throws for text that is not a number from 0 to 255; by then the owner
            // has already been updated and Nome already changed.
            _equipamento.Id = Convert.ToByte(id);
        }

        //Métodos de leitura das variáveis modbus
        public Boolean LeEquipamento()
        {
            try
            {
                // An exception is reported as false, the same as a failed read, so the caller
                // cannot tell the two apart.
                return _equipamento.LeEquipamento();
            } catch (Exception e)
            {
                Console.WriteLine(e.Message);
                return false;
            }
        }

        public void AtualizaDisplay(Boolean conectadoModbus)
        {
            try
            {
                // Endereco13 becomes a 32-bit mask in which index 0 is the least significant bit.
                // Bits 8, 9 and 10 drive LEDs 2, 3 and 4; for example 1280 (0x0500) sets bits 8
                // and 10, lighting LED2 and LED4 and leaving LED3 off.
                BitArray bits = new BitArray(new int[] { Convert.ToInt32(_equipamento.Endereco13) });

                Boolean[] leds = new Boolean[] { bits[8], bits[9], bits[10] };

                // Invoke runs the update on the UI thread and blocks until it finishes; it throws
                // if the handle is not created or the form is disposed, which the catch below only
                // logs.
                Invoke((MethodInvoker)delegate
                {
                    
                    if (conectadoModbus)
                    {
                        // LED1 only shows the connection state: it is lit whenever Modbus is
                        // connected.
                        pictureBoxLED1.BackgroundImage = Resources.Vermelho;

                        //Modo de acionamento do acoplamento
                        if (leds[0])
                        {
                            pictureBoxLED2.BackgroundImage = Resources.Vermelho;
                        }
                        else
                        {
                            pictureBoxLED2.BackgroundImage = Resources.Desligado;
                        }

                        //Modo de acionamento do alimentador
                        if (leds[1])
                        {
                            pictureBoxLED3.BackgroundImage = Resources.Vermelho;
                        }
                        else
                        {
                            pictureBoxLED3.BackgroundImage = Resources.Desligado;
                        }

                        //Retorno do soft-start
                        if (leds[2])
                        {
                            pictureBoxLED4.BackgroundImage = Resources.Vermelho;
                        }
                        else
                        {
                            pictureBoxLED4.BackgroundImage = Resources.Desligado;
                        }

                        //Ajusta a posição da leitura
                        labelBaixo.TextAlign = ContentAlignment.MiddleCenter;

                        // Alignment was set back to centered just above, so screens 2 and 3 have
                        // to set right alignment again on every call.
                        switch (_tela)
                        {
                            case 0:
                                //Atualizando telas do display
                                if (_equipamento.Endereco1 < 10)
                                {
                                    labelCima.Text = "Prd >    " + string.Format(CultureInfo.GetCultureInfo("pt-BR"), "{0:0.0}", _equipamento.Endereco1) + " t/h";
                                }
                                else if (_equipamento.Endereco1 < 100)
                                {
                                    labelCima.Text = "Prd >   " + string.Format(CultureInfo.GetCultureInfo("pt-BR"), "{0:0.0}", _equipamento.Endereco1) + " t/h";
                                }
                                else
                                {
                                    labelCima.Text = "Prd >  " + string.Format(CultureInfo.GetCultureInfo("pt-BR"), "{0:0.0}", _equipamento.Endereco1) + " t/h";
                                }

                                // Same padding rule as the upper line, applied to Endereco3.
                                if (_equipamento.Endereco3 < 10)
                                {
                                    labelBaixo.Text = "Parc>    " + string.Format(CultureInfo.GetCultureInfo("pt-BR"), "{0:0.0}", _equipamento.Endereco3) + "   t";
                                }
                                else if (_equipamento.Endereco3 < 100)
                                {
                                    labelBaixo.Text = "Parc>   " + string.Format(CultureInfo.GetCultureInfo("pt-BR"), "{0:0.0}", _equipamento.Endereco3) + "   t";
                                }
                                else
                                {
                                    labelBaixo.Text = "Parc>  " + string.Format(CultureInfo.GetCultureInfo("pt-BR"), "{0:0.0}", _equipamento.Endereco3) + "   t";
                                }
                                break;

                            case 1:
                                // Same padding rule, with a percent unit followed by spaces to
                                // fill the line.
                                if (_equipamento.Endereco27 < 10)
                                {
                                    labelCima.Text = "Adt >    " + string.Format(CultureInfo.GetCultureInfo("pt-BR"), "{0:0.0}", _equipamento.Endereco27) + " %  ";
                                }
                                else if (_equipamento.Endereco27 < 100)
                                {
                                    labelCima.Text = "Adt >   " + string.Format(CultureInfo.GetCultureInfo("pt-BR"), "{0:0.0}", _equipamento.Endereco27) + " %  ";
                                }
                                else
                                {
                                    labelCima.Text = "Adt >  " + string.Format(CultureInfo.GetCultureInfo("pt-BR"), "{0:0.0}", _equipamento.Endereco27) + " %  ";
                                }

                                if (_equipamento.Endereco11 < 10)
                                {
                                    // Two decimals here instead of one, so the unit carries one
                                    // space less than on screen 0 to keep the width.
                                    labelBaixo.Text = "Parc>    " + string.Format(CultureInfo.GetCultureInfo("pt-BR"), "{0:0.00}", _equipamento.Endereco11) + "  t";
                                }
                                else if (_equipamento.Endereco11 < 100)
                                {
                                    labelBaixo.Text = "Parc>   " + string.Format(CultureInfo.GetCultureInfo("pt-BR"), "{0:0.00}", _equipamento.Endereco11) + "  t";
                                }
                                else
                                {
                                    labelBaixo.Text = "Parc>  " + string.Format(CultureInfo.GetCultureInfo("pt-BR"), "{0:0.00}", _equipamento.Endereco11) + "  t";
                                }
                                break;

                            case 2:
                                //Ajusta a posição da leitura
                                labelBaixo.TextAlign = ContentAlignment.MiddleRight;
                                labelCima.Text = "   Total  Prod  ";
                                // Shows the sum of Endereco5 and Endereco7 with one decimal and no
                                // padding, relying on the right alignment set above.
                                labelBaixo.Text = string.Format(CultureInfo.GetCultureInfo("pt-BR"), "{0:0.0}", (Convert.ToDouble(_equipamento.Endereco5) +
                                                  (Double?)_equipamento.Endereco7)) + " t";
                                break;
                            case 3:
                                //Ajusta a posição da leitura
                                labelBaixo.TextAlign = ContentAlignment.MiddleRight;
                                labelCima.Text = "   Total  ADT   ";
                                // Same layout as screen 2, summing Endereco28 and Endereco30.
                                labelBaixo.Text = string.Format(CultureInfo.GetCultureInfo("pt-BR"), "{0:0.0}", (Convert.ToDouble(_equipamento.Endereco28) + (Double?)_equipamento.Endereco30)) + " t";
                                break;
                        }


                    }
                    else
                    {
                        // When disconnected, all four LEDs go dark and the lower line is cleared;
                        // _tela is kept, so the same screen returns once the connection is back.
                        labelCima.Text = "  DESCONECTADO  ";
                        labelBaixo.Text = "";
                        pictureBoxLED1.BackgroundImage = Resources.Desligado;
                        pictureBoxLED2.BackgroundImage = Resources.Desligado;
                        pictureBoxLED3.BackgroundImage = Resources.Desligado;
                        pictureBoxLED4.BackgroundImage = Resources.Desligado;
                    }
                });
            } 
            catch (Exception e)
            {
                // Conversion, Invoke and display failures all end here and leave the previous
                // display as it was.
                Console.WriteLine(e.Message);
            }   
                   
        }

        public void GravaOcorrencias()
        {
            try
            {
                // Failures are only logged, so the caller goes on as if the call had worked.
                _equipamento.GravaOcorrencias();
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }      
        }

        //Método de atualização de registros de parciais do painel
        public void UpaRegistros()
        {
            try
            {
                // Same handling as GravaOcorrencias: a failure is logged and goes no further.
                _equipamento.UpaRegistros();                
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
        }

        //Método de exclusão do equipamento
        public void ExcluiEquipamento(String token)
        {
            // The owner receives the alias together with the token the confirmation dialog passes
            // in; this method does not close the panel.
            _principal.GetType().InvokeMember("ExcluiEquipamento", BindingFlags.InvokeMethod, null, _principal,
            new Object[] { _equipamento.Alias, token });
        }

        //Método para fechar o painel
        public void Fecha()
        {
            // Disposing the form also disposes components, which stops timerRegistro.
            Dispose();
        }

        private void buttonMenu_Click(object sender, EventArgs e)
        {
            // Cycles 0, 1, 2, 3 and back to 0.
            if (_tela < 3)
            {
                _tela++;
            }
            else
            {
                _tela = 0;
            }

            //Checando se modbus esta conectado
            Boolean conectado = _equipamento.ChecaConexaoModbus();
            //Atualiza display do equipamento
            AtualizaDisplay(conectado);
        }        

        private void configuraçõesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Modal dialog given this panel and the alias; ShowDialog does not dispose a form,
            // hence the explicit Dispose after it closes.
            Config config = new Config(this, _equipamento.Alias);
            config.ShowDialog();
            config.Dispose();
        }

        private void excluirToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The dialog receives this panel and the token and, when confirmed, is expected to
            // call ExcluiEquipamento.
            Confirmacao confirmacao = new Confirmacao(this, _token);
            confirmacao.ShowDialog();
            confirmacao.Dispose();
        }


        /// <summary>
        /// Runs on the UI thread every 300000 ms, that is five minutes, and stores a record only
        /// while the connection check passes.
        /// </summary>
        private void timerRegistro_Tick(object sender, EventArgs e)
        {
            try
            {
                if (_equipamento.ChecaConexaoModbus())
                {
                    _equipamento.GravaRegistro();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        protected override void Dispose(bool disposing)
        {
            // components holds the timer and the context menu, so both are released here.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. painelTransparente is added first, which puts it at the front of the
        /// z-order; since it is docked to fill, it carries the context menu over the whole panel.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Painel));
            this.timerRegistro = new System.Windows.Forms.Timer(this.components);
            this.buttonMenu = new System.Windows.Forms.PictureBox();
            this.labelCima = new System.Windows.Forms.Label();
            this.labelBaixo = new System.Windows.Forms.Label();
            this.pictureBoxLED1 = new System.Windows.Forms.PictureBox();
            this.pictureBoxLED2 = new System.Windows.Forms.PictureBox();
            this.pictureBoxLED3 = new System.Windows.Forms.PictureBox();
            this.pictureBoxLED4 = new System.Windows.Forms.PictureBox();
            this.painelTransparente = new PainelTransparente();
            this.contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.configuraçõesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.excluirToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            ((System.ComponentModel.ISupportInitialize)(this.buttonMenu)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxLED1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxLED2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxLED3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxLED4)).BeginInit();
            this.contextMenuStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // timerRegistro
            // 
            this.timerRegistro.Enabled = true;
            this.timerRegistro.Interval = 300000;
            this.timerRegistro.Tick += new System.EventHandler(this.timerRegistro_Tick);
            // 
            // buttonMenu
            // 
            this.buttonMenu.BackColor = System.Drawing.Color.Transparent;
            this.buttonMenu.Cursor = System.Windows.Forms.Cursors.Hand;
            this.buttonMenu.Location = new System.Drawing.Point(26, 132);
            this.buttonMenu.Name = "buttonMenu";
            this.buttonMenu.Size = new System.Drawing.Size(28, 28);
            this.buttonMenu.TabIndex = 10;
            this.buttonMenu.TabStop = false;
            this.buttonMenu.Click += new System.EventHandler(this.buttonMenu_Click);
            // 
            // labelCima
            // 
            this.labelCima.BackColor = System.Drawing.Color.Transparent;
            this.labelCima.Font = new System.Drawing.Font("Register", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelCima.Location = new System.Drawing.Point(31, 33);
            this.labelCima.Name = "labelCima";
            this.labelCima.Size = new System.Drawing.Size(137, 17);
            this.labelCima.TabIndex = 1;
            this.labelCima.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // labelBaixo
            // 
            this.labelBaixo.BackColor = System.Drawing.Color.Transparent;
            this.labelBaixo.Font = new System.Drawing.Font("Register", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelBaixo.Location = new System.Drawing.Point(31, 52);
            this.labelBaixo.Name = "labelBaixo";
            this.labelBaixo.Size = new System.Drawing.Size(137, 17);
            this.labelBaixo.TabIndex = 2;
            this.labelBaixo.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // pictureBoxLED1
            // 
            this.pictureBoxLED1.BackColor = System.Drawing.Color.Transparent;
            this.pictureBoxLED1.BackgroundImage = global::MIC92.Properties.Resources.Desligado;
            this.pictureBoxLED1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pictureBoxLED1.Location = new System.Drawing.Point(139, 108);
            this.pictureBoxLED1.Name = "pictureBoxLED1";
            this.pictureBoxLED1.Size = new System.Drawing.Size(16, 16);
            this.pictureBoxLED1.TabIndex = 13;
            this.pictureBoxLED1.TabStop = false;
            // 
            // pictureBoxLED2
            // 
            this.pictureBoxLED2.BackColor = System.Drawing.Color.Transparent;
            this.pictureBoxLED2.BackgroundImage = global::MIC92.Properties.Resources.Desligado;
            this.pictureBoxLED2.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pictureBoxLED2.Location = new System.Drawing.Point(139, 130);
            this.pictureBoxLED2.Name = "pictureBoxLED2";
            this.pictureBoxLED2.Size = new System.Drawing.Size(16, 16);
            this.pictureBoxLED2.TabIndex = 14;
            this.pictureBoxLED2.TabStop = false;
            // 
            // pictureBoxLED3
            // 
            this.pictureBoxLED3.BackColor = System.Drawing.Color.Transparent;
            this.pictureBoxLED3.BackgroundImage = global::MIC92.Properties.Resources.Desligado;
            this.pictureBoxLED3.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pictureBoxLED3.Location = new System.Drawing.Point(139, 151);
            this.pictureBoxLED3.Name = "pictureBoxLED3";
            this.pictureBoxLED3.Size = new System.Drawing.Size(16, 16);
            this.pictureBoxLED3.TabIndex = 15;
            this.pictureBoxLED3.TabStop = false;
            // 
            // pictureBoxLED4
            // 
            this.pictureBoxLED4.BackColor = System.Drawing.Color.Transparent;
            this.pictureBoxLED4.BackgroundImage = global::MIC92.Properties.Resources.Desligado;
            this.pictureBoxLED4.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pictureBoxLED4.Location = new System.Drawing.Point(139, 173);
            this.pictureBoxLED4.Name = "pictureBoxLED4";
            this.pictureBoxLED4.Size = new System.Drawing.Size(16, 16);
            this.pictureBoxLED4.TabIndex = 16;
            this.pictureBoxLED4.TabStop = false;
            // 
            // painelTransparente
            // 
            this.painelTransparente.ContextMenuStrip = this.contextMenuStrip;
            this.painelTransparente.Dock = System.Windows.Forms.DockStyle.Fill;
            this.painelTransparente.Location = new System.Drawing.Point(0, 0);
            this.painelTransparente.Name = "painelTransparente";
            this.painelTransparente.Size = new System.Drawing.Size(198, 198);
            this.painelTransparente.TabIndex = 0;
            // 
            // contextMenuStrip
            // 
            this.contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.configuraçõesToolStripMenuItem,
            this.excluirToolStripMenuItem});
            this.contextMenuStrip.Name = "contextMenuStrip";
            this.contextMenuStrip.Size = new System.Drawing.Size(152, 48);
            // 
            // configuraçõesToolStripMenuItem
            // 
            this.configuraçõesToolStripMenuItem.Name = "configuraçõesToolStripMenuItem";
            this.configuraçõesToolStripMenuItem.Size = new System.Drawing.Size(151, 22);
            this.configuraçõesToolStripMenuItem.Text = "Configurações";
            this.configuraçõesToolStripMenuItem.Click += new System.EventHandler(this.configuraçõesToolStripMenuItem_Click);
            // 
            // excluirToolStripMenuItem
            // 
            this.excluirToolStripMenuItem.Name = "excluirToolStripMenuItem";
            this.excluirToolStripMenuItem.Size = new System.Drawing.Size(151, 22);
            this.excluirToolStripMenuItem.Text = "Excluir";
            this.excluirToolStripMenuItem.Click += new System.EventHandler(this.excluirToolStripMenuItem_Click);
            // 
            // Painel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(189, 239, 32);
            this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
            this.ClientSize = new System.Drawing.Size(198, 198);
            this.Controls.Add(this.painelTransparente);
            this.Controls.Add(this.pictureBoxLED4);
            this.Controls.Add(this.pictureBoxLED3);
            this.Controls.Add(this.pictureBoxLED2);
            this.Controls.Add(this.pictureBoxLED1);
            this.Controls.Add(this.labelBaixo);
            this.Controls.Add(this.labelCima);
            this.Controls.Add(this.buttonMenu);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "Painel";
            this.Load += new System.EventHandler(this.Painel_Load);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.Painel_Paint);
            ((System.ComponentModel.ISupportInitialize)(this.buttonMenu)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxLED1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxLED2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxLED3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxLED4)).EndInit();
            this.contextMenuStrip.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }

}
