/*
 * Shows one piece of equipment on a small borderless form that owns an Equipamento built from the
 * token and alias it is given. Reads, display refreshes, occurrence saves and uploads are
 * forwarded to that object, and any exception is written to the console instead of escaping. The
 * form switches between a 198x198 face with a background image and a 130x36 strip, and a flag set
 * by Load, Minimiza and Maximiza picks the border drawn in Paint. Name changes and deletion go
 * back to the owning form by reflection, and a five-minute timer saves a record while both
 * connections check out.
 */
using KM3P.Properties;
using System;
using System.Collections;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace KM3P
{
    public partial class Painel : Form
    {
        /// <summary>
        /// Owning form; its AtualizaEquipamento and ExcluiEquipamento methods are looked up by name
        /// at run time, so it must expose them with matching parameters or InvokeMember throws.
        /// </summary>
        private Form _principal;
        private Equipamento _equipamento;
        /// <summary>
        /// True for the 198x198 face and false for the strip; Paint reads it to choose the border
        /// width.
        /// </summary>
        private bool _maximizado = false;
        /// <summary>
        /// Kept after being handed to Equipamento so the confirmation dialog can receive it.
        /// </summary>
        private string _token;

        /// <summary>
        /// InitializeComponent must run first because AjustaFonte reads labelValor1; this overload
        /// builds the equipment from token and alias only.
        /// </summary>
        public Painel(Form principal, string token, string alias)
        {
            InitializeComponent();
            _principal = principal;
            _token = token;
            _equipamento = new Equipamento(this, token, alias);
            AjustaFonte();
        }

        /// <summary>
        /// Same as the short constructor but hands modbus, name, id and limits to Equipamento as
        /// the raw strings given.
        /// </summary>
        public Painel(Form principal, string token, string alias, string modbus, string nome, string id, string minimo, string maximo)
        {
            InitializeComponent();
            _principal = principal;
            _token = token;
            _equipamento = new Equipamento(this, token, alias, modbus, nome, id, minimo, maximo);
            AjustaFonte();
        }

        /// <summary>
        /// Mono draws no text in a label that is not taller than one line of its font, and the font
        /// of the main reading is missing there, so under Mono its size comes down until it is.
        /// </summary>
        private void AjustaFonte()
        {
            // The runtime check sits inside the loop, so off Mono the body never runs; under Mono
            // each pass drops one point, e.g. 63.75 to 62.75, until the font fits the label
            // height.
            while (Type.GetType("Mono.Runtime") != null && labelValor1.Font.Height >= labelValor1.Height)
                labelValor1.Font = new Font(labelValor1.Font.FontFamily, labelValor1.Font.Size - 1, FontStyle.Italic);
        }

        private void Painel_Load(object sender, EventArgs e)
        {
            // With no border the form size equals the 198x198 client size set by the designer, so
            // a freshly built panel counts as maximised.
            if (Size.Height == 198) { _maximizado = true; }
            else { _maximizado = false; }
        }

        private void Painel_Paint(object sender, PaintEventArgs e)
        {
            if (_maximizado)
            {
                // Border width 0 on every side for the full face; the strip gets a 1-pixel frame
                // in the same grey.
                ControlPaint.DrawBorder(e.Graphics, ClientRectangle,
                    Color.FromArgb(56, 58, 63), 0, ButtonBorderStyle.Solid,
                    Color.FromArgb(56, 58, 63), 0, ButtonBorderStyle.Solid,
                    Color.FromArgb(56, 58, 63), 0, ButtonBorderStyle.Solid,
                    Color.FromArgb(56, 58, 63), 0, ButtonBorderStyle.Solid);
            }
            else
            {
                ControlPaint.DrawBorder(e.Graphics, ClientRectangle,
                    Color.FromArgb(56, 58, 63), 1, ButtonBorderStyle.Solid,
                    Color.FromArgb(56, 58, 63), 1, ButtonBorderStyle.Solid,
                    Color.FromArgb(56, 58, 63), 1, ButtonBorderStyle.Solid,
                    Color.FromArgb(56, 58, 63), 1, ButtonBorderStyle.Solid);
            }
        }

        public void Minimiza()
        {
            // The 26-point font is set before AjustaFonte so that under Mono it shrinks from there
            // to fit the 36-pixel height.
            labelValor1.Location = new Point(0, 0);
            labelValor1.Font = new Font(labelValor1.Font.FontFamily, 26, FontStyle.Italic);
            labelValor1.Size = new Size(130, 36);
            BackgroundImage = null;
            this.Size = new Size(130, 36);
            AjustaFonte();
            _maximizado = false;
        }

        /// <summary>
        /// Restores the 198x198 face. Painel_Load treats a height of 198 as maximised, so keep
        /// these two sizes in step.
        /// </summary>
        public void Maximiza()
        {
            this.Size = new Size(198, 198);
            BackgroundImage = Resources.KM3P;
            labelValor1.Size = new Size(200, 70);
            labelValor1.Font = new Font(labelValor1.Font.FontFamily, 64, FontStyle.Italic);
            labelValor1.Location = new Point(0, 30);
            AjustaFonte();
            _maximizado = true;
        }

        public void AtualizaParametros(string nome, string id, string minimo, string maximo)
        {
            // The owner is told first, with the alias, the name still held and the new name and
            // id, because Nome is only overwritten afterwards.
            _principal.GetType().InvokeMember("AtualizaEquipamento", BindingFlags.InvokeMethod, null, _principal, new object[] { _equipamento.Alias, _equipamento.Nome, nome, id });
            _equipamento.Nome = nome;
            // Convert.ToByte takes text for 0 to 255; anything else throws here, after the owner
            // call and the Nome change, leaving Minimo and Maximo untouched.
            _equipamento.Id = Convert.ToByte(id);
            _equipamento.Minimo = minimo;
            _equipamento.Maximo = maximo;
        }

        public bool LeEquipamento()
        {
            bool result = false;
            try
            {
                // Any exception from the read is treated as a failed read and returns false.
                result = _equipamento.LeEquipamento();
            }
            catch (Exception ex)
            {
                result = false;
                Console.WriteLine(ex.Message);
            }
            return result;
        }

        public void AtualizaDisplay(bool conectadoModbus, bool conectadoSensor)
        {
            bool[] alarmes;
            bool[] saidas;

            try
            {
                // The value becomes one 32-bit int whose BitArray puts the lowest bit at index 0;
                // e.g. 5 sets alarmes[0] and alarmes[2].
                BitArray bitsAlarmes = new BitArray(new int[] { Convert.ToInt32(_equipamento.Endereco10) });
                alarmes = new bool[bitsAlarmes.Count];
                bitsAlarmes.CopyTo(alarmes, 0);

                // Same for outputs: 10 (binary 1010) shows labels 2 and 4 and hides 1 and 3.
                BitArray bitsSaidas = new BitArray(new int[] { Convert.ToInt32(_equipamento.Endereco11) });
                saidas = new bool[bitsSaidas.Count];
                bitsSaidas.CopyTo(saidas, 0);

                // Label changes go through Invoke so this can be called from a non-UI thread; the
                // bit arrays are built beforehand on the calling thread.
                this.Invoke((MethodInvoker)
                    (() =>
                    {
                        // Reset on every call because the no-sensor branch centres the text.
                        labelValor1.TextAlign = ContentAlignment.TopRight;
                        if (conectadoModbus & conectadoSensor)
                        {
                            labelValor1.Text = _equipamento.Endereco1.ToString();
                            labelValor2.Text = _equipamento.Endereco5.ToString();

                            // Only the three lowest alarm bits decide whether AL is shown.
                            if (!alarmes[0] && !alarmes[1] && !alarmes[2])
                            {
                                labelAlarme.Visible = false;
                            }
                            else
                            {
                                labelAlarme.Visible = true;
                            }

                            labelSaida1.Visible = saidas[0];
                            labelSaida2.Visible = saidas[1];
                            labelSaida3.Visible = saidas[2];
                            labelSaida4.Visible = saidas[3];
                        }
                        else if (!conectadoModbus)
                        {
                            // Without Modbus the sensor flag is ignored and every indicator is
                            // cleared.
                            labelValor1.Text = "OFF";
                            labelValor2.Text = "";
                            labelAlarme.Visible = false;
                            labelSaida1.Visible = false;
                            labelSaida2.Visible = false;
                            labelSaida3.Visible = false;
                            labelSaida4.Visible = false;
                        }
                        else if (!conectadoSensor)
                        {
                            // With Modbus but no sensor only the readings change; alarm and output
                            // labels keep whatever they showed last.
                            labelValor1.TextAlign = ContentAlignment.MiddleCenter; ;
                            labelValor1.Text = "----";
                            labelValor2.Text = "----";
                        }
                    }
                    ));
            }
            catch (Exception ex) { Console.WriteLine(ex.Message); }
        }

        public void GravaOcorrencias()
        {
            // Exceptions here and in UpaRegistros go to the console, so callers get no sign of
            // failure.
            try
            {
                _equipamento.GravaOcorrencias();
            }
            catch (Exception ex)
            { Console.WriteLine(ex.Message); }
        }

        public void UpaRegistros()
        {
            try
            {
                _equipamento.UpaRegistros();
            }
            catch (Exception ex)
            { Console.WriteLine(ex.Message); }
        }

        private void configuraçõesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Modal; disposed explicitly because a form closed after ShowDialog is not disposed by
            // itself.
            Config config = new Config(this, _equipamento.Alias);
            config.ShowDialog();
            config.Dispose();
        }

        private void excluirToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Opens the confirmation dialog with this panel and the stored token, disposed after
            // closing like the settings dialog.
            Confirmacao confirmacao = new Confirmacao(this, _token);
            confirmacao.ShowDialog();
            confirmacao.Dispose();
        }

        public void ExcluiEquipamento(string token)
        {
            // Passes the alias and the token supplied by the caller to the owner; no comparison
            // with _token is made here.
            _principal.GetType().InvokeMember("ExcluiEquipamento", BindingFlags.InvokeMethod, null, _principal, new object[] { _equipamento.Alias, token });
        }

        public void Fecha()
        {
            // Disposing the form also disposes the designer's components container, which holds
            // timerRegistro, so recording stops.
            this.Dispose();
        }

        private void timerRegistro_Tick(object sender, EventArgs e)
        {
            try
            {
                // Fires every 300000 ms (five minutes) from form creation, since the designer
                // enables the timer; a record is saved only when both checks pass.
                bool conexaoModbus = _equipamento.ChecaConexaoModbus();
                bool conexaoSensor = _equipamento.ChecaConexaoSensor();

                if (conexaoModbus && conexaoSensor)
                {
                    _equipamento.GravaRegistro();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }
    }
}
