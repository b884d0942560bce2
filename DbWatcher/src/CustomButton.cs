using System.Windows.Forms;

namespace DbWatcher
{
    /// <summary>
    /// Flat image button of the main window.
    /// </summary>
    public class CustomButton : Button
    {
    }
}
