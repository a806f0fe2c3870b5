/*
 * Defines the four suits, each with a letter Id used in card ids, a symbol character as ShortName,
 * and a Color. LongName and ordering both come from resources tied to the Suit type. The symbol is
 * the key for the name, and its position within the "SortOrder" resource string sets the order.
 * Equality and hashing go by Id only.
 */
namespace GarsaLix
{
    using System.Collections.ObjectModel;
    using System.Collections.Generic;
    using System.Resources;
    using System;
    using System.ComponentModel;

	public sealed class Suit : IComparable<Suit>, IEquatable<Suit>
	{
		/// <summary>
		/// Reads resources keyed to the Suit type. LongName and SortOrder query it on every access,
		/// with nothing cached.
		/// </summary>
		private static ResourceManager SuitResourceManager = new ComponentResourceManager(typeof (Suit));

		public char ShortName { get; private set; }
		public string LongName
		{
			get
			{
				// The key is the symbol as a one-character string, such as "♠" for spades.
				string result = SuitResourceManager.GetString(ShortName.ToString());
				return result;
			}
		}

		public char Id { get; private set; }
		public string Color { get; private set; }

        private static Suit _diamonds = new Suit('d', '♦', "Red");
        private static Suit _clubs = new Suit('c', '♣', "Black");
        private static Suit _hearts = new Suit('h', '♥', "Red");
        private static Suit _spades = new Suit('s', '♠', "Black");

        /// <summary>
        /// Static initializers run in textual order, so the four suit fields above must stay
        /// declared before this list, or it would hold nulls. Diamonds, clubs, hearts, spades is
        /// also the order in which Card builds its deck.
        /// </summary>
        private static IEnumerable<Suit> _SuitList = new ReadOnlyCollection<Suit>(new[]
                                                                                        {
                                                                                            _diamonds,
                                                                                            _clubs,
                                                                                            _hearts,
                                                                                            _spades
                                                                                        });

        public static IEnumerable<Suit> Suites
        {
            get { return _SuitList; }
        }

		private static string SortOrder
		{
			get
			{
				string result = SuitResourceManager.GetString("SortOrder");
				return result;
			}
		}

		private Suit(char id, char shortName, string color)
		{
			Id			= id;
			ShortName	= shortName;
			Color		= color;
		}

		int IComparable<Suit>.CompareTo(Suit other)
		{
			return Compare(this, other);
		}

		/// <summary>
		/// Nulls order before any suit. Otherwise suits rank by where their symbol sits in
		/// SortOrder; a symbol missing from that string gets IndexOf -1 and sorts first.
		/// </summary>
		public static int Compare(Suit suitA, Suit suitB)
		{
			if (suitA == null && suitB == null)
			{
				return 0;
			}
			if (suitA == null && suitB != null)
			{
				return -1;
			}
			if (suitA != null && suitB == null)
			{
				return 1;
			}

			return SortOrder.IndexOf(suitA.ShortName).CompareTo(SortOrder.IndexOf(suitB.ShortName));
		}

		#region string conversion
		public override string ToString()
		{
			return LongName;
		}
		#endregion

		#region Equality operations
		public override bool Equals(object obj)
		{
			return Equals(obj as Suit);
		}

		public bool Equals(Suit other)
		{
			return other != null && Id == other.Id;
		}

		public override int GetHashCode()
		{
			return Id.GetHashCode();
		}

		public static bool Equals(Suit suitA, Suit suitB)
		{
			if (ReferenceEquals(suitA, suitB))
			{
				return true;
			}

			return !ReferenceEquals(suitA, null) && !ReferenceEquals(suitB, null) && suitA.Equals(suitB);
		}

		public static bool operator ==(Suit left, Suit right)
		{
			return Equals(left, right);
		}

		public static bool operator !=(Suit left, Suit right)
		{
			return !Equals(left, right);
		}

		public static bool operator <(Suit left, Suit right)
		{
			return (Compare(left, right) < 0);
		}

		public static bool operator >(Suit left, Suit right)
		{
			return (Compare(left, right) > 0);
		}

		public static bool operator <=(Suit left, Suit right)
		{
			return (Compare(left, right) <= 0);
		}

		public static bool operator >=(Suit left, Suit right)
		{
			return (Compare(left, right) >= 0);
		}
		#endregion
	}
}
