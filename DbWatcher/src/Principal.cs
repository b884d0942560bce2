/*
 * Hosts the main borderless window, which shows device panels from plug-in driver assemblies in
 * three visible slot columns and pages through any further slots. After the form is shown, each
 * INI section other than "Geral" whose Modelo matches a driver file name gets its driver's Painel
 * form created by reflection and placed in the slot named by its Slot value, or in the status bar
 * for TemperaturaUmidade devices. _paineis and _titulos map the same slot numbers to slot panels
 * and title labels, and _tela is one past the last visible slot. Comunica reads the devices on the
 * thread pool and then restarts the one-shot _timerModbus, so one read pass finishes before the
 * next starts. Form timers refresh the connection label, export to the cloud, tell drivers to
 * record occurrences and allow retries of disconnected devices.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows.Forms;
using Timer = System.Windows.Forms.Timer;

using UsinaLibrary;
using UsinaLibrary.Excecoes;

namespace DbWatcher
{
    public partial class Principal : FormBase
    {
        #region Windows Move

        /// <summary>
        /// Used with ReleaseCapture in the three MouseDown handlers: releasing the mouse capture
        /// and then sending a non-client button-down on the caption makes Windows drag the window
        /// as if its title bar were pressed, which this borderless form does not have.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern int SendMessage(IntPtr hWnd, int Msg, int wParam, int lParam);

        [DllImportAttribute("user32.dll")]
        public static extern bool ReleaseCapture();

        /// <summary>
        /// Win32 message for a left button press in the non-client area, sent with HT_CAPTION as
        /// the hit-test value so the press counts as one on the caption.
        /// </summary>
        public const int WM_NCLBUTTONDOWN = 0xA1;
        public const int HT_CAPTION = 0x2;

        #endregion

        #region Variáveis

        /// <summary>
        /// The plant session passed in by the constructor; it supplies the name, token, controller,
        /// the shared Equipamentos list, driver loading and device reads.
        /// </summary>
        private Usina _usina;

        //Variáveis de controle de UI
        private Dictionary<int, Label> _titulos = new Dictionary<int, Label>();
        /// <summary>
        /// Keys are slot numbers, and the same key in _titulos holds that slot's title label; the
        /// key names the slot, not the panel, so drag and drop swaps the values between keys and
        /// rewrites the INI Slot values to match.
        /// </summary>
        private Dictionary<int, Panel> _paineis = new Dictionary<int, Panel>();
        /// <summary>
        /// Holds the single TemperaturaUmidade device panel inside panelStatus; such devices take
        /// no slot.
        /// </summary>
        private Panel _painelTemperaturaUmidade = new Panel();
        /// <summary>
        /// _p1, _p2 and _p3 are the X positions of the three visible columns, and _tela is one past
        /// the last visible slot, so _tela = 4 shows slots 1, 2 and 3.
        /// </summary>
        private int _tela, _p1, _p2, _p3;

        //Variáveis de controle de processos
        private System.Timers.Timer _timerModbus = new System.Timers.Timer();
        /// <summary>
        /// Set every 10 s by timerDesconectados and cleared by Comunica, so devices marked
        /// disconnected are retried at most once per 10 s while connected ones are read on every
        /// pass.
        /// </summary>
        private bool _delayDesconectados;

        //Variáveis de exportação pra nuvem
        private string _horaExportacao, _minutoExportacao;

        #endregion

        #region Eventos

        /// <summary>
        /// Needs the plant session before the form is shown, because Principal_Load reads its name
        /// and controller.
        /// </summary>
        public Principal(Usina usina)
        {
            InitializeComponent();
            _usina = usina;
        }
        /// <summary>
        /// Sets the column layout and the header and status texts, then restores the saved window
        /// position; any exception is only written to the console, and the steps after it do not
        /// run.
        /// </summary>
        private void Principal_Load(object sender, EventArgs e)
        {
            try
            {
                // Full-size columns: each slot panel is 198 px wide, so 54 + 198 = 252 leaves a 6
                // px gap to 258, and 462 + 198 = 660 ends before buttonProximo at X 666;
                // buttonAnterior covers 6 to 48, 6 px left of the first column.
                _p1 = 54; _p2 = 258; _p3 = 462;
                // Page one shows slots 0, 1 and 2.
                _tela = 3;

                // 171 x 24 at X 360 fits inside the 24-px-high panelStatus between
                // labelControlador at 207 and the export error icon at 537 (360 + 171 = 531).
                _painelTemperaturaUmidade.Size = new Size(171, 24);
                _painelTemperaturaUmidade.Location = new Point(360, 0);
                _painelTemperaturaUmidade.BackColor = Color.Transparent;

                //Nome da usina
                if (!String.IsNullOrEmpty(_usina.Nome))
                {
                    labelUsina.Text = _usina.Nome;
                    // Shrinks the font in 0.5-point steps from 11.25 until the measured text width
                    // fits within the 418-px label, so a long plant name stays on one line.
                    while (labelUsina.Width < TextRenderer.MeasureText(labelUsina.Text, new Font(labelUsina.Font.FontFamily, labelUsina.Font.Size, labelUsina.Font.Style)).Width)
                    {
                        labelUsina.Font = new Font(labelUsina.Font.FontFamily, (labelUsina.Font.Size - 0.5f), labelUsina.Font.Style);
                    }
                    // Backup needs the token, so it is only offered when a plant name is present;
                    // the "Não autenticado" branch below disables it.
                    buttonBackup.Enabled = true;
                }
                else
                {
                    labelUsina.Text = "Não autenticado";
                    buttonBackup.Enabled = false;
                }

                //Nome do controlador
                if (_usina?.Controlador != null)
                {
                    labelControlador.Text = _usina.Controlador.Nome;
                }
                else
                {
                    labelControlador.Text = "-";
                }

                //Status da nuvem
                if (NuvemHelper.ChecaConexao())
                {
                    labelNuvem.Text = "Conectado";
                }
                else
                {
                    labelNuvem.Text = "Desconectado";
                }

                //Status da exportação
                labelExportacao.Text = "-";

                //Posição do Form
                var locationX = ArquivoIniHelper.LeValor("Geral", "X", "");
                // Written by Principal_FormClosing, so the window reopens where it was last
                // closed.
                var locationY = ArquivoIniHelper.LeValor("Geral", "Y", "");
                // Both values must be present and non-negative, otherwise the designer's
                // CenterScreen start position stays; a value that is not a number throws
                // FormatException, which the catch below swallows.
                if (!String.IsNullOrEmpty(locationX)
                    && !String.IsNullOrEmpty(locationY)
                    && Convert.ToInt32(locationX) >= 0
                    && Convert.ToInt32(locationY) >= 0)
                {
                    // Manual, so that Mono, which centres the form after Load, keeps this place.
                    StartPosition = FormStartPosition.Manual;
                    Location = new Point(Convert.ToInt32(locationX), Convert.ToInt32(locationY));
                }
            }
            catch (Exception ex)
            {
                // Only logged, so a failure here leaves the remaining labels and the position at
                // their designer values.
                Console.WriteLine(ex.Message);
            }
        }
        /// <summary>
        /// Runs after the form first appears, so the background work can marshal control updates
        /// with Invoke; loading, the first read pass and the first export run in that order, each
        /// on the thread pool, and timerNuvem is enabled only after the first export ends.
        /// </summary>
        private async void Principal_Shown(Object sender, EventArgs e)
        {
            // Slots and device panels must exist before Comunica reads the Equipamentos list that
            // this step fills.
            await Task.Run(() => InicializaEquipamentos());
            await Task.Run(() => Comunica());
            // Task.Run with an async delegate waits for the whole of UpaNuvemAsync, including its
            // awaited cloud calls.
            await Task.Run(() => UpaNuvemAsync());
            // One-shot: each Elapsed fires once per Start, and Comunica calls Start at its end, so
            // the next pass begins 100 ms after the previous one finishes.
            _timerModbus.AutoReset = false;
            _timerModbus.Elapsed += new System.Timers.ElapsedEventHandler(timerModbus_Tick);
            timerNuvem.Enabled = true;
        }

        /// <summary>
        /// Starts a drag of a whole slot. sender is the driver form's "painelTransparente" panel,
        /// its parent is the driver form, and that form's parent is the slot panel, which becomes
        /// the drag data read back in Principal_DragDrop.
        /// </summary>
        private void Painel_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                Panel formPanel = (Panel)((Form)((Panel)sender).Parent).Parent;
                formPanel.DoDragDrop(formPanel, DragDropEffects.Move);
            }
        }
        /// <summary>
        /// The form has AllowDrop set, and any drag over it is offered as a move;
        /// Principal_DragDrop decides whether the drop point hits a column.
        /// </summary>
        private void Principal_DragEnter(object sender, DragEventArgs e)
        {
            e.Effect = DragDropEffects.Move;
        }
        /// <summary>
        /// Swaps the dragged slot with the column under the drop point: the INI Slot values are
        /// rewritten first, then both dictionaries swap entries and both panels and titles move to
        /// their new columns.
        /// </summary>
        private void Principal_DragDrop(object sender, DragEventArgs e)
        {
            Panel painel = (Panel)e.Data.GetData(typeof(Panel));
            // Reverse lookup of the dragged panel's slot number by comparing dictionary values.
            var slotPanel = _paineis.FirstOrDefault(x => x.Value == painel).Key;

            // Int32.MinValue marks "no target column" until one of the three tests below matches.
            var slotDrop = Int32.MinValue;
            var locationDrop = Int32.MinValue;
            // Drag coordinates are screen coordinates, so subtracting the form's Location gives a
            // position on the borderless form; for example, with the form at (100, 200) and a drop
            // at (400, 300), x = 300 lies in 258..456 and y = 100 in 54..252, so the target is
            // slot _tela - 2. Dropping on the dragged panel's own column matches no branch.
            if (e.X - Location.X > _p1 && e.X - Location.X < (_p1 + painel.Size.Width) && e.Y - Location.Y > painel.Location.Y && e.Y - Location.Y < (painel.Location.Y + painel.Size.Height) && slotPanel != _tela - 3)
            {
                slotDrop = _tela - 3; locationDrop = _p1;
            }
            else if (e.X - Location.X > _p2 && e.X - Location.X < (_p2 + painel.Size.Width) && e.Y - Location.Y > painel.Location.Y && e.Y - Location.Y < (painel.Location.Y + painel.Size.Height) && slotPanel != _tela - 2)
            {
                slotDrop = _tela - 2; locationDrop = _p2;
            }
            else if (e.X - Location.X > _p3 && e.X - Location.X < (_p3 + painel.Size.Width) && e.Y - Location.Y > painel.Location.Y && e.Y - Location.Y < (painel.Location.Y + painel.Size.Height) && slotPanel != _tela - 1)
            {
                slotDrop = _tela - 1; locationDrop = _p3;
            }

            if (slotDrop != Int32.MinValue && locationDrop != Int32.MinValue)
            {
                // The section holding the dragged slot gets the target number and the section
                // holding the target gets the dragged number, so dropping on an empty slot only
                // moves the device; a failed write returns before the screen changes.
                foreach (string a in ArquivoIniHelper.LeSecoes())
                {
                    if (a != "Geral")
                    {
                        var item = ArquivoIniHelper.LeValor(a, "Slot", "");
                        if (!String.IsNullOrEmpty(item))
                        {
                            if (Convert.ToInt32(item) == slotPanel)
                            {
                                if (!ArquivoIniHelper.EscreveValor(a, "Slot", slotDrop.ToString()))
                                {
                                    return;
                                }
                            }
                            else if (Convert.ToInt32(item) == slotDrop)
                            {
                                if (!ArquivoIniHelper.EscreveValor(a, "Slot", slotPanel.ToString()))
                                {
                                    return;
                                }
                            }
                        }
                    }
                }

                // Swapping the values keeps each key meaning a slot number; the panel now under
                // slotDrop is moved to the target column's X, keeping its Y.
                var panel = _paineis[slotPanel];
                _paineis[slotPanel] = _paineis[slotDrop];
                _paineis[slotDrop] = panel;
                _paineis[slotDrop].Location = new Point(locationDrop, _paineis[slotDrop].Location.Y);

                var label = _titulos[slotPanel];
                _titulos[slotPanel] = _titulos[slotDrop];
                _titulos[slotDrop] = label;
                _titulos[slotDrop].Location = new Point(locationDrop, _titulos[slotDrop].Location.Y);

                // The panel that was at the target, now under slotPanel, moves into the column the
                // dragged panel left.
                if (slotPanel == _tela - 3)
                {
                    _paineis[slotPanel].Location = new Point(_p1, _paineis[slotPanel].Location.Y);
                    _titulos[slotPanel].Location = new Point(_p1, _titulos[slotPanel].Location.Y);
                }
                else if (slotPanel == _tela - 2)
                {
                    _paineis[slotPanel].Location = new Point(_p2, _paineis[slotPanel].Location.Y);
                    _titulos[slotPanel].Location = new Point(_p2, _titulos[slotPanel].Location.Y);
                }
                else if (slotPanel == _tela - 1)
                {
                    _paineis[slotPanel].Location = new Point(_p3, _paineis[slotPanel].Location.Y);
                    _titulos[slotPanel].Location = new Point(_p3, _titulos[slotPanel].Location.Y);
                }
            }
        }

        private void panelControle_MouseDown(object sender, MouseEventArgs e)
        {
            // Under Mono user32.dll is missing, so the press leaves the window where it is.
            if (e.Button == MouseButtons.Left && Type.GetType("Mono.Runtime") == null)
            {
                ReleaseCapture();
                SendMessage(Handle, WM_NCLBUTTONDOWN, HT_CAPTION, 0);
            }
        }
        /// <summary>
        /// Same window drag as panelControle_MouseDown, so pressing on the centred plant name also
        /// moves the window.
        /// </summary>
        private void labelUsina_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left && Type.GetType("Mono.Runtime") == null)
            {
                ReleaseCapture();
                SendMessage(Handle, WM_NCLBUTTONDOWN, HT_CAPTION, 0);
            }
        }
        /// <summary>
        /// Drag handle for the compact view; panelMove is only visible after buttonMinimiza_Click
        /// hides panelControle.
        /// </summary>
        private void panelMove_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left && Type.GetType("Mono.Runtime") == null)
            {
                ReleaseCapture();
                SendMessage(Handle, WM_NCLBUTTONDOWN, HT_CAPTION, 0);
            }
        }

        /// <summary>
        /// Matches the designer's MouseOverBackColor for this button and returns to transparent
        /// when the pointer leaves.
        /// </summary>
        private void buttonFecha_MouseEnter(object sender, EventArgs e)
        {
            buttonFecha.BackColor = Color.OrangeRed;
        }
        private void buttonFecha_MouseLeave(object sender, EventArgs e)
        {
            buttonFecha.BackColor = Color.Transparent;
        }

        #endregion

        #region Inicialização

        /// <summary>
        /// Runs on the thread pool from Principal_Shown, so every control change goes through
        /// Invoke. For each device section it loads every driver file whose name without extension
        /// equals the section's Modelo, creates its Painel form, registers an Equipamento and
        /// places the form in its slot or in the status bar.
        /// </summary>
        private void InicializaEquipamentos()
        {
            try
            {
                var aliases = ArquivoIniHelper.LeSecoes();
                // The slots are built first so that _paineis already has a key for every Slot
                // value read below.
                CriaSlots(aliases);

                var localAppData = Environment.GetEnvironmentVariable("LocalAppData");
                // All files under the drv folder in the local application data folder, searched
                // recursively; if the folder is missing, GetFiles throws and the catch below ends
                // loading with the slots left empty.
                var drv = Directory.GetFiles(localAppData + "\\Landevo\\drv", "*.*", SearchOption.AllDirectories);

                foreach (var a in aliases)
                {
                    if (a != "Geral")
                    {
                        foreach (var d in drv)
                        {
                            var nome = Path.GetFileNameWithoutExtension(d);
                            var modelo = ArquivoIniHelper.LeValor(a, "Modelo", "");
                            if (nome == modelo)
                            {
                                // Loaded through the plant session; the resulting assembly must
                                // define a type named "<Modelo>.Painel", for example M.Painel for
                                // a file M.dll whose section has Modelo M.
                                Assembly driver = _usina.CarregaDriverEquipamento(d);
                                var tipo = ArquivoIniHelper.LeValor(a, "Tipo", "");
                                var modbus = ArquivoIniHelper.LeValor(a, "Modbus", "");
                                var nomeEquipamento = ArquivoIniHelper.LeValor(a, "Nome", "");
                                var id = ArquivoIniHelper.LeValor(a, "Id", "");
                                var slot = ArquivoIniHelper.LeValor(a, "Slot", "");

                                //Valores mínimos e máximos de bateria
                                var batMinima = ArquivoIniHelper.LeValor(a, "Minimo", "");
                                var batMaxima = ArquivoIniHelper.LeValor(a, "Maximo", "");

                                Type type = driver.GetType(nome + ".Painel");
                                // The order of these arguments must match the eight-argument
                                // constructor of the driver's Painel type. AdicionaDispositivo
                                // uses a three-argument constructor instead.
                                object[] oArgs = new object[] { this, _usina.Token, a, modbus, nomeEquipamento, id, batMinima, batMaxima };
                                // The driver form is made on the UI thread, whose message loop runs
                                // the timers its designer enables (timerRegistro).
                                var painel = this.Invoke(new Func<object>(() => Activator.CreateInstance(type, oArgs))) as Form;

                                // A form must stop being top-level before it can be added to a
                                // panel's Controls.
                                painel.TopLevel = false;
                                // The search is recursive and [0] expects at least one match;
                                // without a "painelTransparente" control, IndexOutOfRangeException
                                // ends loading through the outer catch, leaving later devices
                                // unloaded.
                                painel.Controls.Find("painelTransparente", true)[0].MouseDown += new MouseEventHandler(Painel_MouseDown);

                                // Equipamento.Driver holds the driver Type and the form instance.
                                // Other methods cast [0] back to Type for InvokeMember and pass
                                // [1] as the target.
                                var driverArray = new object[] { type, painel };
                                var equipamento = new Equipamento(a, modelo, tipo, nomeEquipamento, id, driverArray);
                                // Comunica copies this list under the same lock from another
                                // thread.
                                lock (_usina.Equipamentos)
                                {
                                    _usina.Equipamentos.Add(equipamento);
                                }

                                // TemperaturaUmidade devices go to the status bar and their Slot
                                // value is not used; every other type needs a numeric Slot that is
                                // a key of _paineis.
                                if (tipo != "TemperaturaUmidade")
                                {
                                    this.Invoke(new MethodInvoker(delegate
                                    {
                                        _paineis[Convert.ToInt32(slot)].Controls.Add(painel);
                                        _paineis[Convert.ToInt32(slot)].Cursor = Cursors.Default;
                                        _paineis[Convert.ToInt32(slot)].Click += delegate { };
                                        _titulos[Convert.ToInt32(slot)].Text = nomeEquipamento;
                                        // Same 0.5-point shrink as the plant name, against the
                                        // 198-px title label.
                                        while (_titulos[Convert.ToInt32(slot)].Width < TextRenderer.MeasureText(_titulos[Convert.ToInt32(slot)].Text, new Font(_titulos[Convert.ToInt32(slot)].Font.FontFamily, _titulos[Convert.ToInt32(slot)].Font.Size, _titulos[Convert.ToInt32(slot)].Font.Style)).Width)
                                        {
                                            _titulos[Convert.ToInt32(slot)].Font = new Font(_titulos[Convert.ToInt32(slot)].Font.FontFamily, (_titulos[Convert.ToInt32(slot)].Font.Size - 0.5f), _titulos[Convert.ToInt32(slot)].Font.Style);
                                        }
                                    }));
                                }
                                else
                                {
                                    this.Invoke(new MethodInvoker(delegate
                                    {
                                        _painelTemperaturaUmidade.Controls.Add(painel);
                                        panelStatus.Controls.Add(_painelTemperaturaUmidade);
                                    }));
                                }

                                // The form stays hidden after being parented until Show is called.
                                this.Invoke(new MethodInvoker(delegate
                                {
                                    painel.Show();
                                }));
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Only logged; devices loaded before the failure stay on screen and in the list.
                Console.WriteLine(ex.Message);
            }
        }
        /// <summary>
        /// Builds the slot panels and titles: the count is at least 3 and at least the highest Slot
        /// + 1, plus one empty spare when every slot is taken. For example, Slots 0, 1 and 2 give 3
        /// devices in 3 slots, so a fourth hidden slot is added and buttonProximo shows; Slots 0
        /// and 4 give 5 slots; Slots 0 and 1 give 3 slots and no paging.
        /// </summary>
        private void CriaSlots(string[] aliases)
        {
            var qtdEquipamentos = 0;
            var qtdTotalPaineis = 3;

            foreach (var a in aliases)
            {
                if (a != "Geral")
                {
                    var slot = ArquivoIniHelper.LeValor(a, "Slot", "");
                    if (!String.IsNullOrEmpty(slot))
                    {
                        qtdEquipamentos++;
                        var locationSlot = Convert.ToInt32(slot) + 1;
                        if (qtdTotalPaineis < locationSlot)
                        {
                            qtdTotalPaineis = locationSlot;
                        }
                    }
                }
            }

            // Equal counts mean every slot is occupied, so a spare is appended for the next device
            // to be added.
            if (qtdEquipamentos == qtdTotalPaineis)
            {
                qtdTotalPaineis++;
                this.Invoke(new MethodInvoker(delegate
                {
                    buttonProximo.Visible = true;
                    buttonAnterior.Visible = false;
                }));
            }
            else if (qtdTotalPaineis > 3)
            {
                // A highest Slot above 2 already makes more than three slots, so paging is needed
                // even without a spare.
                this.Invoke(new MethodInvoker(delegate
                {
                    buttonProximo.Visible = true;
                    buttonAnterior.Visible = false;
                }));
            }

            // Slots 0 to 2 go to the three columns; higher slots sit hidden at X 0 until
            // AtualizaTela pages them in and moves them to a column.
            for (int i = 0; i < qtdTotalPaineis; i++)
            {
                Panel painel = new Panel();
                painel.Size = new Size(198, 198);
                painel.BackgroundImage = Properties.Resources.EquipamentoGenerico;
                painel.Cursor = Cursors.Hand;
                // The slot number is looked up at click time because drag and drop can move this
                // panel to another key; it is passed as text to Importacao.
                painel.Click += delegate
                {
                    string slot = _paineis.FirstOrDefault(x => x.Value == painel).Key.ToString();
                    var importacao = new Importacao(this, slot);
                    importacao.ShowDialog();
                };
                Label titulo = new Label();
                titulo.Size = new Size(198, 18);
                titulo.Font = new Font("Microsoft Sans Serif", 8, FontStyle.Bold);
                titulo.TextAlign = ContentAlignment.MiddleCenter;
                titulo.ForeColor = Color.FromArgb(35, 91, 123);

                switch (i)
                {
                    case 0:
                        painel.Location = new Point(_p1, 54);
                        titulo.Location = new Point(_p1, 30);
                        break;
                    case 1:
                        painel.Location = new Point(_p2, 54);
                        titulo.Location = new Point(_p2, 30);
                        break;
                    case 2:
                        painel.Location = new Point(_p3, 54);
                        titulo.Location = new Point(_p3, 30);
                        break;
                    default:
                        painel.Location = new Point(0, 54);
                        titulo.Location = new Point(0, 30);
                        painel.Visible = false;
                        titulo.Visible = false;
                        break;
                }

                // Dictionary.Add throws on an existing key, so this must run only once per form.
                _paineis.Add(i, painel);
                _titulos.Add(i, titulo);

                // The dictionaries are filled on the worker thread, but the controls are added to
                // the form on the UI thread.
                this.Invoke(new MethodInvoker(delegate
                {
                    Controls.Add(painel);
                    Controls.Add(titulo);
                }));
            }
        }

        #endregion

        #region Importação
        /// <summary>
        /// Adds a device of the given model: it picks a free alias, creates the driver's Painel
        /// with the three-argument constructor, shows the driver's Config dialog and, if the driver
        /// reports it configured, registers the device and places it. It touches controls without
        /// Invoke, so it must be called on the UI thread; an empty slot means the lowest free slot
        /// is used.
        /// </summary>
        public void AdicionaDispositivo(string modelo, string slot)
        {
            try
            {
                List<string> aliasesEquipamentos = new List<string>();

                var aliases = ArquivoIniHelper.LeSecoes();
                var slotDisponivel = false;

                // Finds the lowest N for which "<modelo>_N" is not the name of a section with this
                // model; for example, with M_1 and M_3 present, N = 1 is taken, and N = 2 is free,
                // giving M_2.
                var index = 1;
                foreach (var a in aliases)
                {
                    if (ArquivoIniHelper.LeValor(a, "Modelo", "") == modelo)
                    {
                        aliasesEquipamentos.Add(a);
                    }
                }

                while (!slotDisponivel)
                {
                    var aliasExiste = false;
                    foreach (var a in aliasesEquipamentos)
                    {
                        if (a == String.Format("{0}_{1}", modelo, index))
                        {
                            aliasExiste = true;
                        }
                    }

                    if (aliasExiste)
                    {
                        index++;
                    }
                    else
                    {
                        slotDisponivel = true;
                    }
                }

                var alias = String.Format("{0}_{1}", modelo, index);

                var localAppData = Environment.GetEnvironmentVariable("LocalAppData");
                var drv = Directory.GetFiles(localAppData + "\\Landevo\\drv", "*.*", SearchOption.AllDirectories);
                // The same driver lookup as InicializaEquipamentos; each matching file gets its
                // own Config dialog.
                foreach (var d in drv)
                {
                    var nome = Path.GetFileNameWithoutExtension(d);
                    if (nome == modelo)
                    {
                        Assembly driver = _usina.CarregaDriverEquipamento(d);
                        Type type = driver.GetType(nome + ".Painel");
                        object[] oArgs = new object[] { this, _usina.Token, alias };
                        // The new alias has no Tipo, Nome or Id yet; these are read from its
                        // section after the Config dialog closes.
                        var painel = (Activator.CreateInstance(type, oArgs)) as Form;

                        painel.TopLevel = false;
                        painel.Controls.Find("painelTransparente", true)[0].MouseDown += new MouseEventHandler(Painel_MouseDown);

                        // The driver's Config form receives the new panel and the alias, and
                        // ShowDialog blocks until the user closes it.
                        Type configType = driver.GetType(nome + ".Config");
                        oArgs = new object[] { painel, alias };
                        var config = (Activator.CreateInstance(configType, oArgs)) as Form;
                        config.ShowDialog();

                        // Configurado is called as a method by reflection; any result other than a
                        // boxed true leaves the device unadded and closes its panel with Fecha
                        // below.
                        var configurado = configType.InvokeMember("Configurado", BindingFlags.InvokeMethod, null, config, null) as bool?;

                        if (configurado == true)
                        {
                            // An empty slot comes from buttonAdicao_Click, as opposed to a click
                            // on a specific slot panel.
                            if (String.IsNullOrEmpty(slot))
                            {
                                // Other sections' Slot values decide which slot is free; this
                                // alias is excluded.
                                slot = ProcuraSlotVazio(aliases, alias);
                            }
                            var tipoNovo = ArquivoIniHelper.LeValor(alias, "Tipo", "");
                            var nomeNovo = ArquivoIniHelper.LeValor(alias, "Nome", "");

                            var driverArray = new object[] { type, painel };
                            var id = ArquivoIniHelper.LeValor(alias, "Id", "");
                            var equipamento = new Equipamento(alias, modelo, tipoNovo, nomeNovo, id, driverArray);
                            lock (_usina.Equipamentos)
                            {
                                _usina.Equipamentos.Add(equipamento);
                            }


                            if (tipoNovo != "TemperaturaUmidade")
                            {
                                // Only slotted devices get a Slot entry; TemperaturaUmidade
                                // devices go to the status bar instead.
                                ArquivoIniHelper.EscreveValor(alias, "Slot", slot);

                                _paineis[Convert.ToInt32(slot)].Controls.Add(painel);
                                _paineis[Convert.ToInt32(slot)].Cursor = Cursors.Default;
                                _paineis[Convert.ToInt32(slot)].Click += delegate { };
                                _titulos[Convert.ToInt32(slot)].Text = nomeNovo;
                                while (_titulos[Convert.ToInt32(slot)].Width < TextRenderer.MeasureText(_titulos[Convert.ToInt32(slot)].Text, new Font(_titulos[Convert.ToInt32(slot)].Font.FontFamily, _titulos[Convert.ToInt32(slot)].Font.Size, _titulos[Convert.ToInt32(slot)].Font.Style)).Width)
                                {
                                    _titulos[Convert.ToInt32(slot)].Font = new Font(_titulos[Convert.ToInt32(slot)].Font.FontFamily, (_titulos[Convert.ToInt32(slot)].Font.Size - 0.5f), _titulos[Convert.ToInt32(slot)].Font.Style);
                                }

                                // When the slot panels and the slotted devices have the same
                                // count, every slot is full, so a hidden spare is appended at the
                                // next key, as CriaSlots does; for example, 4 panels and 4 slotted
                                // devices add key 4.
                                var nPainel = _paineis.Count;
                                var nEquipamentos = _usina.Equipamentos.Count(x => x.Tipo != "TemperaturaUmidade");
                                if (nPainel == nEquipamentos)
                                {
                                    Panel painelNovo = new Panel();
                                    painelNovo.Size = new Size(198, 198);
                                    painelNovo.BackgroundImage = Properties.Resources.EquipamentoGenerico;
                                    painelNovo.Location = new Point(0, 54);
                                    painelNovo.Visible = false;
                                    painelNovo.Cursor = Cursors.Hand;
                                    painelNovo.Click += delegate
                                    {
                                        // Looked up at click time, as in CriaSlots: drag and drop
                                        // moves this panel to another key.
                                        var importacao = new Importacao(this, _paineis.FirstOrDefault(x => x.Value == painelNovo).Key.ToString());
                                        importacao.ShowDialog();
                                    };
                                    Label titulo = new Label();
                                    titulo.Size = new Size(198, 18);
                                    titulo.Font = new Font("Microsoft Sans Serif", 8, FontStyle.Bold);
                                    titulo.TextAlign = ContentAlignment.MiddleCenter;
                                    titulo.ForeColor = Color.FromArgb(35, 91, 123);
                                    titulo.Location = new Point(0, 30);
                                    titulo.Visible = false;

                                    _paineis.Add(nPainel, painelNovo);
                                    _titulos.Add(nPainel, titulo);

                                    Controls.Add(painelNovo);
                                    Controls.Add(titulo);

                                    // Only the button is shown; the spare stays hidden until the
                                    // user pages to it and AtualizaTela places it.
                                    buttonProximo.Visible = true;
                                }
                            }
                            else
                            {
                                _painelTemperaturaUmidade.Controls.Add(painel);
                                panelStatus.Controls.Add(_painelTemperaturaUmidade);
                            }

                            painel.Show();
                        }
                        else
                        {
                            // Declined configuration closes the driver panel through its Fecha
                            // method; no INI Slot is written and no Equipamento is added.
                            type.InvokeMember("Fecha", BindingFlags.InvokeMethod, null, painel, null);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }
        /// <summary>
        /// Returns the lowest slot number from 0 to _paineis.Count - 1 that no other section uses;
        /// with 4 slots and Slots 0, 1 and 3 in use, the result is "2". When all are used, Min
        /// throws on the empty sequence and AdicionaDispositivo's catch ends the addition.
        /// </summary>
        private string ProcuraSlotVazio(string[] aliases, string aliasAtual)
        {
            var slots = new List<int>();
            foreach (var a in aliases)
            {
                // The alias being placed is skipped so that a Slot value already written for it
                // does not hide a free slot.
                if (a != "Geral" && a != aliasAtual)
                {
                    var slot = ArquivoIniHelper.LeValor(a, "Slot", "");
                    if (!String.IsNullOrEmpty(slot))
                    {
                        slots.Add(Convert.ToInt32(slot));
                    }
                }
            }

            var slotVazio = Enumerable.Range(0, _paineis.Count).Except(slots).Min();
            return slotVazio.ToString();
        }

        #endregion

        #region Exclusão & Atualização
        /// <summary>
        /// Removes a device only when the given token equals the session token: it deletes the INI
        /// section, clears the slot's title, drops trailing free slots above three, removes the
        /// device from the shared list and closes its driver form.
        /// </summary>
        public void ExcluiEquipamento(string alias, string tokenInput)
        {
            try
            {
                if (tokenInput == _usina.Token)
                {
                    Equipamento equipamento = null;
                    // With several matches the last one is kept.
                    foreach (var e in _usina.Equipamentos)
                    {
                        if (e.Alias == alias)
                        {
                            equipamento = e;
                        }
                    }

                    if (equipamento != null)
                    {
                        // Read before the section is deleted, because the values are gone
                        // afterwards.
                        var tipo = ArquivoIniHelper.LeValor(equipamento.Alias, "Tipo", "");
                        var slot = ArquivoIniHelper.LeValor(equipamento.Alias, "Slot", "");
                        if (ArquivoIniHelper.DeletaSecao(equipamento.Alias))
                        {
                            var qtdEquipamentosAtuais = 0;

                            if (tipo != "TemperaturaUmidade")
                            {
                                // The slot panel stays in place; the hand cursor marks it as free
                                // again.
                                _paineis[Convert.ToInt32(slot)].Cursor = Cursors.Hand;
                                _titulos[Convert.ToInt32(slot)].Text = String.Empty;

                                // Starts with all slot keys, then removes every Slot still in the
                                // INI, leaving the free slots; maiorSlot becomes the highest used
                                // slot and qtdEquipamentosAtuais the number of remaining slotted
                                // devices.
                                var maiorSlot = 0;
                                var slots = _paineis.Keys.ToList();
                                slots.Sort();

                                foreach (var a in ArquivoIniHelper.LeSecoes())
                                {
                                    if (a != "Geral")
                                    {
                                        var s = ArquivoIniHelper.LeValor(a, "Slot", "");
                                        if (!String.IsNullOrEmpty(s))
                                        {
                                            var slotValue = Convert.ToInt32(s);
                                            slots.Remove(slotValue);
                                            if (slotValue > maiorSlot)
                                            {
                                                maiorSlot = slotValue;
                                            }
                                            qtdEquipamentosAtuais++;
                                        }
                                    }
                                }

                                // Trimming only applies when paging exists; the first three slots
                                // are never removed here.
                                if (_paineis.Count > 3)
                                {
                                    if (slots.Count > 0)
                                    {
                                        // The lowest free slot is kept as the spare; other free
                                        // slots at or above max(maiorSlot, 3) are removed. For
                                        // example, with slots 0 to 5 and devices left on 0, 1, 2
                                        // and 4, the free slots are 3 and 5, slot 3 is kept, and
                                        // slot 5 is removed, leaving slots 0 to 4.
                                        slots.RemoveAt(0);

                                        var qtdTotalPaineis = _paineis.Count;

                                        var inicio = maiorSlot;
                                        if (maiorSlot < 3)
                                        {
                                            inicio = 3;
                                        }
                                        for (int i = inicio; i < qtdTotalPaineis; i++)
                                        {
                                            if (slots.Contains(i))
                                            {
                                                Controls.Remove(_paineis[i]);
                                                Controls.Remove(_titulos[i]);
                                                _paineis.Remove(i);
                                                _titulos.Remove(i);

                                                // If all remaining devices are in the first three
                                                // slots the view returns to page one; otherwise a
                                                // view on the last page moves back one step.
                                                if (maiorSlot < 3)
                                                {
                                                    _tela = 3;
                                                }
                                                else if (_tela == qtdTotalPaineis)
                                                {
                                                    _tela--;
                                                }
                                            }
                                        }
                                        // Redraws with the trimmed dictionaries and the adjusted
                                        // _tela.
                                        AtualizaTela();
                                    }
                                }
                            }
                            else
                            {
                                // A TemperaturaUmidade device has no slot, so only the status-bar
                                // holder panel is taken away.
                                panelStatus.Controls.Remove(_painelTemperaturaUmidade);
                            }

                            if (_usina.Equipamentos.Contains(equipamento))
                            {
                                // Comunica copies this list under the same lock.
                                lock (_usina.Equipamentos)
                                {
                                    _usina.Equipamentos.Remove(equipamento);
                                }
                            }
                            var driverArray = equipamento.Driver;
                            var driverType = (driverArray[0] as Type);
                            // Driver[0] is the Painel type and Driver[1] the form instance; Fecha
                            // is called on it after the device has left the list.
                            driverType.InvokeMember("Fecha", BindingFlags.InvokeMethod, null, driverArray[1], null);

                            // After a slotted removal that leaves no slotted device, every slot
                            // above the first three is removed and the view returns to page one.
                            if (tipo != "TemperaturaUmidade" && qtdEquipamentosAtuais == 0)
                            {
                                var qtdTotalPaineis = _paineis.Count;
                                for (int i = 3; i < qtdTotalPaineis; i++)
                                {
                                    Controls.Remove(_paineis[i]);
                                    Controls.Remove(_titulos[i]);
                                    _paineis.Remove(i);
                                    _titulos.Remove(i);
                                }
                                _tela = 3;
                                AtualizaTela();
                            }
                        }
                    }
                }
                else
                {
                    // No change is made on a token mismatch.
                    MessageBox.Show(this, "Token incorreto.", "Atenção");
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }
        /// <summary>
        /// Shows slots _tela - 3 to _tela - 1 in the three columns and hides all others. It expects
        /// slot keys 0 to Count - 1 and 3 &lt;= _tela &lt;= Count. For example, with 5 slots, _tela
        /// = 4 shows 1 to 3 and both arrows, while _tela = 5 shows 2 to 4 and only the back arrow.
        /// </summary>
        private void AtualizaTela()
        {
            if (_tela == 3)
            {
                _paineis[0].Visible = true;
                _titulos[0].Visible = true;
                _paineis[1].Visible = true;
                _titulos[1].Visible = true;
                _paineis[2].Visible = true;
                _titulos[2].Visible = true;

                _paineis[0].Location = new Point(_p1, _paineis[0].Location.Y);
                _paineis[1].Location = new Point(_p2, _paineis[1].Location.Y);
                _paineis[2].Location = new Point(_p3, _paineis[2].Location.Y);
                _titulos[0].Location = new Point(_p1, _titulos[0].Location.Y);
                _titulos[1].Location = new Point(_p2, _titulos[1].Location.Y);
                _titulos[2].Location = new Point(_p3, _titulos[2].Location.Y);

                for (int i = 3; i < _paineis.Count; i++)
                {
                    _paineis[i].Visible = false;
                    _titulos[i].Visible = false;
                }

                // On page one the forward arrow only appears when there are more than three slots.
                if (_paineis.Count > 3)
                {
                    buttonProximo.Visible = true;
                    buttonAnterior.Visible = false;
                }
                else
                {
                    buttonProximo.Visible = false;
                    buttonAnterior.Visible = false;
                }
            }
            else if (_tela == _paineis.Count)
            {
                // Last page: nothing follows, so only the back arrow shows.
                _paineis[_tela - 1].Visible = true;
                _titulos[_tela - 1].Visible = true;
                _paineis[_tela - 2].Visible = true;
                _titulos[_tela - 2].Visible = true;
                _paineis[_tela - 3].Visible = true;
                _titulos[_tela - 3].Visible = true;

                _paineis[_tela - 3].Location = new Point(_p1, _paineis[_tela - 3].Location.Y);
                _paineis[_tela - 2].Location = new Point(_p2, _paineis[_tela - 2].Location.Y);
                _paineis[_tela - 1].Location = new Point(_p3, _paineis[_tela - 1].Location.Y);
                _titulos[_tela - 3].Location = new Point(_p1, _titulos[_tela - 3].Location.Y);
                _titulos[_tela - 2].Location = new Point(_p2, _titulos[_tela - 2].Location.Y);
                _titulos[_tela - 1].Location = new Point(_p3, _titulos[_tela - 1].Location.Y);

                for (int i = 0; i < _tela - 3; i++)
                {
                    _paineis[i].Visible = false;
                    _titulos[i].Visible = false;
                }

                buttonProximo.Visible = false;
                buttonAnterior.Visible = true;
            }
            else
            {
                // Middle page: slots before and after the window are hidden, and both arrows show.
                _paineis[_tela - 1].Visible = true;
                _titulos[_tela - 1].Visible = true;
                _paineis[_tela - 2].Visible = true;
                _titulos[_tela - 2].Visible = true;
                _paineis[_tela - 3].Visible = true;
                _titulos[_tela - 3].Visible = true;

                _paineis[_tela - 3].Location = new Point(_p1, _paineis[_tela - 3].Location.Y);
                _paineis[_tela - 2].Location = new Point(_p2, _paineis[_tela - 2].Location.Y);
                _paineis[_tela - 1].Location = new Point(_p3, _paineis[_tela - 1].Location.Y);
                _titulos[_tela - 3].Location = new Point(_p1, _titulos[_tela - 3].Location.Y);
                _titulos[_tela - 2].Location = new Point(_p2, _titulos[_tela - 2].Location.Y);
                _titulos[_tela - 1].Location = new Point(_p3, _titulos[_tela - 1].Location.Y);

                for (int i = 0; i < _tela - 3; i++)
                {
                    _paineis[i].Visible = false;
                    _titulos[i].Visible = false;
                }
                for (int i = _tela; i < _paineis.Count; i++)
                {
                    _paineis[i].Visible = false;
                    _titulos[i].Visible = false;
                }

                buttonProximo.Visible = true;
                buttonAnterior.Visible = true;
            }
        }
        /// <summary>
        /// Titles are matched by their current text, so every label showing nomeAnterior is renamed
        /// and shrunk to fit; the device record is matched by alias and gets the new name and id.
        /// </summary>
        public void AtualizaEquipamento(string alias, string nomeAnterior, string nomeNovo, string id)
        {
            foreach (KeyValuePair<int, Label> item in _titulos)
            {
                if (item.Value.Text == nomeAnterior)
                {
                    item.Value.Text = nomeNovo;
                    while (item.Value.Width < TextRenderer.MeasureText(item.Value.Text, new Font(item.Value.Font.FontFamily, item.Value.Font.Size, item.Value.Font.Style)).Width)
                    {
                        item.Value.Font = new Font(item.Value.Font.FontFamily, (item.Value.Font.Size - 0.5f), item.Value.Font.Style);
                    }
                }
            }

            foreach (var e in _usina.Equipamentos)
            {
                if (e.Alias == alias)
                {
                    e.Nome = nomeNovo;
                    e.Id = id;
                }
            }
        }
        #endregion

        #region Comunicação
        /// <summary>
        /// One read pass, run on the thread pool: connected devices are read on every pass, and a
        /// false result or an exception marks one disconnected; disconnected devices are retried
        /// only when _delayDesconectados is set, and a successful read marks one connected again.
        /// </summary>
        private void Comunica()
        {
            List<Equipamento> listaConectados = new List<Equipamento>();
            List<Equipamento> listaDesconectados = new List<Equipamento>();

            // The pass runs on the thread pool while the UI thread adds and removes devices, so
            // it goes through a copy taken under the list's lock.
            Equipamento[] equipamentos;
            lock (_usina.Equipamentos)
            {
                equipamentos = _usina.Equipamentos.ToArray();
            }

            foreach (var e in equipamentos)
            {
                if (e.Conectado)
                {
                    // The Contains checks keep a device that appears twice in the copy from being
                    // read twice in one pass.
                    if (!listaConectados.Contains(e))
                    {
                        listaConectados.Add(e);
                    }
                }
                else
                {
                    if (!listaDesconectados.Contains(e))
                    {
                        listaDesconectados.Add(e);
                    }
                }
            }

            foreach (var e in listaConectados)
            {
                try
                {
                    var status = _usina.LeEquipamento(e);
                    if (!status)
                    {
                        e.Conectado = false;
                    }
                }
                catch (Exception ex)
                {
                    e.Conectado = false;
                    Console.WriteLine(ex.Message);
                }
            }

            // The flag is cleared before the retries, so the next retry waits for the next
            // timerDesconectados tick.
            if (_delayDesconectados)
            {
                _delayDesconectados = false;

                foreach (var e in listaDesconectados)
                {
                    try
                    {
                        var status = _usina.LeEquipamento(e);
                        if (status)
                        {
                            e.Conectado = true;
                        }
                    }
                    catch (Exception ex)
                    {
                        e.Conectado = false;
                        Console.WriteLine(ex.Message);
                    }
                }
            }

            // System.Timers raises Elapsed on a thread-pool thread, and timerModbus_Tick then runs
            // the next pass; restarting here, after all reads, keeps passes from overlapping.
            _timerModbus.Interval = 100;
            _timerModbus.Start();
        }
        #endregion

        #region Nuvem
        /// <summary>
        /// Downloads into caminho through NuvemHelper with the session token; buttonBackup_Click
        /// passes the chosen folder with a trailing backslash.
        /// </summary>
        private async Task BackupBancosAsync(string caminho)
        {
            await NuvemHelper.BaixaPastaAsync(_usina.Token, "", caminho);
        }
        /// <summary>
        /// Exports only when the cloud check passes and a token exists: it uploads the plant data,
        /// then updates the controller and the devices with the access token. On success the end
        /// time is stored and shown; on failure the label keeps the last successful time, or "-" if
        /// none, and the error icon appears.
        /// </summary>
        private async Task UpaNuvemAsync()
        {
            if (NuvemHelper.ChecaConexao() && !String.IsNullOrEmpty(_usina.Token))
            {
                try
                {
                    this.Invoke(new MethodInvoker(delegate
                    {
                        labelExportacao.Text = "Exportando dados...";
                        pictureBoxErroExportacao.Visible = false;
                    }));
                    Console.WriteLine("Exportando dados...");
                    var inicio = DateTime.Now;

                    NuvemHelper.UpaDados(_usina);

                    // The access token is element 1 of the array returned by
                    // LocalHelper.ChecaTokens.
                    var tokenAcesso = LocalHelper.ChecaTokens()[1];
                    await NuvemHelper.AtualizaControladorUsinaAsync(_usina, tokenAcesso);
                    await NuvemHelper.AtualizaEquipamentosUsinaAsync(_usina, tokenAcesso);

                    var fim = DateTime.Now;
                    var tempo = fim.Subtract(inicio);
                    // Zero-padded with "00", so an export finishing at 9:05 shows "Atualizado às
                    // 09:05".
                    _horaExportacao = fim.Hour.ToString("00");
                    _minutoExportacao = fim.Minute.ToString("00");
                    this.Invoke(new MethodInvoker(delegate
                    {
                        labelExportacao.Text = "Atualizado às " + _horaExportacao + ":" + _minutoExportacao;
                    }));
                    Console.WriteLine($"Exportação concluída em {tempo}");
                }
                catch (ErroAtualizacaoEquipamentosUsinaException ex)
                {
                    this.Invoke(new MethodInvoker(delegate
                    {
                        if (!String.IsNullOrEmpty(_horaExportacao) && !String.IsNullOrEmpty(_minutoExportacao))
                        {
                            labelExportacao.Text = "Atualizado às " + _horaExportacao + ":" + _minutoExportacao;
                        }
                        else
                        {
                            labelExportacao.Text = "-";
                        }
                        pictureBoxErroExportacao.Visible = true;
                    }));
                    Console.WriteLine($"Exportação interrompida devido a um erro na atualização dos equipamentos da usina");
                    Console.WriteLine(ex.Message);
                }
                catch (Exception ex)
                {
                    this.Invoke(new MethodInvoker(delegate
                    {
                        if (!String.IsNullOrEmpty(_horaExportacao) && !String.IsNullOrEmpty(_minutoExportacao))
                        {
                            labelExportacao.Text = "Atualizado às " + _horaExportacao + ":" + _minutoExportacao;
                        }
                        else
                        {
                            labelExportacao.Text = "-";
                        }
                        pictureBoxErroExportacao.Visible = true;
                    }));
                    Console.WriteLine($"Exportação interrompida devido a um erro");
                    Console.WriteLine(ex.Message);
                }
            }
        }

        /// <summary>
        /// Called every 10 s from timerConexao_Tick on the thread pool, so each label update is
        /// marshalled with Invoke.
        /// </summary>
        private void ChecaConexao()
        {
            if (NuvemHelper.ChecaConexao())
            {
                this.Invoke(new MethodInvoker(delegate
                {
                    labelNuvem.Text = "Conectado";
                }));
            }
            else
            {
                this.Invoke(new MethodInvoker(delegate
                {
                    labelNuvem.Text = "Desconectado";
                }));
            }
        }
        #endregion

        #region Controles UI

        private void buttonConfig_Click(object sender, EventArgs e)
        {
            var config = new Config(_usina);
            config.ShowDialog();
        }
        /// <summary>
        /// Opens Importacao with no slot, unlike a click on an empty slot panel, which passes that
        /// slot's number.
        /// </summary>
        private void buttonAdicao_Click(object sender, EventArgs e)
        {
            var importacao = new Importacao(this, String.Empty);
            importacao.ShowDialog();
        }
        /// <summary>
        /// Keeps the button disabled while the backup runs. A cancelled dialog or an empty path
        /// re-enables it at once; on an error a partial backup_bancos.zip in the chosen folder is
        /// deleted, and the finally block always re-enables the button and hides the progress bar.
        /// </summary>
        private async void buttonBackup_Click(object sender, EventArgs e)
        {
            var caminhoPasta = String.Empty;
            try
            {
                buttonBackup.Enabled = false;
                FolderBrowserDialog fbd = new FolderBrowserDialog();
                fbd.Description = "Escolha a pasta em que o backup será realizado.";
                var res = fbd.ShowDialog();

                caminhoPasta = fbd.SelectedPath;
                if (res == DialogResult.OK && !String.IsNullOrWhiteSpace(caminhoPasta))
                {
                    progressBarBackup.Visible = true;
                    // The download runs on the thread pool while the marquee bar animates on the
                    // UI thread.
                    await Task.Run(() => BackupBancosAsync(caminhoPasta + "\\"));
                }
                else
                {
                    buttonBackup.Enabled = true;
                }
            }
            catch (Exception ex)
            {
                if (!String.IsNullOrWhiteSpace(caminhoPasta) && File.Exists(caminhoPasta + "\\backup_bancos.zip"))
                {
                    File.Delete(caminhoPasta + "\\backup_bancos.zip");
                }
                MessageBox.Show(this, "Erro no backup. Por favor tente novamente.", "Atenção");
                Console.WriteLine(ex.Message);
            }
            finally
            {
                buttonBackup.Enabled = true;
                progressBarBackup.Visible = false;
            }
        }

        /// <summary>
        /// Pages back one slot at a time, never before page one where _tela = 3.
        /// </summary>
        private void buttonAnterior_Click(object sender, EventArgs e)
        {
            if (_tela > 3)
            {
                _tela--;
                AtualizaTela();
            }
        }
        /// <summary>
        /// Pages forward one slot at a time, up to _tela = _paineis.Count, the last page.
        /// </summary>
        private void buttonProximo_Click(object sender, EventArgs e)
        {
            if (_tela < _paineis.Count)
            {
                _tela++;
                AtualizaTela();
            }
        }

        /// <summary>
        /// Switches to the compact 486 x 66 view: the header and status bar are hidden, the drivers
        /// are told to minimise, and the visible slot panels shrink to 130 x 36 strips. Columns 42,
        /// 178 and 314 leave 6 px gaps between 130-px panels, and 314 + 130 = 444 ends before
        /// buttonProximo at 450.
        /// </summary>
        private void buttonMinimiza_Click(object sender, EventArgs e)
        {
            _p1 = 42; _p2 = 178; _p3 = 314;

            Size = new Size(486, 66);
            buttonAnterior.Location = new Point(buttonAnterior.Location.X, 27);
            buttonProximo.Location = new Point(450, 27);
            buttonAnterior.Size = new Size(30, 30);
            buttonProximo.Size = new Size(30, 30);

            panelControle.Visible = false;
            panelStatus.Visible = false;
            buttonMaximiza.Visible = true;
            panelMove.Visible = true;

            // The driver forms are minimised before their slot panels shrink; buttonMaximiza_Click
            // grows the slot panels first and maximises the drivers after.
            foreach (var equipamento in _usina.Equipamentos)
            {
                var driverArray = equipamento.Driver;
                var driverType = (driverArray[0] as Type);
                driverType.InvokeMember("Minimiza", BindingFlags.InvokeMethod, null, driverArray[1], null);
            }

            foreach (KeyValuePair<int, Panel> item in _paineis)
            {
                item.Value.BackgroundImage = null;
                item.Value.Size = new Size(130, 36);
                item.Value.Location = new Point(item.Value.Location.X, 24);
                // posicao is the panel's place in the dictionary's value order and is used below
                // as its slot number, to pick its column.
                var posicao = _paineis.Values.ToList().IndexOf(item.Value);
                // Only the visible slots move to a column; the hidden ones keep their X and are
                // placed by AtualizaTela when paged in.
                if (_paineis.Count == 1)
                {
                    item.Value.Location = new Point(_p1, item.Value.Location.Y);
                    _titulos[posicao].Location = new Point(_p1, item.Value.Location.Y);
                }
                else if (_paineis.Count == 2)
                {
                    if (posicao == _tela - 2)
                    {
                        item.Value.Location = new Point(_p1, item.Value.Location.Y);
                        _titulos[posicao].Location = new Point(_p1, item.Value.Location.Y);
                    }
                    else if (posicao == _tela - 1)
                    {
                        item.Value.Location = new Point(_p2, item.Value.Location.Y);
                        _titulos[posicao].Location = new Point(_p2, item.Value.Location.Y);
                    }
                }
                else if (_paineis.Count >= 3)
                {
                    if (posicao == _tela - 3)
                    {
                        item.Value.Location = new Point(_p1, item.Value.Location.Y);
                        _titulos[posicao].Location = new Point(_p1, item.Value.Location.Y);
                    }
                    else if (posicao == _tela - 2)
                    {
                        item.Value.Location = new Point(_p2, item.Value.Location.Y);
                        _titulos[posicao].Location = new Point(_p2, item.Value.Location.Y);
                    }
                    else if (posicao == _tela - 1)
                    {
                        item.Value.Location = new Point(_p3, item.Value.Location.Y);
                        _titulos[posicao].Location = new Point(_p3, item.Value.Location.Y);
                    }
                }

                // Disabled in the compact view, so a click cannot open Importacao or reach the
                // driver form.
                item.Value.Enabled = false;
            }

            foreach (KeyValuePair<int, Label> item in _titulos)
            {
                // Titles shrink to the 130-px panel width and move to Y 6, above panels at Y 24,
                // replacing the Y set in the loop above.
                item.Value.Size = new Size(130, item.Value.Size.Height);
                item.Value.Location = new Point(item.Value.Location.X, 6);
            }
        }
        /// <summary>
        /// Restores the 714 x 282 layout and columns 54, 258 and 462 from Principal_Load, regrows
        /// the slot panels with their background image, re-enables them and then tells every driver
        /// to maximise.
        /// </summary>
        private void buttonMaximiza_Click(object sender, EventArgs e)
        {
            _p1 = 54; _p2 = 258; _p3 = 462;

            Size = new Size(714, 282);
            buttonAnterior.Location = new Point(buttonAnterior.Location.X, 129);
            buttonProximo.Location = new Point(666, 129);
            buttonAnterior.Size = new Size(42, 42);
            buttonProximo.Size = new Size(42, 42);

            panelControle.Visible = true;
            panelStatus.Visible = true;
            buttonMaximiza.Visible = false;
            panelMove.Visible = false;

            foreach (KeyValuePair<int, Panel> item in _paineis)
            {
                item.Value.BackgroundImage = Properties.Resources.EquipamentoGenerico;
                item.Value.Size = new Size(198, 198);
                item.Value.Location = new Point(item.Value.Location.X, 54);
                var posicao = _paineis.Values.ToList().IndexOf(item.Value);
                if (_paineis.Count == 1)
                {
                    item.Value.Location = new Point(_p1, item.Value.Location.Y);
                    _titulos[posicao].Location = new Point(_p1, item.Value.Location.Y);
                }
                else if (_paineis.Count == 2)
                {
                    if (posicao == _tela - 2)
                    {
                        item.Value.Location = new Point(_p1, item.Value.Location.Y);
                        _titulos[posicao].Location = new Point(_p1, item.Value.Location.Y);
                    }
                    else if (posicao == _tela - 1)
                    {
                        item.Value.Location = new Point(_p2, item.Value.Location.Y);
                        _titulos[posicao].Location = new Point(_p2, item.Value.Location.Y);
                    }
                }
                else if (_paineis.Count >= 3)
                {
                    if (posicao == _tela - 3)
                    {
                        item.Value.Location = new Point(_p1, item.Value.Location.Y);
                        _titulos[posicao].Location = new Point(_p1, item.Value.Location.Y);
                    }
                    else if (posicao == _tela - 2)
                    {
                        item.Value.Location = new Point(_p2, item.Value.Location.Y);
                        _titulos[posicao].Location = new Point(_p2, item.Value.Location.Y);
                    }
                    else if (posicao == _tela - 1)
                    {
                        item.Value.Location = new Point(_p3, item.Value.Location.Y);
                        _titulos[posicao].Location = new Point(_p3, item.Value.Location.Y);
                    }
                }

                item.Value.Enabled = true;
            }

            foreach (KeyValuePair<int, Label> item in _titulos)
            {
                item.Value.Size = new Size(198, item.Value.Size.Height);
                item.Value.Location = new Point(item.Value.Location.X, 30);
            }

            foreach (var equipamento in _usina.Equipamentos)
            {
                var driverArray = equipamento.Driver;
                var driverType = (driverArray[0] as Type);
                driverType.InvokeMember("Maximiza", BindingFlags.InvokeMethod, null, driverArray[1], null);
            }
        }
        /// <summary>
        /// Closing goes through the Logout dialog rather than closing the form directly.
        /// </summary>
        private void buttonFecha_Click(object sender, EventArgs e)
        {
            var logout = new Logout();
            logout.ShowDialog();
        }

        #endregion

        #region Processos
        /// <summary>
        /// Raised on a thread-pool thread by the System.Timers timer; the pass it starts re-arms
        /// the timer when it ends.
        /// </summary>
        private async void timerModbus_Tick(Object sender, EventArgs e)
        {
            await Task.Run(() => Comunica());
        }
        /// <summary>
        /// The Forms timer ticks on the UI thread, so after the await the catch can set the label
        /// directly; an exception from ChecaConexao, including a failed Invoke, shows
        /// "Desconectado".
        /// </summary>
        private async void timerConexao_Tick(object sender, EventArgs e)
        {
            try
            {
                await Task.Run(() => ChecaConexao());
            }
            catch (Exception ex)
            {
                labelNuvem.Text = "Desconectado";
                Console.WriteLine(ex.Message);
            }
        }
        /// <summary>
        /// Every 10 minutes once Principal_Shown enables it; errors are only logged, and the next
        /// tick tries again.
        /// </summary>
        private async void timerNuvem_Tick(object sender, EventArgs e)
        {
            try
            {
                await Task.Run(() => UpaNuvemAsync());
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }
        /// <summary>
        /// Every 60 s on the UI thread, each driver form's GravaOcorrencias is called by reflection
        /// with a 10 ms pause between devices; an exception from one device skips the rest of that
        /// tick.
        /// </summary>
        private void timerOcorrencias_Tick(object sender, EventArgs e)
        {
            try
            {
                foreach (var equipamento in _usina.Equipamentos)
                {
                    var driverArray = equipamento.Driver;
                    var driverType = (driverArray[0] as Type);
                    driverType.InvokeMember("GravaOcorrencias", BindingFlags.InvokeMethod, null, driverArray[1], null);
                    Thread.Sleep(10);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }
        /// <summary>
        /// Only sets the flag; the retry itself happens in the next Comunica pass.
        /// </summary>
        private void timerDesconectados_Tick(object sender, EventArgs e)
        {
            _delayDesconectados = true;
        }
        #endregion

        #region Fechamento
        /// <summary>
        /// Saves the window position for Principal_Load to restore; the results of the writes are
        /// not checked, and closing goes ahead either way.
        /// </summary>
        private void Principal_FormClosing(object sender, FormClosingEventArgs e)
        {
            var locationX = Location.X;
            var locationY = Location.Y;

            ArquivoIniHelper.EscreveValor("Geral", "X", locationX.ToString());
            ArquivoIniHelper.EscreveValor("Geral", "Y", locationY.ToString());
        }
        #endregion
    }
}
