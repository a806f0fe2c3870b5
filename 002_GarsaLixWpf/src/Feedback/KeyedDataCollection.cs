/*
 * Collection of KeyedData whose Add(key, value) wraps the pair in a new item; duplicate keys are
 * kept side by side.
 */
using System.Collections.ObjectModel;

namespace GarsaLix.Wpf.Feedback {
    public class KeyedDataCollection : Collection<KeyedData> {
        public void Add(string key, string value) {
            var data = new KeyedData();
            data.Key = key;
            data.Value = value;
            Add(data);
        }
    }
}
