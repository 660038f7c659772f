namespace ALTENOR.Drawing
{
    /// <summary>
    /// How the 3D view renders the building; stored in the XML-serialized settings.
    /// </summary>
    /// <remarks>
    /// The settings say GDIPlus and the main window Gdi for the one wireframe renderer, so both names
    /// share one value (Gdi comes first, so it is the name written).
    /// </remarks>
    public enum RenderType
    {
        // A loaded setting turns it into GDIPlus.
        System,
        Gdi,
        GDIPlus = Gdi,
        OpenGL
    }
}
