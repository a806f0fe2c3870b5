using System;
using System.Collections.Generic;

namespace GarsaLix.DataTransfer
{
	/// <summary>
	/// A generic collection containing <see cref="HandId" /> objects.
	/// </summary>
	[Serializable]
	public class HandIdCollection : IHandIdCollection, System.Collections.ICollection, System.Collections.IEnumerable
	{
        /// <summary>
        /// Backing list; may be a list supplied by the caller, in which case both sides see every
        /// change.
        /// </summary>
        private IList<HandId> _arrayInternal;
		/// <summary>
		/// Initializes a new instance of the <see cref="HandIdCollection"/> class.
		/// </summary>
		public HandIdCollection()
		{
			_arrayInternal = new List<HandId>();
        }

		/// <summary>
		/// Initializes a new instance of the <see cref="HandIdCollection"/> class that wraps 
		/// the specified list
		/// </summary>
		/// <param name="pSource">The list to wrap; when null an empty list is used</param>
		public HandIdCollection(IList<HandId> pSource)
		{
            // The given list is wrapped, not copied, so changes through this collection reach the
            // caller's list.
            _arrayInternal = pSource;
			if (_arrayInternal == null)
                _arrayInternal = new List<HandId>();
        }
        #region ICollection Members
        /// <summary>
        /// Gets the length of the collection
        /// </summary>
        public int Count
        {
            get
            {
                return _arrayInternal.Count;
            }
        }
        /// <summary>
        /// Reads and writes the wrapped list by position; an index outside 0..Count-1 throws from
        /// the list.
        /// </summary>
        public HandId this[int index]
        {
            get { return _arrayInternal[index]; }
            set { _arrayInternal[index] = value; }
        }

        /// <summary>
		/// Gets a value indicating whether the collection is synchronized (thread-safe).
		/// </summary>
		/// <value><see langword="true" /> if this instance is synchronized; otherwise, <see langword="false" />.</value>
		public bool IsSynchronized
		{
			get { return false; }
		}

		/// <summary>
		/// Gets an object that can be used to synchronize access to the collection.
		/// </summary>
		/// <value>An object that can be used to synchronize access to the collection.</value>
		public object SyncRoot
		{
			// Returns the wrapped list itself, so locking on it also covers other holders of that
			// list.
			get { return _arrayInternal; }
		}		

		public void CopyTo(Array array, int index)
		{
			// The array must be a HandId array; any other array type fails the cast.
			_arrayInternal.CopyTo((HandId[]) array, index);
		}
		#endregion

		#region IEnumerable Members
		/// <summary>
		/// Returns an enumerator that can iterate through a collection.
		/// </summary>
		/// <returns>
		/// An <see cref="T:System.Collections.IEnumerator"></see> that can be used to iterate through the collection.
		/// </returns>
		public System.Collections.IEnumerator GetEnumerator()
		{
			return _arrayInternal.GetEnumerator();
		}
		#endregion
		/// <summary>
		/// Adds a <see cref="HandId" /> to the end of the collection.
		/// </summary>
		/// <param name="pHandId">The <see cref="HandId" /> to add.</param>
		public void Add(HandId pHandId)
		{
			_arrayInternal.Add(pHandId);
		}

        /// <summary>
        /// Removes all elements from the collection.
        /// </summary>
        public void Clear()
        {
            _arrayInternal.Clear();
        }

        /// <summary>
        /// Returns the wrapped list itself, not a copy.
        /// </summary>
        public IList<HandId> GetList()
        {
            return _arrayInternal;
        }
	} // class HandIdCollection
}
