using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;

namespace ALTENOR.Presentation
{
    /// <summary>
    /// Text for enum values, names and prices, in one place so every window shows them alike.
    /// </summary>
    public static class StringUtil
    {
        /// <summary>
        /// The member's [Description], else its name.
        /// </summary>
        public static string GetEnumDescription(Enum value)
        {
            string name = value.ToString();
            FieldInfo field = value.GetType().GetField(name, BindingFlags.Public | BindingFlags.Static);
            if (field != null)
            {
                DescriptionAttribute[] attributes = (DescriptionAttribute[])field.GetCustomAttributes(typeof(DescriptionAttribute), false);
                if (attributes.Length > 0)
                {
                    return attributes[0].Description;
                }
            }
            return name;
        }

        /// <summary>
        /// A missing part leaves no stray space.
        /// </summary>
        public static string GetFullName(string firstName, string lastName)
        {
            string first = (firstName ?? string.Empty).Trim();
            string last = (lastName ?? string.Empty).Trim();
            if (first.Length == 0)
            {
                return last;
            }
            if (last.Length == 0)
            {
                return first;
            }
            return first + " " + last;
        }

        /// <summary>
        /// "$1,234.00" whatever the machine's regional settings.
        /// </summary>
        public static string GetPriceString(decimal amount)
        {
            return amount.ToString("$#,##0.00;-$#,##0.00", CultureInfo.InvariantCulture);
        }
    }
}
