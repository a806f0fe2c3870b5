/*
 * Defines the thirteen card faces, Two through Ace, and exposes them in ascending order through
 * Faces. Id is the one-character code used in card ids, Rank is the face value, and SortValue
 * drives ordering; the two differ only for Ace. Equality and hashing go by Id, while Compare and
 * the relational operators go by SortValue, with null ordered below any face.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using System.Globalization;
using System.Linq;

namespace GarsaLix
{
	public sealed class Face : IComparable<Face>, IEquatable<Face>
	{
	    public string ShortName { get; private set; }
	    public string LongName { get; private set; }
        public int Rank { get; private set; }
        /// <summary>
        /// Ordering key, separate from Rank, which Compare and the &lt;, &gt;, &lt;=, &gt;=
        /// operators use.
        /// </summary>
        private int SortValue { get; set; }
        public char Id { get; private set; }

		// ReSharper disable InconsistentNaming
		private static Face _ten = new Face('t', "10", "Ten", 10, 10);
		private static Face _jack = new Face('j', "J", "Jack", 11, 11);
		private static Face _queen = new Face('q', "Q", "Queen", 12, 12);
		private static Face _king = new Face('k', "K", "King", 13, 13);
		/// <summary>
		/// Ace has Rank 1 but SortValue 14, so it is lowest by Rank and highest under Compare.
		/// </summary>
		private static Face _ace = new Face('a', "A", "Ace", 1, 14);
		// ReSharper restore InconsistentNaming

        private Face(char id, string shortName, string longName, int rank, int sortValue)
		{
			Contract.Requires<ArgumentNullException>(longName != null);
			Contract.Requires<ArgumentNullException>(shortName != null);
			Contract.Requires<ArgumentException>(!String.IsNullOrEmpty(shortName));
			Contract.Requires<ArgumentException>(!String.IsNullOrEmpty(longName));

		    Id = id;
		    Rank = rank;
			ShortName = shortName;
			LongName = longName;
            SortValue = sortValue;
		}

        private static IEnumerable<Face> _faces;

        public static IEnumerable<Face> Faces
        {
            get { return _faces; }
        }

        static Face()
        {
			// Index i in names maps to the value i + 2. For example, i = 0 gives "Two" with Id
			// '2', ShortName "2", and Rank and SortValue 2, while i = 7 gives "Nine" with 9.
			var names = new[] { "Two", "Three", "Four", "Five", "Six", "Seven", "Eight", "Nine" };

	        // The Select is deferred, so each enumeration of Faces creates new Face objects for
	        // Two to Nine. They still match earlier ones because Equals compares Id. The five
	        // named faces come from static field initializers, which run before this constructor
	        // body.
	        _faces =
		        names.Select(
			        (n, i) =>
			        new Face((i + 2).ToString(CultureInfo.InvariantCulture)[0], (i + 2).ToString(CultureInfo.InvariantCulture), n, i + 2, i + 2))
			        .Concat(new[] {_ten, _jack, _queen, _king, _ace});
        }

        int IComparable<Face>.CompareTo(Face other)
        {
            return Compare(this, other);
        }

        /// <summary>
        /// Nulls order first: two nulls are equal, and a null against a face gives -1. Otherwise
        /// SortValues decide, so Ace against King compares 14 with 13 and returns a positive value.
        /// </summary>
        public static int Compare(Face faceA, Face faceB)
        {
            if (faceA == null && faceB == null)
            {
                return 0;
            }
            if (faceA == null && faceB != null)
            {
                return -1;
            }
            if (faceA != null && faceB == null)
            {
                return 1;
            }

            return faceA.SortValue.CompareTo(faceB.SortValue);
        }

        #region string conversion
        public override string ToString()
        {
            return LongName;
        }
        #endregion

        #region Equality operations
        public static bool operator ==(Face left, Face right)
        {
            return Equals(left, right);
        }

        public static bool operator !=(Face left, Face right)
        {
            return !Equals(left, right);
        }

        public static bool operator <(Face left, Face right)
        {
            return (Compare(left, right) < 0);
        }

        public static bool operator >(Face left, Face right)
        {
            return (Compare(left, right) > 0);
        }

        public static bool operator <=(Face left, Face right)
        {
            return (Compare(left, right) <= 0);
        }

        public static bool operator >=(Face left, Face right)
        {
            return (Compare(left, right) >= 0);
        }

        public static bool Equals(Face faceA, Face faceB)
        {
            if (ReferenceEquals(faceA, faceB))
            {
                return true;
            }
            else
            {
                return !ReferenceEquals(faceA, null) && !ReferenceEquals(faceB, null) && faceA.Equals(faceB);
            }
        }

        public bool Equals(Face other)
        {
            return (other != null && Id == other.Id);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as Face);
        }

        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }

        #endregion
    }
}
