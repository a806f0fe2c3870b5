/*
 * Holds one poker player's state: name, seat number, bets, dead blind amount and a pocket-raise
 * flag. Name and SeatNumber raise PropertyChanged only when their value changes, and Reset clears
 * the per-player amounts and flags while keeping the name.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.Contracts;
using System.ComponentModel;

namespace GarsaLix.Integration
{
  [DebuggerDisplay("Name={_name}")]
	public class PokerPlayer : INotifyPropertyChanged
	{
    private string _name;
    private int _seatNumber;
    private BetDictionary _bets;

    public string Name
    {
      get { return _name; }
      internal set 
      {
        if (_name != value)
        {
          _name = value;
          OnPropertyChanged("Name");
        }
      }
    }

    public BetDictionary Bets
    {
      get { return _bets; }
    }

    public int SeatNumber
    {
      get { return _seatNumber; }
      set 
      {
        // A negative seat is rejected before the equality check, so it never reaches the field or
        // fires a notification.
        Contract.Requires<ArgumentOutOfRangeException>(value >= 0);
        if (_seatNumber != value)
        {
          _seatNumber = value;
          OnPropertyChanged("SeatNumber");
        }
      }
    }
    public decimal DeadBlind { get; set; }
    public bool DidRaisePocket { get; set; }

    public PokerPlayer(string playerName, int seatNumber)
    {
      Contract.Requires<ArgumentNullException>(playerName != null, "playerName");
      Contract.Requires<ArgumentOutOfRangeException>(seatNumber >= 0);

      _bets = new BetDictionary();

      _name = playerName;
      SeatNumber = seatNumber;
      DeadBlind = 0;
    }
    #region INotifyPropertyChanged Members

    public event PropertyChangedEventHandler PropertyChanged;
    protected void OnPropertyChanged(string propertyName)
    {
      // Copying the delegate first means a handler removed after the null check cannot lead to a
      // call on null.
      PropertyChangedEventHandler handlers = PropertyChanged;
      if (handlers != null)
      {
        handlers(this, new PropertyChangedEventArgs(propertyName));
      }
    }

    #endregion


    public override string ToString()
    {
      return Name;
    }


    /// <summary>
    /// Keeps the name and the bet keys and only zeroes their amounts; clearing the seat fires
    /// SeatNumber only if it was not already 0.
    /// </summary>
    public void Reset()
    {
      foreach (var street in Bets.Keys)
      {
        Bets[street] = 0;
      }
      DeadBlind = 0;
      DidRaisePocket = false;
      SeatNumber = 0;
    }
	}
}
