// Stand-in for the non-generic set of Iesi.Collections 1.x-3.x (ISet, HashedSet), which the
// data transfer objects use; NuGet serves only Iesi.Collections 4.x, which no longer has them.
using System.Collections;

namespace Iesi.Collections
{
    public interface ISet : ICollection
    {
    }

    [System.Serializable]
    public class HashedSet : ISet
    {
        private readonly Hashtable _items = new Hashtable();

        public int Count { get { return _items.Count; } }
        public bool IsSynchronized { get { return false; } }
        public object SyncRoot { get { return _items.SyncRoot; } }
        public void CopyTo(System.Array array, int index) { _items.Keys.CopyTo(array, index); }
        public IEnumerator GetEnumerator() { return _items.Keys.GetEnumerator(); }
    }
}
