using System;

namespace ALTENOR.Validation
{
    /// <summary>
    /// The part of the job a validation error points the user to.
    /// </summary>
    [Serializable]
    public class ValidationTarget
    {
        private readonly ValidationTargetType targetType;

        public ValidationTarget(ValidationTargetType type)
        {
            this.targetType = type;
        }

        public ValidationTargetType TargetType
        {
            get { return this.targetType; }
        }
    }
}
