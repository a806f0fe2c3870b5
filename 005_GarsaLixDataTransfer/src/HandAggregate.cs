/*
 * Holds one hand's data in a single object: the Hand, its Tourney and the players keyed by string.
 * The Hand and the player dictionary are created empty on first read, so callers can fill them
 * without a null check, while Tourney stays null until set.
 */
namespace GarsaLix.DataTransfer
{
  /// <summary>
  /// DataTransfer object for the whole hand, including hand, tourney, and all players.
  /// </summary>
  public class HandAggregate
  {
    private Hand _hand;
    private Tourney _tourney;
    private System.Collections.Generic.Dictionary<string, Player> _playersHand;

    public Hand Hand
    {
      get{if (_hand == null){_hand = new Hand();}return _hand;}
      set{_hand = value;}
    }
    public Tourney Tourney
    {
      get { return _tourney; }
      set { _tourney = value; }
    }

    public System.Collections.Generic.Dictionary<string, Player> PlayersHand
    {
      get 
      {
        if (_playersHand == null)
        {
          _playersHand = new System.Collections.Generic.Dictionary<string, Player>();
        }
        return _playersHand;}
      // Setting null here makes the next read create a fresh empty dictionary rather than return
      // null.
      set {_playersHand = value;}
    }

    public HandAggregate() { }
  }
}
