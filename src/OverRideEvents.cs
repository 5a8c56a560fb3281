using UnityEngine;
/// <summary>
/// What the shared panels ask of the game that is not the bubble game (BlockBlast).
/// </summary>
public abstract class OverRideEvents : MonoBehaviour
{
	public static OverRideEvents instance;

	public abstract void OnMoreMoves(int amount);
	public abstract void OnDidntGetMoreMoves();
	public abstract void OnDidntWinLowLevel();
	public abstract int GetScore();
	public abstract int GetStarsCount();
	public abstract string GetMapSceneName();
	public abstract string GetGameSceneName();
	public abstract string GetLevelsFolderPath();
	public abstract void OnPressedPlayLevelButton(int level, string json);
	public abstract bool CanOpenPauseMenu();
	public abstract int GetFileLevel(int level);
	public abstract int GetCurrentLevel();
}
