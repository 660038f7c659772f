using System.Drawing;
using System.Windows.Forms;

namespace ALTENOR.Presentation
{
    /// <summary>
    /// The designer set-up that the app's small fixed dialogs share, so they all look alike.
    /// </summary>
    internal static class DialogLayout
    {
        /// <summary>
        /// Sets what the designer sets on every control, in its order; a null text is left unset.
        /// </summary>
        public static T Place<T>(T control, string name, int x, int y, int width, int height, int tabIndex, string text) where T : Control
        {
            control.Location = new Point(x, y);
            control.Name = name;
            control.Size = new Size(width, height);
            control.TabIndex = tabIndex;
            if (text != null)
            {
                control.Text = text;
            }
            return control;
        }

        public static Label AutoLabel(string name, int x, int y, int width, int tabIndex, string text)
        {
            Label label = new Label();
            label.AutoSize = true;
            return Place(label, name, x, y, width, 13, tabIndex, text);
        }

        public static ComboBox DropDownList(string name, int x, int y, int width, int tabIndex)
        {
            ComboBox comboBox = new ComboBox();
            comboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBox.FormattingEnabled = true;
            return Place(comboBox, name, x, y, width, 21, tabIndex, null);
        }

        public static Button DialogButton(string name, string text, DialogResult result, int x, int y, int tabIndex)
        {
            Button button = new Button();
            button.DialogResult = result;
            return Place(button, name, x, y, 75, 23, tabIndex, text);
        }

        /// <summary>
        /// A fixed dialog in Tahoma 11px, centred on its owner and not in the task bar. The
        /// controls are added in the given order.
        /// </summary>
        public static void Dialog(Form form, string name, string text, int width, int height, Button acceptButton, Button cancelButton, params Control[] controls)
        {
            form.AcceptButton = acceptButton;
            form.AutoScaleMode = AutoScaleMode.None;
            form.CancelButton = cancelButton;
            form.ClientSize = new Size(width, height);
            foreach (Control control in controls)
            {
                form.Controls.Add(control);
            }
            form.Font = new Font("Tahoma", 11F, FontStyle.Regular, GraphicsUnit.Pixel);
            form.FormBorderStyle = FormBorderStyle.FixedDialog;
            form.MaximizeBox = false;
            form.MinimizeBox = false;
            form.Name = name;
            form.ShowInTaskbar = false;
            form.StartPosition = FormStartPosition.CenterParent;
            form.Text = text;
        }
    }

    /// <summary>
    /// A combo box entry: the value it stands for and the text the user sees.
    /// </summary>
    internal class Choice
    {
        private object value;
        private string text;

        public Choice(object value, string text)
        {
            this.value = value;
            this.text = text;
        }

        public object Value
        {
            get { return this.value; }
        }

        public override string ToString()
        {
            return this.text;
        }
    }
}
