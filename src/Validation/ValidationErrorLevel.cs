namespace ALTENOR.Validation
{
    /// <summary>
    /// How serious a validation error is. Only fatal errors keep a job from being quoted.
    /// </summary>
    public enum ValidationErrorLevel
    {
        Warning,
        Error,
        FatalError
    }
}
