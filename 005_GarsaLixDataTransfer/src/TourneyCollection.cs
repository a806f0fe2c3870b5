/*
 * Serializable Tourney collection that passes every ITourneyCollection and ICollection member
 * through to a single inner IList<Tourney>. That list is either a new List or one supplied by the
 * caller.
 */
using System;
using System.Collections.Generic;

namespace GarsaLix.DataTransfer
{
	[Serializable()]
	public class TourneyCollection : ITourneyCollection
	{
		private IList<Tourney> _arrayInternal;

		public TourneyCollection()
		{
			_arrayInternal = new List<Tourney>();
		}

		/// <summary>
		/// Keeps the caller's list itself instead of copying it, so changes made through either one
		/// show in both; null gives an empty list.
		/// </summary>
		public TourneyCollection(IList<Tourney> pSource)
		{
			_arrayInternal = pSource;
			if (_arrayInternal == null)
			{
				_arrayInternal = new List<Tourney>();
			}
		}

		#region ITourneyCollection Members

		public Tourney this[int index]
		{
			get { return _arrayInternal[index]; }
			set { _arrayInternal[index] = value; }
		}

		public int Count
		{
			get { return _arrayInternal.Count; }
		}

		#endregion

		#region ICollection Members

		public bool IsSynchronized
		{
			get { return false; }
		}

		/// <summary>
		/// Callers that lock on SyncRoot lock the inner list object.
		/// </summary>
		public object SyncRoot
		{
			get { return _arrayInternal; }
		}

		/// <summary>
		/// The target array must be a Tourney[], or the cast throws.
		/// </summary>
		public void CopyTo(Array array, int index)
		{
			_arrayInternal.CopyTo((Tourney[])array, index);
		}

		#endregion

		#region IEnumerable Members

		public System.Collections.IEnumerator GetEnumerator()
		{
			return _arrayInternal.GetEnumerator();
		}

		#endregion

		public void Add(Tourney pTourney)
		{
			_arrayInternal.Add(pTourney);
		}

		public void Clear()
		{
			_arrayInternal.Clear();
		}

		/// <summary>
		/// Returns the inner list itself, so edits made through it change this collection.
		/// </summary>
		public IList<Tourney> GetList()
		{
			return _arrayInternal;
		}
	}
}
