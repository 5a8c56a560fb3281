/*
 * At Start, calls the linked panels' setup methods directly and activates the purchase panel,
 * which sets instances such as GameOverPanel's.
 */
using UnityEngine;
using BubbleShooter;
using BlockBlast;
public class InitUIPanels : MonoBehaviour {
	public CrossPromotionAd crossPromotionAd;
	public IAPPanel iAPPanel;
	public NoMovesPanel NoMovesPanel;
	public GameOverPanel GameOverPanel;
	public BuyBoostPanel BoostPanel;

	private void Start()
	{
		crossPromotionAd.Awake();
		iAPPanel.OnCreate();
		iAPPanel.gameObject.SetActive(true);
		NoMovesPanel.Awake();
		GameOverPanel.Awake();
		BoostPanel.SetInstance();
	}
}
