/*
 * Shows one piece of equipment as a small borderless panel: two text lines, four LED images and a
 * menu button that steps through three views. The panel builds its own Equipamento from the
 * constructor arguments. Reading, occurrence recording and register upload go to that object, and
 * any exception is caught and printed to the console. AtualizaDisplay turns the Equipamento values
 * into label text and LED images on the UI thread. Minimiza and Maximiza swap between a 130x36 and
 * a 198x198 layout and set the flag that Painel_Paint reads. Name, ID and deletion changes go to
 * the main form by reflection, and a five-minute timer records a register whenever the Modbus
 * check passes.
 */
using System;
using System.Windows.Forms;
using System.Reflection;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;

namespace TAC90
{
    /// <summary>
    /// Painel de display do indicador.
    /// </summary>
    public class Painel : Form
    {
        /// <summary>
        /// Main form, reached only through InvokeMember by method name. If AtualizaEquipamento or
        /// ExcluiEquipamento is renamed or given another signature there, this still compiles but
        /// fails when called.
        /// </summary>
        readonly Form _principal;
        /// <summary>
        /// Created in the constructor and never replaced; every reading, record and displayed value
        /// comes from it.
        /// </summary>
        readonly Equipamento _equipamento;

        /// <summary>
        /// True in the 198x198 layout and false in the 130x36 one. Painel_Paint uses it to pick a
        /// border width of 0 or 1 pixel.
        /// </summary>
        bool _maximizado;
        /// <summary>
        /// Index of the current view: 0 shows reference and measured flow, 1 shows difference and
        /// pump, and 2 shows the totalizer. buttonMenu_Click keeps it in the range 0 to 2.
        /// </summary>
        int _tela;
        /// <summary>
        /// Kept only so it can be handed to the confirmation dialog when the user chooses Excluir.
        /// </summary>
        readonly string _token;

        private IContainer components;
        private System.Windows.Forms.Timer timerRegistro;
        private Label labelCima;
        private PictureBox buttonMenu;
        private Label labelBaixo;
        private PictureBox pictureBoxLED1;
        private PictureBox pictureBoxLED2;
        private PictureBox pictureBoxLED3;
        private PictureBox pictureBoxLED4;
        private PainelTransparente painelTransparente;
        private ContextMenuStrip contextMenuStrip;
        private ToolStripMenuItem configuraçõesToolStripMenuItem;
        private ToolStripMenuItem excluirToolStripMenuItem;

        /// <summary>
        /// Cria um painel de exibição.
        /// </summary>
        /// <param name="principal">Formulário principal.</param>
        /// <param name="token">Token do equipamento.</param>
        /// <param name="alias">Nome do container no banco de dados.</param>
        public Painel(Form principal, string token, string alias)
        {
            // The controls are created before the Equipamento, so the panel passed to it as this
            // already has its labels and LEDs.
            InitializeComponent();
            _principal = principal;
            _token = token;
            _equipamento = new Equipamento(this, token, alias);
        }

        /// <summary>
        /// Cria um painel de exibição.
        /// </summary>
        /// <param name="principal">Formulário principal.</param>
        /// <param name="token">Token do equipamento.</param>
        /// <param name="alias">Nome do container no banco de dados.</param>
        /// <param name="modbus">Endereço MODBUS do equipamento. Valores válidos: Um número de 1 a 31.</param>
        /// <param name="nome">Nome do equipamento que será exibido no sistema.</param>
        /// <param name="id">ID do Sap.</param>
        /// <param name="minimo">Velocidade mínima de operação da bomba.</param>
        /// <param name="maximo">Velocidade máxima de operação da bomba.</param>
        public Painel(Form principal, string token, string alias, string modbus, string nome, string id, string minimo, string maximo)
        {
            InitializeComponent();
            _principal = principal;
            _token = token;
            // The Modbus address, name, ID and speed limits are passed on unchanged as strings.
            _equipamento = new Equipamento(this, token, alias, modbus, nome, id, minimo, maximo);
        }

        private void Painel_Load(object sender, EventArgs e)
        {
            _tela = 0;

            // With no window border, Size equals the 198x198 ClientSize set in
            // InitializeComponent, so a height of 198 means the full layout. Any other height,
            // such as the 36 set by Minimiza, means the compact one. This runs only once, on the
            // first load.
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
            if (_maximizado)
            {
                // All widths are 0 here, so nothing is drawn and the background image fills the
                // edges. In the compact layout below, a 1-pixel line in the same color outlines
                // the panel.
                ControlPaint.DrawBorder(e.Graphics, ClientRectangle, Color.FromArgb(78, 141, 178), 0, ButtonBorderStyle.Solid,
                                                                 Color.FromArgb(78, 141, 178), 0, ButtonBorderStyle.Solid,
                                                                 Color.FromArgb(78, 141, 178), 0, ButtonBorderStyle.Solid,
                                                                 Color.FromArgb(78, 141, 178), 0, ButtonBorderStyle.Solid);
            }
            else
            {
                ControlPaint.DrawBorder(e.Graphics, ClientRectangle, Color.FromArgb(78, 141, 178), 1, ButtonBorderStyle.Solid,
                                                                 Color.FromArgb(78, 141, 178), 1, ButtonBorderStyle.Solid,
                                                                 Color.FromArgb(78, 141, 178), 1, ButtonBorderStyle.Solid,
                                                                 Color.FromArgb(78, 141, 178), 1, ButtonBorderStyle.Solid);
            }
        }

        /// <summary>
        /// Minimiza o painel de exibição.
        /// Reduz o painel para um tamanho minimo e esconde os elementos externos.
        /// </summary>
        public void Minimiza()
        {
            // The menu button is hidden so the view cannot be changed in compact mode. The LED
            // boxes keep their positions at x=141, which lies outside the new 130-pixel width, so
            // they are clipped rather than hidden.
            buttonMenu.Visible = false;
            labelCima.Location = new Point(0, 0);
            labelBaixo.Location = new Point(0, 19);
            labelCima.Size = new Size(130, 17);
            labelBaixo.Size = new Size(130, 17);
            BackgroundImage = null;
            Size = new Size(130, 36);

            // The flag must be set before Refresh, because Painel_Paint reads it to choose the
            // border width.
            _maximizado = false;
            Refresh();
        }

        /// <summary>
        /// Maximiza o painel de exibição.
        /// Retorna a tela para o modo normal.
        /// </summary>
        public void Maximiza()
        {
            // These sizes and positions match the values set in InitializeComponent, so the
            // compact layout is fully undone.
            Size = new Size(198, 198);
            BackgroundImage = Properties.Resources.TAC90;
            labelCima.Location = new Point(31, 37);
            labelBaixo.Location = new Point(31, 56);
            labelCima.Size = new Size(139, 17);
            labelBaixo.Size = new Size(139, 17);
            buttonMenu.Visible = true;

            _maximizado = true;
            Refresh();
        }

        /// <summary>
        /// Faz a requisição de valores alterados ao formulário principal.
        /// </summary>
        /// <param name="nome">Nome do equipamento.</param>
        /// <param name="id">Código SAP.</param>
        public void AtualizaParametros(string nome, string id)
        {
            // The main form gets the alias, the current name still held by _equipamento and the
            // new name and ID. For that reason this call must stay before Nome is reassigned
            // below.
            _principal.GetType().InvokeMember("AtualizaEquipamento", BindingFlags.InvokeMethod, null, _principal, new object[] { _equipamento.Alias, _equipamento.Nome, nome, id });

            _equipamento.Nome = nome;
            // Convert.ToByte accepts only decimal text from 0 to 255; a null string gives 0, and
            // other text throws. This happens after the main form has already been updated.
            _equipamento.Id = Convert.ToByte(id);
        }

        /// <summary>
        /// Realiza processo de lêitura dos dados do equipamento.
        /// </summary>
        /// <returns>Retorna verdadeiro ou falso caso conclua o processo com sucesso ou falha.</returns>
        public bool LeEquipamento()
        {
            // Every exception becomes false, with its message written to the console. Callers can
            // only tell connected from not connected.
            bool conectado;
            try
            {
                conectado = _equipamento.LeEquipamento();
            }
            catch (Exception erro)
            {
                conectado = false;
                Console.WriteLine(erro.Message);
            }

            return conectado;
        }

        /// <summary>
        /// Atualiza os valores exibidos na tela.
        /// Verifica quais valores devem ser exibidos e atualiza na tela, atualiza o estilo dos leds com base na rotação da bomba.
        /// </summary>
        /// <param name="conectadoModbus">Status da conexão MODBUS.</param>
        public void AtualizaDisplay(bool conectadoModbus)
        {
            try
            {
                // Endereco13 is converted to Int32 and read as bits, with index 0 being the least
                // significant bit. Bits 8, 9 and 10 drive LEDs 2, 3 and 4. For example, 1280 (1024
                // + 256) has bits 8 and 10 set, so LED2 and LED4 light up and LED3 stays off.
                BitArray bits = new BitArray(new[] { Convert.ToInt32(_equipamento.Endereco13) });
                bool[] leds = { bits[8], bits[9], bits[10] };

                // Invoke runs the block on the thread that owns the panel and waits for it to
                // finish, so this method can be called from a worker thread. Exceptions thrown
                // inside the block, or by Invoke when the handle does not exist yet, reach the
                // outer catch.
                Invoke(new MethodInvoker(() => {
                    if (conectadoModbus)
                    {
                        // LED1 only reflects the connection. It is blue whenever Modbus is
                        // connected, whatever the bits say.
                        pictureBoxLED1.BackgroundImage = Properties.Resources.Azul;

                        if (leds[0])
                        {
                            pictureBoxLED2.BackgroundImage = Properties.Resources.Azul;

                        }
                        else
                        {
                            pictureBoxLED2.BackgroundImage = Properties.Resources.Desligado;
                        }

                        if (leds[1])
                        {
                            pictureBoxLED3.BackgroundImage = Properties.Resources.Azul;

                        }
                        else
                        {
                            pictureBoxLED3.BackgroundImage = Properties.Resources.Desligado;
                        }

                        if (leds[2])
                        {
                            pictureBoxLED4.BackgroundImage = Properties.Resources.Azul;
                        }
                        else
                        {
                            pictureBoxLED4.BackgroundImage = Properties.Resources.Desligado;
                        }

                        // The alignment is reset on every update because view 2 switches
                        // labelBaixo to right alignment.
                        labelBaixo.TextAlign = ContentAlignment.MiddleCenter;

                        switch (_tela)
                        {
                            case 0: // SP e PV

                                // Values below 10 get two decimals and the rest one, so the text
                                // keeps about the same width. pt-BR formatting uses a comma, so
                                // 9.87 shows as "9,87" and 12.3 shows as "12,3".
                                if (_equipamento.Endereco1 < 10)
                                {
                                    labelCima.Text = "Ref >  " + string.Format(CultureInfo.GetCultureInfo("pt-BR"), "{0:0.00}", _equipamento.Endereco1) + "  t/h";
                                }
                                else
                                {
                                    labelCima.Text = "Ref >  " + string.Format(CultureInfo.GetCultureInfo("pt-BR"), "{0:0.0}", _equipamento.Endereco1) + "  t/h";
                                }

                                if (_equipamento.Endereco3 < 10)
                                {
                                    labelBaixo.Text = "Med >  " + string.Format(CultureInfo.GetCultureInfo("pt-BR"), "{0:0.00}", _equipamento.Endereco3) + "  t/h";
                                }
                                else
                                {
                                    labelBaixo.Text = "Med >  " + string.Format(CultureInfo.GetCultureInfo("pt-BR"), "{0:0.0}", _equipamento.Endereco3) + "  t/h";
                                }
                                break;
                            case 1: // ERRO e BOMBA

                                // The padding shrinks as the number grows to keep the percent sign
                                // in place. At 100 or more the value is rounded to an integer and
                                // a literal comma is added, so 150.4 shows as "Dif    150,   % ".
                                if (_equipamento.Endereco5 < 10)
                                {
                                    labelCima.Text = "Dif     " + string.Format(CultureInfo.GetCultureInfo("pt-BR"), "{0:0.0}", _equipamento.Endereco5) + "   % ";
                                }
                                else if (_equipamento.Endereco5 < 100)
                                {
                                    labelCima.Text = "Dif    " + string.Format(CultureInfo.GetCultureInfo("pt-BR"), "{0:0.0}", _equipamento.Endereco5) + "   % ";
                                }
                                else
                                {
                                    labelCima.Text = "Dif    " + string.Format(CultureInfo.GetCultureInfo("pt-BR"), "{0:0}", _equipamento.Endereco5) + ",   % ";
                                }

                                if (_equipamento.Endereco7 < 10)
                                {
                                    labelBaixo.Text = "Bomba   " + string.Format(CultureInfo.GetCultureInfo("pt-BR"), "{0:0.0}", _equipamento.Endereco7) + "   % ";
                                }
                                else if (_equipamento.Endereco7 < 100)
                                {
                                    labelBaixo.Text = "Bomba  " + string.Format(CultureInfo.GetCultureInfo("pt-BR"), "{0:0.0}", _equipamento.Endereco7) + "   % ";
                                }
                                else
                                {
                                    labelBaixo.Text = "Bomba  " + string.Format(CultureInfo.GetCultureInfo("pt-BR"), "{0:0}", _equipamento.Endereco7) + ",   % ";
                                }

                                break;
                            case 2: // TOTALIZADOR
                                // Only this view right-aligns the lower line; the line above
                                // resets it for the other views.
                                labelBaixo.TextAlign = ContentAlignment.MiddleRight;

                                labelCima.Text = "   Totalizador  ";
                                // Endereco9 is converted to double first, so the sum with
                                // Endereco11 is done in double precision. The result is shown with
                                // one decimal and a pt-BR comma.
                                labelBaixo.Text = string.Format(CultureInfo.GetCultureInfo("pt-BR"), "{0:0.0}", Convert.ToDouble(_equipamento.Endereco9) + _equipamento.Endereco11) + " t";
                                break;
                        }
                    }
                    else
                    {
                        // When disconnected, all four LEDs are turned off, LED1 included, and the
                        // view index has no effect.
                        pictureBoxLED1.BackgroundImage = Properties.Resources.Desligado;
                        pictureBoxLED2.BackgroundImage = Properties.Resources.Desligado;
                        pictureBoxLED3.BackgroundImage = Properties.Resources.Desligado;
                        pictureBoxLED4.BackgroundImage = Properties.Resources.Desligado;
                        labelCima.Text = "  DESCONECTADO  ";
                        labelBaixo.Text = "";
                    }
                }));
            }
            catch (Exception erro)
            {
                // A failure here leaves the display as it was and is only printed to the console.
                Console.WriteLine(erro.Message);
            }
        }

        /// <summary>
        /// Grava as ocorrências do equipamento.
        /// </summary>
        public void GravaOcorrencias()
        {
            try
            {
                // Exceptions from recording are swallowed and printed, so the caller never learns
                // whether it worked.
                _equipamento.GravaOcorrencias();
            }
            catch (Exception erro)
            {
                Console.WriteLine(erro.Message);
            }
        }

        /// <summary>
        /// Inicia o processo de atualziação dos registros gravados no banco de dados.
        /// </summary>
        public void UpaRegistros()
        {
            try
            {
                // Works like GravaOcorrencias: failures are only printed, and no result is
                // returned.
                _equipamento.UpaRegistros();
            }
            catch (Exception erro)
            {
                Console.WriteLine(erro.Message);
            }
        }

        /// <summary>
        /// Envia requisição para fechar o painel e deletar as informações no formulário principal.
        /// </summary>
        public void ExcluiEquipamento(string token)
        {
            // The typed token goes to the main form unchanged, together with the alias. The panel
            // does not compare it with _token itself.
            _principal.GetType().InvokeMember("ExcluiEquipamento", BindingFlags.InvokeMethod, null, _principal, new object[] { _equipamento.Alias, token });
        }

        /// <summary>
        /// Fecha o painel.
        /// </summary>
        public void Fecha()
        {
            // Disposing the form also disposes components, which stops timerRegistro from ticking
            // for a closed panel.
            Dispose();
        }

        /// <summary>
        /// Troca as informações apresetadas na tela manualmente.
        /// </summary>
        private void buttonMenu_Click(object sender, EventArgs e)
        {
            // Cycles 0, 1, 2 and back to 0.
            if (_tela < 2)
            {
                _tela++;
            }
            else
            {
                _tela = 0;
            }

            // Redraws right away with a fresh connection check instead of waiting for the next
            // external update. Here Invoke is already on the UI thread and runs the block
            // directly.
            AtualizaDisplay(_equipamento.ChecaConexaoModbus());
        }

        /// <summary>
        /// Abre tela de alteração de nome e ID.
        /// </summary>
        private void configuraçõesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // ShowDialog blocks until the dialog is closed. A modal form is not disposed when it
            // closes, so it is disposed explicitly.
            Config tela = new Config(this, _equipamento.Alias);
            tela.ShowDialog();
            tela.Dispose();
        }

        /// <summary>
        /// Abre tela de confirmação com o token do equipamento para excluí-lo.
        /// </summary>
        private void excluirToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The dialog gets this panel and the equipment token. It is disposed explicitly after
            // closing, as above.
            Confirmacao dialogo = new Confirmacao(this, _token);
            dialogo.ShowDialog();
            dialogo.Dispose();
        }

        // GERAL

        /// <summary>
        /// Grava registros no banco de dados a cada cinco minutos.
        /// </summary>
        private void timerRegistro_Tick(object sender, EventArgs e)
        {
            try
            {
                // WinForms timer ticks run on the UI thread, so the panel does not respond while
                // GravaRegistro runs. Nothing is recorded while Modbus is disconnected, and that
                // tick is simply skipped.
                if (_equipamento.ChecaConexaoModbus())
                {
                    _equipamento.GravaRegistro();
                }
            }
            catch (Exception erro)
            {
                Console.WriteLine(erro.Message);
            }
        }

        /// <summary>
        /// components owns timerRegistro and contextMenuStrip, so both are released here. The base
        /// call disposes the child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The timer is enabled here with 300000 ms (five minutes), so it starts ticking as soon as
        /// the panel is constructed. painelTransparente is added first, which puts it on top of the
        /// z-order; it fills the form and carries the right-click menu with Configurações and
        /// Excluir.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(Painel));
            timerRegistro = new System.Windows.Forms.Timer(components);
            labelCima = new Label();
            buttonMenu = new PictureBox();
            labelBaixo = new Label();
            pictureBoxLED1 = new PictureBox();
            pictureBoxLED2 = new PictureBox();
            pictureBoxLED3 = new PictureBox();
            pictureBoxLED4 = new PictureBox();
            painelTransparente = new PainelTransparente();
            contextMenuStrip = new ContextMenuStrip(components);
            configuraçõesToolStripMenuItem = new ToolStripMenuItem();
            excluirToolStripMenuItem = new ToolStripMenuItem();
            ((ISupportInitialize)buttonMenu).BeginInit();
            ((ISupportInitialize)pictureBoxLED1).BeginInit();
            ((ISupportInitialize)pictureBoxLED2).BeginInit();
            ((ISupportInitialize)pictureBoxLED3).BeginInit();
            ((ISupportInitialize)pictureBoxLED4).BeginInit();
            contextMenuStrip.SuspendLayout();
            SuspendLayout();

            // timerRegistro
            timerRegistro.Enabled = true;
            timerRegistro.Interval = 300000;
            timerRegistro.Tick += timerRegistro_Tick;

            // labelCima
            labelCima.BackColor = Color.Transparent;
            labelCima.Font = new Font("Register", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            labelCima.Location = new Point(31, 37);
            labelCima.Name = "labelCima";
            labelCima.Size = new Size(139, 17);
            labelCima.TabIndex = 1;
            labelCima.TextAlign = ContentAlignment.MiddleCenter;

            // buttonMenu
            buttonMenu.BackColor = Color.Transparent;
            buttonMenu.Cursor = Cursors.Hand;
            buttonMenu.Location = new Point(26, 134);
            buttonMenu.Name = "buttonMenu";
            buttonMenu.Size = new Size(28, 28);
            buttonMenu.TabIndex = 4;
            buttonMenu.TabStop = false;
            buttonMenu.Click += buttonMenu_Click;

            // labelBaixo
            labelBaixo.BackColor = Color.Transparent;
            labelBaixo.Font = new Font("Register", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            labelBaixo.Location = new Point(31, 56);
            labelBaixo.Name = "labelBaixo";
            labelBaixo.Size = new Size(139, 17);
            labelBaixo.TabIndex = 2;
            labelBaixo.TextAlign = ContentAlignment.MiddleCenter;

            // pictureBoxLED1
            pictureBoxLED1.BackColor = Color.Transparent;
            pictureBoxLED1.BackgroundImage = Properties.Resources.Desligado;
            pictureBoxLED1.BackgroundImageLayout = ImageLayout.Stretch;
            pictureBoxLED1.Location = new Point(141, 110);
            pictureBoxLED1.Name = "pictureBoxLED1";
            pictureBoxLED1.Size = new Size(16, 16);
            pictureBoxLED1.TabIndex = 14;
            pictureBoxLED1.TabStop = false;

            // pictureBoxLED2
            pictureBoxLED2.BackColor = Color.Transparent;
            pictureBoxLED2.BackgroundImage = Properties.Resources.Desligado;
            pictureBoxLED2.BackgroundImageLayout = ImageLayout.Stretch;
            pictureBoxLED2.Location = new Point(141, 131);
            pictureBoxLED2.Name = "pictureBoxLED2";
            pictureBoxLED2.Size = new Size(16, 16);
            pictureBoxLED2.TabIndex = 15;
            pictureBoxLED2.TabStop = false;

            // pictureBoxLED3
            pictureBoxLED3.BackColor = Color.Transparent;
            pictureBoxLED3.BackgroundImage = Properties.Resources.Desligado;
            pictureBoxLED3.BackgroundImageLayout = ImageLayout.Stretch;
            pictureBoxLED3.Location = new Point(141, 153);
            pictureBoxLED3.Name = "pictureBoxLED3";
            pictureBoxLED3.Size = new Size(16, 16);
            pictureBoxLED3.TabIndex = 16;
            pictureBoxLED3.TabStop = false;

            // pictureBoxLED4
            pictureBoxLED4.BackColor = Color.Transparent;
            pictureBoxLED4.BackgroundImage = Properties.Resources.Desligado;
            pictureBoxLED4.BackgroundImageLayout = ImageLayout.Stretch;
            pictureBoxLED4.Location = new Point(141, 174);
            pictureBoxLED4.Name = "pictureBoxLED4";
            pictureBoxLED4.Size = new Size(16, 16);
            pictureBoxLED4.TabIndex = 17;
            pictureBoxLED4.TabStop = false;

            // painelTransparente
            painelTransparente.ContextMenuStrip = contextMenuStrip;
            painelTransparente.Dock = DockStyle.Fill;
            painelTransparente.Location = new Point(0, 0);
            painelTransparente.Name = "painelTransparente";
            painelTransparente.Size = new Size(198, 198);
            painelTransparente.TabIndex = 0;

            // contextMenuStrip
            contextMenuStrip.Items.AddRange(new ToolStripItem[] { configuraçõesToolStripMenuItem, excluirToolStripMenuItem });
            contextMenuStrip.Name = "contextMenuStrip1";
            contextMenuStrip.Size = new Size(152, 48);

            // configuraçõesToolStripMenuItem
            configuraçõesToolStripMenuItem.Name = "configuraçõesToolStripMenuItem";
            configuraçõesToolStripMenuItem.Size = new Size(151, 22);
            configuraçõesToolStripMenuItem.Text = "Configurações";
            configuraçõesToolStripMenuItem.Click += configuraçõesToolStripMenuItem_Click;

            // excluirToolStripMenuItem
            excluirToolStripMenuItem.Name = "excluirToolStripMenuItem";
            excluirToolStripMenuItem.Size = new Size(151, 22);
            excluirToolStripMenuItem.Text = "Excluir";
            excluirToolStripMenuItem.Click += excluirToolStripMenuItem_Click;

            // Painel
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.FromArgb(189, 239, 32);
            BackgroundImage = (Image)resources.GetObject("$this.BackgroundImage");
            ClientSize = new Size(198, 198);
            Controls.Add(painelTransparente);
            Controls.Add(pictureBoxLED4);
            Controls.Add(pictureBoxLED3);
            Controls.Add(pictureBoxLED2);
            Controls.Add(pictureBoxLED1);
            Controls.Add(labelBaixo);
            Controls.Add(labelCima);
            Controls.Add(buttonMenu);
            DoubleBuffered = true;
            FormBorderStyle = FormBorderStyle.None;
            Name = "Painel";
            Load += Painel_Load;
            Paint += Painel_Paint;
            ((ISupportInitialize)buttonMenu).EndInit();
            ((ISupportInitialize)pictureBoxLED1).EndInit();
            ((ISupportInitialize)pictureBoxLED2).EndInit();
            ((ISupportInitialize)pictureBoxLED3).EndInit();
            ((ISupportInitialize)pictureBoxLED4).EndInit();
            contextMenuStrip.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
