using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Runtime.Serialization;

namespace ALTENOR.Data
{
    /// <summary>
    /// A colour of the fixed chart. Chart entries are the only instances, as colours compare by
    /// reference (the colour dialog uses ==), so a deep copy resolves back to the chart entry.
    /// </summary>
    [Serializable]
    public class NamedColor : IObjectReference
    {
        private static readonly IList<NamedColor> all = new ReadOnlyCollection<NamedColor>(new NamedColor[] {
            new NamedColor("Polar White", Color.FromArgb(242, 242, 238), true),
            new NamedColor("Light Stone", Color.FromArgb(216, 206, 184), true),
            new NamedColor("Saddle Tan", Color.FromArgb(170, 139, 101), true),
            new NamedColor("Ash Gray", Color.FromArgb(180, 180, 176), true),
            new NamedColor("Charcoal Gray", Color.FromArgb(84, 86, 88), true),
            new NamedColor("Burnished Slate", Color.FromArgb(90, 78, 66), true),
            new NamedColor("Hawaiian Blue", Color.FromArgb(58, 110, 160), true),
            new NamedColor("Fern Green", Color.FromArgb(62, 96, 70), true),
            new NamedColor("Rustic Red", Color.FromArgb(130, 48, 40), true),
            new NamedColor("Galvalume", Color.FromArgb(196, 198, 200), true),
            // Withdrawn from the chart: still shown for buildings that already have it.
            new NamedColor("Copper Metallic", Color.FromArgb(176, 112, 72), false)
        });

        private readonly string name;
        private readonly Color color;
        private readonly bool selectable;

        private NamedColor(string name, Color color, bool selectable)
        {
            this.name = name;
            this.color = color;
            this.selectable = selectable;
        }

        public static IList<NamedColor> All
        {
            get { return all; }
        }

        public string Name
        {
            get { return this.name; }
        }

        public Color Color
        {
            get { return this.color; }
        }

        /// <summary>
        /// False for a withdrawn colour: it may stay on a building but is not offered.
        /// </summary>
        public bool Selectable
        {
            get { return this.selectable; }
        }

        internal static NamedColor FromName(string name)
        {
            foreach (NamedColor namedColor in all)
            {
                if (namedColor.name == name)
                {
                    return namedColor;
                }
            }
            return null;
        }

        object IObjectReference.GetRealObject(StreamingContext context)
        {
            return FromName(this.name) ?? this;
        }

        public override string ToString()
        {
            return this.name;
        }
    }
}
