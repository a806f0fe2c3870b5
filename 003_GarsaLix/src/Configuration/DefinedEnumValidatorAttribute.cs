/*
 * Attaches DefinedEnumValidator to a configuration property by passing its type to the base
 * attribute.
 */
using System.Configuration;

namespace GarsaLix.Configuration
{
    public class DefinedEnumValidatorAttribute : ConfigurationValidatorAttribute
    {
        public DefinedEnumValidatorAttribute()
            : base(typeof(DefinedEnumValidator))
        {
        }
    }
}
