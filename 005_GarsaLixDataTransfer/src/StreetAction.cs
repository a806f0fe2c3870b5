using System;

namespace GarsaLix.DataTransfer
{
	/// <summary>
	/// DataTransfer object for StreetAction.
	/// </summary>
	[Serializable]
	public class StreetAction : ICloneable, IStreetAction
	{
		#region MappingNames

		/// <summary>
		/// Provides a strongly-typed container for the property mapping
		/// names used by the <see cref="StreetAction" />.
		/// </summary>
		public static class MappingNames
		{
			/// <summary>
			/// Mapping name for Numactions.
			/// </summary>
			public const string Numactions = "Numactions";
			/// <summary>
			/// Mapping name for Ch.
			/// </summary>
			public const string Ch = "Ch";
			/// <summary>
			/// Mapping name for Callbet.
			/// </summary>
			public const string Callbet = "Callbet";
			/// <summary>
			/// Mapping name for Bet.
			/// </summary>
			public const string Bet = "Bet";
			/// <summary>
			/// Mapping name for Callraise.
			/// </summary>
			public const string Callraise = "Callraise";
			/// <summary>
			/// Mapping name for Raise.
			/// </summary>
			public const string Raise = "Raise";
			/// <summary>
			/// Mapping name for Call3b.
			/// </summary>
			public const string Call3b = "Call3b";
			/// <summary>
			/// Mapping name for Tb.
			/// </summary>
			public const string Tb = "Tb";
			/// <summary>
			/// Mapping name for Call4b.
			/// </summary>
			public const string Call4b = "Call4b";
			/// <summary>
			/// Mapping name for Fb.
			/// </summary>
			public const string Fb = "Fb";
			/// <summary>
			/// Mapping name for Fold.
			/// </summary>
			public const string Fold = "Fold";
			/// <summary>
			/// Mapping name for Foldamt.
			/// </summary>
			public const string Foldamt = "Foldamt";
		}

		#endregion

		#region PropertyNames

		/// <summary>
		/// Provides a strongly-typed container for the property names
		/// used by the <see cref="StreetAction" />.
		/// </summary>
		public static class PropertyNames
		{
			/// <summary>
			/// Type-safe mapping name for Numactions.
			/// </summary>
			public const string Numactions = "Numactions";
			/// <summary>
			/// Type-safe mapping name for Ch.
			/// </summary>
			public const string Ch = "Ch";
			/// <summary>
			/// Type-safe mapping name for Callbet.
			/// </summary>
			public const string Callbet = "Callbet";
			/// <summary>
			/// Type-safe mapping name for Bet.
			/// </summary>
			public const string Bet = "Bet";
			/// <summary>
			/// Type-safe mapping name for Callraise.
			/// </summary>
			public const string Callraise = "Callraise";
			/// <summary>
			/// Type-safe mapping name for Raise.
			/// </summary>
			public const string Raise = "Raise";
			/// <summary>
			/// Type-safe mapping name for Call3b.
			/// </summary>
			public const string Call3b = "Call3b";
			/// <summary>
			/// Type-safe mapping name for Tb.
			/// </summary>
			public const string Tb = "Tb";
			/// <summary>
			/// Type-safe mapping name for Call4b.
			/// </summary>
			public const string Call4b = "Call4b";
			/// <summary>
			/// Type-safe mapping name for Fb.
			/// </summary>
			public const string Fb = "Fb";
			/// <summary>
			/// Type-safe mapping name for Fold.
			/// </summary>
			public const string Fold = "Fold";
			/// <summary>
			/// Type-safe mapping name for Foldamt.
			/// </summary>
			public const string Foldamt = "Foldamt";
		}

		#endregion

		/// <summary>
		/// Key made of site, hand, player and street; unlike the other records, this class does not
		/// override Equals or GetHashCode, so two instances compare by reference.
		/// </summary>
		protected ActionId _id;
		/// <summary>
		/// Plain int, so it is 0 rather than null when unset.
		/// </summary>
		protected int _numActions;					
		/// <summary>
		/// Every betting column below is nullable, so null marks a value that was not recorded, as
		/// distinct from zero.
		/// </summary>
		protected Nullable<int> _ch;					
		protected Nullable<float> _callBet;					
		protected Nullable<float> _bet;					
		protected Nullable<float> _callRaise;					
		protected Nullable<float> _raise;					
		protected Nullable<float> _call3b;					
		protected Nullable<float> _tb;					
		protected Nullable<float> _call4b;					
		protected Nullable<float> _fb;					
		protected Nullable<int> _fold;					
		protected Nullable<float> _foldAmt;

		/// <summary>
		/// Initializes a new instance of the <see cref="StreetAction" /> class.
		/// </summary>
		public StreetAction()
		{ }

		/// <summary>
		/// Stores the given key as is; the parameterless constructor leaves Id null.
		/// </summary>
		public StreetAction(ActionId id)
		{
			_id = id;
		}

		#region Persistant properties

		/// <summary>
		/// No lazy creation here, unlike Player.Id, so this can return null.
		/// </summary>
		public virtual ActionId Id 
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


        public virtual int Numactions
        {
            get{ return _numActions;}
            set{ this._numActions = value; }
        }

		public virtual Nullable<int> Ch 
		{
			get 
			{ 
				return _ch; 
			}
			set 
			{ 
				_ch = value; 
			}
		}

		public virtual Nullable<float> Callbet 
		{
			get 
			{ 
				return _callBet; 
			}
			set 
			{ 
				_callBet = value; 
			}
		}

		public virtual Nullable<float> Bet 
		{
			get 
			{ 
				return _bet; 
			}
			set 
			{ 
				_bet = value; 
			}
		}

		public virtual Nullable<float> Callraise 
		{
			get 
			{ 
				return _callRaise; 
			}
			set 
			{ 
				_callRaise = value; 
			}
		}

		public virtual Nullable<float> Raise 
		{
			get 
			{ 
				return _raise; 
			}
			set 
			{ 
				_raise = value; 
			}
		}

		public virtual Nullable<float> Call3b 
		{
			get 
			{ 
				return _call3b; 
			}
			set 
			{ 
				_call3b = value; 
			}
		}

		public virtual Nullable<float> Tb 
		{
			get 
			{ 
				return _tb; 
			}
			set 
			{ 
				_tb = value; 
			}
		}

		public virtual Nullable<float> Call4b 
		{
			get 
			{ 
				return _call4b; 
			}
			set 
			{ 
				_call4b = value; 
			}
		}

		public virtual Nullable<float> Fb 
		{
			get 
			{ 
				return _fb; 
			}
			set 
			{ 
				_fb = value; 
			}
		}

		public virtual Nullable<int> Fold 
		{
			get 
			{ 
				return _fold; 
			}
			set 
			{ 
				_fold = value; 
			}
		}

		public virtual Nullable<float> Foldamt 
		{
			get 
			{ 
				return _foldAmt; 
			}
			set 
			{ 
				_foldAmt = value; 
			}
		}
		#endregion


		#region ICloneable Members

		/// <summary>
		/// Creates a shallow copy of this <see cref="StreetAction" />.
		/// </summary>
		public virtual object Clone()
		{
			// Shallow copy: the clone shares the same key object with the original.
			return this.MemberwiseClone();
		}
		#endregion		
	} // ValueObject
}
