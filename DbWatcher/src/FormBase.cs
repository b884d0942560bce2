using System.Windows.Forms;

namespace DbWatcher
{
    /// <summary>
    /// Base of the main window.
    /// </summary>
    public class FormBase : Form
    {
    }
}
