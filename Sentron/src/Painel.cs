using System;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Windows.Forms;

namespace Sentron
{
    public partial class Painel : Form
    {
        #region Atributos
        /// <summary>
        /// The parent form. Its AtualizaEquipamento and ExcluiEquipamento methods are called by
        /// reflection, so it must be a type that declares them.
        /// </summary>
        private readonly Form _principal;
        private readonly Equipamento _equipamento;
        /// <summary>
        /// True in the full layout. It is set on load from the height and by Minimiza and Maximiza,
        /// and read only by Painel_Paint.
        /// </summary>
        private bool _maximizado;
        /// <summary>
        /// The current screen, always 0 to 5. It selects both the screen name and the readings
        /// shown in AtualizaDisplay.
        /// </summary>
        private int _tela;
        private readonly string _token;
        #endregion

        #region Construtor(es)
        /// <summary>
        /// Builds the panel from the token and alias only. Equipamento receives this panel in both
        /// constructors.
        /// </summary>
        public Painel(Form principal, string token, string alias)
        {
            InitializeComponent();
            _principal = principal;
            _token = token;
            _equipamento = new Equipamento(this, token, alias);
        }

        /// <summary>
        /// Passes the full meter setup, given as strings, on to Equipamento unchanged.
        /// </summary>
        public Painel(Form principal, string token, string alias, string modbus, string nome, string id, string minimo, string maximo)
        {
            InitializeComponent();
            _principal = principal;
            _token = token;
            _equipamento = new Equipamento(this, token, alias, modbus, nome, id, minimo, maximo);
        }
        #endregion

        #region Métodos
        private void Painel_Load(object sender, EventArgs e)
        {
            // Starts on screen 0, the phase voltages. From then on AtualizaDisplay sets the screen
            // name from _tela.
            _tela = 0;
            // The form has no border, so a height of 198 means the full layout that Maximiza sets.
            // Minimiza sets a height of 36.
            if (Size.Height == 198)
            {
                _maximizado = true;
            }
            else
            {
                _maximizado = false;
            }
        }

        private void Painel_Paint(object sender, PaintEventArgs e)
        {
            // The flag set by Minimiza and Maximiza picks the border: width 0 for the full layout,
            // width 1 for the 130x36 strip.
            if (_maximizado)
            {
                ControlPaint.DrawBorder(e.Graphics, ClientRectangle, Color.FromArgb(35, 91, 123), 0, ButtonBorderStyle.Solid, Color.FromArgb(35, 91, 123), 0, ButtonBorderStyle.Solid, Color.FromArgb(35, 91, 123), 0, ButtonBorderStyle.Solid, Color.FromArgb(35, 91, 123), 0, ButtonBorderStyle.Solid);
            }
            else
            {
                ControlPaint.DrawBorder(e.Graphics, ClientRectangle, Color.FromArgb(35, 91, 123), 1, ButtonBorderStyle.Solid, Color.FromArgb(35, 91, 123), 1, ButtonBorderStyle.Solid, Color.FromArgb(35, 91, 123), 1, ButtonBorderStyle.Solid, Color.FromArgb(35, 91, 123), 1, ButtonBorderStyle.Solid);
            }
        }

        // Minimiza a janela
        public void Minimiza()
        {
            buttonCima.Visible = false;
            buttonBaixo.Visible = false;
            labelTela.Visible = false;
            // labelDisplay1 fills the whole 130x36 form. labelDisplay2 to 4 sit at y 60 and below,
            // past the 36-pixel height, so only the first reading stays visible.
            labelDisplay1.Location = new Point(0, 0);
            labelDisplay1.Size = new Size(130, 36);
            BackgroundImage = null;
            Size = new Size(130, 36);
            // Painel_Paint reads this flag to draw the 1-pixel border.
            _maximizado = false;
        }

        // Maximiza a janela
        public void Maximiza()
        {
            // A height of 198 matches the check in Painel_Load. Only labelDisplay1 is moved
            // back, because Minimiza never moves the other labels.
            Size = new Size(198, 198);
            BackgroundImage = Properties.Resources.Sentron;
            labelDisplay1.Location = new Point(20, 30);
            labelDisplay1.Size = new Size(110, 24);
            buttonCima.Visible = true;
            buttonBaixo.Visible = true;
            labelTela.Visible = true;
            // Painel_Paint reads this flag to draw the width-0 border.
            _maximizado = true;
        }

        public void AtualizaParametros(string modbus, string nome, string id)
        {
            // The principal form's AtualizaEquipamento is found by name at run time. It receives
            // the alias, the current name and the new name and id, so it must run before the next
            // lines overwrite Nome.
            _principal.GetType().InvokeMember("AtualizaEquipamento", BindingFlags.InvokeMethod, null, _principal, new object[] { _equipamento.Alias, _equipamento.Nome, nome, id });
            _equipamento.Modbus = modbus;
            _equipamento.Nome = nome;
            // In TCP mode Id is the meter's IP address, which the TCP driver must be given anew.
            _equipamento.Id = id;
            if (modbus == "TCP")
            {
                _equipamento.AtualizaModbusTCP();
            }
        }
        #endregion

        #region LeEquipamento()
        /// <summary>
        /// Returns true only when Equipamento.LeEquipamento returns true without throwing. Any
        /// exception becomes false, and its message goes only to the console.
        /// </summary>
        public bool LeEquipamento()
        {
            bool equipamentoOk;
            try
            {
                equipamentoOk = _equipamento.LeEquipamento();
            }
            catch (Exception erro)
            {
                equipamentoOk = false;
                Console.WriteLine(erro.Message);
            }
            return equipamentoOk;
        }

        /// <summary>
        /// Decimals shrink as the value grows: below 10 two places, below 100 one, otherwise none,
        /// rounded. For example 3.456 shows "3.46", 12.34 shows "12.3" and 230.6 shows "231".
        /// </summary>
        private static string FormataValor(NumberFormatInfo nfi, double? valor)
        {
            if (valor < 10)
            {
                return String.Format(nfi, "{0:0.00}", valor);
            }
            if (valor < 100)
            {
                return String.Format(nfi, "{0:0.0}", valor);
            }
            return String.Format(nfi, "{0:0}", valor);
        }

        /// <summary>
        /// Shows screen _tela by naming it and filling the four lines from the meter values. When
        /// conectadoModbus is false, every line shows OFF instead. Exceptions, including those from
        /// Invoke, are only written to the console.
        /// </summary>
        public void AtualizaDisplay(bool conectadoModbus)
        {
            try
            {
                // A fixed "." separator gives readings like "3.46" on every machine.
                NumberFormatInfo nfi = new NumberFormatInfo();
                nfi.NumberDecimalSeparator = ".";
                // Invoke runs the block on the thread that owns the form and blocks the caller
                // until it finishes, so this method can be called from any thread.
                Invoke(new MethodInvoker(() => {
                    // The screen name is set in both branches, so it stays correct while
                    // disconnected.
                    string[] telas = { "V L-N", "V L-L", "A", "VA W var FP", "Hz", "Wh varh VAh" };
                    labelTela.Text = telas[_tela];
                    if (conectadoModbus)
                    {
                        switch (_tela)
                        {
                            // Tensões de fase
                            case 0:
                                labelDisplay1.Text = FormataValor(nfi, _equipamento.Endereco1);
                                labelDisplay2.Text = FormataValor(nfi, _equipamento.Endereco3);
                                labelDisplay3.Text = FormataValor(nfi, _equipamento.Endereco5);
                                labelDisplay4.Text = "";
                                break;
                            // Tensões de linha
                            case 1:
                                labelDisplay1.Text = FormataValor(nfi, _equipamento.Endereco7);
                                labelDisplay2.Text = FormataValor(nfi, _equipamento.Endereco9);
                                labelDisplay3.Text = FormataValor(nfi, _equipamento.Endereco11);
                                labelDisplay4.Text = "";
                                break;
                            // Correntes
                            case 2:
                                labelDisplay1.Text = FormataValor(nfi, _equipamento.Endereco13);
                                labelDisplay2.Text = FormataValor(nfi, _equipamento.Endereco15);
                                labelDisplay3.Text = FormataValor(nfi, _equipamento.Endereco17);
                                labelDisplay4.Text = "";
                                break;
                            // Potências totais e fator de potência
                            case 3:
                                labelDisplay1.Text = FormataValor(nfi, _equipamento.Endereco63);
                                labelDisplay2.Text = FormataValor(nfi, _equipamento.Endereco65);
                                labelDisplay3.Text = FormataValor(nfi, _equipamento.Endereco67);
                                labelDisplay4.Text = FormataValor(nfi, _equipamento.Endereco69);
                                break;
                            // Frequência
                            case 4:
                                labelDisplay1.Text = FormataValor(nfi, _equipamento.Endereco55);
                                labelDisplay2.Text = "";
                                labelDisplay3.Text = "";
                                labelDisplay4.Text = "";
                                break;
                            // Energias ativa, reativa e aparente
                            case 5:
                                labelDisplay1.Text = FormataValor(nfi, _equipamento.Endereco801);
                                labelDisplay2.Text = FormataValor(nfi, _equipamento.Endereco817);
                                labelDisplay3.Text = FormataValor(nfi, _equipamento.Endereco833);
                                labelDisplay4.Text = "";
                                break;
                        }
                    }
                    else
                    {
                        // All four lines show OFF on every screen, including lines that a
                        // connected screen would leave blank.
                        labelDisplay1.Text = "OFF";
                        labelDisplay2.Text = "OFF";
                        labelDisplay3.Text = "OFF";
                        labelDisplay4.Text = "OFF";
                    }
                }));
            }
            catch (Exception erro)
            {
                Console.WriteLine(erro.Message);
            }
        }

        /// <summary>
        /// Exceptions are written to the console only, and the caller gets no sign that anything
        /// failed.
        /// </summary>
        public void GravaOcorrencias()
        {
            try
            {
                _equipamento.GravaOcorrencias();
            }
            catch (Exception erro)
            {
                Console.WriteLine(erro.Message);
            }
        }

        /// <summary>
        /// As with GravaOcorrencias, exceptions are only written to the console and the caller is
        /// not told.
        /// </summary>
        public void UpaRegistros()
        {
            try
            {
                _equipamento.UpaRegistros();
            }
            catch (Exception erro)
            {
                Console.WriteLine(erro.Message);
            }
        }
        #endregion

        #region Eventos
        /// <summary>
        /// Forwards the token passed in, not the stored _token, together with the alias. The
        /// principal form's ExcluiEquipamento is resolved by name at run time.
        /// </summary>
        public void ExcluiEquipamento(string token)
        {
            _principal.GetType().InvokeMember("ExcluiEquipamento", BindingFlags.InvokeMethod, null, _principal, new object[] { _equipamento.Alias, token });
        }

        public void Fecha()
        {
            // Disposing closes the form and its controls. timerRegistro was created with
            // components, so it is disposed too and no further record is written.
            Dispose();
        }

        private void buttonCima_Click(object sender, EventArgs e)
        {
            // _tela stays in 0..5 and wraps, so going up from 0 gives 5.
            if (_tela > 0)
            {
                _tela--;
            }
            else
            {
                _tela = 5;
            }
            // The display is redrawn at once, so the new screen shows its own values immediately.
            AtualizaDisplay(_equipamento.ChecaConexaoModbus());
        }

        // Muda de tela para baixo
        private void buttonBaixo_Click(object sender, EventArgs e)
        {
            // Going down from 5 wraps to 0.
            if (_tela < 5)
            {
                _tela++;
            }
            else
            {
                _tela = 0;
            }
            AtualizaDisplay(_equipamento.ChecaConexaoModbus());
        }

        private void configuraçõesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Config nvConfig = new Config(this, _equipamento.Alias);
            nvConfig.ShowDialog();
        }

        // Deleta o equipamento
        private void excluirToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The dialog gets the stored _token, not a new one.
            Confirmacao nvConfirmacao = new Confirmacao(this, _token);
            nvConfirmacao.ShowDialog();
        }

        /// <summary>
        /// Fires every 300000 ms, which is five minutes. A record is written only while the Modbus
        /// connection is up, so time spent disconnected leaves no record. Exceptions are only
        /// written to the console, and the timer keeps ticking.
        /// </summary>
        private void timerRegistro_Tick(object sender, EventArgs e)
        {
            try
            {
                if (_equipamento.ChecaConexaoModbus()) _equipamento.GravaRegistro();
            }
            catch (Exception erro)
            {
                Console.WriteLine(erro.Message);
            }
        }
        #endregion
    }
}
