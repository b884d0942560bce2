using System.Windows.Forms;

namespace TFC
{
    /// <summary>
    /// The other controls paint first and show through this panel, because its own background is
    /// never drawn.
    /// </summary>
    public class PainelTransparente : Panel 
    {
        protected override CreateParams CreateParams
        {
            get
            {
                var cp = base.CreateParams;
                cp.ExStyle |= 0x00000020; //WS_EX_TRANSPARENT
                return cp;
            }
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            // Mono's X11 windows are never transparent: there the background is painted and the
            // panel goes behind the other controls (OnHandleCreated), so they stay visible.
            if (System.Type.GetType("Mono.Runtime") != null)
                base.OnPaintBackground(e);
        }

        protected override void OnHandleCreated(System.EventArgs e)
        {
            base.OnHandleCreated(e);
            if (System.Type.GetType("Mono.Runtime") != null)
                SendToBack();
        }
    }
}
