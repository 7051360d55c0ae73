/*
 * Runs the level's opening fade, tutorial prompts, polaroid unlock and ending sequence from one
 * Update loop. Start hides polaroids 1–3, shows the first two tutorial texts, makes overlay child
 * 0 of the speech canvas opaque black and shows the first thought. Until the overlay fades out,
 * only the fade and the timed thoughts run. After that, the tutorial advances on player state,
 * completing polaroid 0 reveals the others, and turning the door switch on starts the ending. The
 * ending brightens a light, fades the overlay to white, freezes the player and then fades in the
 * end text.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Characters.FirstPerson;
public class GameModeScript : MonoBehaviour {

	/// <summary>
	/// Six tutorial texts are used as three pairs, indices 0–1, 2–3 and 4–5; at least six entries
	/// are needed.
	/// </summary>
	public GameObject[] textMeshes;
	/// <summary>
	/// Index 0 gates the unlock of indices 1–3, so at least four entries are needed.
	/// </summary>
	public PolaroidLevelScript[] polaroids;
	public PlayerScript playerReference;
	int tutorialStep;
	bool polaroidsUnlocked;
	public Transform endingPlaneRef;
	public SwitchScript doorRef;
	bool doorOpened;
	Canvas speechUI;
	bool start;
	int thoughtStep;
	float thoughtTimer;
	float gameEndTimer;
	bool gameEnd;
	// Use this for initialization
	void Start () 
	{
		polaroids[1].gameObject.SetActive(false);
		polaroids[2].gameObject.SetActive(false);
		polaroids[3].gameObject.SetActive(false);

		textMeshes[0].SetActive(true);
		textMeshes[1].SetActive(true);

		// Found by name, and the code relies on the child order: 0 is the full-screen overlay
		// image, 1 holds the end Text, and 2 is hidden at the ending.
		speechUI = GameObject.Find("Canvas_Speech&Pointer").GetComponent<Canvas>();
		speechUI.transform.GetChild(0).GetComponent<Image>().color = new Color(0.0f, 0.0f, 0.0f, 1.0f);

		playerReference.ThoughtsInMyHead("Where am I?");
		// The follow-up thoughts come at 6 s and 12 s after start, then stop.
		thoughtTimer = Time.time + 6.0f;
	}

	// Update is called once per frame
	void Update () 
	{
	///start when thoughts have passed
	if(start == true)
	{	

	//the text script conductor
		switch(tutorialStep)
		{
		// Each step swaps the visible text pair once its condition holds; step 2 is the final idle
		// state.
		case 0:
			if(playerReference.selectedPolaroid != null)
			{
				tutorialStep++;
				textMeshes[0].SetActive(false);
				textMeshes[1].SetActive(false);
				textMeshes[2].SetActive(true);
				textMeshes[3].SetActive(true);
			}
			break;
		case 1:
			if (playerReference.takingPhotoMode)
			{
				tutorialStep ++;
				textMeshes[2].SetActive(false);
				textMeshes[3].SetActive(false);
				textMeshes[4].SetActive(true);
				textMeshes[5].SetActive(true);
			}
			break;
		case 2:
			break;
		}

		// polaroidsUnlocked makes the activation run only once, even though completed stays true.
		if(polaroidsUnlocked == false && polaroids[0].completed)
		{
			polaroidsUnlocked = true;
			polaroids[1].gameObject.SetActive(true);
			polaroids[2].gameObject.SetActive(true);
			polaroids[3].gameObject.SetActive(true);
		}

		// Once the switch reads on, the ending latches through doorOpened and does not undo
		// itself.
		if(doorRef.isOn == true)
		{
			doorOpened = true;
			endingPlaneRef.gameObject.SetActive(true);
		}

		if(doorOpened == true)
		{
			// Forced back on every frame, so the switch stays on after the ending starts.
			doorRef.isOn = true;
			speechUI.transform.GetChild(2).gameObject.SetActive(false);
			// Intensity rises 1 per second toward 8, and range rises 20 per second toward 200.
			// From zero, both take 8 s and 10 s respectively.
			endingPlaneRef.GetChild(0).GetComponent<Light>().intensity = Mathf.MoveTowards(endingPlaneRef.GetChild(0).GetComponent<Light>().intensity, 8.0f, 1.0f*Time.deltaTime);
			endingPlaneRef.GetChild(0).GetComponent<Light>().range = Mathf.MoveTowards(endingPlaneRef.GetChild(0).GetComponent<Light>().range, 200.0f, 20.0f*Time.deltaTime);

			// Turns the overlay white but keeps its current alpha, which is under 0.05 after the
			// opening fade, then raises it 0.25 per second; full white takes about 4 s.
			speechUI.transform.GetChild(0).GetComponent<Image>().color = new Color (1.0f, 1.0f, 1.0f, Mathf.MoveTowards(speechUI.transform.GetChild(0).GetComponent<Image>().color.a, 1.0f, 0.25f*Time.deltaTime));
			playerReference.transform.GetComponent<FirstPersonController>().enabled = false;

			// Alpha passes 0.1 about 0.2–0.4 s into the fade; gameEnd keeps the 5 s deadline from
			// being reset.
			if(speechUI.transform.GetChild(0).GetComponent<Image>().color.a > 0.1f && gameEnd == false)
			{
				gameEndTimer = Time.time + 5f;
				gameEnd = true;
			}

			if(gameEnd == true && Time.time>gameEndTimer)
			{
				// The red channel is reused for all three channels, so the text keeps its grey
				// shade while alpha rises 0.4 per second, reaching full in 2.5 s.
				float endTextGrey = speechUI.transform.GetChild(1).GetChild(0).GetComponent<Text>().color.r;
				speechUI.transform.GetChild(1).GetChild(0).GetComponent<Text>().color = new Color (endTextGrey,endTextGrey,endTextGrey, Mathf.MoveTowards(speechUI.transform.GetChild(1).GetChild(0).GetComponent<Text>().color.a, 1.0f, 0.4f*Time.deltaTime));
			}
		}
	}
	else
	{
		// From alpha 1 at 0.25 per second, alpha drops below 0.05 after about 3.8 s and start
		// becomes true.
		speechUI.transform.GetChild(0).GetComponent<Image>().color = new Color (0.0f, 0.0f, 0.0f, Mathf.MoveTowards(speechUI.transform.GetChild(0).GetComponent<Image>().color.a, 0.0f, 0.25f*Time.deltaTime));
		if(speechUI.transform.GetChild(0).GetComponent<Image>().color.a < 0.05f)
		{
			start = true;
		}
	}

	//the thoughts test
		switch(thoughtStep)
		{
		// Runs outside the start check, so thoughts keep coming during the opening fade.
		case 0:
			if (Time.time>thoughtTimer)
			{
				thoughtTimer = Time.time + 6.0f;
				playerReference.ThoughtsInMyHead("What is this place?");
				thoughtStep++;
			}
			break;
		case 1:
			if (Time.time>thoughtTimer)
			{
				thoughtTimer = Time.time + 6.0f;
				playerReference.ThoughtsInMyHead("How do I get out of here?");
				thoughtStep++;
			}
			break;
		case 2:
			break;
		}
	}
}
