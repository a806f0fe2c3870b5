using System;

namespace GarsaLix.DataTransfer
{
	/// <summary>
	/// DataTransfer object for Player.
	/// </summary>
	[Serializable]
	public class Player : ICloneable, IPlayer
	{
		#region MappingNames

		/// <summary>
		/// Provides a strongly-typed container for the property mapping
		/// names used by the <see cref="Player" />.
		/// </summary>
		public static class MappingNames
		{
			/// <summary>
			/// Mapping name for Player.
			/// </summary>
			public const string Player = "Player";
			/// <summary>
			/// Mapping name for Id.
			/// </summary>
			public const string Id = "Id";
			/// <summary>
			/// Mapping name for position.
			/// </summary>
			public const string position = "position";
			/// <summary>
			/// Mapping name for Holecards.
			/// </summary>
			public const string Holecards = "Holecards";
			/// <summary>
			/// Mapping name for Stacksize.
			/// </summary>
			public const string Stacksize = "Stacksize";
			/// <summary>
			/// Mapping name for Isallin.
			/// </summary>
			public const string Isallin = "Isallin";
			/// <summary>
			/// Mapping name for Wonamt.
			/// </summary>
			public const string Wonamt = "Wonamt";

			/// <summary>
			/// Mapping name for PocketAction.
			/// </summary>
			public const string PocketAction = "PocketAction";
			/// <summary>
			/// Mapping name for FlopAction.
			/// </summary>
			public const string FlopAction = "FlopAction";
			/// <summary>
			/// Mapping name for TurnAction.
			/// </summary>
			public const string TurnAction = "TurnAction";
			/// <summary>
			/// Mapping name for RiverAction.
			/// </summary>
			public const string RiverAction = "RiverAction";
		}

		#endregion

		#region PropertyNames

		/// <summary>
		/// Provides a strongly-typed container for the property names
		/// used by the <see cref="Player" />.
		/// </summary>
		public static class PropertyNames
		{
			/// <summary>
			/// Type-safe mapping name for Player.
			/// </summary>
			public const string Player = "Player";
			/// <summary>
			/// Type-safe mapping name for Id.
			/// </summary>
			public const string Id = "Id";
			/// <summary>
			/// Type-safe mapping name for position.
			/// </summary>
			public const string position = "position";
			/// <summary>
			/// Type-safe mapping name for Holecards.
			/// </summary>
			public const string Holecards = "Holecards";
			/// <summary>
			/// Type-safe mapping name for Stacksize.
			/// </summary>
			public const string Stacksize = "Stacksize";
			/// <summary>
			/// Type-safe mapping name for Isallin.
			/// </summary>
			public const string Isallin = "Isallin";
			/// <summary>
			/// Type-safe mapping name for Wonamt.
			/// </summary>
			public const string Wonamt = "Wonamt";
			/// <summary>
			/// Type-safe mapping name for PocketAction.
			/// </summary>
			public const string PocketAction = "PocketAction";
			/// <summary>
			/// Type-safe mapping name for FlopAction.
			/// </summary>
			public const string FlopAction = "FlopAction";
			/// <summary>
			/// Type-safe mapping name for TurnAction.
			/// </summary>
			public const string TurnAction = "TurnAction";
			/// <summary>
			/// Type-safe mapping name for RiverAction.
			/// </summary>
			public const string RiverAction = "RiverAction";
		}

		#endregion

		protected PlayerId _id;
		protected Hand _hand;
		protected int _position;					
		protected string _holecards;					
		protected float _stacksize;					
		protected int _isallin;					
		protected float _wonamt;
		protected int _wtsd;

		protected System.Collections.Generic.IList<StreetAction> _actions = new System.Collections.Generic.List<StreetAction>();

		/// <summary>
		/// Initializes a new instance of the <see cref="Player" /> class.
		/// </summary>
		public Player() {}

		/// <summary>
		/// Stores the given key as is; a null key is later replaced by an empty PlayerId the first
		/// time Id is read.
		/// </summary>
		public Player(PlayerId pId)
		{
			_id = pId;
		}

		#region Persistant properties

		/// <summary>
		/// Reading Id never returns null: a missing key is created on first read, so Equals and
		/// GetHashCode on other objects can call into it.
		/// </summary>
		public virtual PlayerId Id 
		{
			get 
			{
				if(_id == null) _id = new PlayerId();
				return _id; 
			}
			set 
			{
				_id = value; 
			}
		}

		/// <summary>
		/// The hand this player sat in; kept as a reference next to the key, which holds its own
		/// hand number.
		/// </summary>
		public virtual Hand Hand
		{
			get { return _hand; }
			set { _hand = value; }
		}

		public virtual int Position 
		{
			get 
			{ 
				return _position; 
			}
			set 
			{ 
				_position = value; 
			}
		}

		/// <summary>
		/// Hole cards are stored as text of at most 5 characters; null is allowed.
		/// </summary>
		public virtual string Holecards 
		{
			get 
			{ 
				return _holecards; 
			}
			set 
			{ 
				// Longer values are rejected before the field changes, so a failed set leaves the
				// previous cards in place.
				if (value != null && value.Length > 5)
					throw new ArgumentOutOfRangeException("Holecards", "Holecards value, cannot contain more than 5 characters");
				_holecards = value; 
			}
		}

		public virtual float Stacksize 
		{
			get 
			{ 
				return _stacksize; 
			}
			set 
			{ 
				_stacksize = value; 
			}
		}

		/// <summary>
		/// Stored as an int rather than a bool, so any integer is accepted here.
		/// </summary>
		public virtual int Isallin 
		{
			get 
			{ 
				return _isallin; 
			}
			set 
			{ 
				_isallin = value; 
			}
		}

		public virtual float Wonamt 
		{
			get 
			{ 
				return _wonamt; 
			}
			set 
			{ 
				_wonamt = value; 
			}
		}

		public virtual int WTSD 
		{
			get 
			{ 
				return _wtsd; 
			}
			set 
			{ 
				_wtsd = value; 
			}
		}

		/// <summary>
		/// Per-street betting records for this player; the setter replaces the list reference, so
		/// callers share whatever list they pass in.
		/// </summary>
		public virtual System.Collections.Generic.IList<StreetAction> Actions
		{
			get { return _actions; }
			set { _actions = value; }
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
			Player pOther = null;
			// A cast to Player throws for any other type; that case is reported as not equal
			// rather than passed on.
			try
			{
				pOther = (Player) obj;
			} 
			catch (Exception )
			{
				return false;
			}
			// Two players are equal when their keys are equal; no other field is compared.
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
			// The hash depends only on the key, matching Equals, so players with equal keys hash
			// the same.
			int h = 57;
			
			h = 27 * h * _id.GetHashCode();
			return h;
		}
		#endregion

		#region ICloneable Members

		/// <summary>
		/// Creates a shallow copy of this <see cref="Player" />.
		/// </summary>
		public virtual object Clone()
		{
			// Shallow copy: the clone shares the same key, hand and Actions list with the
			// original.
			return this.MemberwiseClone();
		}
		#endregion		
	} // ValueObject
}
