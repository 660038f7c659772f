using System;

namespace ALTENOR.Data
{
    /// <summary>
    /// What a note or a recent item belongs to. The recent menu lists only Job entries.
    /// </summary>
    [Serializable]
    public enum NoteParentType
    {
        Job,
        Customer
    }
}
