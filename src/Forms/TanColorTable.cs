/*
 * Supplies a ProfessionalColorTable whose overridden colours give menu and tool strips a tan look;
 * any colour not overridden keeps the base table's value. A ProfessionalRenderer given this table
 * draws with these colours.
 */
using System.Drawing;
using System.Windows.Forms;

namespace ALTENOR.Forms
{
    /// <summary>
    /// The program's tan look for menu and tool strips: the professional renderer's colours
    /// with the strip backgrounds and highlights in tan shades.
    /// </summary>
    public class TanColorTable : ProfessionalColorTable
    {
        /// <summary>
        /// Four shades from lightest to darkest; BorderTan is the darkest and is used only for
        /// borders.
        /// </summary>
        private static readonly Color LightTan = Color.FromArgb(250, 245, 232);
        private static readonly Color MiddleTan = Color.FromArgb(238, 226, 200);
        private static readonly Color DarkTan = Color.FromArgb(214, 196, 160);
        private static readonly Color BorderTan = Color.FromArgb(170, 148, 108);

        /// <summary>
        /// Tool strip backgrounds shade from light at the start to dark at the end.
        /// </summary>
        public override Color ToolStripGradientBegin
        {
            get { return LightTan; }
        }

        public override Color ToolStripGradientMiddle
        {
            get { return MiddleTan; }
        }

        public override Color ToolStripGradientEnd
        {
            get { return DarkTan; }
        }

        public override Color ToolStripBorder
        {
            get { return BorderTan; }
        }

        /// <summary>
        /// The menu strip runs the other way, from the middle shade to the light one.
        /// </summary>
        public override Color MenuStripGradientBegin
        {
            get { return MiddleTan; }
        }

        public override Color MenuStripGradientEnd
        {
            get { return LightTan; }
        }

        public override Color ToolStripDropDownBackground
        {
            get { return LightTan; }
        }

        /// <summary>
        /// The image margin beside drop-down items uses the same light-to-dark run as the tool
        /// strip.
        /// </summary>
        public override Color ImageMarginGradientBegin
        {
            get { return LightTan; }
        }

        public override Color ImageMarginGradientMiddle
        {
            get { return MiddleTan; }
        }

        public override Color ImageMarginGradientEnd
        {
            get { return DarkTan; }
        }

        public override Color MenuBorder
        {
            get { return BorderTan; }
        }

        public override Color MenuItemBorder
        {
            get { return BorderTan; }
        }

        /// <summary>
        /// Hover and selection use plain Wheat; because gradient begin and end are equal, the
        /// highlight shows no gradient.
        /// </summary>
        public override Color MenuItemSelected
        {
            get { return Color.Wheat; }
        }

        public override Color MenuItemSelectedGradientBegin
        {
            get { return Color.Wheat; }
        }

        public override Color MenuItemSelectedGradientEnd
        {
            get { return Color.Wheat; }
        }

        /// <summary>
        /// Buttons under the mouse use the same flat Wheat as menu items.
        /// </summary>
        public override Color ButtonSelectedHighlight
        {
            get { return Color.Wheat; }
        }

        public override Color ButtonSelectedGradientBegin
        {
            get { return Color.Wheat; }
        }

        public override Color ButtonSelectedGradientMiddle
        {
            get { return Color.Wheat; }
        }

        public override Color ButtonSelectedGradientEnd
        {
            get { return Color.Wheat; }
        }

        public override Color ButtonSelectedBorder
        {
            get { return BorderTan; }
        }

        /// <summary>
        /// Pressed buttons use the darker Tan, so a press stands apart from a hover.
        /// </summary>
        public override Color ButtonPressedGradientBegin
        {
            get { return Color.Tan; }
        }

        public override Color ButtonPressedGradientMiddle
        {
            get { return Color.Tan; }
        }

        public override Color ButtonPressedGradientEnd
        {
            get { return Color.Tan; }
        }
    }
}
