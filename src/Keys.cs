/// <summary>
/// Holds the short PlayerPrefs key strings shared across the game for saved values such as
/// currency, level stars and score, rating state, boost and swap hints, special offer status and
/// last game result.
/// </summary>
public class Keys
{
	public const string MaxLevelCompleded = "mlc";
	public const string AllStarsString = "ass";
	public const string Currency = "cur";
	public const string LevelStars = "lsta";
	public const string LevelScore = "lsco";
	public const string UserRated = "urgm";
	public const string MainScreenCount = "msc";
	public const string GameOverCount = "goc";
	public const string PressedBoost = "prsbost";
	public const string StartSet = "strted";
	public const string ShowObjectivesFinger = "objfinger";
	public const string DidInstall = "ddinst";
	public const string SpecialOfferActive = "specof";
	public const string SwitchBallFirstTime = "SwitchBallFirstTime";
	public const string LastGameWon = "lstgmwn";
}
