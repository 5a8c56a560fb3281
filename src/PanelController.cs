using UnityEngine;
/// <summary>
/// The game scene's pause panel and coin counter; CurrentlyIn is true while any panel is in.
/// </summary>
public class PanelController : MonoBehaviour
{
	public static PanelController instance;

	public GameCurrency GameCurrencyPanel;
	public MenuPanel PauseGame;
	[HideInInspector] public bool CurrentlyIn;

	void Awake()
	{
		instance = this;
	}

	/// <summary>
	/// BlockBlast's menu button: opens the pause panel when no panel is in and the game allows it.
	/// </summary>
	public void OnClickMenu()
	{
		if (CurrentlyIn || !OverRideEvents.instance.CanOpenPauseMenu())
			return;
		PauseGame.Show();
		Audio.instance.playSound("Click");
	}
}
