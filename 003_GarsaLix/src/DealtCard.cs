/*
 * Holds one dealt card slot, which may be empty, and tells bound listeners through change
 * notifications when the card in it is replaced.
 */
using System.ComponentModel;
using System;

namespace GarsaLix
{
	public class DealtCard : INotifyPropertyChanged
	{
		private Card _card;

		public Card Card
		{
			get { return _card; }
			set
			{
				// Assigning the same card again raises nothing; a real change also announces
				// Visible.
				if (_card != value)
				{
					_card = value;
					OnPropertyChanged("Card");
					OnPropertyChanged("Visible");
				}
			}
		}

		public Boolean HasValue
		{
			get { return _card != null; }
		}

	#region INotifyPropertyChanged Members

		public event PropertyChangedEventHandler PropertyChanged;

		private void OnPropertyChanged(String propertyName)
		{
			if (PropertyChanged != null)
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
		}

	#endregion
	}
}
