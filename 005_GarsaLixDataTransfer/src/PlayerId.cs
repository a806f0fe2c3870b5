using System;

namespace GarsaLix.DataTransfer
{
	/// <summary>
	/// DataTransfer object for PlayerId.
	/// </summary>
	[Serializable]
	public class PlayerId : ICloneable, IPlayerId
	{
		#region MappingNames

		/// <summary>
		/// Provides a strongly-typed container for the property mapping
		/// names used by the <see cref="PlayerId" />.
		/// </summary>
		public static class MappingNames
		{
			/// <summary>
			/// Mapping name for PlayerId.
			/// </summary>
			public const string PlayerId = "PlayerId";
			/// <summary>
			/// Mapping name for Siteid.
			/// </summary>
			public const string Siteid = "Siteid";
			/// <summary>
			/// Mapping name for Handid.
			/// </summary>
			public const string Handid = "Handid";
			/// <summary>
			/// Mapping name for Playerid.
			/// </summary>
			public const string Playerid = "Playerid";
		}

		#endregion

		#region PropertyNames

		/// <summary>
		/// Provides a strongly-typed container for the property names
		/// used by the <see cref="PlayerId" />.
		/// </summary>
		public static class PropertyNames
		{
			/// <summary>
			/// Type-safe mapping name for PlayerId.
			/// </summary>
			public const string PlayerId = "PlayerId";
			/// <summary>
			/// Type-safe mapping name for Siteid.
			/// </summary>
			public const string Siteid = "Siteid";
			/// <summary>
			/// Type-safe mapping name for Handid.
			/// </summary>
			public const string Handid = "Handid";
			/// <summary>
			/// Type-safe mapping name for Playerid.
			/// </summary>
			public const string Playerid = "Playerid";
		}

		#endregion

		/// <summary>
		/// The three fields together form the key; all three take part in Equals and GetHashCode.
		/// </summary>
		protected int _siteid;					
		protected long _handid;					
		protected string _playerid;					

		/// <summary>
		/// Initializes a new instance of the <see cref="PlayerId" /> class.
		/// </summary>
		public PlayerId() {}

		/// <summary>
		/// Only the player is set; site and hand stay 0 until assigned.
		/// </summary>
		public PlayerId(string pPlayerid)
		{
			_playerid = pPlayerid;
		}

		public PlayerId(int pSiteid, long pHandid, string pPlayerid)
		{
			_siteid = pSiteid;
			_handid = pHandid;
			_playerid = pPlayerid;
		}

		#region Persistant properties

		/// <summary>
		/// Changing any key field on an instance already placed in a set or dictionary changes its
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

		public virtual long Handid 
		{
			get 
			{ 
				return _handid; 
			}
			set 
			{ 
				_handid = value; 
			}
		}

		public virtual string Playerid 
		{
			get 
			{ 
				return _playerid; 
			}
			set 
			{ 
				_playerid = value; 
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
			PlayerId pOther = null;
			// A cast to PlayerId throws for any other type; that case is reported as not equal.
			try
			{
				pOther = (PlayerId) obj;
			} 
			catch (Exception )
			{
				return false;
			}

			// String == compares text, so two keys with equal player text match even when they are
			// different string objects; two nulls also match.
			if (pOther != null)
				 if ( _siteid == pOther.Siteid && _handid == pOther.Handid && _playerid == pOther.Playerid )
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
			// Folds each key field into the hash in the same order Equals compares them; a null
			// player id contributes 0.
			int h = 57;
			
			h = 27 * h * _siteid.GetHashCode();

			h = 27 * h * _handid.GetHashCode();

			h = 27 * h * (_playerid == null ? 0 : _playerid.GetHashCode());

			return h;
		}
		#endregion

		#region ICloneable Members

		/// <summary>
		/// Creates a shallow copy of this <see cref="PlayerId" />.
		/// </summary>
		public object Clone()
		{
			// Shallow copy; all fields are values or immutable strings, so the clone is
			// independent.
			return this.MemberwiseClone();
		}
		#endregion		
	} // PKClass
}
