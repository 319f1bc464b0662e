/*
 * Starts analytics when the scene starts and shows two on-screen buttons that report the start and
 * finish of a named level.
 */
using UnityEngine;

public class Example : MonoBehaviour
{
	void Start () 
	{
		// !!!init
		Umeng.Analytics.StartWithAppKeyAndChannelId("app key", "App Store");

		Umeng.Analytics.SetLogEnabled(true);
	}

	void OnGUI()
	{
		if( GUI.Button( new Rect(150, 100, 500, 100), "StartLevel" ) )
		{
			Umeng.GA.StartLevel("your level name");
		}

		if( GUI.Button( new Rect(150, 300, 500, 100), "FinishLevel" ) )
		{
			Umeng.GA.FinishLevel("your level name");
		}
	}
}
