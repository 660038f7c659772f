namespace ALTENOR.Presentation
{
    /// <summary>
    /// Raised when JobPresentation swaps the job it presents for another instance.
    /// </summary>
    public delegate void JobChangedEventHandler(object sender, JobChangedEventArgs e);
}
