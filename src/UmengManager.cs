/*
 * Keeps its object alive across scene loads and passes application pause, resume and quit on to
 * the analytics session.
 */
using UnityEngine;
using Umeng;

public class UmengManager : MonoBehaviour {

	void Awake () {
		DontDestroyOnLoad (gameObject);

	}
	
	void OnApplicationPause(bool isPause) {
        if (isPause) {
        	Analytics.onPause();
		} else {
			Analytics.onResume();
		}
    		
    }

    void OnApplicationQuit()
    {
        Analytics.onKillProcess();


    }
}
