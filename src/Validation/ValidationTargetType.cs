namespace ALTENOR.Validation
{
    /// <summary>
    /// What part of the job a validation error is about.
    /// </summary>
    public enum ValidationTargetType
    {
        SiteInfo,
        CustomerInfo,
        JobInfo,
        Building,
        Wall,
        Bay,
        FramedOpening
    }
}
