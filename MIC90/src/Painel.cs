/*
 * Shows one device's readings in a small borderless window that can switch between a 198x198 panel
 * and a 130x36 strip. Each Painel owns an Equipamento built from the token and alias, and relays
 * reads, logging and uploads to it, printing any exception to the console instead of throwing.
 * AtualizaDisplay writes to the labels and LED on the UI thread through Invoke. Changes to the
 * device's name, id or existence are passed back to the main form by calling its methods by name
 * through reflection. Every five minutes the timer saves a record if the Modbus link answers.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Windows.Forms;

namespace MIC90
{
    public partial class Painel : Form
    {
        /// <summary>
        /// Main form, called by reflection in AtualizaParametros and ExcluiEquipamento, so it must
        /// have public AtualizaEquipamento and ExcluiEquipamento methods with matching parameters.
        /// </summary>
        private Form _principal;
        private Equipamento _equipamento;
        /// <summary>
        /// True while in the 198x198 layout; Painel_Paint reads it to pick the border width.
        /// </summary>
        private bool _maximizado;
        /// <summary>
        /// Selects the display page: 0 shows production and partial, 1 shows the totalizer.
        /// buttonMenu_Click keeps it at 0 or 1.
        /// </summary>
        private int _tela;
        private string _token;

        /// <summary>
        /// Builds the device from token and alias alone; the longer overload passes all the Modbus
        /// settings.
        /// </summary>
        public Painel(Form principal, string token, string alias)
        {
            InitializeComponent();
            _principal = principal;
            _token = token;
            _equipamento = new Equipamento(this, token, alias);
        }

        public Painel(Form principal, string token, string alias, string modbus, string nome, string id, string minimo, string maximo)
        {
            InitializeComponent();
            _principal = principal;
            _token = token;
            _equipamento = new Equipamento(this, token, alias, modbus, nome, id, minimo, maximo);
        }

        private void Painel_Load(object sender, EventArgs e)
        {
            _tela = 0;

            // 198 is the height set in the designer, so a form that has not been shrunk before
            // loading starts in the full layout.
            if (Size.Height == 198)
            {
                _maximizado = true;
                return;
            }

            _maximizado = false;
        }

        private void Painel_Paint(object sender, PaintEventArgs e)
        {
            // The full layout gets a zero-width border, because its background image already
            // frames it; the compact strip gets a 1 px black border.
            if (_maximizado)
            {
                ControlPaint.DrawBorder(e.Graphics, this.ClientRectangle, Color.Black, 0, ButtonBorderStyle.Solid, Color.Black, 0, ButtonBorderStyle.Solid, Color.Black, 0, ButtonBorderStyle.Solid, Color.Black, 0, ButtonBorderStyle.Solid);
                return;
            }

            ControlPaint.DrawBorder(e.Graphics, this.ClientRectangle, Color.Black, 1, ButtonBorderStyle.Solid, Color.Black, 1, ButtonBorderStyle.Solid, Color.Black, 1, ButtonBorderStyle.Solid, Color.Black, 1, ButtonBorderStyle.Solid);
        }

        /// <summary>
        /// Compact layout: hides the menu button, stacks both labels at the top-left with 19 px
        /// between them, and drops the background image.
        /// </summary>
        public void Minimiza()
        {
            buttonMenu.Visible = false;
            labelCima.Location = new Point(0, 0);
            labelBaixo.Location = new Point(0, 19);
            labelCima.Size = new Size(130, 17);
            labelBaixo.Size = new Size(130, 17);
            BackgroundImage = null;
            Size = new Size(130, 36);
            _maximizado = false;
        }

        /// <summary>
        /// Restores the designer positions and sizes, so these numbers must match
        /// InitializeComponent.
        /// </summary>
        public void Maximiza()
        {
            Size = new Size(198, 198);
            BackgroundImage = Properties.Resources.MIC90;
            labelCima.Location = new Point(31, 33);
            labelBaixo.Location = new Point(31, 52);
            labelCima.Size = new Size(137, 17);
            labelBaixo.Size = new Size(137, 17);
            buttonMenu.Visible = true;
            _maximizado = true;
        }

        public void AtualizaParametros(string nome, string id)
        {
            // The main form is told before Nome changes, so it receives the old name followed by
            // the new one. If id is not a number from 0 to 255, Convert.ToByte throws after this
            // call has already run.
            _principal.GetType().InvokeMember("AtualizaEquipamento", BindingFlags.InvokeMethod, null, _principal, new object[] { _equipamento.Alias, _equipamento.Nome, nome, id });
            _equipamento.Nome = nome;
            _equipamento.Id = Convert.ToByte(id);
        }

        public bool LeEquipamento()
        {
            bool conectado;

            try
            {
                // Any failure while reading counts as disconnected, so callers only need the
                // returned bool.
                conectado = _equipamento.LeEquipamento();
            }
            catch (Exception error)
            {
                conectado = false;
                Console.WriteLine(error.Message);
            }

            return conectado;
        }

        public void AtualizaDisplay(bool conectado)
        {
            bool led;

            try
            {
                // Bit 8 of register 13 drives the LED. For example, a value of 256 sets that bit
                // and shows the red image, and 255 leaves it clear.
                var bitArray = new BitArray(new int[] { Convert.ToInt16(_equipamento.Endereco13) });
                led = bitArray[8];

                // Invoke runs the update on the thread that owns the form, so this can be called
                // from a background read loop. It needs the window handle to exist.
                Invoke(
                    (MethodInvoker)delegate
                    {
                        if (conectado)
                        {
                            if (led)
                            {
                                pictureBoxLED.BackgroundImage = Properties.Resources.Vermelho;
                            }
                            else
                            {
                                pictureBoxLED.BackgroundImage = Properties.Resources.Desligado;
                            }

                            switch (_tela)
                            {
                                case 0:
                                    labelBaixo.AutoSize = true;
                                    labelBaixo.TextAlign = ContentAlignment.TopLeft;

                                    // The leading spaces shrink as the number grows to keep the
                                    // text aligned. With pt-BR formatting, 5.3 becomes "Prd >
                                    // 5,3 t/h" and 42.0 becomes "Prd >   42,0 t/h".
                                    if (_equipamento.Endereco1 < 10)
                                    {
                                        labelCima.Text= "Prd >    " + String.Format(CultureInfo.GetCultureInfo("pt-BR"), "{0:0.0}", _equipamento.Endereco1) + " t/h";
                                    }
                                    else if (_equipamento.Endereco1 < 100)
                                    {
                                        labelCima.Text = "Prd >   " + String.Format(CultureInfo.GetCultureInfo("pt-BR"), "{0:0.0}", _equipamento.Endereco1) + " t/h";
                                    }
                                    else
                                    {
                                        labelCima.Text = "Prd >   " + String.Format(CultureInfo.GetCultureInfo("pt-BR"), "{0:0}", _equipamento.Endereco1) + ", t/h";
                                    }

                                    if (_equipamento.Endereco3 < 10)
                                    {
                                        labelBaixo.Text = "Par >    " + String.Format(CultureInfo.GetCultureInfo("pt-BR"), "{0:0.0}", _equipamento.Endereco3) + " ton";
                                    }
                                    else if (_equipamento.Endereco3 < 100)
                                    {
                                        labelBaixo.Text = "Par >   " + String.Format(CultureInfo.GetCultureInfo("pt-BR"), "{0:0.0}", _equipamento.Endereco3) + " ton";
                                    }
                                    else
                                    {
                                        labelBaixo.Text = "Par >  " + String.Format(CultureInfo.GetCultureInfo("pt-BR"), "{0:0.0}", _equipamento.Endereco3) + " ton";
                                    }

                                    break;
                                case 1:
                                    labelBaixo.AutoSize = false;
                                    labelBaixo.Width = 115;
                                    labelBaixo.TextAlign = ContentAlignment.TopRight;
                                    labelCima.Text = "   Totalizador  ";

                                    // The total is register 9 plus register 11. For example, 1200
                                    // and 3.5 show as "1203,5 t".
                                    double totalizador = Convert.ToDouble(_equipamento.Endereco9);
                                    double? total = totalizador + _equipamento.Endereco11;

                                    labelBaixo.Text = String.Format(CultureInfo.GetCultureInfo("pt-BR"), "{0:0.0}", total) + " t";
                                    break;
                            }
                        }
                        else
                        {
                            // While disconnected the LED is always off and the lower line is
                            // cleared, whichever page is selected.
                            labelCima.Text = "  DESCONECTADO  ";
                            labelBaixo.Text = "";
                            pictureBoxLED.BackgroundImage = Properties.Resources.Desligado;
                        }
                    });
            }
            catch (Exception error)
            {
                Console.WriteLine(error.Message);
            }
        }

        public void GravaOcorrencias()
        {
            try
            {
                _equipamento.GravaOcorrencias();
            }
            catch (Exception error)
            {
                Console.WriteLine(error.Message);
            }
        }

        public void UpaRegistros()
        {
            try
            {
                _equipamento.UpaRegistros();
            }
            catch (Exception error)
            {
                Console.WriteLine(error.Message);
            }
        }

        public void ExcluiEquipamento(string token)
        {
            // Forwards the alias and the token typed by the user to the main form, which decides
            // whether to remove the device.
            _principal.GetType().InvokeMember("ExcluiEquipamento", BindingFlags.InvokeMethod, null, _principal, new object[] { _equipamento.Alias, token });
        }

        public void Fecha()
        {
            Dispose();
        }

        private void buttonConfig_Click(object sender, EventArgs e)
        {
            Config config = new Config(this, _equipamento.Alias);
            config.ShowDialog();
        }

        /// <summary>
        /// Switches to the other page and redraws at once, checking the connection instead of
        /// waiting for the next read.
        /// </summary>
        private void buttonMenu_Click(object sender, EventArgs e)
        {
            if (_tela < 1)
            {
                _tela += 1;
            }
            else
            {
                _tela = 0;
            }

            AtualizaDisplay(_equipamento.ChecaConexaoModbus());
        }

        private void configuraçõesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Config config = new Config(this, _equipamento.Alias);
            config.ShowDialog();
        }

        private void excluirToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Confirmacao confirmacao = new Confirmacao(this, _token);
            confirmacao.ShowDialog();
        }

        /// <summary>
        /// Fired every 300000 ms (five minutes). A record is saved only when the Modbus check
        /// succeeds.
        /// </summary>
        private void timerRegistro_Tick(object sender, EventArgs e)
        {
            try
            {
                if (_equipamento.ChecaConexaoModbus()) { _equipamento.GravaRegistro(); }
            }
            catch (Exception error)
            {
                Console.WriteLine(error.Message);
            }
        }
    }
}
