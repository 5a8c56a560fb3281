using UnityEngine;
/// <summary>
/// Which of the two games the scene belongs to.
/// </summary>
public class ProjectSelector : MonoBehaviour
{
	public enum GameType
	{
		BubbleShooter,
		BlockBlast
	}

	public static ProjectSelector instance;
	public GameType CurrentGameType;

	void Awake()
	{
		instance = this;
	}

	/// <summary>
	/// The app id the store page is opened with.
	/// </summary>
	public static string BundleId()
	{
		return Application.identifier;
	}
}
