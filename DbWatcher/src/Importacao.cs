/*
 * Lets the user pick an equipment driver for one slot and passes the choice to the Principal form.
 * Load lists the file names found under LocalAppData\Landevo\drv and selects the first one. That
 * selection raises SelectedIndexChanged, which shows the matching png from Landevo\res or a
 * built-in generic picture. Confirm sends the selected name and the constructor's slot to
 * Principal.AdicionaDispositivo and closes the form; Cancel only closes it.
 */
using System;
using System.Windows.Forms;

namespace DbWatcher
{
    public partial class Importacao : Form
    {
        /// <summary>
        /// Form that receives the chosen driver; it is set once, by the constructor.
        /// </summary>
        private Principal _principal;
        /// <summary>
        /// Slot identifier passed unchanged to AdicionaDispositivo on confirm.
        /// </summary>
        private String _slot;

        public Importacao(Principal principal, String slot)
        {
            _principal = principal;
            _slot = slot;
            InitializeComponent();
        }

        private void Importacao_Load(object sender, EventArgs e)
        {
            // Keeps the combo out of the tab order while loading; Importacao_Shown puts it back.
            comboBoxEquipamentos.TabStop = false;

            String pasta = Environment.GetEnvironmentVariable("LocalAppData") + "\\Landevo\\drv";

            // Subfolders are searched too. A missing drv folder gives an empty choice.
            String[] arquivos = System.IO.Directory.Exists(pasta) ? System.IO.Directory.GetFiles(pasta, "*.*", System.IO.SearchOption.AllDirectories) : new String[0];
            foreach (String arquivo in arquivos)
            {
                if (arquivo != "Comunic.dll")
                {
                    // Only the file name without extension is listed, so ...\drv\sub\X.dll shows
                    // as X. Files with the same name in two subfolders appear twice.
                    String driver = System.IO.Path.GetFileNameWithoutExtension(arquivo);
                    // Files named Comunic, with any extension, are left out of the list.
                    if (driver != "Comunic")
                    {
                        comboBoxEquipamentos.Items.Add(driver);
                    }
                }
            }

            // Selecting the first item raises SelectedIndexChanged, which loads the first preview.
            // If no driver file is found, the list stays empty.
            if (comboBoxEquipamentos.Items.Count > 0)
            {
                comboBoxEquipamentos.SelectedIndex = 0;
            }
        }

        private void Importacao_Shown(object sender, EventArgs e)
        {
            comboBoxEquipamentos.TabStop = true;
        }

        /// <summary>
        /// Hover inverts the colours to a dark blue background with white text; MouseLeave restores
        /// them.
        /// </summary>
        private void buttonConfirma_MouseEnter(object sender, EventArgs e)
        {
            buttonConfirma.BackColor = System.Drawing.Color.FromArgb(35, 91, 123);
            buttonConfirma.ForeColor = System.Drawing.Color.White;
        }

        private void buttonConfirma_MouseLeave(object sender, EventArgs e)
        {
            buttonConfirma.BackColor = System.Drawing.Color.White;
            buttonConfirma.ForeColor = System.Drawing.Color.FromArgb(35, 91, 123);
        }

        private void buttonConfirma_Enter(object sender, EventArgs e)
        {
            // Focus is cleared as soon as the button gets it, so the button never keeps keyboard
            // focus.
            this.ActiveControl = null;
        }

        private void buttonCancela_MouseEnter(object sender, EventArgs e)
        {
            buttonCancela.BackColor = System.Drawing.Color.FromArgb(35, 91, 123);
            buttonCancela.ForeColor = System.Drawing.Color.White;
        }

        private void buttonCancela_MouseLeave(object sender, EventArgs e)
        {
            buttonCancela.BackColor = System.Drawing.Color.White;
            buttonCancela.ForeColor = System.Drawing.Color.FromArgb(35, 91, 123);
        }

        private void buttonCancela_Enter(object sender, EventArgs e)
        {
            this.ActiveControl = null;
        }

        private void comboBoxEquipamentos_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.ActiveControl = null;

            // Text holds the selected driver name, which also names the preview png.
            String driver = comboBoxEquipamentos.Text;

            bool existeImagem = System.IO.File.Exists(Environment.GetEnvironmentVariable("LocalAppData") + "\\Landevo\\res\\" + driver + ".png");

            // The previous preview is released, so its png file is not held open.
            pictureBoxPainel.Image?.Dispose();

            if (existeImagem)
            {   
                // Image.FromFile keeps the png file open until the image is disposed.
                pictureBoxPainel.Image = System.Drawing.Image.FromFile(Environment.GetEnvironmentVariable("LocalAppData") + "\\Landevo\\res\\" + driver + ".png");
            }
            else
            {
                // Drivers without a png in res get the built-in generic picture.
                pictureBoxPainel.Image = DbWatcher.Properties.Resources.EquipamentoGenerico;
            }
        }

        private void buttonConfirma_Click(object sender, EventArgs e)
        {
            String driver = comboBoxEquipamentos.Text;

            // The slot from the constructor goes with the driver, so Principal knows where to add
            // the device.
            _principal.AdicionaDispositivo(driver, _slot);

            this.Close();
        }

        private void buttonCancela_Click(object sender, EventArgs e)
        {
            this.Close();
        }
    }
}
