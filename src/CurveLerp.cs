/*
 * Flies this sprite to a target along a bent, spinning path, sized to one board tile. Each time
 * the object is enabled, OnEnable scales the sprite to Board.instance's world tile size. Show
 * records the start and target, activates the object and starts MoveSpin. That coroutine moves it
 * over one second and then deactivates it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CurveLerp : MonoBehaviour
{
    public Vector3 startPos;
    public Vector3 endPos;

    SpriteRenderer spriteRenderer;

    private void Awake()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
    }

    void OnEnable()
    {
        var s = BlockBlast.Board.instance.GetWorldTileSize();
        var currentSpriteWidthUnit = spriteRenderer.sprite.bounds.size.x;
        // Scale is tile size divided by sprite size on each axis. For example, a 0.5-unit tile and
        // a 0.25-unit sprite give a scale of 2. The z scale is set to 0.
        var scaleXRatio = s / currentSpriteWidthUnit;

        var currentSpriteHeightUnit = spriteRenderer.sprite.bounds.size.y;
        var scaleYRatio = s / currentSpriteHeightUnit;
        transform.localScale = new Vector3(scaleXRatio, scaleYRatio, 0);
    }

    public void Show(Vector3 target)
    {
        transform.localEulerAngles = Vector3.zero;
        // Activated before StartCoroutine, because Unity cannot start a coroutine on an inactive
        // object. Activation also runs OnEnable, which resizes the sprite.
        gameObject.SetActive(true);
        startPos = transform.position;
        endPos = target;
        StartCoroutine(MoveSpin());
    }

    IEnumerator MoveSpin()
    {
        Vector3 startPosition = startPos;
        Vector3 endPosition = endPos;

        float randomBend = Random.Range(2f, 4.5f);

        // When moving downward the path bows up by 4. Otherwise it bows down by a random 2 to 4.5.
        // The z offset always uses the random value, and x is never bent.
        Vector3 bending = new Vector3(0, startPos.y > endPos.y ? 4f : -randomBend, randomBend);

        float timeToTravel = 1f;
        float startTime = Time.time;
        float normalize = 0;

        while (normalize < 1)
        {
            normalize = (Time.time - startTime) / timeToTravel;

            // Clamped so the last step lands exactly on endPosition, where sin(π) removes the
            // bend, before the loop exits.
            normalize = normalize > 1 ? 1 : normalize;

            Vector3 currentPos = Vector3.Lerp(startPosition, endPosition, normalize);

            // The bend follows sin(normalize·π): it is zero at both ends and peaks halfway.
            currentPos.x += bending.x * Mathf.Sin(Mathf.Clamp01(normalize) * Mathf.PI);

            currentPos.y += bending.y * Mathf.Sin(Mathf.Clamp01(normalize) * Mathf.PI);
            currentPos.z += bending.z * Mathf.Sin(Mathf.Clamp01(normalize) * Mathf.PI);

            transform.position = currentPos;

            // Spins 600 degrees per second around z.
            transform.localEulerAngles += Vector3.forward * Time.deltaTime * 600f;

            yield return null;
        }

        gameObject.SetActive(false);
    }
}
