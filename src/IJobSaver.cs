namespace ALTENOR
{
    /// <summary>
    /// Lets a plugin save its window's job without knowing MainForm.
    /// </summary>
    public interface IJobSaver
    {
        /// <summary>
        /// A read-only job is saved only when forced. True when there was nothing to save or the save succeeded.
        /// </summary>
        bool SaveJob(bool forceSaveEvenIfReadOnly);
    }
}
