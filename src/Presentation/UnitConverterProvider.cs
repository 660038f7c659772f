namespace ALTENOR.Presentation
{
    /// <summary>
    /// Lets controls that need only the units not depend on the rest of JobPresentation.
    /// </summary>
    public interface UnitConverterProvider
    {
        UnitConverter DistanceUnitConverter { get; }
    }
}
