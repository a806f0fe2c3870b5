/*
 * Lets a configuration section hold arbitrary content. Unknown attributes and elements are
 * accepted while the section is read. A section of exactly this type writes back its stored raw
 * XML instead of regenerating it.
 */
using System.Configuration;
using System.Diagnostics.CodeAnalysis;
using System.Xml;

namespace GarsaLix.Configuration
{
    /// <remarks>
    /// This class should not be declared abstract, since it needs to be
    /// instantiable by the <see cref="ConfigurationManager"/> class.
    /// </remarks>
    public class PluginConfigurationSection : ConfigurationSection
    {
	    protected override string SerializeSection(ConfigurationElement parentElement, string name, ConfigurationSaveMode saveMode)
	    {
		    // Subclasses fail this exact-type check, so they fall through to the normal
		    // property-based serialization below.
		    if (this.GetType() == typeof(PluginConfigurationSection))
		    {
			    return SectionInformation.GetRawXml();
		    }

			return base.SerializeSection(parentElement, name, saveMode); 
	    }

	    protected override bool OnDeserializeUnrecognizedAttribute(string name, string value)
	    {
		    // Returning true marks the attribute as handled, so reading the section does not fail
		    // with a ConfigurationErrorsException.
		    return true;
	    }

	    protected override bool OnDeserializeUnrecognizedElement(string elementName, XmlReader reader)
	    {
		    return true;
	    }

	    protected override void Unmerge(
            ConfigurationElement sourceElement,
            ConfigurationElement parentElement,
            ConfigurationSaveMode saveMode)
        {
            base.Unmerge(sourceElement, parentElement, saveMode);
        }
    }
}
