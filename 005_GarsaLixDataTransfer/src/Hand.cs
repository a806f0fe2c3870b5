using System;
using Iesi.Collections;

namespace GarsaLix.DataTransfer
{
	/// <summary>
	/// DataTransfer object for Hand.
	/// </summary>
	[Serializable]
	public class Hand : ICloneable, IHand
	{
		#region MappingNames

		/// <summary>
		/// Provides a strongly-typed container for the property mapping
		/// names used by the <see cref="Hand" />.
		/// </summary>
		public static class MappingNames
		{
			/// <summary>
			/// Mapping name for Hand.
			/// </summary>
			public const string Hand = "Hand";
			/// <summary>
			/// Mapping name for Id.
			/// </summary>
			public const string Id = "Id";
			/// <summary>
			/// Mapping name for Limittype.
			/// </summary>
			public const string Limittype = "Limittype";
			/// <summary>
			/// Mapping name for Date.
			/// </summary>
			public const string Date = "Date";
			/// <summary>
			/// Mapping name for Tourneyid.
			/// </summary>
			public const string Tourneyid = "Tourneyid";
			/// <summary>
			/// Mapping name for Bb.
			/// </summary>
			public const string Bb = "Bb";
			/// <summary>
			/// Mapping name for Sb.
			/// </summary>
			public const string Sb = "Sb";
			/// <summary>
			/// Mapping name for Numplayers.
			/// </summary>
			public const string Numplayers = "Numplayers";
			/// <summary>
			/// Mapping name for Totalpot.
			/// </summary>
			public const string Totalpot = "Totalpot";
			/// <summary>
			/// Mapping name for Rake.
			/// </summary>
			public const string Rake = "Rake";
			/// <summary>
			/// Mapping name for Board.
			/// </summary>
			public const string Board = "Board";
		}

		#endregion

		#region PropertyNames

		/// <summary>
		/// Provides a strongly-typed container for the property names
		/// used by the <see cref="Hand" />.
		/// </summary>
		public static class PropertyNames
		{
			/// <summary>
			/// Type-safe mapping name for Hand.
			/// </summary>
			public const string Hand = "Hand";
			/// <summary>
			/// Type-safe mapping name for Id.
			/// </summary>
			public const string Id = "Id";
			/// <summary>
			/// Type-safe mapping name for Limittype.
			/// </summary>
			public const string Limittype = "Limittype";
			/// <summary>
			/// Type-safe mapping name for Date.
			/// </summary>
			public const string Date = "Date";
			/// <summary>
			/// Type-safe mapping name for Tourneyid.
			/// </summary>
			public const string Tourneyid = "Tourneyid";
			/// <summary>
			/// Type-safe mapping name for Bb.
			/// </summary>
			public const string Bb = "Bb";
			/// <summary>
			/// Type-safe mapping name for Sb.
			/// </summary>
			public const string Sb = "Sb";
			/// <summary>
			/// Type-safe mapping name for Numplayers.
			/// </summary>
			public const string Numplayers = "Numplayers";
			/// <summary>
			/// Type-safe mapping name for Totalpot.
			/// </summary>
			public const string Totalpot = "Totalpot";
			/// <summary>
			/// Type-safe mapping name for Rake.
			/// </summary>
			public const string Rake = "Rake";
			/// <summary>
			/// Type-safe mapping name for Board.
			/// </summary>
			public const string Board = "Board";
		}

		#endregion

		/// <summary>
		/// Composite key of site and hand number; equality and hashing go through it only.
		/// </summary>
		protected HandId _id;
		protected Tourney _tourney;
		protected int _limittype;					
		protected int _date;					
		/// <summary>
		/// Null when the hand is not part of a tournament.
		/// </summary>
		protected Nullable<long> _tourneyid;					
		protected float _bb;					
		protected float _sb;					
		protected int _numplayers;					
		protected float _totalpot;					
		protected float _rake;					
		protected string _board;					
		
		/// <summary>
		/// Iesi set of the players in this hand; membership uses Player.Equals, so two players with
		/// the same key count once.
		/// </summary>
		protected ISet _players = new HashedSet();

		/// <summary>
		/// Initializes a new instance of the <see cref="Hand" /> class.
		/// </summary>
		public Hand() { _id = new HandId(); }

		/// <summary>
		/// Copies every column value; Players stays as the empty set created by the field
		/// initializer and Tourney stays null.
		/// </summary>
		public Hand(HandId pId, int pLimittype, int pDate, Nullable<long> pTourneyid, float pBb, float pSb, int pNumplayers, float pTotalpot, float pRake, string pBoard)
		{
			_id = pId;
			_limittype = pLimittype;
			_date = pDate;
			_tourneyid = pTourneyid;
			_bb = pBb;
			_sb = pSb;
			_numplayers = pNumplayers;
			_totalpot = pTotalpot;
			_rake = pRake;
			_board = pBoard;
		}

		/// <summary>
		/// Stores the given key as is; unlike the parameterless constructor, a null here leaves Id
		/// null.
		/// </summary>
		public Hand(HandId pId)
		{
			_id = pId;
		}

		#region Persistant properties

		/// <summary>
		/// The parameterless constructor fills this with an empty key, but the setter accepts null.
		/// </summary>
		public virtual HandId Id 
		{
			get 
			{ 
				return _id; 
			}
			set 
			{ 
				_id = value; 
			}
		}

		/// <summary>
		/// The linked tournament object; Tourneyid holds the plain key value separately and is not
		/// kept in step with it.
		/// </summary>
		public virtual Tourney Tourney
		{
			get 
			{ 
				return _tourney; 
			}
			set 
			{ 
				_tourney = value; 
			}
		}

		public virtual int Limittype 
		{
			get 
			{ 
				return _limittype; 
			}
			set 
			{ 
				_limittype = value; 
			}
		}

		/// <summary>
		/// Stored as an int, not a DateTime.
		/// </summary>
		public virtual int Date 
		{
			get 
			{ 
				return _date; 
			}
			set 
			{ 
				_date = value; 
			}
		}

		public virtual Nullable<long> Tourneyid 
		{
			get 
			{ 
				return _tourneyid; 
			}
			set 
			{ 
				_tourneyid = value; 
			}
		}

		public virtual float Bb 
		{
			get 
			{ 
				return _bb; 
			}
			set 
			{ 
				_bb = value; 
			}
		}

		public virtual float Sb 
		{
			get 
			{ 
				return _sb; 
			}
			set 
			{ 
				_sb = value; 
			}
		}

		public virtual int Numplayers 
		{
			get 
			{ 
				return _numplayers; 
			}
			set 
			{ 
				_numplayers = value; 
			}
		}

		public virtual float Totalpot 
		{
			get 
			{ 
				return _totalpot; 
			}
			set 
			{ 
				_totalpot = value; 
			}
		}

		public virtual float Rake 
		{
			get 
			{ 
				return _rake; 
			}
			set 
			{ 
				_rake = value; 
			}
		}

		/// <summary>
		/// Board cards are stored as text of at most 14 characters; null is allowed.
		/// </summary>
		public virtual string Board 
		{
			get 
			{ 
				return _board; 
			}
			set 
			{ 
				// Longer values are rejected before the field changes, so the previous board is
				// kept on failure.
				if (value != null && value.Length > 14)
					throw new ArgumentOutOfRangeException("Board", "Board value, cannot contain more than 14 characters");
				_board = value; 
			}
		}

		
		/// <summary>
		/// The setter replaces the whole set reference; callers then share that set.
		/// </summary>
		public virtual ISet Players
		{
			get { return _players; }
			set { _players = value; }
		}
		#endregion

		#region System.Object Overrides

		/// <summary>
		/// Determines whether the specified <see cref="T:System.Object"/> is equal to the current <see cref="T:System.Object"/>.
		/// </summary>
		/// <param name="obj">The <see cref="T:System.Object"/> to compare with the current <see cref="T:System.Object"/>.</param>
		/// <returns>
		/// true if the specified <see cref="T:System.Object"/> is equal to the current <see cref="T:System.Object"/>; otherwise, false.
		/// </returns>
		public override bool Equals(object obj)
		{
			// Reference equality short-circuits before the cast and key comparison.
			if (this == obj)
				return true;
			Hand pOther = null;
			// A cast to Hand throws for any other type; that case is reported as not equal.
			try
			{
				pOther = (Hand) obj;
			} 
			catch (Exception )
			{
				return false;
			}
			// Two hands are equal when their keys are equal; no other field is compared.
			if (pOther != null)
				return _id.Equals(pOther.Id);
			
			return false;
		}

		/// <summary>
		/// Serves as a hash function for a particular type. <see cref="M:System.Object.GetHashCode"/> is suitable for use in hashing algorithms and data structures like a hash table.
		/// </summary>
		/// <returns>
		/// A hash code for the current <see cref="T:System.Object"/>.
		/// </returns>
		public override int GetHashCode()
		{
			// The hash depends only on the key, matching Equals.
			int h = 57;
			
			h = 27 * h * _id.GetHashCode();
			return h;
		}
		#endregion

		#region ICloneable Members

		/// <summary>
		/// Creates a shallow copy of this <see cref="Hand" />.
		/// </summary>
		public virtual object Clone()
		{
			// Shallow copy: the clone shares the key, tournament and Players set with the
			// original.
			return this.MemberwiseClone();
		}
		#endregion		
	} // ValueObject
}
