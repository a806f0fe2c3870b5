using System;

namespace GarsaLix.DataTransfer
{
	/// <summary>
	/// DataTransfer object for TourneyId.
	/// </summary>
	[Serializable]
	public class TourneyId : ICloneable, ITourneyId
	{
		#region MappingNames

		/// <summary>
		/// Provides a strongly-typed container for the property mapping
		/// names used by the <see cref="TourneyId" />.
		/// </summary>
		public static class MappingNames
		{
			/// <summary>
			/// Mapping name for TourneyId.
			/// </summary>
			public const string TourneyId = "TourneyId";
			/// <summary>
			/// Mapping name for Siteid.
			/// </summary>
			public const string Siteid = "Siteid";
			/// <summary>
			/// Mapping name for Tourneyid.
			/// </summary>
			public const string Tourneyid = "Tourneyid";
		}

		#endregion

		#region PropertyNames

		/// <summary>
		/// Provides a strongly-typed container for the property names
		/// used by the <see cref="TourneyId" />.
		/// </summary>
		public static class PropertyNames
		{
			/// <summary>
			/// Type-safe mapping name for TourneyId.
			/// </summary>
			public const string TourneyId = "TourneyId";
			/// <summary>
			/// Type-safe mapping name for Siteid.
			/// </summary>
			public const string Siteid = "Siteid";
			/// <summary>
			/// Type-safe mapping name for Tourneyid.
			/// </summary>
			public const string Tourneyid = "Tourneyid";
		}

		#endregion

		/// <summary>
		/// Site and tournament number together form the key used by Equals and GetHashCode.
		/// </summary>
		protected int _siteid;					
		protected long _tourneyid;					

		/// <summary>
		/// Initializes a new instance of the <see cref="TourneyId" /> class.
		/// </summary>
		public TourneyId() {}

		public TourneyId(int pSiteid, long pTourneyid)
		{
			_siteid = pSiteid;
			_tourneyid = pTourneyid;
		}

		#region Persistant properties

		/// <summary>
		/// Changing a key field on an instance already placed in a set or dictionary changes its
		/// hash and equality.
		/// </summary>
		public virtual int Siteid 
		{
			get 
			{ 
				return _siteid; 
			}
			set 
			{ 
				_siteid = value; 
			}
		}

		public virtual long Tourneyid 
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
			// Reference equality short-circuits before the cast and field comparison.
			if (this == obj)
				return true;
			TourneyId pOther = null;
			// A cast to TourneyId throws for any other type; that case is reported as not equal.
			try
			{
				pOther = (TourneyId) obj;
			} 
			catch (Exception )
			{
				return false;
			}

			// Equal only when both site and tournament number match.
			if (pOther != null)
				 if ( _siteid == pOther.Siteid && _tourneyid == pOther.Tourneyid )
					return true;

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
			// Folds site then tournament number into the hash, the same fields Equals compares.
			int h = 57;
			
			h = 27 * h * _siteid.GetHashCode();

			h = 27 * h * _tourneyid.GetHashCode();

			return h;
		}
		#endregion

		#region ICloneable Members

		/// <summary>
		/// Creates a shallow copy of this <see cref="TourneyId" />.
		/// </summary>
		public object Clone()
		{
			// Shallow copy; all fields are values, so the clone is independent.
			return this.MemberwiseClone();
		}
		#endregion		
	} // PKClass
}
