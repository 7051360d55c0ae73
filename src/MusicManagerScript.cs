using UnityEngine;

/// <summary>
/// Plays the intro clip once, then switches to the loop clip for good when the source stops.
/// </summary>
public class MusicManagerScript : MonoBehaviour 
{
	public AudioClip intro;
	public AudioClip loop;

	bool swapped;
	// Use this for initialization
	void Start () 
	{

	}
	
	// Update is called once per frame
	void Update () 
	{

		// isPlaying is also false before the source has begun, so without Play On Awake the loop
		// starts at once.
		if(GetComponent<AudioSource>().isPlaying == false && swapped == false)
		{
			GetComponent<AudioSource>().clip = loop;
			GetComponent<AudioSource>().Play();
			swapped = true;
			GetComponent<AudioSource>().loop = true;
		}
	}
}
