/*
 * Gives the untyped ConfigurationElementCollection a typed key function, indexer and add/remove
 * methods. The sealed override routes the base class's key requests to the subclass's typed
 * GetElementKey.
 */
namespace GarsaLix.Configuration {
using System;
using System.Configuration;

/// <summary>A typed element collection: elements are TElement, keyed by TKey.</summary>
public abstract class ConfigurationElementCollection<TKey, TElement> : ConfigurationElementCollection
  where TElement : ConfigurationElement {
  protected abstract TKey GetElementKey(TElement element);

  protected sealed override object GetElementKey(ConfigurationElement element) {
    return GetElementKey((TElement)element);
  }

  public TElement this[int index] {
    get { return (TElement)BaseGet(index); }
  }

  public bool Contains(TKey key) {
    // BaseGet by key yields null for a key that is not present, so this test does not throw.
    return BaseGet(key) != null;
  }

  public void Add(TElement element) {
    BaseAdd(element);
  }

  public void Remove(TKey key) {
    BaseRemove(key);
  }
}
}
