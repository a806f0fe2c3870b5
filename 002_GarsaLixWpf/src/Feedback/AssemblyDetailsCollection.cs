/*
 * Builds one AssemblyDetails per given assembly, in array order, through
 * AssemblyDetails.FromAssembly; an empty array gives an empty collection.
 */
using System.Collections.ObjectModel;
using System.Reflection;

namespace GarsaLix.Wpf.Feedback
{
	public class AssemblyDetailsCollection : Collection<AssemblyDetails>
	{
		public static AssemblyDetailsCollection FromAssemblies(Assembly[] assemblies)
		{
			var retval = new AssemblyDetailsCollection();
			foreach (var assembly in assemblies)
			{
				retval.Add(AssemblyDetails.FromAssembly(assembly));
			}
			return retval;
		}
	}
}
