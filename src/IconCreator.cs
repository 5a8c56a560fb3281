/*
 * Keeps a static instance and ball-set objects; GetIcon returns a random whole number from 1 to 10
 * as text.
 */
using UnityEngine;
using UnityEngine.UI;
public class IconCreator : MonoBehaviour
{
	public const int setSize = 11;
	public static IconCreator instance;
	public GameObject[] BallsSets;

	void Awake ()
	{
		instance = this;
	}
	
	public static string GetIcon()
	{
		return Random.Range(1,setSize).ToString();
	}
}
