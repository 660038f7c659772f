using System.Collections.Generic;
using ALTENOR.Data;
using ALTENOR.Data.Business;
using ALTENOR.Presentation;
using ALTENOR.Validation;

namespace ALTENOR.Forms.Validation
{
    /// <summary>The server-side check of the site's zip code before a job is quoted.</summary>
    public static class FormValidateZipCode
    {
        /// <summary>
        /// A zip code the server does not know, or where buildings are not delivered yet,
        /// cannot be quoted; the error points at the site information.
        /// </summary>
        public static IEnumerable<ValidationError> Validate(ZipCode zipCode, JobPresentation jobPresentation, IBusinessServer businessServer)
        {
            List<ValidationError> errors = new List<ValidationError>();
            if (zipCode == null || !zipCode.Serviceable)
            {
                errors.Add(new ValidationError(ValidationErrorCode.NotYetServiceableZipCode, ValidationErrorLevel.Error, new ValidationTarget(ValidationTargetType.SiteInfo)));
            }
            return errors;
        }
    }
}
