/*
 * Records level completion in PlayerPrefs as the level number's string mapped to 1, and can erase
 * every saved preference.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

public class SaveLoadManager : MonoBehaviour {

    // Use this for initialization
    void Start ()
    {
        if (PlayerPrefs.GetInt("1") == 1)
        {
        }
        if (PlayerPrefs.GetInt("2") == 1)
        {
        }
    }
	
	// Update is called once per frame
	void Update ()
    {
		
	}

    void SaveProgress(int levelBeat)
    {
        PlayerPrefs.SetInt(levelBeat.ToString(), 1);
    }

    void DeleteProgress()
    {
        PlayerPrefs.DeleteAll();
    }
}
