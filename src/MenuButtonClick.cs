/*
 * Main-menu button handlers; each is guarded by a flag so repeated clicks act only once, and Start
 * replaces the current scene with build index 1.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Linq;
public class MenuButtonClick : MonoBehaviour {

	bool exiting;
	bool starting;

	// Use this for initialization
	void Start () 
	{
	}

	// Update is called once per frame
	void Update () 
	{
	}
	
	public void clickExit()
	{
		if(exiting == false)
		{
			print("exiting");
			Application.Quit();
			exiting = true;
		}
	}

	public void clickStart()
	{
		if(starting == false)
		{
			print("starting");
			SceneManager.LoadScene(1, LoadSceneMode.Single);
			starting = true;
		}
	}
}
