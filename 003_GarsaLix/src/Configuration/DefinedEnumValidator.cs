/*
 * Rejects configuration values that are null or not a named member of their own enum type by
 * throwing ArgumentException.
 */
using System;
using System.Configuration;

namespace GarsaLix.Configuration {
	public class DefinedEnumValidator : ConfigurationValidatorBase {
		public override bool CanValidate(Type type) {
			return type != null && type.IsEnum;
		}

		public override void Validate(object value) {
			if (value == null || !Enum.IsDefined(value.GetType(), value)) {
				throw new ArgumentException();
			}
		}
	}
}
