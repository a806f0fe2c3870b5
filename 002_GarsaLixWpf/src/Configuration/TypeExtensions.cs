/*
 * Extension methods that return a member's custom attributes of type T as a typed sequence. By
 * default they skip inherited attributes and cast each result to T.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace GarsaLix.Wpf.Configuration
{
	public static class TypeExtensions
	{
		public static IEnumerable<T> GetCustomAttributes<T>(this MemberInfo memberInfo) where T : System.Attribute {
			return GetCustomAttributes<T>(memberInfo, false);
		}

		public static IEnumerable<T> GetCustomAttributes<T>(this MemberInfo memberInfo, bool inherit) where T : System.Attribute {
			return memberInfo.GetCustomAttributes(typeof(T), inherit).Cast<T>();
		}
	}
}
