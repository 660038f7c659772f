using System.Collections.Generic;
using ALTENOR.Data;

namespace ALTENOR.Validation.Business
{
    /// <summary>
    /// What a job is validated against: the job and the door models the user may use. The
    /// client-side checks read the job itself, so nothing here is kept yet.
    /// </summary>
    public class ValidationContext
    {
        public ValidationContext(Job job, IEnumerable<DoorModel> doorModels)
        {
        }
    }
}
