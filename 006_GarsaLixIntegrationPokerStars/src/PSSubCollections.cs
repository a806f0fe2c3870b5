/*
 * Blind kinds and outcome bit flags; SmallAndBig equals Small plus Big.
 */
namespace GarsaLix.Integration.PokerStars{
	public enum BlindType{
		Small = 1,
		Big = 2,
		SmallAndBig = 3
	}

	public enum OutComeMask{
		won = 1,
		button = 2,
		smallBlind = 4,
		bigBlind = 8
	}
}
