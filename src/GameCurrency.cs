/*
 * Pops the coin counter in and out by scale, showing the currency saved in PlayerPrefs. ShowCount
 * works as a generation counter: every ShowC or HideC bumps it, and an older one stops as soon as
 * it sees a newer value, so only the latest animation keeps running.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class GameCurrency : MonoBehaviour
{
    public Text CurrencyText;

    int ShowCount;
    bool IsIn;
    Vector3 startScale;
    void Awake()
    {
        startScale = transform.localScale;
    }
	
	public void Show ()
	{
        // Show is ignored while already shown, but Hide always runs, so a Hide followed by a Show
        // restarts the pop.
        if (IsIn)
            return;
        IsIn = true;
        gameObject.SetActive(true);
        UpdateAmount();
        StartCoroutine(ShowC());
    }
	
	public void Hide ()
	{
        IsIn = false;
        StartCoroutine(HideC());
    }
	
	public void UpdateAmount ()
	{
        CurrencyText.text = PlayerPrefs.GetInt(Keys.Currency).ToString();
    }

    IEnumerator ShowC() {
        // Grows from zero to 1.1 times the scale saved in Awake over 0.3 s, then settles to that
        // scale over 0.1 s.
        float duration = .3f;
        float startTime = Time.time;
        float normalizeTime = 0;
        ShowCount++;
        int showCount = ShowCount;
        while (normalizeTime < 1 && showCount == ShowCount)
        {
            normalizeTime = (Time.time - startTime) / duration;
            normalizeTime = normalizeTime > 1 ? 1 : normalizeTime;
            transform.localScale = Vector3.Lerp(Vector3.zero, startScale * 1.1f, normalizeTime);
            yield return null;
        }

        duration = .1f;
        startTime = Time.time;
        normalizeTime = 0;
        while (normalizeTime < 1 && showCount == ShowCount)
        {
            normalizeTime = (Time.time - startTime) / duration;
            normalizeTime = normalizeTime > 1 ? 1 : normalizeTime;
            transform.localScale = Vector3.Lerp(startScale * 1.1f, startScale, normalizeTime);
            yield return null;
        }
    }


    IEnumerator HideC()
    {
        float duration = .1f;
        float startTime = Time.time;
        float normalizeTime = 0;
        ShowCount++;
        int showCount = ShowCount;
        while (normalizeTime < 1 && showCount == ShowCount)
        {
            normalizeTime = (Time.time - startTime) / duration;
            normalizeTime = normalizeTime > 1 ? 1 : normalizeTime;
            transform.localScale = Vector3.Lerp(startScale, startScale * 1.1f, normalizeTime);
            yield return null;
        }
        duration = .3f;
        startTime = Time.time;
        normalizeTime = 0;
        while (normalizeTime < 1 && showCount == ShowCount)
        {
            normalizeTime = (Time.time - startTime) / duration;
            normalizeTime = normalizeTime > 1 ? 1 : normalizeTime;
            transform.localScale = Vector3.Lerp(startScale * 1.1f, Vector3.zero, normalizeTime);
            yield return null;
        }
        // Deactivates only if no newer Show or Hide began. A Show during the 0.4 s hide bumps
        // ShowCount, so both loops end early and the object stays active.
        if (ShowCount == showCount)
            gameObject.SetActive(false);
    }
}
