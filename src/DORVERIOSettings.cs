using System;
using System.IO;
using System.Windows.Forms;
using System.Xml.Serialization;
using SmartAssembly.Attributes;

namespace ALTENOR
{
  /// <summary>
  /// Represents user settings for DORVERIO.
  /// </summary>
  [DoNotObfuscateType]
  public class DORVERIOSettings : System.ICloneable
  {
    private static DORVERIOSettings instance;

    /// <summary>
    /// Gets the instance of the settings class.
    /// </summary>
    public static DORVERIOSettings Instance
    {
      // Lazily loads on first access and caches for the process lifetime; later file changes are
      // not reread. There is no locking, so concurrent first access can load twice.
      get { 
        if(instance==null) {
          string filename = GetFileName();
          if(File.Exists(filename)) {
            using(StreamReader sr=File.OpenText(filename)) {
              XmlSerializer serializer = new XmlSerializer(typeof(DORVERIOSettings));
              instance=(DORVERIOSettings)serializer.Deserialize(sr);
              // A stored System render type is never handed out from a loaded file; it is replaced
              // by GDIPlus.
              if(instance.RenderType==ALTENOR.Drawing.RenderType.System) 
                instance.RenderType=ALTENOR.Drawing.RenderType.GDIPlus;
            }
          } else {
            // With no file, defaults are used (GDIPlus) and nothing is written until Save is
            // called.
            instance=new DORVERIOSettings();
          }
        }
        return instance;
      }
    }

    /// <summary>
    /// Writes the settings to file.
    /// </summary>
    public void Save() {
      // CreateText truncates any existing file, so a serialization failure can leave it partly
      // written.
      using(StreamWriter sw=File.CreateText(GetFileName())) {
        XmlSerializerNamespaces ns=new XmlSerializerNamespaces();
        // Registering an empty prefix with an empty namespace keeps the default xsi and xsd
        // declarations out of the written XML.
        ns.Add("","");
        XmlSerializer serializer = new XmlSerializer(typeof(DORVERIOSettings));      
        serializer.Serialize(sw, this,ns);
        sw.Flush();
        sw.Close();
      }
    }

    private static string GetFileName() 
    {
      // Reading the file name also creates the DORVERIO folder, so Save can create the file without a
      // missing directory.
      string location=System.IO.Path.Combine(System.Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),"DORVERIO");
      if(!Directory.Exists(location))
        Directory.CreateDirectory(location);
      return System.IO.Path.Combine(location,"DORVERIOSettings.xml");
    }

    ALTENOR.Drawing.RenderType renderType = ALTENOR.Drawing.RenderType.GDIPlus;

    /// <summary>
    /// Gets or sets which library to use for rendering the document into page.
    /// </summary>
    public ALTENOR.Drawing.RenderType RenderType { 
      get { return renderType; }
      set { renderType = value; }
    }

		#region ICloneable Members

    public object Clone()
    {
      DORVERIOSettings res=new DORVERIOSettings();
			res.CopyFrom(this);
      return res;
    }

		#endregion

    public void CopyFrom(DORVERIOSettings from)
    {
			renderType=from.renderType;
    }
  } 
}
