using System;
using System.Drawing;
using System.ComponentModel;
using GarsaLix.DataTransfer;
using System.Diagnostics.Contracts;

namespace GarsaLix.Integration
{
	///<summary>Encapuslates the attributes of onscreen seats that are used to facilitate profiling</summary>
	public class Seat : System.ComponentModel.INotifyPropertyChanged
	{
		#region Fields (2)

		private PointF _Location;
		private PlayerProfile _PlayerProfile;

		#endregion Fields

		#region Properties (2)

		///<summary>Physical location of the seat</summary>
		public PointF Location
		{
			get { return _Location; }
			set
			{
				// PointF equality compares X and Y exactly, so any float difference counts as a
				// move and raises the event.
				if (_Location != value)
				{
					_Location = value;
					OnPropertyChanged("Location");
				}
			}
		}

		///<summary>Information is stored about players both in general and where appropriate table and seat specific</summary>
		public PlayerProfile PlayerProfile
		{
			get { return _PlayerProfile; }
			set
			{
				// Assigning the current profile again raises nothing.
				if (_PlayerProfile != value)
				{
					_PlayerProfile = value;
					OnPropertyChanged("PlayerProfile");
				}
			}
		}

		#endregion Properties

		#region Events (1)

		///<summary>Event raised when the value of the object's properties change</summary>
		public event PropertyChangedEventHandler PropertyChanged;

		#endregion Events

		#region Methods (2)

		// Protected Methods (2) 

		///<summary>Raises the <see cref="PropertyChanged"/> event</summary>
		protected void OnPropertyChanged(String propertyName)
		{
			Contract.Requires<ArgumentException>(!String.IsNullOrEmpty(propertyName));

			// Event args come from PropertyChangedHelper.Cache by property name instead of being
			// built here.
			OnPropertyChanged(PropertyChangedHelper.Cache[propertyName]);
		}

		///<summary>Raises the <see cref="PropertyChanged"/> event</summary>
		protected void OnPropertyChanged(PropertyChangedEventArgs e)
		{
			Contract.Requires<ArgumentNullException>(e != null, "e");

			// With no subscribers the change is dropped silently.
			if (PropertyChanged != null)
				PropertyChanged(this, e);
		}
		#endregion Methods
	}
}
