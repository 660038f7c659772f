using System;
using System.Collections.Generic;
using System.Drawing;
using System.Net;
using System.Windows.Forms;
using ALTENOR.Data.Business;
using ALTENOR.Presentation;
using ALTENOR.Validation;

namespace ALTENOR.Forms
{
    /// <summary>
    /// Helpers shared by the forms: enum lists for combo boxes, data sources, and the standard
    /// message boxes for validation, server and other errors.
    /// </summary>
    public static class FormUtil
    {
        /// <summary>
        /// Points the binding source at an object; the bindings on it then read and write that
        /// object.
        /// </summary>
        public static void SetDataSource(BindingSource bindingSource, object dataSource)
        {
            bindingSource.DataSource = dataSource;
        }

        /// <summary>
        /// Fills the combo box with the values of an enum, named by their [Description], leaving
        /// out the given values. SelectedValue is then the enum value itself, so it can be bound
        /// to an enum property.
        /// </summary>
        public static void PopulateComboBoxExcept(ComboBox comboBox, Type enumType, params object[] except)
        {
            List<object> values = new List<object>();
            foreach (object value in GetDistinctValues(enumType))
            {
                if (Array.IndexOf(except, value) < 0)
                {
                    values.Add(value);
                }
            }
            // A typed array, so the binding finds the Name and Value properties even when the
            // list is empty.
            Type namedType = typeof(NamedObject<>).MakeGenericType(enumType);
            Array items = Array.CreateInstance(namedType, values.Count);
            for (int i = 0; i < values.Count; i++)
            {
                string name = StringUtil.GetEnumDescription((Enum)values[i]);
                items.SetValue(Activator.CreateInstance(namedType, values[i], name), i);
            }
            comboBox.DataSource = null;
            comboBox.DisplayMember = "Name";
            comboBox.ValueMember = "Value";
            comboBox.DataSource = items;
        }

        /// <summary>
        /// Gives each value of the enum, once, as a NamedObject named by its [Description].
        /// </summary>
        public static object[] GetEnumDescriptions<T>()
        {
            List<object> descriptions = new List<object>();
            foreach (object value in GetDistinctValues(typeof(T)))
            {
                descriptions.Add(new NamedObject<T>((T)value, StringUtil.GetEnumDescription((Enum)value)));
            }
            return descriptions.ToArray();
        }

        /// <summary>
        /// Keeps the form within the working area of its screen, shrinking it if it is larger.
        /// </summary>
        public static void FitFormInScreen(Form form)
        {
            Rectangle area = Screen.FromControl(form).WorkingArea;
            int width = Math.Min(form.Width, area.Width);
            int height = Math.Min(form.Height, area.Height);
            int left = Math.Max(area.Left, Math.Min(form.Left, area.Right - width));
            int top = Math.Max(area.Top, Math.Min(form.Top, area.Bottom - height));
            form.Bounds = new Rectangle(left, top, width, height);
        }

        /// <summary>
        /// Lists the validation errors and warnings in a modal dialog. Returns the error the user
        /// picked and pressed OK on, so the caller can focus its field, or null.
        /// </summary>
        public static ValidationError ShowValidationErrors(List<ValidationError> errors, JobPresentation jobPresentation)
        {
            using (ValidationMessagesDialog dialog = new ValidationMessagesDialog(errors, jobPresentation))
            {
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    return dialog.SelectedError;
                }
                return null;
            }
        }

        /// <summary>
        /// Tells the user what the server refused. The server's message names no field, so there
        /// is no error to focus and the result is null.
        /// </summary>
        public static ValidationError ShowServerExceptionInfo(ServerException exception, JobPresentation jobPresentation)
        {
            MessageBox.Show("The server could not complete the request:\n\n" + exception.Message,
                "Server error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            return null;
        }

        /// <summary>
        /// Tells the user the server could not be reached or answered badly.
        /// </summary>
        public static void ShowWebExceptionInfo(WebException exception)
        {
            MessageBox.Show("Could not communicate with the server. Please check the network connection and try again.\n\n" +
                exception.Message, "Connection error", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>
        /// Shows an unexpected error with its details.
        /// </summary>
        public static void ShowExceptionInfo(Exception exception, JobPresentation jobPresentation)
        {
            MessageBox.Show("An error occurred:\n\n" + exception.Message + "\n\n" + exception.GetType().FullName,
                "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>
        /// Enum.GetValues lists a value once per name, so an alias (Side.Rear = Back) would show
        /// twice; each value is kept once, in value order.
        /// </summary>
        private static List<object> GetDistinctValues(Type enumType)
        {
            List<object> values = new List<object>();
            foreach (object value in Enum.GetValues(enumType))
            {
                if (!values.Contains(value))
                {
                    values.Add(value);
                }
            }
            return values;
        }
    }
}
