/*
 * Presents one device as a small borderless window: it owns an Equipamento, turns that object's
 * register values into two text lines on one of three screens, and lights four LED images from the
 * bits of one status register. Reading and drawing are separate public steps, and AtualizaDisplay
 * takes the connection state as an argument; the menu button gets it from ChecaConexaoModbus after
 * advancing _tela. _tela picks the screen and _maximizado picks the border width, and both persist
 * between updates. Minimiza and Maximiza switch between the 130 x 36 strip and the 198 x 198 dial
 * by moving and resizing the same two labels. Parameter changes and deletion are passed to the
 * owner form by reflection, and a five-minute timer writes a record while the Modbus link answers.
 */
using System;
using System.Windows.Forms;

namespace TFC
{
    /// <summary>
    /// Borderless panel for one device. Height 198 is the full dial with the background image and
    /// menu button. Height 36 is a two-line strip with neither.
    /// </summary>
    public class Painel : Form
    {
        /// <summary>
        /// Owner form. It is called only through reflection, so it must expose public methods named
        /// AtualizaEquipamento and ExcluiEquipamento.
        /// </summary>
        private readonly Form _principal;
        /// <summary>
        /// One per panel, created in the constructor with this panel passed in. Every register
        /// value shown on screen (the Endereco properties) is read from it at draw time, not cached
        /// here.
        /// </summary>
        private readonly Equipamento _equipamento;
        /// <summary>
        /// Read only by Painel_Paint to choose the border width. It is written by Painel_Load,
        /// Minimiza and Maximiza, so it reflects the last of those to run.
        /// </summary>
        private bool _maximizado;
        /// <summary>
        /// Screen index, always 0, 1 or 2. 0 is flow and partial, 1 is temperature and economy, 2
        /// is the running total.
        /// </summary>
        private int _tela;
        /// <summary>
        /// Kept only so the Excluir menu handler can hand it to the confirmation dialog.
        /// </summary>
        private readonly string _token;

        /// <summary>
        /// Owns timerRegistro and contextMenuStrip. Dispose(bool) releases it, which is what stops
        /// the timer.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private PictureBox pictureBoxLED4;
        private PictureBox pictureBoxLED3;
        private PictureBox pictureBoxLED2;
        private PictureBox pictureBoxLED1;
        private PictureBox buttonMenu;
        private Label labelCima;
        private Label labelBaixo;
        private Timer timerRegistro;
        private PainelTransparente painelTransparente;
        private ContextMenuStrip contextMenuStrip;
        private ToolStripMenuItem configuraçõesToolStripMenuItem;
        private ToolStripMenuItem excluirToolStripMenuItem;

        /// <summary>
        /// The short overload passes only token and alias on to Equipamento. InitializeComponent
        /// runs first, so every control exists before the readonly fields are set.
        /// </summary>
        public Painel(Form principal, string token, string alias)
        {
            InitializeComponent();
            _principal = principal;
            _token = token;
            // Passing this gives Equipamento a reference back to the panel that owns it.
            _equipamento = new Equipamento(this, token, alias);
        }

        /// <summary>
        /// The extra strings go straight to Equipamento; nothing is parsed here.
        /// </summary>
        public Painel(Form principal, string token, string alias, string modbus, string nome, string id, string minimo, string maximo)
        {
            InitializeComponent();
            _principal = principal;
            _token = token;
            // The same order as the short overload: controls first, then the owner and token, then
            // Equipamento with all eight strings.
            _equipamento = new Equipamento(this, token, alias, modbus, nome, id, minimo, maximo);
        }

        private void Painel_Load(object sender, EventArgs e)
        {
            // Every load starts on screen 0, flow and partial, whatever screen was last shown.
            _tela = 0;
            // 198 is the height Maximiza sets. Any other height at load is treated as the
            // minimised strip.
            if (Size.Height == 198)
            {
                // The designer sets ClientSize to 198 x 198 with no border, so Size equals
                // ClientSize and this branch is taken. If Minimiza runs before the form is first
                // shown, the height here is 36 and the flag stays false.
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
                // In the full view the border width is 0, so the background image reaches the
                // edge. The strip gets a 1-pixel orange border instead.
                ControlPaint.DrawBorder(e.Graphics, ClientRectangle,
                    System.Drawing.Color.FromArgb(255,132,0), 0, ButtonBorderStyle.Solid,
                    System.Drawing.Color.FromArgb(255, 132, 0), 0, ButtonBorderStyle.Solid,
                    System.Drawing.Color.FromArgb(255, 132, 0), 0, ButtonBorderStyle.Solid,
                    System.Drawing.Color.FromArgb(255, 132, 0), 0, ButtonBorderStyle.Solid);
            }
            else
            {
                // Both branches draw the same orange (255,132,0) on all four sides; only the width
                // changes. Here it is 1 pixel around the 130 x 36 strip.
                ControlPaint.DrawBorder(e.Graphics, ClientRectangle,
                    System.Drawing.Color.FromArgb(255, 132, 0), 1, ButtonBorderStyle.Solid,
                    System.Drawing.Color.FromArgb(255, 132, 0), 1, ButtonBorderStyle.Solid,
                    System.Drawing.Color.FromArgb(255, 132, 0), 1, ButtonBorderStyle.Solid,
                    System.Drawing.Color.FromArgb(255, 132, 0), 1, ButtonBorderStyle.Solid);
            }
        }

        /// <summary>
        /// The LED boxes sit at x = 141, outside the 130-pixel-wide strip, so they are clipped
        /// rather than hidden. The labels stack at y = 0 and y = 19, each 17 high, leaving a
        /// 2-pixel gap.
        /// </summary>
        public void Minimiza()
        {
            // The menu button is hidden because the 28 x 28 box at (26,134) would lie outside the
            // 36-pixel-high strip anyway. The labels shrink from 139 to 130 wide to match the
            // strip width.
            buttonMenu.Visible = false;
            labelCima.Location = new System.Drawing.Point(0, 0);
            labelBaixo.Location = new System.Drawing.Point(0, 19);
            labelCima.Size = new System.Drawing.Size(130, 17);
            labelBaixo.Size = new System.Drawing.Size(130, 17);
            // With no image, the form's BackColor (189,239,32) fills the strip behind the
            // transparent labels.
            BackgroundImage = null;
            // Height 36 is exactly 17 + 2 + 17, the two labels and the gap between them.
            Size = new System.Drawing.Size(130, 36);
            _maximizado = false;
        }

        public void Maximiza()
        {
            // Every value here repeats the designer's starting layout: labels at (31,37) and
            // (31,56), 139 wide, with the TFC image. A layout change in InitializeComponent must
            // be copied here, or the dial will look different after a minimise and maximise cycle.
            Size = new System.Drawing.Size(198, 198);
            BackgroundImage = Properties.Resources.TFC;
            labelCima.Location = new System.Drawing.Point(31, 37);
            labelBaixo.Location = new System.Drawing.Point(31, 56);
            labelCima.Size = new System.Drawing.Size(139, 17);
            labelBaixo.Size = new System.Drawing.Size(139, 17);
            buttonMenu.Visible = true;
            _maximizado = true;
        }

        public void AtualizaParametros(string nome, string id)
        {
            // The owner is called before the fields change, so it receives the old name alongside
            // the new name and id. If no matching public method exists, InvokeMember throws
            // MissingMethodException.
            _principal.GetType().InvokeMember("AtualizaEquipamento",
                System.Reflection.BindingFlags.Default | System.Reflection.BindingFlags.InvokeMethod,
                null,
                _principal,
                new object[] { _equipamento.Alias, _equipamento.Nome, nome, id });
            _equipamento.Nome = nome;
            // If id is not a whole number from 0 to 255, Convert.ToByte throws here, after the
            // owner and Nome have already been updated.
            _equipamento.Id = Convert.ToByte(id);
        }
        /// <summary>
        /// Any exception counts as disconnected; its message goes only to the console.
        /// </summary>
        public bool LeEquipamento()
        {
            bool conectado;
            try
            {
                // Returns whatever Equipamento reports. Only the exception path is turned into
                // false here.
                conectado = _equipamento.LeEquipamento();
            }
            catch (Exception ex)
            {
                conectado = false;
                Console.WriteLine($@"{ex.Message}");
            }
            return conectado;
        }

        public void AtualizaDisplay(bool conectadoModbus)
        {
            // Bit extraction, formatting and the Invoke all sit inside one try. A failing
            // conversion of Endereco13 is therefore caught as well, and the display keeps its
            // previous state.
            try
            {
                // BitArray numbers bits from the least significant, so indexes 8 to 11 are the
                // second byte. For example, 0x0A00 (2560) sets bits 9 and 11, which lights LED2
                // and LED4.
                var bit = new System.Collections.BitArray(new[]
                {
                    Convert.ToInt32(_equipamento.Endereco13)
                });
                // Only bits 8 to 11 are kept. The other bits of Endereco13 have no effect on the
                // LEDs.
                bool[] leds = { bit[8], bit[9], bit[10], bit[11] };
                // Invoke runs the update on the form's own thread and waits for it. It throws if
                // the window handle is missing or disposed, and the catch below swallows that,
                // leaving the display unchanged.
                Invoke(new MethodInvoker(() =>
                {
                    // The connected branch rewrites the LEDs and both lines. The disconnected
                    // branch blanks everything whatever _tela is.
                    if (conectadoModbus)
                    {
                        // LED1 follows the connection state, not bit 8.
                        pictureBoxLED1.BackgroundImage = Properties.Resources.Vermelho;
                        // Each LED is given an image in both cases, so a bit that clears on a
                        // later read turns its LED off again.
                        if (leds[1])
                        {
                            pictureBoxLED2.BackgroundImage = (Properties.Resources.Vermelho);
                        }
                        else
                        {
                            pictureBoxLED2.BackgroundImage = (Properties.Resources.Desligado);
                        }
                        if (leds[2])
                        {
                            pictureBoxLED3.BackgroundImage = (Properties.Resources.Vermelho);
                        }
                        else
                        {
                            pictureBoxLED3.BackgroundImage = (Properties.Resources.Desligado);
                        }
                        if (leds[3])
                        {
                            pictureBoxLED4.BackgroundImage = (Properties.Resources.Vermelho);
                        }
                        else
                        {
                            pictureBoxLED4.BackgroundImage = (Properties.Resources.Desligado);
                        }
                        
                        // Reset on every update because screen 2 switches to right alignment.
                        // Without this, screens 0 and 1 would stay right-aligned after it.
                        labelBaixo.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
                                                
                        // Units come from Endereco26: 0 is litres, 1 is cubic metres, 2 is tonnes
                        // (kg/h for rates). Each known unit string has a fixed width, so the lines
                        // keep the same length.
                        var unidadeC = _equipamento.Endereco26 == 0 ? "lts" : _equipamento.Endereco26 == 1 ? "m3 " : _equipamento.Endereco26 == 2 ? " t " : " ?";
                        // Example: when Endereco26 is 1, totals end in "m3 " and rates end in
                        // "m3/h", both the same width as the litre forms "lts" and " l/h".
                        var unidadeV = _equipamento.Endereco26 == 0 ? " l/h" : _equipamento.Endereco26 == 1 ? "m3/h" : _equipamento.Endereco26 == 2 ? "kg/h" : " ?";
                        // _tela changes only in Painel_Load and buttonMenu_Click, which keep it at
                        // 0, 1 or 2, so one case always matches.
                        switch (_tela)
                        {
                            case 0:
                                // Padding shrinks as the digit count grows, keeping the unit in
                                // one column. For example, 5 gives "Cons>    5  l/h" and 1234
                                // gives "Cons> 1234  l/h". "{0:0}" rounds to a whole number.
                                if (_equipamento.Endereco1 < 10)
                                {
                                    // The culture is fixed to pt-BR rather than the machine's
                                    // current culture, so number formatting does not depend on
                                    // regional settings. The same holds for every line below.
                                    labelCima.Text = $@"Cons>    {string.Format(System.Globalization.CultureInfo.GetCultureInfo("pt-BR"), "{0:0}", _equipamento.Endereco1)}  {unidadeV}";
                                }
                                else if (_equipamento.Endereco1 < 100)
                                {
                                    labelCima.Text = $@"Cons>   {string.Format(System.Globalization.CultureInfo.GetCultureInfo("pt-BR"), "{0:0}", _equipamento.Endereco1)}  {unidadeV}";
                                }
                                else if (_equipamento.Endereco1 < 1000)
                                {
                                    labelCima.Text = $@"Cons>  {string.Format(System.Globalization.CultureInfo.GetCultureInfo("pt-BR"), "{0:0}", _equipamento.Endereco1)}  {unidadeV}";
                                }
                                else if (_equipamento.Endereco1 < 10000)
                                {
                                    labelCima.Text = $@"Cons> {string.Format(System.Globalization.CultureInfo.GetCultureInfo("pt-BR"), "{0:0}", _equipamento.Endereco1)}  {unidadeV}";
                                }
                                else
                                {
                                    labelCima.Text = $@"Cons>{string.Format(System.Globalization.CultureInfo.GetCultureInfo("pt-BR"), "{0:0}", _equipamento.Endereco1)}  {unidadeV}";
                                }
                                // The partial volume has one more width step than the flow rate,
                                // up to 100000.
                                if (_equipamento.Endereco9 < 10)
                                {
                                    labelBaixo.Text = $@"Parc>     {string.Format(System.Globalization.CultureInfo.GetCultureInfo("pt-BR"), "{0:0}", _equipamento.Endereco9)}  {unidadeC}";
                                }
                                else if (_equipamento.Endereco9 < 100)
                                {
                                    labelBaixo.Text = $@"Parc>    {string.Format(System.Globalization.CultureInfo.GetCultureInfo("pt-BR"), "{0:0}", _equipamento.Endereco9)}  {unidadeC}";
                                }
                                else if (_equipamento.Endereco9 < 1000)
                                {
                                    labelBaixo.Text = $@"Parc>   {string.Format(System.Globalization.CultureInfo.GetCultureInfo("pt-BR"), "{0:0}", _equipamento.Endereco9) }  {unidadeC}";
                                }
                                else if (_equipamento.Endereco9 < 10000)
                                {
                                    labelBaixo.Text = $@"Parc>  {string.Format(System.Globalization.CultureInfo.GetCultureInfo("pt-BR"), "{0:0}", _equipamento.Endereco9)}  {unidadeC}";
                                }
                                else if (_equipamento.Endereco9 < 100000)
                                {
                                    // Example: 12345 is below 100000 but not below 10000, so it
                                    // gets one space: "Parc> 12345  lts".
                                    labelBaixo.Text = $@"Parc> {string.Format(System.Globalization.CultureInfo.GetCultureInfo("pt-BR"), "{0:0}", _equipamento.Endereco9)}  {unidadeC}";
                                }
                                else
                                {
                                    labelBaixo.Text = $@"Parc>{string.Format(System.Globalization.CultureInfo.GetCultureInfo("pt-BR"), "{0:0}", _equipamento.Endereco9)}  {unidadeC}";
                                }
                                break;
                            case 1:
                                // Temperature uses the same width steps as flow, but with a fixed
                                // "   C " suffix that does not depend on Endereco26. For example,
                                // 25 gives "Temp.>   25   C ".
                                if (_equipamento.Endereco3 < 10)
                                {
                                    labelCima.Text = $@"Temp.>    {string.Format(System.Globalization.CultureInfo.GetCultureInfo("pt-BR"), "{0:0}", _equipamento.Endereco3)}   C ";
                                }
                                else if (_equipamento.Endereco3 < 100)
                                {
                                    labelCima.Text = $@"Temp.>   {string.Format(System.Globalization.CultureInfo.GetCultureInfo("pt-BR"), "{0:0}", _equipamento.Endereco3)}   C ";
                                }
                                else if (_equipamento.Endereco3 < 1000)
                                {
                                    labelCima.Text = $@"Temp.>  {string.Format(System.Globalization.CultureInfo.GetCultureInfo("pt-BR"), "{0:0}", _equipamento.Endereco3)}   C ";
                                }
                                else if (_equipamento.Endereco3 < 10000)
                                {
                                    labelCima.Text = $@"Temp.> {string.Format(System.Globalization.CultureInfo.GetCultureInfo("pt-BR"), "{0:0}", _equipamento.Endereco3)}   C ";
                                }
                                else
                                {
                                    labelCima.Text = $@"Temp.>{string.Format(System.Globalization.CultureInfo.GetCultureInfo("pt-BR"), "{0:0}", _equipamento.Endereco3)}   C ";
                                }
                                // A minus sign takes one column, so the negative thresholds are
                                // -9, -99 and -999. Values from 0 to 99.9 show one decimal with a
                                // comma under pt-BR, so 12.34 shows as "12,3".
                                if (_equipamento.Endereco7 < -999)
                                {
                                    labelBaixo.Text = $@" ECO >{string.Format(System.Globalization.CultureInfo.GetCultureInfo("pt-BR"), "{0:0.0}", _equipamento.Endereco7)} % ";
                                }
                                else if (_equipamento.Endereco7 < -99)
                                {
                                    labelBaixo.Text = $@" ECO > {string.Format(System.Globalization.CultureInfo.GetCultureInfo("pt-BR"), "{0:0.0}", _equipamento.Endereco7)} % ";
                                }
                                else if (_equipamento.Endereco7 < -9)
                                {
                                    labelBaixo.Text = $@" ECO >  {string.Format(System.Globalization.CultureInfo.GetCultureInfo("pt-BR"), "{0:0.0}", _equipamento.Endereco7)} % ";
                                }
                                else if (_equipamento.Endereco7 < 0)
                                {
                                    // Example: -5.2 gives " ECO >   -5,2 % ", the same width as
                                    // 7.5 in the next branch, " ECO >    7,5 % ".
                                    labelBaixo.Text = $@" ECO >   {string.Format(System.Globalization.CultureInfo.GetCultureInfo("pt-BR"), "{0:0.0}", _equipamento.Endereco7)} % ";
                                }
                                else if (_equipamento.Endereco7 < 10)
                                {
                                    labelBaixo.Text = $@" ECO >    {string.Format(System.Globalization.CultureInfo.GetCultureInfo("pt-BR"), "{0:0.0}", _equipamento.Endereco7)} % ";
                                }
                                else if (_equipamento.Endereco7 < 100)
                                {
                                    labelBaixo.Text = $@" ECO >   {string.Format(System.Globalization.CultureInfo.GetCultureInfo("pt-BR"), "{0:0.0}", _equipamento.Endereco7)} % ";
                                }
                                else
                                {
                                    // At 100 and above the decimal is dropped so the line keeps
                                    // its width.
                                    labelBaixo.Text = $@" ECO >  {string.Format(System.Globalization.CultureInfo.GetCultureInfo("pt-BR"), "{0:0}", _equipamento.Endereco7)} % ";
                                }

                                break;
                            case 2:
                                labelBaixo.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
                                // The title is padded to 16 characters, the same length as "
                                // DESCONECTADO  ", so the top line keeps one width across states.
                                labelCima.Text = @"   Totalizador  ";
                                // The two registers are added as doubles and shown with one
                                // decimal. For example, 1200 + 0.4 gives "1200,4 lts".
                                labelBaixo.Text = $@"{string.Format(System.Globalization.CultureInfo.GetCultureInfo("pt-BR"), "{0:0.0}", Convert.ToDouble(_equipamento.Endereco5) + _equipamento.Endereco11)} {unidadeC}";
                                break;
                        }
                    }
                    else
                    {
                        // All four LEDs go off here, LED1 included. _tela is left unchanged, so
                        // the same screen comes back once the connection returns.
                        pictureBoxLED1.BackgroundImage = Properties.Resources.Desligado;
                        pictureBoxLED2.BackgroundImage = Properties.Resources.Desligado;
                        pictureBoxLED3.BackgroundImage = Properties.Resources.Desligado;
                        pictureBoxLED4.BackgroundImage = Properties.Resources.Desligado;
                        labelCima.Text = @"  DESCONECTADO  ";
                        labelBaixo.Text = @"";
                    }
                }));
            }
            catch (Exception ex)
            {
                // This also catches exceptions thrown inside the delegate, because Invoke passes
                // them back to the calling thread.
                Console.WriteLine($@"{ex.Message}");
            }
        }

        /// <summary>
        /// Any failure while recording events is written to the console and not rethrown.
        /// </summary>
        public void GravaOcorrencias()
        {
            try
            {
                _equipamento.GravaOcorrencias();
            }
            catch (Exception ex)
            {
                Console.WriteLine($@"{ex.Message}");
            }
        }

        /// <summary>
        /// Any failure while uploading records is written to the console and not rethrown.
        /// </summary>
        public void UpaRegistros()
        {
            try
            {
                _equipamento.UpaRegistros();
            }
            catch (Exception ex)
            {
                Console.WriteLine($@"{ex.Message}");
            }
        }

        /// <summary>
        /// The token passed in is used, not the stored _token.
        /// </summary>
        public void ExcluiEquipamento(string token)
        {
            // Only the alias and the token are handed over. The panel does not close or dispose
            // itself in this method; any removal is up to the owner.
            _principal.GetType().InvokeMember("ExcluiEquipamento",
                System.Reflection.BindingFlags.Default | System.Reflection.BindingFlags.InvokeMethod,
                null,
                _principal,
                new object[] { _equipamento.Alias, token });
        }

        /// <summary>
        /// Disposing the form also disposes components, which stops timerRegistro and ends the
        /// periodic logging.
        /// </summary>
        public void Fecha()
        {
            Dispose();
        }

        /// <summary>
        /// Cycles 0, 1, 2 and back to 0. The display is redrawn at once instead of waiting for the
        /// next reading.
        /// </summary>
        private void buttonMenu_Click(object sender, EventArgs e)
        {
            if (_tela < 2)
            {
                _tela += 1;
            }
            else
            {
                _tela = 0;
            }
            // The connection is checked again here because the panel stores no connection state of
            // its own.
            AtualizaDisplay(_equipamento.ChecaConexaoModbus());
        }

        private void configuraçõesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var config = new Config(this, _equipamento.Alias);
            config.ShowDialog();
            // A form shown with ShowDialog is not disposed when it closes, so it is disposed here
            // once the modal loop returns.
            config.Dispose();
        }

        private void excluirToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The confirmation dialog gets this panel and the token, so the deletion can come back
            // through ExcluiEquipamento.
            var confirmacao = new Confirmacao(this, _token);
            confirmacao.ShowDialog();
            // The dialog can call back into ExcluiEquipamento while ShowDialog is still running.
            // Only after that returns is the dialog disposed.
            confirmacao.Dispose();
        }

        /// <summary>
        /// Fires every 300000 ms (5 minutes) on the UI thread. A record is written only while the
        /// Modbus connection answers.
        /// </summary>
        private void timerRegistro_Tick(object sender, EventArgs e)
        {
            try
            {
                if (_equipamento.ChecaConexaoModbus())
                {
                    // Both calls run synchronously on the UI thread, so the panel does not repaint
                    // or respond until they return.
                    _equipamento.GravaRegistro();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine($@"{ex.Message}");
            }
        }

        protected override void Dispose(bool disposing)
        {
            // disposing is true only on an explicit Dispose, as in Fecha, and only then are the
            // timer and menu released. The null check covers the case where InitializeComponent
            // did not get as far as creating the container.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // The base Form then releases its child controls and window handle.
            base.Dispose(disposing);
        }

        /// <summary>
        /// The first control added sits on top of the z-order. The transparent panel fills the form
        /// and carries the context menu, so a right-click on the panel opens Configurações and
        /// Excluir.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.pictureBoxLED4 = new System.Windows.Forms.PictureBox();
            this.pictureBoxLED3 = new System.Windows.Forms.PictureBox();
            this.pictureBoxLED2 = new System.Windows.Forms.PictureBox();
            this.pictureBoxLED1 = new System.Windows.Forms.PictureBox();
            this.buttonMenu = new System.Windows.Forms.PictureBox();
            this.labelCima = new System.Windows.Forms.Label();
            this.labelBaixo = new System.Windows.Forms.Label();
            this.timerRegistro = new System.Windows.Forms.Timer(this.components);
            this.painelTransparente = new TFC.PainelTransparente();
            this.contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.configuraçõesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.excluirToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxLED4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxLED3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxLED2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxLED1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.buttonMenu)).BeginInit();
            this.contextMenuStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // pictureBoxLED4
            // 
            this.pictureBoxLED4.BackColor = System.Drawing.Color.Transparent;
            this.pictureBoxLED4.BackgroundImage = global::TFC.Properties.Resources.Desligado;
            this.pictureBoxLED4.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pictureBoxLED4.Location = new System.Drawing.Point(141, 175);
            this.pictureBoxLED4.Name = "pictureBoxLED4";
            this.pictureBoxLED4.Size = new System.Drawing.Size(16, 16);
            this.pictureBoxLED4.TabIndex = 22;
            this.pictureBoxLED4.TabStop = false;
            // 
            // pictureBoxLED3
            // 
            this.pictureBoxLED3.BackColor = System.Drawing.Color.Transparent;
            this.pictureBoxLED3.BackgroundImage = global::TFC.Properties.Resources.Desligado;
            this.pictureBoxLED3.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pictureBoxLED3.Location = new System.Drawing.Point(141, 153);
            this.pictureBoxLED3.Name = "pictureBoxLED3";
            this.pictureBoxLED3.Size = new System.Drawing.Size(16, 16);
            this.pictureBoxLED3.TabIndex = 21;
            this.pictureBoxLED3.TabStop = false;
            // 
            // pictureBoxLED2
            // 
            this.pictureBoxLED2.BackColor = System.Drawing.Color.Transparent;
            this.pictureBoxLED2.BackgroundImage = global::TFC.Properties.Resources.Desligado;
            this.pictureBoxLED2.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pictureBoxLED2.Location = new System.Drawing.Point(141, 132);
            this.pictureBoxLED2.Name = "pictureBoxLED2";
            this.pictureBoxLED2.Size = new System.Drawing.Size(16, 16);
            this.pictureBoxLED2.TabIndex = 20;
            this.pictureBoxLED2.TabStop = false;
            // 
            // pictureBoxLED1
            // 
            this.pictureBoxLED1.BackColor = System.Drawing.Color.Transparent;
            this.pictureBoxLED1.BackgroundImage = global::TFC.Properties.Resources.Desligado;
            this.pictureBoxLED1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pictureBoxLED1.Location = new System.Drawing.Point(141, 110);
            this.pictureBoxLED1.Name = "pictureBoxLED1";
            this.pictureBoxLED1.Size = new System.Drawing.Size(16, 16);
            this.pictureBoxLED1.TabIndex = 19;
            this.pictureBoxLED1.TabStop = false;
            // 
            // buttonMenu
            // 
            this.buttonMenu.BackColor = System.Drawing.Color.Transparent;
            this.buttonMenu.Cursor = System.Windows.Forms.Cursors.Hand;
            this.buttonMenu.Location = new System.Drawing.Point(26, 134);
            this.buttonMenu.Name = "buttonMenu";
            this.buttonMenu.Size = new System.Drawing.Size(28, 28);
            this.buttonMenu.TabIndex = 18;
            this.buttonMenu.TabStop = false;
            this.buttonMenu.Click += new System.EventHandler(this.buttonMenu_Click);
            // 
            // labelCima
            // 
            this.labelCima.BackColor = System.Drawing.Color.Transparent;
            this.labelCima.Font = new System.Drawing.Font("Register", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelCima.Location = new System.Drawing.Point(31, 37);
            this.labelCima.Name = "labelCima";
            this.labelCima.Size = new System.Drawing.Size(139, 17);
            this.labelCima.TabIndex = 1;
            this.labelCima.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // labelBaixo
            // 
            this.labelBaixo.BackColor = System.Drawing.Color.Transparent;
            this.labelBaixo.Font = new System.Drawing.Font("Register", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelBaixo.Location = new System.Drawing.Point(31, 56);
            this.labelBaixo.Name = "labelBaixo";
            this.labelBaixo.Size = new System.Drawing.Size(139, 17);
            this.labelBaixo.TabIndex = 2;
            this.labelBaixo.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // timerRegistro
            // 
            this.timerRegistro.Enabled = true;
            this.timerRegistro.Interval = 300000;
            this.timerRegistro.Tick += new System.EventHandler(this.timerRegistro_Tick);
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
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(189)))), ((int)(((byte)(239)))), ((int)(((byte)(32)))));
            this.BackgroundImage = global::TFC.Properties.Resources.TFC;
            this.ClientSize = new System.Drawing.Size(198, 198);
            this.Controls.Add(this.painelTransparente);
            this.Controls.Add(this.labelBaixo);
            this.Controls.Add(this.labelCima);
            this.Controls.Add(this.pictureBoxLED4);
            this.Controls.Add(this.pictureBoxLED3);
            this.Controls.Add(this.pictureBoxLED2);
            this.Controls.Add(this.pictureBoxLED1);
            this.Controls.Add(this.buttonMenu);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "Painel";
            this.Load += new System.EventHandler(this.Painel_Load);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.Painel_Paint);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxLED4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxLED3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxLED2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxLED1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.buttonMenu)).EndInit();
            this.contextMenuStrip.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
