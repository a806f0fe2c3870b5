using System;
using Iesi.Collections;

namespace GarsaLix.DataTransfer
{
	/// <summary>
	/// DataTransfer object for Tourney.
	/// </summary>
	[Serializable]
	public class Tourney : ICloneable, ITourney
	{
		#region MappingNames

		/// <summary>
		/// Provides a strongly-typed container for the property mapping
		/// names used by the <see cref="Tourney" />.
		/// </summary>
		public static class MappingNames
		{
			/// <summary>
			/// Mapping name for Tourney.
			/// </summary>
			public const string Tourney = "Tourney";
			/// <summary>
			/// Mapping name for Id.
			/// </summary>
			public const string Id = "Id";
			/// <summary>
			/// Mapping name for Startdate.
			/// </summary>
			public const string Startdate = "Startdate";
			/// <summary>
			/// Mapping name for Tourneybuyin.
			/// </summary>
			public const string Tourneybuyin = "Tourneybuyin";
			/// <summary>
			/// Mapping name for Tourneyfee.
			/// </summary>
			public const string Tourneyfee = "Tourneyfee";
			/// <summary>
			/// Mapping name for Chips.
			/// </summary>
			public const string Chips = "Chips";
			/// <summary>
			/// Mapping name for Tourneysize.
			/// </summary>
			public const string Tourneysize = "Tourneysize";
			/// <summary>
			/// Mapping name for Mywinnings.
			/// </summary>
			public const string Mywinnings = "Mywinnings";
			/// <summary>
			/// Mapping name for Myplayerid.
			/// </summary>
			public const string Myplayerid = "Myplayerid";
			/// <summary>
			/// Mapping name for Place.
			/// </summary>
			public const string Place = "Place";
		}

		#endregion

		#region PropertyNames

		/// <summary>
		/// Provides a strongly-typed container for the property names
		/// used by the <see cref="Tourney" />.
		/// </summary>
		public static class PropertyNames
		{
			/// <summary>
			/// Type-safe mapping name for Tourney.
			/// </summary>
			public const string Tourney = "Tourney";
			/// <summary>
			/// Type-safe mapping name for Id.
			/// </summary>
			public const string Id = "Id";
			/// <summary>
			/// Type-safe mapping name for Startdate.
			/// </summary>
			public const string Startdate = "Startdate";
			/// <summary>
			/// Type-safe mapping name for Tourneybuyin.
			/// </summary>
			public const string Tourneybuyin = "Tourneybuyin";
			/// <summary>
			/// Type-safe mapping name for Tourneyfee.
			/// </summary>
			public const string Tourneyfee = "Tourneyfee";
			/// <summary>
			/// Type-safe mapping name for Chips.
			/// </summary>
			public const string Chips = "Chips";
			/// <summary>
			/// Type-safe mapping name for Tourneysize.
			/// </summary>
			public const string Tourneysize = "Tourneysize";
			/// <summary>
			/// Type-safe mapping name for Mywinnings.
			/// </summary>
			public const string Mywinnings = "Mywinnings";
			/// <summary>
			/// Type-safe mapping name for Myplayerid.
			/// </summary>
			public const string Myplayerid = "Myplayerid";
			/// <summary>
			/// Type-safe mapping name for Place.
			/// </summary>
			public const string Place = "Place";
		}

		#endregion

		/// <summary>
		/// Composite tournament key; equality and hashing go through it only.
		/// </summary>
		protected TourneyId _id;
		protected int _startdate;					
		protected float _tourneybuyin;					
		protected float _tourneyfee;					
		/// <summary>
		/// Nullable columns below use null for a value not recorded, as distinct from zero.
		/// </summary>
		protected Nullable<int> _chips;					
		protected Nullable<int> _tourneysize;					
		protected Nullable<float> _mywinnings;					
		protected string _myplayerid;					
		protected Nullable<int> _place;

		/// <summary>
		/// Initializes a new instance of the <see cref="Tourney" /> class.
		/// </summary>
		public Tourney()
		{
			// Starts with an empty key so Equals and GetHashCode have a key to call into.
			_id = new TourneyId();
		}

/// <summary>
/// Copies every column value as given, including a null key.
/// </summary>
public Tourney(TourneyId pId, int pStartdate, float pTourneybuyin, float pTourneyfee, Nullable<int> pChips, Nullable<int> pTourneysize, Nullable<float> pMywinnings, string pMyplayerid, Nullable<int> pPlace)
		{
			_id = pId;
			_startdate = pStartdate;
			_tourneybuyin = pTourneybuyin;
			_tourneyfee = pTourneyfee;
			_chips = pChips;
			_tourneysize = pTourneysize;
			_mywinnings = pMywinnings;
			_myplayerid = pMyplayerid;
			_place = pPlace;
		}

		/// <summary>
		/// Stores the given key as is; a null here leaves Id null.
		/// </summary>
		public Tourney(TourneyId pId)
		{
			_id = pId;
		}

		#region Persistant properties

		/// <summary>
		/// The setter accepts null, replacing the key created by the parameterless constructor.
		/// </summary>
		public virtual TourneyId Id 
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
		/// Stored as an int, not a DateTime.
		/// </summary>
		public virtual int Startdate 
		{
			get 
			{ 
				return _startdate; 
			}
			set 
			{ 
				_startdate = value; 
			}
		}

		public virtual float Tourneybuyin 
		{
			get 
			{ 
				return _tourneybuyin; 
			}
			set 
			{ 
				_tourneybuyin = value; 
			}
		}

		public virtual float Tourneyfee 
		{
			get 
			{ 
				return _tourneyfee; 
			}
			set 
			{ 
				_tourneyfee = value; 
			}
		}

		public virtual Nullable<int> Chips 
		{
			get 
			{ 
				return _chips; 
			}
			set 
			{ 
				_chips = value; 
			}
		}

		public virtual Nullable<int> Tourneysize 
		{
			get 
			{ 
				return _tourneysize; 
			}
			set 
			{ 
				_tourneysize = value; 
			}
		}

		public virtual Nullable<float> Mywinnings 
		{
			get 
			{ 
				return _mywinnings; 
			}
			set 
			{ 
				_mywinnings = value; 
			}
		}

		public virtual string Myplayerid 
		{
			get 
			{ 
				return _myplayerid; 
			}
			set 
			{ 
				_myplayerid = value; 
			}
		}

		public virtual Nullable<int> Place 
		{
			get 
			{ 
				return _place; 
			}
			set 
			{ 
				_place = value; 
			}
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
			Tourney pOther = null;
			// A cast to Tourney throws for any other type; that case is reported as not equal.
			try
			{
				pOther = (Tourney) obj;
			} 
			catch (Exception )
			{
				return false;
			}
			// Two tournaments are equal when their keys are equal; no other field is compared.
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
		/// Creates a shallow copy of this <see cref="Tourney" />.
		/// </summary>
		public virtual object Clone()
		{
			// Shallow copy: the clone shares the same key object with the original.
			return this.MemberwiseClone();
		}
		#endregion		
	} // ValueObject
}
