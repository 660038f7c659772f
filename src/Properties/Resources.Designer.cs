namespace ALTENOR.Properties
{
    /// <summary>
    ///   רכיב חוזק מקודד לחיפוש משאבים מותאמים וכו&#39;.
    /// </summary>
    // הערה: מחלקה זו נוצרה באופן אוטומטי על-ידי המחלקה StronglyTypedResourceBuilder
    // על-ידי ב-Visual Studio.
    // כדי להוסיף או להסיר חבר, ערוך את קובץ ה-.ResX ואחר-כך הפעל מחדש את ResGen
    // עם האפשרות /str או הפעל מחדש את Visual Studio.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources()
        {
        }

        /// <summary>
        ///   מחזיר את אובייקט מנהל המשאבים במטמון המאוחסן על-ידי מחלקה זו.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if ((resourceMan == null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ALTENOR.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        /// <summary>
        ///   כוחות אל מול המקרה הנוכחי של השרשור עבור מנהל המשאבים הממלא זה.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        /// <summary>
        ///   חיפוש סמל באמצעות פרמטרים העומדים בפני אדם כדי לאתר משאב.
        /// </summary>
        internal static global::System.Drawing.Icon AccessoriesIcon
        {
            get
            {
                object obj = ResourceManager.GetObject("AccessoriesIcon", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }

        /// <summary>
        ///   חיפוש bitmap באמצעות פרמטרים העומדים בפני אדם כדי לאתר משאב.
        /// </summary>
        internal static global::System.Drawing.Bitmap Add16
        {
            get
            {
                object obj = ResourceManager.GetObject("Add16", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   חיפוש bitmap באמצעות פרמטרים העומדים בפני אדם כדי לאתר משאב.
        /// </summary>
        internal static global::System.Drawing.Bitmap CheckIcon16
        {
            get
            {
                object obj = ResourceManager.GetObject("CheckIcon16", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   חיפוש סמל באמצעות פרמטרים העומדים בפני אדם כדי לאתר משאב.
        /// </summary>
        internal static global::System.Drawing.Icon ColorsIcon
        {
            get
            {
                object obj = ResourceManager.GetObject("ColorsIcon", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }

        /// <summary>
        ///   חיפוש סמל באמצעות פרמטרים העומדים בפני אדם כדי לאתר משאב.
        /// </summary>
        internal static global::System.Drawing.Icon CustomerIcon
        {
            get
            {
                object obj = ResourceManager.GetObject("CustomerIcon", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }

        /// <summary>
        ///   חיפוש bitmap באמצעות פרמטרים העומדים בפני אדם כדי לאתר משאב.
        /// </summary>
        internal static global::System.Drawing.Bitmap Delete16
        {
            get
            {
                object obj = ResourceManager.GetObject("Delete16", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   חיפוש bitmap באמצעות פרמטרים העומדים בפני אדם כדי לאתר משאב.
        /// </summary>
        internal static global::System.Drawing.Bitmap Folder16
        {
            get
            {
                object obj = ResourceManager.GetObject("Folder16", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   חיפוש סמל באמצעות פרמטרים העומדים בפני אדם כדי לאתר משאב.
        /// </summary>
        internal static global::System.Drawing.Icon GlobeIcon
        {
            get
            {
                object obj = ResourceManager.GetObject("GlobeIcon", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }

        /// <summary>
        ///   חיפוש bitmap באמצעות פרמטרים העומדים בפני אדם כדי לאתר משאב.
        /// </summary>
        internal static global::System.Drawing.Bitmap Help16
        {
            get
            {
                object obj = ResourceManager.GetObject("Help16", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   חיפוש סמל באמצעות פרמטרים העומדים בפני אדם כדי לאתר משאב.
        /// </summary>
        internal static global::System.Drawing.Icon Home3DIcon
        {
            get
            {
                object obj = ResourceManager.GetObject("Home3DIcon", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }

        /// <summary>
        ///   חיפוש סמל באמצעות פרמטרים העומדים בפני אדם כדי לאתר משאב.
        /// </summary>
        internal static global::System.Drawing.Icon HomeFlatIcon
        {
            get
            {
                object obj = ResourceManager.GetObject("HomeFlatIcon", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }

        /// <summary>
        ///   חיפוש סמל באמצעות פרמטרים העומדים בפני אדם כדי לאתר משאב.
        /// </summary>
        internal static global::System.Drawing.Icon HomeIcon
        {
            get
            {
                object obj = ResourceManager.GetObject("HomeIcon", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }

        /// <summary>
        ///   חיפוש סמל באמצעות פרמטרים העומדים בפני אדם כדי לאתר משאב.
        /// </summary>
        internal static global::System.Drawing.Icon JobIcon
        {
            get
            {
                object obj = ResourceManager.GetObject("JobIcon", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }

        /// <summary>
        ///   חיפוש bitmap באמצעות פרמטרים העומדים בפני אדם כדי לאתר משאב.
        /// </summary>
        internal static global::System.Drawing.Bitmap LiveHelp16
        {
            get
            {
                object obj = ResourceManager.GetObject("LiveHelp16", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   חיפוש bitmap באמצעות פרמטרים העומדים בפני אדם כדי לאתר משאב.
        /// </summary>
        internal static global::System.Drawing.Bitmap NewDocument16
        {
            get
            {
                object obj = ResourceManager.GetObject("NewDocument16", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   חיפוש bitmap באמצעות פרמטרים העומדים בפני אדם כדי לאתר משאב.
        /// </summary>
        internal static global::System.Drawing.Bitmap Open16
        {
            get
            {
                object obj = ResourceManager.GetObject("Open16", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   חיפוש סמל באמצעות פרמטרים העומדים בפני אדם כדי לאתר משאב.
        /// </summary>
        internal static global::System.Drawing.Icon OpeningsIcon
        {
            get
            {
                object obj = ResourceManager.GetObject("OpeningsIcon", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }

        /// <summary>
        ///   חיפוש סמל באמצעות פרמטרים העומדים בפני אדם כדי לאתר משאב.
        /// </summary>
        internal static global::System.Drawing.Icon OptionsIcon
        {
            get
            {
                object obj = ResourceManager.GetObject("OptionsIcon", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }

        /// <summary>
        ///   חיפוש bitmap באמצעות פרמטרים העומדים בפני אדם כדי לאתר משאב.
        /// </summary>
        internal static global::System.Drawing.Bitmap Print16
        {
            get
            {
                object obj = ResourceManager.GetObject("Print16", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   חיפוש סמל באמצעות פרמטרים העומדים בפני אדם כדי לאתר משאב.
        /// </summary>
        internal static global::System.Drawing.Icon ProjectIcon
        {
            get
            {
                object obj = ResourceManager.GetObject("ProjectIcon", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }

        /// <summary>
        ///   חיפוש bitmap באמצעות פרמטרים העומדים בפני אדם כדי לאתר משאב.
        /// </summary>
        internal static global::System.Drawing.Bitmap Save16
        {
            get
            {
                object obj = ResourceManager.GetObject("Save16", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   חיפוש bitmap באמצעות פרמטרים העומדים בפני אדם כדי לאתר משאב.
        /// </summary>
        internal static global::System.Drawing.Bitmap Search16
        {
            get
            {
                object obj = ResourceManager.GetObject("Search16", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   חיפוש bitmap באמצעות פרמטרים העומדים בפני אדם כדי לאתר משאב.
        /// </summary>
        internal static global::System.Drawing.Bitmap ShoppingCart16
        {
            get
            {
                object obj = ResourceManager.GetObject("ShoppingCart16", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   חיפוש bitmap באמצעות פרמטרים העומדים בפני אדם כדי לאתר משאב.
        /// </summary>
        internal static global::System.Drawing.Bitmap Tools16
        {
            get
            {
                object obj = ResourceManager.GetObject("Tools16", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   חיפוש bitmap באמצעות פרמטרים העומדים בפני אדם כדי לאתר משאב.
        /// </summary>
        internal static global::System.Drawing.Bitmap treeNodeMinus
        {
            get
            {
                object obj = ResourceManager.GetObject("treeNodeMinus", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   חיפוש bitmap באמצעות פרמטרים העומדים בפני אדם כדי לאתר משאב.
        /// </summary>
        internal static global::System.Drawing.Bitmap treeNodePlus
        {
            get
            {
                object obj = ResourceManager.GetObject("treeNodePlus", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   חיפוש bitmap באמצעות פרמטרים העומדים בפני אדם כדי לאתר משאב.
        /// </summary>
        internal static global::System.Drawing.Bitmap Unlock16
        {
            get
            {
                object obj = ResourceManager.GetObject("Unlock16", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   חיפוש סמל באמצעות פרמטרים העומדים בפני אדם כדי לאתר משאב.
        /// </summary>
        internal static global::System.Drawing.Icon WallIcon
        {
            get
            {
                object obj = ResourceManager.GetObject("WallIcon", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }
    }
}
