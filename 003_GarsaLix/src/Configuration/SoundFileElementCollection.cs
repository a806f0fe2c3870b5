/*
 * Maps sound file configuration elements into a keyed collection, creating empty SoundFileElement
 * instances and keying each element by its Path.
 */
namespace GarsaLix.Configuration {
using System;
using System.Configuration;
using System.Diagnostics.Contracts;

/// <summary>Represents a collection of sound file configuration elements.</summary>
public class SoundFileElementCollection : ConfigurationElementCollection<String, SoundFileElement> {
  protected override String GetElementKey(SoundFileElement element) {
    return element.Path;
  }

  protected override ConfigurationElement CreateNewElement() {
    return new SoundFileElement();
  }
}
}
