/*
 * Shows live readings from one meter in a small window and passes every meter operation on to the
 * Equipamento it owns. Two buttons step a screen index through 0 to 9 with wraparound.
 * AtualizaDisplay uses that index to light one or two LED pictures and to fill five labels, and it
 * runs that work on the form's thread so code on other threads can call it. Minimiza and Maximiza
 * switch between a one-reading strip and the full layout, and they share a flag with the paint
 * handler, which uses it to pick the border. Name and id changes and deletions are reported to the
 * parent form by reflection, and a timer writes a record on each tick whose connection check
 * succeeds.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Windows.Forms;

namespace TALRAVEL
{
    public partial class Painel : Form
    {
        #region Atributos
        /// <summary>
        /// The parent form. Its AtualizaEquipamento and ExcluiEquipamento methods are called by
        /// reflection, so it must be a type that declares them.
        /// </summary>
        private readonly Form _principal;
        /// <summary>
        /// Created once in the constructor and never replaced. Every read, displayed value, record
        /// and connection check goes through this object, and it is handed this panel, so the two
        /// objects refer to each other.
        /// </summary>
        private readonly Equipamento _equipamento;
        /// <summary>
        /// True in the full layout. It is set on load from the height and by Minimiza and Maximiza,
        /// and read only by Painel_Paint.
        /// </summary>
        private bool _maximizado;
        /// <summary>
        /// The current screen, always 0 to 9. It selects both the lit LEDs and the readings shown
        /// in AtualizaDisplay.
        /// </summary>
        private int _tela;
        /// <summary>
        /// Kept only for the delete dialog opened from excluirToolStripMenuItem_Click. No other
        /// member reads it, and ExcluiEquipamento forwards its own argument rather than this field.
        /// </summary>
        private readonly string _token;
        #endregion

        #region Construtor(es)
        /// <summary>
        /// Builds the panel from the token and alias only. Equipamento receives this panel in both
        /// constructors.
        /// </summary>
        public Painel(Form principal, string token, string alias)
        {
            // InitializeComponent runs first, so the labels, buttons and LED pictures already
            // exist when Equipamento is handed this panel on the last line.
            InitializeComponent();
            _principal = principal;
            // Equipamento also receives the same token on the next line, so the panel and the
            // meter start with the same value.
            _token = token;
            // Only the token and the alias are passed here. The Modbus address, name, id and
            // limits are left to Equipamento.
            _equipamento = new Equipamento(this, token, alias);
        }

        /// <summary>
        /// Passes the full meter setup, given as strings, on to Equipamento unchanged.
        /// </summary>
        public Painel(Form principal, string token, string alias, string modbus, string nome, string id, string minimo, string maximo)
        {
            // Same order as the shorter constructor: controls first, then the fields, then
            // Equipamento. The two constructors differ only in the arguments handed to
            // Equipamento.
            InitializeComponent();
            _principal = principal;
            _token = token;
            // Painel parses none of the eight strings, so nothing here checks that id, minimo or
            // maximo hold numbers. An exception thrown by the Equipamento constructor propagates
            // out of this constructor, and no panel is returned.
            _equipamento = new Equipamento(this, token, alias, modbus, nome, id, minimo, maximo);
        }
        #endregion

        #region Métodos
        /// <summary>
        /// Runs once, when the form is first shown, after either constructor. It resets the screen
        /// index and reads the current height to set the layout flag, so a form whose height is
        /// already 198 before it loads starts with the full-layout border.
        /// </summary>
        private void Painel_Load(object sender, EventArgs e)
        {
            // Starts on screen 0, whose indicator is the V LED lit on the next line. From then on
            // AtualizaDisplay sets every LED from _tela.
            _tela = 0;
            // Only the V LED is set here. The other LED pictures keep whatever image they already
            // have until the first AtualizaDisplay call clears them.
            pictureBoxLEDV.BackgroundImage = Properties.Resources.Vermelho;
            // The form has no border, so a height of 198 means the full layout that Maximiza sets.
            // Minimiza sets a height of 36.
            if (Size.Height == 198)
            {
                _maximizado = true;
            }
            else
            {
                // Any other height counts as the strip layout, not only 36. A height of 197 or 199
                // also gives false, because the test is exact equality.
                _maximizado = false;
            }
        }

        /// <summary>
        /// Handles every repaint. It reads _maximizado as it stands at that moment and draws one
        /// border around the client rectangle, so after Minimiza or Maximiza the new border appears
        /// with the next repaint.
        /// </summary>
        private void Painel_Paint(object sender, PaintEventArgs e)
        {
            // The flag set by Minimiza and Maximiza picks the border: width 0 for the full layout,
            // width 1 for the 130x36 strip.
            if (_maximizado)
            {
                // DrawBorder takes a color, a width and a style for each side, in the order left,
                // top, right, bottom, so each call repeats the same triple four times. Changing
                // the color or the width means editing all four sides, in both branches.
                ControlPaint.DrawBorder(e.Graphics, ClientRectangle, Color.FromArgb(61, 87, 158), 0, ButtonBorderStyle.Solid, Color.FromArgb(61, 87, 158), 0, ButtonBorderStyle.Solid, Color.FromArgb(61, 87, 158), 0, ButtonBorderStyle.Solid, Color.FromArgb(61, 87, 158), 0, ButtonBorderStyle.Solid);
            }
            else
            {
                // Same color and style as the other branch. Only the width differs: 1 on every
                // side, which frames the strip in a one-pixel line.
                ControlPaint.DrawBorder(e.Graphics, ClientRectangle, Color.FromArgb(61, 87, 158), 1, ButtonBorderStyle.Solid, Color.FromArgb(61, 87, 158), 1, ButtonBorderStyle.Solid, Color.FromArgb(61, 87, 158), 1, ButtonBorderStyle.Solid, Color.FromArgb(61, 87, 158), 1, ButtonBorderStyle.Solid);
            }
        }

        // Minimiza a janela
        public void Minimiza()
        {
            buttonCima.Visible = false;
            buttonBaixo.Visible = false;
            pictureBoxLEDV.Visible = false;
            pictureBoxLEDVLL.Visible = false;
            // labelDisplay1 fills the whole 130x36 form. labelDisplay2 to 5 sit at y 57 and below,
            // past the 36-pixel height, so only the first reading stays visible. Only the two
            // buttons and the V and VLL LEDs are hidden here.
            labelDisplay1.Location = new Point(0, 0);
            labelDisplay1.Size = new Size(130, 36);
            // Clearing the background picture leaves the plain form background behind the strip.
            // Maximiza sets it again from the resources, so the two methods must stay paired.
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
            BackgroundImage = Properties.Resources.TALRAVEL;
            // Position 33,26 and size 64x24 are fixed numbers, not bounds that Minimiza saved. If
            // labelDisplay1 is moved elsewhere in the full layout, these values must change with
            // it, or the label jumps after a minimize and maximize.
            labelDisplay1.Location = new Point(33, 26);
            labelDisplay1.Size = new Size(64, 24);
            // Only the four controls that Minimiza hid are shown again. Any other control keeps
            // the visibility it had, so Minimiza and Maximiza must list the same controls.
            buttonCima.Visible = true;
            buttonBaixo.Visible = true;
            pictureBoxLEDV.Visible = true;
            pictureBoxLEDVLL.Visible = true;
            // Painel_Paint reads this flag to draw the width-0 border.
            _maximizado = true;
        }

        /// <summary>
        /// The name and id arrive as text, and nothing here trims or checks them before the
        /// principal form sees them. InvokeMember wraps any exception thrown inside
        /// AtualizaEquipamento in a TargetInvocationException. A missing or mismatched method
        /// raises MissingMethodException instead. Nothing is caught here, so both reach the caller.
        /// </summary>
        public void AtualizaParametros(string nome, string id)
        {
            // The principal form's AtualizaEquipamento is found by name at run time, so renaming
            // it or changing its parameters still compiles and fails only here. It receives the
            // alias, the current name and the new name and id, so it must run before the next line
            // overwrites Nome.
            _principal.GetType().InvokeMember("AtualizaEquipamento", BindingFlags.InvokeMethod, null, _principal, new object[] { _equipamento.Alias, _equipamento.Nome, nome, id });
            // Nome changes only after the reflection call returns. If that call throws, both Nome
            // and Id keep their old values.
            _equipamento.Nome = nome;
            // Convert.ToByte accepts only "0" to "255". Any other text throws after the principal
            // form and Nome have already been updated, leaving Id at its old value. A null id
            // gives 0.
            _equipamento.Id = Convert.ToByte(id);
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
                // The result of Equipamento.LeEquipamento is passed through unchanged. This
                // wrapper adds only the exception handling, and it runs on the caller's thread.
                equipamentoOk = _equipamento.LeEquipamento();
            }
            catch (Exception erro)
            {
                equipamentoOk = false;
                // Only Message is printed, so the exception type and stack trace are lost. A
                // caller that gets false cannot tell a thrown error from a plain false result.
                Console.WriteLine(erro.Message);
            }
            return equipamentoOk;
        }

        /// <summary>
        /// Shows screen _tela by lighting its LEDs and filling the five lines from the meter
        /// values. When conectadoModbus is false, every line shows OFF instead. Exceptions,
        /// including those from Invoke, are only written to the console.
        /// </summary>
        public void AtualizaDisplay(bool conectadoModbus)
        {
            // One try block covers the formatter setup and the whole Invoke call. An exception
            // from any label or from reading a meter value ends the update early. Labels already
            // written keep their new text, and the rest keep the text of the previous screen.
            try
            {
                // A fixed "." separator gives readings like "3.46" on every machine. A culture
                // that uses a comma would otherwise show "3,46".
                NumberFormatInfo nfi = new NumberFormatInfo();
                // Only the decimal separator is set. The rest of this new NumberFormatInfo keeps
                // the culture-independent defaults, such as "-" for the negative sign, whatever
                // the machine culture.
                nfi.NumberDecimalSeparator = ".";
                // Invoke runs the block on the thread that owns the form and blocks the caller
                // until it finishes, so this method can be called from any thread. If the window
                // handle does not exist yet or is already disposed, Invoke throws, and the catch
                // below only writes the message.
                Invoke(new MethodInvoker(() => {
                    // Every LED is cleared first so only the LEDs of the current screen stay lit.
                    // Without this, the LED of the previously shown screen would stay on as well.
                    pictureBoxLEDV.BackgroundImage = null;
                    // There are nine LED pictures in all, from V to THD. Each one is cleared here
                    // and lit by at least one case below, so a new LED needs an entry in both
                    // places.
                    pictureBoxLEDVLL.BackgroundImage = null;
                    pictureBoxLEDI.BackgroundImage = null;
                    pictureBoxLEDCosO.BackgroundImage = null;
                    pictureBoxLEDPF.BackgroundImage = null;
                    pictureBoxLEDP.BackgroundImage = null;
                    pictureBoxLEDQ.BackgroundImage = null;
                    pictureBoxLEDS.BackgroundImage = null;
                    pictureBoxLEDTHD.BackgroundImage = null;
                    switch (_tela)
                    {
                        case 0:
                            pictureBoxLEDV.BackgroundImage = Properties.Resources.Vermelho;
                            break;
                        case 1:
                            pictureBoxLEDVLL.BackgroundImage = Properties.Resources.Vermelho;
                            break;
                        case 2:
                            pictureBoxLEDI.BackgroundImage = Properties.Resources.Vermelho;
                            break;
                        case 3:
                            pictureBoxLEDCosO.BackgroundImage = Properties.Resources.Vermelho;
                            break;
                        case 4:
                            pictureBoxLEDPF.BackgroundImage = Properties.Resources.Vermelho;
                            break;
                        case 5:
                            pictureBoxLEDP.BackgroundImage = Properties.Resources.Vermelho;
                            break;
                        case 6:
                            pictureBoxLEDQ.BackgroundImage = Properties.Resources.Vermelho;
                            break;
                        case 7:
                            pictureBoxLEDS.BackgroundImage = Properties.Resources.Vermelho;
                            break;
                        case 8:
                            // Screen 8 differs from screen 0 only by the THD LED lit next to V.
                            pictureBoxLEDV.BackgroundImage = Properties.Resources.Vermelho;
                            pictureBoxLEDTHD.BackgroundImage = Properties.Resources.Vermelho;
                            break;
                        case 9:
                            // Screen 9 likewise differs from screen 2 only by the THD LED lit next
                            // to I.
                            pictureBoxLEDI.BackgroundImage = Properties.Resources.Vermelho;
                            pictureBoxLEDTHD.BackgroundImage = Properties.Resources.Vermelho;
                            break;
                    }
                    // The LEDs above are set in both branches, so the screen indicator stays
                    // correct while disconnected.
                    if (conectadoModbus)
                    {
                        #region switch (_tela)
                        switch (_tela)
                        {
                            #region Tela Principal
                            // Screen 0 is the screen Painel_Load selects, so it is the first one
                            // drawn after the form opens.
                            case 0:
                                #region VRMS
                                // Decimals shrink as the value grows: below 10 two places, below
                                // 100 one, otherwise none, rounded. For example 3.456 shows
                                // "3.46", 12.34 shows "12.3" and 230.6 shows "231". Negative
                                // values are always below 10, so -150.2 shows "-150.20". The same
                                // rule repeats for every reading below.
                                if (_equipamento.Endereco0 < 10)
                                {
                                    // Rounding happens in the format, not in the comparison. A
                                    // value of 9.996 is below 10, so it takes this branch and
                                    // shows "10.00", one character wider than other values in this
                                    // branch.
                                    labelDisplay1.Text = String.Format(nfi, "{0:0.00}", _equipamento.Endereco0);
                                }
                                else
                                {
                                    if (_equipamento.Endereco0 < 100)
                                    {
                                        // Likewise, 99.96 passes the test against 100 and prints
                                        // as "100.0", so this branch can produce five characters.
                                        labelDisplay1.Text = String.Format(nfi, "{0:0.0}", _equipamento.Endereco0);
                                    }
                                    else
                                    {
                                        // This branch has no upper limit, so the text grows with
                                        // the value: 12345.6 shows "12346". The narrow
                                        // labelDisplay1 of the full layout has to hold whatever
                                        // this produces.
                                        labelDisplay1.Text = String.Format(nfi, "{0:0}", _equipamento.Endereco0);
                                    }
                                }
                                #endregion

                                #region I1RMS
                                if (_equipamento.Endereco20 < 10)
                                {
                                    labelDisplay2.Text = String.Format(nfi, "{0:0.00}", _equipamento.Endereco20);
                                }
                                else
                                {
                                    if (_equipamento.Endereco20 < 100)
                                    {
                                        labelDisplay2.Text = String.Format(nfi, "{0:0.0}", _equipamento.Endereco20);
                                    }
                                    else
                                    {
                                        labelDisplay2.Text = String.Format(nfi, "{0:0}", _equipamento.Endereco20);
                                    }
                                }
                                #endregion

                                #region PTOT
                                if (_equipamento.Endereco40 < 10)
                                {
                                    // For example, 47.25 fails the first test, passes the second
                                    // and shows "47.3", since the custom format rounds the
                                    // midpoint away from zero.
                                    labelDisplay3.Text = String.Format(nfi, "{0:0.00}", _equipamento.Endereco40);
                                }
                                else
                                {
                                    if (_equipamento.Endereco40 < 100)
                                    {
                                        labelDisplay3.Text = String.Format(nfi, "{0:0.0}", _equipamento.Endereco40);
                                    }
                                    else
                                    {
                                        labelDisplay3.Text = String.Format(nfi, "{0:0}", _equipamento.Endereco40);
                                    }
                                }
                                #endregion

                                #region COSPHIO
                                if (_equipamento.Endereco60 < 10)
                                {
                                    // A value such as 0.92 shows "0.92". A negative one such as
                                    // -0.85 also takes this branch and shows "-0.85", with the
                                    // sign from nfi.
                                    labelDisplay4.Text = String.Format(nfi, "{0:0.00}", _equipamento.Endereco60);
                                }
                                else
                                {
                                    if (_equipamento.Endereco60 < 100)
                                    {
                                        labelDisplay4.Text = String.Format(nfi, "{0:0.0}", _equipamento.Endereco60);
                                    }
                                    else
                                    {
                                        labelDisplay4.Text = String.Format(nfi, "{0:0}", _equipamento.Endereco60);
                                    }
                                }
                                #endregion

                                #region THDV
                                if (_equipamento.Endereco74 < 10)
                                {
                                    labelDisplay5.Text = String.Format(nfi, "{0:0.00}", _equipamento.Endereco74);
                                }
                                else
                                {
                                    if (_equipamento.Endereco74 < 100)
                                    {
                                        labelDisplay5.Text = String.Format(nfi, "{0:0.0}", _equipamento.Endereco74);
                                    }
                                    else
                                    {
                                        labelDisplay5.Text = String.Format(nfi, "{0:0}", _equipamento.Endereco74);
                                    }
                                }
                                #endregion
                                // All five lines were written for this screen, so nothing is
                                // blanked before leaving.
                                break;
                            #endregion

                            #region Tela VRMS1
                            case 1:
                                #region VRMS1
                                // Screen 1 also writes all five lines, so no text from screen 0 or
                                // screen 2 can remain when it is shown.
                                if (_equipamento.Endereco2 < 10)
                                {
                                    labelDisplay1.Text = String.Format(nfi, "{0:0.00}", _equipamento.Endereco2);
                                }
                                else
                                {
                                    if (_equipamento.Endereco2 < 100)
                                    {
                                        // For example, 12.345 takes this branch and prints "12.3",
                                        // and 10 itself also lands here, printing "10.0".
                                        labelDisplay1.Text = String.Format(nfi, "{0:0.0}", _equipamento.Endereco2);
                                    }
                                    else
                                    {
                                        labelDisplay1.Text = String.Format(nfi, "{0:0}", _equipamento.Endereco2);
                                    }
                                }
                                #endregion

                                #region I2RMS
                                if (_equipamento.Endereco22 < 10)
                                {
                                    labelDisplay2.Text = String.Format(nfi, "{0:0.00}", _equipamento.Endereco22);
                                }
                                else
                                {
                                    if (_equipamento.Endereco22 < 100)
                                    {
                                        labelDisplay2.Text = String.Format(nfi, "{0:0.0}", _equipamento.Endereco22);
                                    }
                                    else
                                    {
                                        labelDisplay2.Text = String.Format(nfi, "{0:0}", _equipamento.Endereco22);
                                    }
                                }
                                #endregion

                                #region QTOT
                                if (_equipamento.Endereco42 < 10)
                                {
                                    labelDisplay3.Text = String.Format(nfi, "{0:0.00}", _equipamento.Endereco42);
                                }
                                else
                                {
                                    if (_equipamento.Endereco42 < 100)
                                    {
                                        labelDisplay3.Text = String.Format(nfi, "{0:0.0}", _equipamento.Endereco42);
                                    }
                                    else
                                    {
                                        labelDisplay3.Text = String.Format(nfi, "{0:0}", _equipamento.Endereco42);
                                    }
                                }
                                #endregion

                                #region TANGPHIO
                                if (_equipamento.Endereco62 < 10)
                                {
                                    labelDisplay4.Text = String.Format(nfi, "{0:0.00}", _equipamento.Endereco62);
                                }
                                else
                                {
                                    if (_equipamento.Endereco62 < 100)
                                    {
                                        labelDisplay4.Text = String.Format(nfi, "{0:0.0}", _equipamento.Endereco62);
                                    }
                                    else
                                    {
                                        labelDisplay4.Text = String.Format(nfi, "{0:0}", _equipamento.Endereco62);
                                    }
                                }
                                #endregion

                                #region THDV
                                // The same value read for screen 0's fifth line. Screen 2 switches
                                // to Endereco76.
                                if (_equipamento.Endereco74 < 10)
                                {
                                    labelDisplay5.Text = String.Format(nfi, "{0:0.00}", _equipamento.Endereco74);
                                }
                                else
                                {
                                    if (_equipamento.Endereco74 < 100)
                                    {
                                        labelDisplay5.Text = String.Format(nfi, "{0:0.0}", _equipamento.Endereco74);
                                    }
                                    else
                                    {
                                        labelDisplay5.Text = String.Format(nfi, "{0:0}", _equipamento.Endereco74);
                                    }
                                }
                                #endregion
                                break;
                            #endregion

                            #region Tela VRMS2
                            // Screen 2 is the last screen with five readings. Its fifth value,
                            // Endereco76, is read by no other screen.
                            case 2:
                                #region VRMS2
                                if (_equipamento.Endereco4 < 10)
                                {
                                    labelDisplay1.Text = String.Format(nfi, "{0:0.00}", _equipamento.Endereco4);
                                }
                                else
                                {
                                    if (_equipamento.Endereco4 < 100)
                                    {
                                        labelDisplay1.Text = String.Format(nfi, "{0:0.0}", _equipamento.Endereco4);
                                    }
                                    else
                                    {
                                        labelDisplay1.Text = String.Format(nfi, "{0:0}", _equipamento.Endereco4);
                                    }
                                }
                                #endregion

                                #region I3RMS
                                if (_equipamento.Endereco24 < 10)
                                {
                                    labelDisplay2.Text = String.Format(nfi, "{0:0.00}", _equipamento.Endereco24);
                                }
                                else
                                {
                                    if (_equipamento.Endereco24 < 100)
                                    {
                                        labelDisplay2.Text = String.Format(nfi, "{0:0.0}", _equipamento.Endereco24);
                                    }
                                    else
                                    {
                                        labelDisplay2.Text = String.Format(nfi, "{0:0}", _equipamento.Endereco24);
                                    }
                                }
                                #endregion

                                #region STOT
                                if (_equipamento.Endereco44 < 10)
                                {
                                    labelDisplay3.Text = String.Format(nfi, "{0:0.00}", _equipamento.Endereco44);
                                }
                                else
                                {
                                    if (_equipamento.Endereco44 < 100)
                                    {
                                        labelDisplay3.Text = String.Format(nfi, "{0:0.0}", _equipamento.Endereco44);
                                    }
                                    else
                                    {
                                        labelDisplay3.Text = String.Format(nfi, "{0:0}", _equipamento.Endereco44);
                                    }
                                }
                                #endregion

                                #region TANPHIO
                                if (_equipamento.Endereco64 < 10)
                                {
                                    labelDisplay4.Text = String.Format(nfi, "{0:0.00}", _equipamento.Endereco64);
                                }
                                else
                                {
                                    if (_equipamento.Endereco64 < 100)
                                    {
                                        labelDisplay4.Text = String.Format(nfi, "{0:0.0}", _equipamento.Endereco64);
                                    }
                                    else
                                    {
                                        labelDisplay4.Text = String.Format(nfi, "{0:0}", _equipamento.Endereco64);
                                    }
                                }
                                #endregion

                                #region THDV
                                // Endereco76 takes the same three branches. A value of 100 exactly
                                // fails both tests and prints "100".
                                if (_equipamento.Endereco76 < 10)
                                {
                                    labelDisplay5.Text = String.Format(nfi, "{0:0.00}", _equipamento.Endereco76);
                                }
                                else
                                {
                                    if (_equipamento.Endereco76 < 100)
                                    {
                                        labelDisplay5.Text = String.Format(nfi, "{0:0.0}", _equipamento.Endereco76);
                                    }
                                    else
                                    {
                                        labelDisplay5.Text = String.Format(nfi, "{0:0}", _equipamento.Endereco76);
                                    }
                                }
                                #endregion
                                break;
                            #endregion

                            #region Tela VRMS3
                            case 3:
                                #region VRMS3
                                if (_equipamento.Endereco6 < 10)
                                {
                                    labelDisplay1.Text = String.Format(nfi, "{0:0.00}", _equipamento.Endereco6);
                                }
                                else
                                {
                                    if (_equipamento.Endereco6 < 100)
                                    {
                                        labelDisplay1.Text = String.Format(nfi, "{0:0.0}", _equipamento.Endereco6);
                                    }
                                    else
                                    {
                                        labelDisplay1.Text = String.Format(nfi, "{0:0}", _equipamento.Endereco6);
                                    }
                                }
                                #endregion

                                #region I1RMS1
                                if (_equipamento.Endereco26 < 10)
                                {
                                    labelDisplay2.Text = String.Format(nfi, "{0:0.00}", _equipamento.Endereco26);
                                }
                                else
                                {
                                    if (_equipamento.Endereco26 < 100)
                                    {
                                        labelDisplay2.Text = String.Format(nfi, "{0:0.0}", _equipamento.Endereco26);
                                    }
                                    else
                                    {
                                        labelDisplay2.Text = String.Format(nfi, "{0:0}", _equipamento.Endereco26);
                                    }
                                }
                                #endregion

                                #region VVD
                                if (_equipamento.Endereco46 < 10)
                                {
                                    labelDisplay3.Text = String.Format(nfi, "{0:0.00}", _equipamento.Endereco46);
                                }
                                else
                                {
                                    if (_equipamento.Endereco46 < 100)
                                    {
                                        labelDisplay3.Text = String.Format(nfi, "{0:0.0}", _equipamento.Endereco46);
                                    }
                                    else
                                    {
                                        labelDisplay3.Text = String.Format(nfi, "{0:0}", _equipamento.Endereco46);
                                    }
                                }
                                #endregion

                                // Screens with fewer than five readings blank the unused lines.
                                // Otherwise those lines would keep the text of the previously
                                // shown screen.
                                labelDisplay4.Text = "";
                                labelDisplay5.Text = "";
                                break;
                            #endregion

                            #region Tela VRMS12
                            case 4:
                                #region VRMS12
                                if (_equipamento.Endereco8 < 10)
                                {
                                    labelDisplay1.Text = String.Format(nfi, "{0:0.00}", _equipamento.Endereco8);
                                }
                                else
                                {
                                    if (_equipamento.Endereco8 < 100)
                                    {
                                        labelDisplay1.Text = String.Format(nfi, "{0:0.0}", _equipamento.Endereco8);
                                    }
                                    else
                                    {
                                        labelDisplay1.Text = String.Format(nfi, "{0:0}", _equipamento.Endereco8);
                                    }
                                }
                                #endregion

                                #region I2RMS1
                                if (_equipamento.Endereco28 < 10)
                                {
                                    labelDisplay2.Text = String.Format(nfi, "{0:0.00}", _equipamento.Endereco28);
                                }
                                else
                                {
                                    if (_equipamento.Endereco28 < 100)
                                    {
                                        labelDisplay2.Text = String.Format(nfi, "{0:0.0}", _equipamento.Endereco28);
                                    }
                                    else
                                    {
                                        labelDisplay2.Text = String.Format(nfi, "{0:0}", _equipamento.Endereco28);
                                    }
                                }
                                #endregion

                                #region VVQ
                                if (_equipamento.Endereco48 < 10)
                                {
                                    labelDisplay3.Text = String.Format(nfi, "{0:0.00}", _equipamento.Endereco48);
                                }
                                else
                                {
                                    if (_equipamento.Endereco48 < 100)
                                    {
                                        labelDisplay3.Text = String.Format(nfi, "{0:0.0}", _equipamento.Endereco48);
                                    }
                                    else
                                    {
                                        labelDisplay3.Text = String.Format(nfi, "{0:0}", _equipamento.Endereco48);
                                    }
                                }
                                #endregion

                                #region THDVI
                                // The fourth value uses the same rule. A reading of 5 shows
                                // "5.00", because the format pads to two decimals.
                                if (_equipamento.Endereco66 < 10)
                                {
                                    labelDisplay4.Text = String.Format(nfi, "{0:0.00}", _equipamento.Endereco66);
                                }
                                else
                                {
                                    if (_equipamento.Endereco66 < 100)
                                    {
                                        labelDisplay4.Text = String.Format(nfi, "{0:0.0}", _equipamento.Endereco66);
                                    }
                                    else
                                    {
                                        labelDisplay4.Text = String.Format(nfi, "{0:0}", _equipamento.Endereco66);
                                    }
                                }
                                #endregion

                                // Screens 4 to 7 show four readings and blank only the fifth line.
                                labelDisplay5.Text = "";
                                break;
                            #endregion

                            #region Tela VRMS22
                            case 5:
                                #region VRMS22
                                if (_equipamento.Endereco10 < 10)
                                {
                                    labelDisplay1.Text = String.Format(nfi, "{0:0.00}", _equipamento.Endereco10);
                                }
                                else
                                {
                                    if (_equipamento.Endereco10 < 100)
                                    {
                                        labelDisplay1.Text = String.Format(nfi, "{0:0.0}", _equipamento.Endereco10);
                                    }
                                    else
                                    {
                                        labelDisplay1.Text = String.Format(nfi, "{0:0}", _equipamento.Endereco10);
                                    }
                                }
                                #endregion

                                #region I2RMS2
                                if (_equipamento.Endereco30 < 10)
                                {
                                    labelDisplay2.Text = String.Format(nfi, "{0:0.00}", _equipamento.Endereco30);
                                }
                                else
                                {
                                    if (_equipamento.Endereco30 < 100)
                                    {
                                        labelDisplay2.Text = String.Format(nfi, "{0:0.0}", _equipamento.Endereco30);
                                    }
                                    else
                                    {
                                        labelDisplay2.Text = String.Format(nfi, "{0:0}", _equipamento.Endereco30);
                                    }
                                }
                                #endregion

                                #region VVS
                                if (_equipamento.Endereco50 < 10)
                                {
                                    labelDisplay3.Text = String.Format(nfi, "{0:0.00}", _equipamento.Endereco50);
                                }
                                else
                                {
                                    if (_equipamento.Endereco50 < 100)
                                    {
                                        labelDisplay3.Text = String.Format(nfi, "{0:0.0}", _equipamento.Endereco50);
                                    }
                                    else
                                    {
                                        labelDisplay3.Text = String.Format(nfi, "{0:0}", _equipamento.Endereco50);
                                    }
                                }
                                #endregion

                                #region THDVII
                                if (_equipamento.Endereco68 < 10)
                                {
                                    labelDisplay4.Text = String.Format(nfi, "{0:0.00}", _equipamento.Endereco68);
                                }
                                else
                                {
                                    if (_equipamento.Endereco68 < 100)
                                    {
                                        labelDisplay4.Text = String.Format(nfi, "{0:0.0}", _equipamento.Endereco68);
                                    }
                                    else
                                    {
                                        labelDisplay4.Text = String.Format(nfi, "{0:0}", _equipamento.Endereco68);
                                    }
                                }
                                #endregion

                                // Without this blank, stepping up from screen 6 would leave screen
                                // 6's value under screen 5's fourth reading... rather, any earlier
                                // fifth-line text, such as from screen 2, would stay visible here.
                                labelDisplay5.Text = "";
                                break;
                            #endregion

                            #region Tela VRMS23
                            case 6:
                                #region VRMS23
                                if (_equipamento.Endereco12 < 10)
                                {
                                    labelDisplay1.Text = String.Format(nfi, "{0:0.00}", _equipamento.Endereco12);
                                }
                                else
                                {
                                    if (_equipamento.Endereco12 < 100)
                                    {
                                        labelDisplay1.Text = String.Format(nfi, "{0:0.0}", _equipamento.Endereco12);
                                    }
                                    else
                                    {
                                        labelDisplay1.Text = String.Format(nfi, "{0:0}", _equipamento.Endereco12);
                                    }
                                }
                                #endregion

                                #region I3RMS1
                                if (_equipamento.Endereco32 < 10)
                                {
                                    labelDisplay2.Text = String.Format(nfi, "{0:0.00}", _equipamento.Endereco32);
                                }
                                else
                                {
                                    if (_equipamento.Endereco32 < 100)
                                    {
                                        labelDisplay2.Text = String.Format(nfi, "{0:0.0}", _equipamento.Endereco32);
                                    }
                                    else
                                    {
                                        labelDisplay2.Text = String.Format(nfi, "{0:0}", _equipamento.Endereco32);
                                    }
                                }
                                #endregion

                                #region VVN
                                if (_equipamento.Endereco52 < 10)
                                {
                                    labelDisplay3.Text = String.Format(nfi, "{0:0.00}", _equipamento.Endereco52);
                                }
                                else
                                {
                                    if (_equipamento.Endereco52 < 100)
                                    {
                                        labelDisplay3.Text = String.Format(nfi, "{0:0.0}", _equipamento.Endereco52);
                                    }
                                    else
                                    {
                                        labelDisplay3.Text = String.Format(nfi, "{0:0}", _equipamento.Endereco52);
                                    }
                                }
                                #endregion

                                #region THDVIII
                                if (_equipamento.Endereco70 < 10)
                                {
                                    labelDisplay4.Text = String.Format(nfi, "{0:0.00}", _equipamento.Endereco70);
                                }
                                else
                                {
                                    if (_equipamento.Endereco70 < 100)
                                    {
                                        labelDisplay4.Text = String.Format(nfi, "{0:0.0}", _equipamento.Endereco70);
                                    }
                                    else
                                    {
                                        labelDisplay4.Text = String.Format(nfi, "{0:0}", _equipamento.Endereco70);
                                    }
                                }
                                #endregion

                                labelDisplay5.Text = "";
                                break;
                            #endregion

                            #region Tela VRMS31
                            case 7:
                                #region VRMS31
                                if (_equipamento.Endereco14 < 10)
                                {
                                    labelDisplay1.Text = String.Format(nfi, "{0:0.00}", _equipamento.Endereco14);
                                }
                                else
                                {
                                    if (_equipamento.Endereco14 < 100)
                                    {
                                        labelDisplay1.Text = String.Format(nfi, "{0:0.0}", _equipamento.Endereco14);
                                    }
                                    else
                                    {
                                        labelDisplay1.Text = String.Format(nfi, "{0:0}", _equipamento.Endereco14);
                                    }
                                }
                                #endregion

                                #region I1RMS2
                                if (_equipamento.Endereco34 < 10)
                                {
                                    labelDisplay2.Text = String.Format(nfi, "{0:0.00}", _equipamento.Endereco34);
                                }
                                else
                                {
                                    if (_equipamento.Endereco34 < 100)
                                    {
                                        labelDisplay2.Text = String.Format(nfi, "{0:0.0}", _equipamento.Endereco34);
                                    }
                                    else
                                    {
                                        labelDisplay2.Text = String.Format(nfi, "{0:0}", _equipamento.Endereco34);
                                    }
                                }
                                #endregion

                                #region VVDN1
                                if (_equipamento.Endereco54 < 10)
                                {
                                    labelDisplay3.Text = String.Format(nfi, "{0:0.00}", _equipamento.Endereco54);
                                }
                                else
                                {
                                    if (_equipamento.Endereco54 < 100)
                                    {
                                        labelDisplay3.Text = String.Format(nfi, "{0:0.0}", _equipamento.Endereco54);
                                    }
                                    else
                                    {
                                        labelDisplay3.Text = String.Format(nfi, "{0:0}", _equipamento.Endereco54);
                                    }
                                }
                                #endregion

                                #region THDI3
                                if (_equipamento.Endereco72 < 10)
                                {
                                    labelDisplay4.Text = String.Format(nfi, "{0:0.00}", _equipamento.Endereco72);
                                }
                                else
                                {
                                    if (_equipamento.Endereco72 < 100)
                                    {
                                        labelDisplay4.Text = String.Format(nfi, "{0:0.0}", _equipamento.Endereco72);
                                    }
                                    else
                                    {
                                        labelDisplay4.Text = String.Format(nfi, "{0:0}", _equipamento.Endereco72);
                                    }
                                }
                                #endregion

                                labelDisplay5.Text = "";
                                break;
                            #endregion

                            #region Tela VRMS231
                            case 8:
                                #region VRMS231
                                if (_equipamento.Endereco16 < 10)
                                {
                                    labelDisplay1.Text = String.Format(nfi, "{0:0.00}", _equipamento.Endereco16);
                                }
                                else
                                {
                                    if (_equipamento.Endereco16 < 100)
                                    {
                                        labelDisplay1.Text = String.Format(nfi, "{0:0.0}", _equipamento.Endereco16);
                                    }
                                    else
                                    {
                                        labelDisplay1.Text = String.Format(nfi, "{0:0}", _equipamento.Endereco16);
                                    }
                                }
                                #endregion

                                #region I2RMS1
                                if (_equipamento.Endereco36 < 10)
                                {
                                    labelDisplay2.Text = String.Format(nfi, "{0:0.00}", _equipamento.Endereco36);
                                }
                                else
                                {
                                    if (_equipamento.Endereco36 < 100)
                                    {
                                        labelDisplay2.Text = String.Format(nfi, "{0:0.0}", _equipamento.Endereco36);
                                    }
                                    else
                                    {
                                        labelDisplay2.Text = String.Format(nfi, "{0:0}", _equipamento.Endereco36);
                                    }
                                }
                                #endregion

                                #region VVDN2
                                if (_equipamento.Endereco56 < 10)
                                {
                                    labelDisplay3.Text = String.Format(nfi, "{0:0.00}", _equipamento.Endereco56);
                                }
                                else
                                {
                                    if (_equipamento.Endereco56 < 100)
                                    {
                                        labelDisplay3.Text = String.Format(nfi, "{0:0.0}", _equipamento.Endereco56);
                                    }
                                    else
                                    {
                                        labelDisplay3.Text = String.Format(nfi, "{0:0}", _equipamento.Endereco56);
                                    }
                                }
                                #endregion

                                labelDisplay4.Text = "";
                                labelDisplay5.Text = "";
                                break;
                            #endregion

                            #region Tela VRMS312
                            // Screen 9 is the last index. buttonBaixo_Click wraps from here to 0,
                            // and buttonCima_Click wraps from 0 to here.
                            case 9:
                                #region VRMS312
                                if (_equipamento.Endereco18 < 10)
                                {
                                    labelDisplay1.Text = String.Format(nfi, "{0:0.00}", _equipamento.Endereco18);
                                }
                                else
                                {
                                    if (_equipamento.Endereco18 < 100)
                                    {
                                        labelDisplay1.Text = String.Format(nfi, "{0:0.0}", _equipamento.Endereco18);
                                    }
                                    else
                                    {
                                        labelDisplay1.Text = String.Format(nfi, "{0:0}", _equipamento.Endereco18);
                                    }
                                }
                                #endregion

                                #region I2RMS
                                if (_equipamento.Endereco38 < 10)
                                {
                                    labelDisplay2.Text = String.Format(nfi, "{0:0.00}", _equipamento.Endereco38);
                                }
                                else
                                {
                                    if (_equipamento.Endereco38 < 100)
                                    {
                                        labelDisplay2.Text = String.Format(nfi, "{0:0.0}", _equipamento.Endereco38);
                                    }
                                    else
                                    {
                                        labelDisplay2.Text = String.Format(nfi, "{0:0}", _equipamento.Endereco38);
                                    }
                                }
                                #endregion

                                #region VVDN
                                if (_equipamento.Endereco58 < 10)
                                {
                                    labelDisplay3.Text = String.Format(nfi, "{0:0.00}", _equipamento.Endereco58);
                                }
                                else
                                {
                                    if (_equipamento.Endereco58 < 100)
                                    {
                                        labelDisplay3.Text = String.Format(nfi, "{0:0.0}", _equipamento.Endereco58);
                                    }
                                    else
                                    {
                                        labelDisplay3.Text = String.Format(nfi, "{0:0}", _equipamento.Endereco58);
                                    }
                                }
                                #endregion

                                // Going up from screen 0 wraps straight to this screen, and these
                                // two blanks clear the fourth and fifth values that screen 0
                                // wrote.
                                labelDisplay4.Text = "";
                                labelDisplay5.Text = "";
                                break;
                                #endregion
                        }
                        #endregion
                    }
                    else
                    {
                        #region Conexão Modbus fechada
                        // All five lines show OFF on every screen, including lines that a
                        // connected screen would leave blank.
                        labelDisplay1.Text = "OFF";
                        // These labels are written even when the form is minimized. Only
                        // labelDisplay1 is inside the strip then, so the strip shows a single OFF.
                        labelDisplay2.Text = "OFF";
                        labelDisplay3.Text = "OFF";
                        labelDisplay4.Text = "OFF";
                        labelDisplay5.Text = "OFF";
                        #endregion
                    }
                }));
            }
            catch (Exception erro)
            {
                // Also catches what the Invoke call throws, including exceptions raised inside the
                // block, which Invoke rethrows on the calling thread. Only the message is printed,
                // and the method returns normally.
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
                // Called directly on the caller's thread, unlike AtualizaDisplay, which moves its
                // work onto the form's thread with Invoke.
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
                // Whatever UpaRegistros does is decided by Equipamento. This wrapper only keeps
                // its exceptions from reaching the caller and, like GravaOcorrencias, runs on the
                // caller's thread.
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
        /// principal form's ExcluiEquipamento is resolved by name at run time, so a rename there
        /// fails only when this runs.
        /// </summary>
        public void ExcluiEquipamento(string token)
        {
            // The arguments go in as alias, then token, and InvokeMember binds them by position,
            // so swapping the target's parameters still compiles. Nothing is caught here, so an
            // exception from the target reaches the caller wrapped in a TargetInvocationException.
            _principal.GetType().InvokeMember("ExcluiEquipamento", BindingFlags.InvokeMethod, null, _principal, new object[] { _equipamento.Alias, token });
        }

        /// <summary>
        /// After this call the panel must not be used. A later AtualizaDisplay call fails inside
        /// Invoke and only prints a message, so the failure stays quiet.
        /// </summary>
        public void Fecha()
        {
            // Disposing closes the form and its controls. timerRegistro was created with
            // components, so it is disposed too and no further record is written.
            Dispose();
        }

        /// <summary>
        /// Moves one screen back by decrementing the index, so screen 3 becomes 2. The redraw that
        /// follows uses the connection state at the moment of the click.
        /// </summary>
        private void buttonCima_Click(object sender, EventArgs e)
        {
            // _tela stays in 0..9 and wraps, so going up from 0 gives 9. Adding a screen means
            // changing 9 here and in buttonBaixo_Click, and adding a case to both switches in
            // AtualizaDisplay.
            if (_tela > 0)
            {
                _tela--;
            }
            else
            {
                _tela = 9;
            }
            // The connection is checked and the display redrawn at once, so the new screen shows
            // its own values and LEDs immediately instead of the text of the previous screen.
            AtualizaDisplay(_equipamento.ChecaConexaoModbus());
        }

        // Muda de tela para baixo
        private void buttonBaixo_Click(object sender, EventArgs e)
        {
            // Going down from 9 wraps to 0.
            if (_tela < 9)
            {
                _tela++;
            }
            else
            {
                _tela = 0;
            }
            // This runs on the UI thread, so ChecaConexaoModbus holds up the form until it
            // returns. Invoke inside AtualizaDisplay then runs its block straight away on this
            // same thread.
            AtualizaDisplay(_equipamento.ChecaConexaoModbus());
        }

        private void configuraçõesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // ShowDialog blocks this handler until the dialog closes. The modal loop keeps pumping
            // messages on the same thread, so timerRegistro still ticks meanwhile.
            Config nvConfig = new Config(this, _equipamento.Alias);
            nvConfig.ShowDialog();
            // A form shown with ShowDialog is hidden, not disposed, when it closes, so Dispose is
            // called here to free it. A new Config is built for every click.
            nvConfig.Dispose();
        }

        // Deleta o equipamento
        private void excluirToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The dialog gets the stored _token, not a new one.
            Confirmacao nvConfirmacao = new Confirmacao(this, _token);
            nvConfirmacao.ShowDialog();
            // Same pattern as the settings dialog: the modal call returns, then the dialog is
            // disposed. The handler does nothing further, so any effect of the dialog comes from
            // what it calls on this panel.
            nvConfirmacao.Dispose();
        }

        /// <summary>
        /// Fires every 300000 ms, which is five minutes. As a Windows Forms timer it runs on the UI
        /// thread. A record is written only while the Modbus connection is up, so time spent
        /// disconnected leaves no record. Exceptions are only written to the console, and the timer
        /// keeps ticking.
        /// </summary>
        private void timerRegistro_Tick(object sender, EventArgs e)
        {
            try
            {
                // The connection check runs first, and the write happens only after the check
                // returns true. An exception from either call ends this tick without a record.
                if (_equipamento.ChecaConexaoModbus()) _equipamento.GravaRegistro();
            }
            catch (Exception erro)
            {
                // Catching here keeps the exception out of the Tick handler's caller, so one
                // failed write does not stop later ticks.
                Console.WriteLine(erro.Message);
            }
        }
        #endregion
    }
}
