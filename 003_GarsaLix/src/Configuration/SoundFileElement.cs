namespace GarsaLix.Configuration {
using System;
using System.Configuration;

/// <summary>One enabled sound file; its path is the key in a SoundFileElementCollection.</summary>
public class SoundFileElement : ConfigurationElement {
  public SoundFileElement() { }

  public SoundFileElement(String path) {
    Path = path;
  }

  [ConfigurationProperty("Path", IsKey = true, IsRequired = true)]
  public String Path {
    get { return (String)this["Path"]; }
    set { this["Path"] = value; }
  }
}
}
