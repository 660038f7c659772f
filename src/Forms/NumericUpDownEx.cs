using System.Windows.Forms;

namespace ALTENOR.Forms
{
    /// <summary>
    /// A NumericUpDown whose ReadOnly also holds against the up/down buttons, the arrow keys and
    /// the mouse wheel. The plain control only locks its text, so a read-only box could still be
    /// stepped.
    /// </summary>
    public class NumericUpDownEx : NumericUpDown
    {
        public override void UpButton()
        {
            if (this.ReadOnly)
            {
                return;
            }
            base.UpButton();
        }

        public override void DownButton()
        {
            if (this.ReadOnly)
            {
                return;
            }
            base.DownButton();
        }
    }
}
