using System.Configuration;

namespace GarsaLix.Configuration
{
    public class ColorStringValidatorAttribute : ConfigurationValidatorAttribute
    {
        /// <summary>
        /// Passes the validator type to the base class, and the configuration system builds
        /// ColorStringValidator from it.
        /// </summary>
        public ColorStringValidatorAttribute()
            : base(typeof(ColorStringValidator))
        {
        }
    }
}
