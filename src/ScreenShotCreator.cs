/*
 * Shows one screenshot layout at a time: a random text variant from TextsParent, coloured with two
 * different palettes, and a random tile set from SetsParent. Awake sets the test flag, so the
 * first Update shows both, and setting the flag again shows a new pair and hides the previous one.
 * After one second, every tile under SetsParent, inactive ones included, switches to its
 * screenshot graphics.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ScreenShotCreator : MonoBehaviour
{
    public static ScreenShotCreator instance;

    public Color[] ColorSet1;
    public Color[] ColorSet2;
    public Color[] ColorSet3;
    public Color[] ColorSet4;
    public Color[] ColorSet5; 
    public Color[] ColorSet6;

    public Transform TextsParent;
    public Transform SetsParent;

    [HideInInspector] public Transform mTextHolder;
    [HideInInspector] public Transform mSetHolder;

    public GameObject ShootingBall;
    public bool test;
    /// <summary>
    /// Records the indices already shown, so the random picks go to unused children until all of
    /// them have been used.
    /// </summary>
    private List<int> ignoreTextIndex = new List<int>();
    private List<int> ignoreSSIndex = new List<int>();

    private void Awake()
    {
        instance = this;
       
        test = true;
        // Invoke finds the method by its name, so renaming Delay breaks this call.
        Invoke("Delay", 1);
    }
    public void Delay()
    {
        BlockBlast.Tile[] allTiles = SetsParent.GetComponentsInChildren<BlockBlast.Tile>(true);

        for (int i = 0; i < allTiles.Length; i++)
        {
            allTiles[i].SetGraphicsSS();
        }
    }

    // Update is called once per frame
    void Update()
    {
        if( test)
        {
            test = false;
            ShowText();
            ShowSet();
        }
    }
    void ShowText()
    {
        if (mTextHolder != null)
        {
            mTextHolder.gameObject.SetActive(false);
        }

        int index = Random.Range(0, TextsParent.childCount);

        // Picks again while the index has been used before, but only while unused children remain.
        // With 3 children and 0, 1 and 2 all recorded, 3 > 3 fails and any index is accepted.
        while(ignoreTextIndex.Contains(index)&&TextsParent.childCount> ignoreTextIndex.Count)
        {
            index = Random.Range(0, TextsParent.childCount);
        }
        if (!ignoreTextIndex.Contains(index))
        {
            ignoreTextIndex.Add(index);
        }
       
       
        mTextHolder = TextsParent.GetChild(index);

        int Set1Index = 0;
        int Set2Index = 0;
        // Random.Range excludes its upper bound, so both indices fall in 1 to 6. The loop repeats
        // until they differ, which gives the A and B lines different palettes.
        while (Set1Index == Set2Index)
        {
            Set1Index = Random.Range(1, 7);
            Set2Index = Random.Range(1, 7);
        }

        Text mT = mTextHolder.FindChild("Afront").GetComponent<Text>();
       
        // Each palette needs at least three colours: front fill, front outline and back outline.
        mT.color = GetColorArray(Set1Index)[0];
        mT.GetComponent<Outline>().effectColor = GetColorArray(Set1Index)[1];

        mT = mTextHolder.FindChild("Aback").GetComponent<Text>();
        mT.GetComponent<Outline>().effectColor = GetColorArray(Set1Index)[2];

        mT = mTextHolder.FindChild("Bfront").GetComponent<Text>();
        mT.color = GetColorArray(Set2Index)[0];
        mT.GetComponent<Outline>().effectColor = GetColorArray(Set2Index)[1];

        mT = mTextHolder.FindChild("Bback").GetComponent<Text>();
        mT.GetComponent<Outline>().effectColor = GetColorArray(Set2Index)[2];
        
        mTextHolder.gameObject.SetActive(true);
    }
    Color[] GetColorArray(int i)
    {
        switch (i)
        {
            case 1:
                return ColorSet1;
            case 2:
                return ColorSet2;
            case 3:
                return ColorSet3;
            case 4:
                return ColorSet4;
            case 5:
                return ColorSet5;
            case 6:
                return ColorSet6;
            default:
                return ColorSet1;

        }
    }
    void ShowSet()
    {
        if (mSetHolder != null)
        {
            mSetHolder.gameObject.SetActive(false);
        }
        int Index = Random.Range(0, SetsParent.childCount);

        while (ignoreSSIndex.Contains(Index) && SetsParent.childCount > ignoreSSIndex.Count)
        {
            Index = Random.Range(0, SetsParent.childCount);
        }
        if (!ignoreSSIndex.Contains(Index))
        {
            ignoreSSIndex.Add(Index);
        }
        mSetHolder = SetsParent.GetChild(Index);
        mSetHolder.gameObject.SetActive(true);
    }
}
