/*
 * Casts a ray each frame from the first child, up to 6 units, against layers 8–11 to drive look-at
 * popups and thought texts. Hits go to CreatePopUpText, which keeps one popup in poptext and a
 * flag on the target saying whether its label is shown. A second cast times how long the same
 * object stays hit: after 1.5 s, any ThoughtTextTriggerScript on it spawns a floating thought
 * once. Both kinds of text spawn 5 units in front of the camera that must sit on this object.
 */
using UnityEngine;

public class ObjectTextPopup : MonoBehaviour {
	public GameObject PopUpTextPrefab;
	public GameObject poptext;
	public GameObject thoughtTextPrefab;
	GameObject poptext2;
	/// <summary>
	/// Object the current popup was made for; only that object can refresh it.
	/// </summary>
	GameObject poptextTarget;
	float forwardMultiplier = 5.00f;
	float lookTimer;
	/// <summary>
	/// Last object hit by the dwell ray. Frames where the ray hits nothing leave it unchanged, so
	/// the dwell timer is not reset by looking at empty space.
	/// </summary>
	GameObject lookTarget;

	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
		RaycastHit hit = new RaycastHit();
		// Bits 8–11 set give mask 256+512+1024+2048 = 3840.
		int layer = (1 <<  8) | (1 <<  9) | (1 << 10)| (1 << 11);
		if(Physics.Raycast(transform.GetChild(0).transform.position, transform.GetChild(0).transform.forward, out hit, 6, layer))
		{
				// Every layer goes to the same method, which picks the target's component by layer
				// itself.
				switch(hit.transform.gameObject.layer)
				{
				case 8:
					CreatePopUpText(hit.transform.gameObject);
					break;
				case 9:
					CreatePopUpText(hit.transform.gameObject);
					break;
				case 10:
					CreatePopUpText(hit.transform.gameObject);
					break;
				case 11:
					CreatePopUpText(hit.transform.gameObject);
					break;
				}
		}

		//for thought text triggers;
		if(Physics.Raycast(transform.GetChild(0).transform.position, transform.GetChild(0).transform.forward, out hit, 6, layer))
		{

			// Hitting a different masked object restarts the 1.5 s wait.
			if(hit.transform.gameObject != lookTarget)
			{
				lookTarget = hit.transform.gameObject;
				lookTimer = Time.time + 1.5f;
			}

			if(Time.time>lookTimer)
			{
				if(hit.transform.gameObject == lookTarget)
				{
					if(hit.transform.GetComponent<ThoughtTextTriggerScript>() != null)
					{
						// textSpawned on the trigger makes each trigger fire once, no matter how
						// long it is watched.
						if(hit.transform.GetComponent<ThoughtTextTriggerScript>().textSpawned == false)
						{
							// The ray starts at child 0, but placement uses this object's forward
							// plus a random offset within 0.5 units.
							GameObject thoughtsText = Instantiate(thoughtTextPrefab, GetComponent<Camera>().transform.position + transform.forward * forwardMultiplier + Random.insideUnitSphere * 0.5f, Quaternion.identity);
							thoughtsText.GetComponent<TextFacingCamera1>().textToDisplay = hit.transform.GetComponent<ThoughtTextTriggerScript>().text;
							hit.transform.GetComponent<ThoughtTextTriggerScript>().textSpawned = true;
						}
					}
				}	
			}

		}

	}

	/// <summary>
	/// Keeps one popup at a time in poptext. The target's popUpTextExists flag records whether its
	/// label is shown, and each call while looking at it marks the popup as lookedAt, if the popup
	/// was made for it (poptextTarget).
	/// </summary>
	void CreatePopUpText(GameObject hitInfo)
	{
		// Layer 8 expects PickUpAbleScript, 9 PushAbleScript, and 10 and 11 SwitchScript. A
		// missing component throws when its flag is read.
		switch(hitInfo.layer)
		{
		case 8:
			// Only pickups destroy a popup left over from another object. The new popup is made on
			// a later call, once poptext is null.
			if (hitInfo.transform.GetComponent<PickUpAbleScript>().popUpTextExists == false && poptext!=null)
			{
				Destroy(poptext);
				poptext = null;
			
			}
			else if(hitInfo.transform.GetComponent<PickUpAbleScript>().popUpTextExists == false && poptext == null)
			{
				poptext = Instantiate(PopUpTextPrefab, GetComponent<Camera>().transform.position + transform.forward * forwardMultiplier, Quaternion.identity);
				poptext.GetComponent<TextFacingCamera>().textToDisplay = hitInfo.transform.GetComponent<PickUpAbleScript>().nameOfObject;
				poptext.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = hitInfo.transform.GetComponent<PickUpAbleScript>().image1;
				hitInfo.transform.GetComponent<PickUpAbleScript>().popUpTextExists = true;
				poptextTarget = hitInfo;
			}
			else if(hitInfo.transform.GetComponent<PickUpAbleScript>().popUpTextExists == true && poptext != null && poptextTarget == hitInfo)
			{
				poptext.GetComponent<TextFacingCamera>().lookedAt = true;
			
			}
			else if(poptext == null)
			{
				hitInfo.transform.GetComponent<PickUpAbleScript>().popUpTextExists = false;
				poptext = null;
			}
			break;
		case 9:
			// For layers 9–11, a new popup waits until the current one is gone.
			if (hitInfo.transform.GetComponent<PushAbleScript>().popUpTextExists == false && poptext == null)
			{
				poptext = Instantiate(PopUpTextPrefab, 
				                      GetComponent<Camera>().transform.position + transform.forward * forwardMultiplier, 
				                      Quaternion.identity);
				poptext.GetComponent<TextFacingCamera>().textToDisplay = hitInfo.transform.GetComponent<PushAbleScript>().nameOfObject;
				poptext.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = hitInfo.transform.GetComponent<PushAbleScript>().image1;
				
				// The second label sits 0.5 units lower and is parented to the first, so it moves
				// and is destroyed with it.
				poptext2 = Instantiate(PopUpTextPrefab, 
				                       GetComponent<Camera>().transform.position + transform.forward * forwardMultiplier
				                           +transform.up*-0.5f, 
				                       Quaternion.identity);
				poptext2.GetComponent<TextFacingCamera>().textToDisplay = hitInfo.transform.GetComponent<PushAbleScript>().nameOfObject2;
				poptext2.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = hitInfo.transform.GetComponent<PushAbleScript>().image2;
				
				poptext2.transform.parent = poptext.transform;
				
				hitInfo.transform.GetComponent<PushAbleScript>().popUpTextExists = true;
				poptextTarget = hitInfo;
			}
			else if(hitInfo.transform.GetComponent<PushAbleScript>().popUpTextExists == true && poptext != null && poptextTarget == hitInfo)
			{
				poptext.GetComponent<TextFacingCamera>().lookedAt = true;
				poptext2.GetComponent<TextFacingCamera>().lookedAt = true;
			}
			else if(poptext == null)
			{
				hitInfo.transform.GetComponent<PushAbleScript>().popUpTextExists = false;
				poptext = null;
			}
			break;
		case 10:
			// The text is only filled in on later calls while looked at, so the first frame shows
			// the prefab's own text.
			if (hitInfo.transform.GetComponent<SwitchScript>().popUpTextExists == false && poptext == null)
			{
				poptext = Instantiate(PopUpTextPrefab, GetComponent<Camera>().transform.position + transform.forward * forwardMultiplier, Quaternion.identity);
				poptext.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = hitInfo.transform.GetComponent<SwitchScript>().image1;
				hitInfo.transform.GetComponent<SwitchScript>().popUpTextExists = true;
				poptextTarget = hitInfo;
			}
			else if(hitInfo.transform.GetComponent<SwitchScript>().popUpTextExists == true && poptext != null && poptextTarget == hitInfo)
			{
				poptext.GetComponent<TextFacingCamera>().lookedAt = true;
				// On shows textpopup1 and off shows textpopup2; layer 11 uses the same mapping
				// with the test written the other way.
				if(hitInfo.transform.GetComponent<SwitchScript>().isOn)
				{
					poptext.GetComponent<TextFacingCamera>().textToDisplay = hitInfo.transform.GetComponent<SwitchScript>().textpopup1;
				}
				else
				{
					poptext.GetComponent<TextFacingCamera>().textToDisplay = hitInfo.transform.GetComponent<SwitchScript>().textpopup2;
				}
			}
			else if(poptext == null)
			{
				hitInfo.transform.GetComponent<SwitchScript>().popUpTextExists = false;
				poptext = null;
			}
			break;
		case 11:
			if (hitInfo.transform.GetComponent<SwitchScript>().popUpTextExists == false && poptext == null)
			{
				poptext = Instantiate(PopUpTextPrefab, GetComponent<Camera>().transform.position + transform.forward * forwardMultiplier, Quaternion.identity);
				poptext.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = hitInfo.transform.GetComponent<SwitchScript>().image1;
				hitInfo.transform.GetComponent<SwitchScript>().popUpTextExists = true;
				poptextTarget = hitInfo;
			}
			else if(hitInfo.transform.GetComponent<SwitchScript>().popUpTextExists == true && poptext != null && poptextTarget == hitInfo)
			{
				poptext.GetComponent<TextFacingCamera>().lookedAt = true;
				if(hitInfo.transform.GetComponent<SwitchScript>().isOn == false)
				{
					poptext.GetComponent<TextFacingCamera>().textToDisplay = hitInfo.transform.GetComponent<SwitchScript>().textpopup2;
				}
				else
				{
					poptext.GetComponent<TextFacingCamera>().textToDisplay = hitInfo.transform.GetComponent<SwitchScript>().textpopup1;
				}
			}
			else if(poptext == null)
			{
				hitInfo.transform.GetComponent<SwitchScript>().popUpTextExists = false;
				poptext = null;
			}
			break;
		}
	}
}
