using System.Windows.Forms;

namespace MIC92
{
    /// <summary>
    /// Added first to Controls, so it sits on top of every control, filling the form. It carries
    /// the context menu, so a right-click anywhere on the face opens it.
    /// </summary>
    public class PainelTransparente : Panel
    {
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                // Siblings underneath paint first, so the labels and LEDs stay visible through
                // this panel.
                cp.ExStyle |= 0x20; // WS_EX_TRANSPARENT 
                return cp;
            }
        }
        /// <summary>
        /// Painting no background keeps the covered controls from being erased.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            // Don't draw any background. Mono's X11 windows are never transparent: there the
            // background is painted and the panel goes behind the other controls
            // (OnHandleCreated), so they stay visible.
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
