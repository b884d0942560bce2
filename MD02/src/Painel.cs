using System;
using System.Windows.Forms;

namespace MD02
{
    public partial class Painel : Form
    {
        // Componentes declarados

        #region

        private Form _principal;
        private Equipamento _equipamento;
        private string _token;

        #endregion

        // Construtores

        #region

        // Instancia o painel originalmente
        public Painel(Form principal, string token, string alias)
        {
            InitializeComponent();

            _principal = principal;
            // Kept for the confirmation dialog opened from the Excluir menu item.
            _token = token;

            _equipamento = new Equipamento(this, token, alias);
            PosicionaUmidade();
        }

        // Instancia o painel com parâmetros de configuração
        public Painel(Form principal, string token, string alias, string modbus, string nome, string id, string minimo, string maximo)
        {
            InitializeComponent();

            _principal = principal;
            _token = token;

            _equipamento = new Equipamento(this, token, alias, modbus, nome, id, minimo, maximo);
            PosicionaUmidade();
        }

        // Under Mono the humidity, first of the controls, is left behind the overlay when it is
        // made; it is placed again each time it takes its size from the value.
        private void PosicionaUmidade()
        {
            if (Type.GetType("Mono.Runtime") != null)
                labelUmidade.SizeChanged += delegate { labelUmidade.SendToBack(); labelUmidade.BringToFront(); };
        }

        #endregion

        // Métodos de manuseio de janela

        #region

        public void Minimiza()
        {

        }

        public void Maximiza()
        {

        }

        // Atualiza os parâmetros dos equipamentos no objeto "Principal"
        public void AtualizaParametros(string nome, string id)
        {
            // Chama o método para atualizar parâmetros do equipamento
            _principal.GetType().InvokeMember("AtualizaEquipamento", System.Reflection.BindingFlags.InvokeMethod, null, _principal, new object[] { _equipamento.Alias, _equipamento.Nome, nome, id });

            // Atualiza nas propriedades do painel
            _equipamento.Nome = nome;
            // Convert.ToByte throws for text that is not a number from 0 to 255. By then Principal
            // has already been updated and Nome already changed.
            _equipamento.Id = Convert.ToByte(id);
        }

        #endregion

        // Conexões

        #region

        // Lê o equipamento
        public bool LeEquipamento()
        {
            bool ok;

            try
            {
                ok = _equipamento.LeEquipamento();
            }
            catch (Exception erro)
            {
                // Any exception from the read counts as a failed read, so the caller only sees
                // false.
                ok = false;

                // Exibe a mensagem de erro no console
                Console.WriteLine(erro.Message);
            }

            return ok;
        }

        // Atualiza os valores no display
        public void AtualizaDisplay(bool conectadoModbus)
        {
            try
            {
                // Invoke runs the label updates on the thread that owns the form, so callers on
                // other threads can use this method. Once the form is disposed, Invoke throws and
                // the catch below only logs it.
                Invoke((MethodInvoker)delegate
                {
                    // Atualiza os valores apresentados nas labels
                    if (conectadoModbus)
                    {
                        string temperatura = _equipamento.Endereco1.ToString(), umidade = _equipamento.Endereco2.ToString();

                        // temperatura
                        if (_equipamento.Endereco1 < 100)
                        {
                            // The raw register value is shown with a comma before its last digit,
                            // so 57 shows as "5,7 °C", 253 as "25,3 °C" and 1012 as "101,2 °C".
                            // Below 100 the value is formatted whole, as it may be one digit or
                            // signed: 5 shows as "0,5 °C" and -2 as "-0,2 °C".
                            labelTemperatura.Text = string.Format("{0:0','0} °C", _equipamento.Endereco1);
                        }
                        else if (_equipamento.Endereco1 < 1000)
                        {
                            labelTemperatura.Text = string.Format("{0}{1},{2} °C", temperatura[0], temperatura[1], temperatura[2]);
                        }
                        else
                        {
                            labelTemperatura.Text = string.Format("{0}{1}{2},{3} °C", temperatura[0], temperatura[1], temperatura[2], temperatura[3]);
                        }

                        // umidade
                        if (_equipamento.Endereco2 < 100)
                        {
                            // Humidity follows the same rule, so 455 shows as "45,5%".
                            labelUmidade.Text = string.Format("{0:0','0}%", _equipamento.Endereco2);
                        }
                        else if (_equipamento.Endereco2 < 1000)
                        {
                            labelUmidade.Text = string.Format("{0}{1},{2}%", umidade[0], umidade[1], umidade[2]);
                        }
                        else
                        {
                            labelUmidade.Text = string.Format("{0}{1}{2},{3}%", umidade[0], umidade[1], umidade[2], umidade[3]);
                        }
                    }
                    else
                    {
                        // Without a connection, both labels show a dash instead of the last
                        // values.
                        labelTemperatura.Text = "-";
                        labelUmidade.Text = "-";
                    }
                });
            }
            catch (Exception erro)
            {
                // Exibe a mensagem de erro no console
                Console.WriteLine(erro.Message);
            }
        }
        #endregion

        // Ocorrências

        #region

        // Registra ocorrências modbus para relatório
        public void GravaOcorrencias()
        {
            try
            {
                // Errors are written to the console only, so callers get no sign of failure.
                _equipamento.GravaOcorrencias();
            }
            catch (Exception erro)
            {
                // Exibe a mensagem de erro no console
                Console.WriteLine(erro.Message);
            }
        }

        // Atualiza registros de conexão
        public void UpaRegistros()
        {
            try
            {
                _equipamento.UpaRegistros();
            }
            catch (Exception erro)
            {
                // Exibe a mensagem de erro no console
                Console.WriteLine(erro.Message);
            }
        }
        #endregion

        // Excluir

        #region

        //Exclui um equipamento da tela e do data base
        public void ExcluiEquipamento(string token)
        {
            // Chama o método para excluir equipamento
            _principal.GetType().InvokeMember("ExcluiEquipamento", System.Reflection.BindingFlags.InvokeMethod, null, _principal, new object[] { _equipamento.Alias, token });
        }

        //Fecha a tela
        public void Fecha()
        {
            // Dispose also releases the designer components, including timerRegistro, so no
            // further record ticks follow.
            Dispose();
        }

        #endregion

        // Eventos

        #region

        #region

        // ClickEvents
        private void buttonTemperatura_Click(object sender, EventArgs e)
        {
            // The temperature icon, the humidity icon and the menu item all open this same screen.
            // ShowDialog blocks this panel's UI until Config closes.
            Config tela = new Config(this, _equipamento.Alias);
            tela.ShowDialog();
            tela.Dispose();
        }

        private void buttonUmidade_Click(object sender, EventArgs e)
        {
            Config tela = new Config(this, _equipamento.Alias);
            tela.ShowDialog();
            tela.Dispose();
        }

        private void configuraçõesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Config tela = new Config(this, _equipamento.Alias);
            tela.ShowDialog();
            tela.Dispose();
        }

        //Chama método para excluir equipamento
        private void excluirToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The site token given to this panel is handed to the confirmation dialog.
            Confirmacao tela = new Confirmacao(this, _token);
            tela.ShowDialog();
            tela.Dispose();
        }

        #endregion

        // TickEvents
        private void timerRegistro_Tick(object sender, EventArgs e)
        {
            // This timer runs on the UI thread every 300000 ms (five minutes). A record is written
            // only when the connection check returns true, and any exception is logged so later
            // ticks still run.
            try
            {
                // Se o equipamento estiver conectado...
                if (_equipamento.ChecaConexaoModbus())
                {
                    // Grava o registro da conexão
                    _equipamento.GravaRegistro();
                }
            }
            catch (Exception erro)
            {
                // Exibe a mensagem de erro no console
                Console.WriteLine(erro.Message);
            }
        }

        #endregion
    }
}
