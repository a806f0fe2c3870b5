/*
 * Defines the 52 playing cards as every Suit paired with every Face. Each card carries a
 * two-character Id and a Mask taken from Hand.ParseHand, and equality and hashing go by Id.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using System.Globalization;
using System.Linq;
using GarsaLix.HoldemHand;

namespace GarsaLix
{
	public class Card : IFormattable
	{
		/// <summary>
		/// Suits form the outer loop, so the sequence runs through all faces of diamonds, then
		/// clubs, hearts and spades. Id is the face Id followed by the suit Id, so the ace of
		/// spades gives "as". The query is deferred, so each enumeration builds fresh Card objects.
		/// </summary>
		private static readonly IEnumerable<Card> _Cards = Suit.Suites.SelectMany(
																		s => Face.Faces,
                                                                        (s,f) => new Card(string.Format(CultureInfo.InvariantCulture, "{0}{1}", f.Id, s.Id), s, f));

		public Face Face { get; private set; }
		public Suit Suit { get; private set; }

		public string Id { get; private set; }
		public ulong Mask { get; private set; }

		public static IEnumerable<Card> Cards
		{
			get { return _Cards;  }
		}

		private Card(string id, Suit suit, Face face)
		{
			Contract.Requires<ArgumentNullException>(id != null);
			Contract.Requires<ArgumentNullException>(suit != null);
			Contract.Requires<ArgumentNullException>(face != null);

			Face = face;
			Suit = suit;
			Id = id;
			Mask = Hand.ParseHand(id);
		}

        #region string conversion
        public override string ToString()
		{
			return ToString("o", CultureInfo.CurrentCulture);
		}

		/// <summary>
		/// A null format counts as "o". "l" gives the face's LongName, " of ", then the suit's
		/// LongName, as in "Ace of ..." followed by the suit's name. Any other format throws
		/// FormatException.
		/// </summary>
		public string ToString(string format, IFormatProvider formatProvider)
		{
			format = format ?? "o";

			switch (format)
			{
				case "o":
					return Id;
				case "l":
					return string.Format(CultureInfo.CurrentCulture, "{0} of {1}", Face, Suit);
			}

			throw new FormatException();
		}
		#endregion

		#region Equality Operations
		public override bool Equals(object obj)
		{
			return Equals(this, obj as Card);
		}

		public override int GetHashCode()
		{
			return Id.GetHashCode();
		}

		public static bool operator ==(Card left, Card right)
		{
			return Equals(left, right);
		}

		public static bool operator !=(Card left, Card right)
		{
			return !Equals(left, right);
		}

		public static bool Equals(Card left, Card right)
		{
			if (ReferenceEquals(left, right))
			{
				return true;
			}
			else
			{
				return !ReferenceEquals(left, null) && !ReferenceEquals(right, null) && left.Id == right.Id;
			}
		}
		#endregion
	}
}
