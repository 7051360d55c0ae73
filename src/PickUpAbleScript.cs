/*
 * Carries an object in front of its holder, then hands it back to physics. While held it is
 * kinematic and placed 1.5 units along its parent's forward each frame. A trigger contact drops it
 * at its last free position, and once it settles below 0.1 speed it turns kinematic again. A
 * contact within the first frames after pickup cancels the pickup and restores the pose it had
 * before. The holder's parent must carry PlayerScript.
 */
using UnityEngine;

public class PickUpAbleScript : MonoBehaviour {

	bool pickedUp;
	public string nameOfObject = "Default Name";
	public string textpopup1 = "Default State1";
	public string textpopup2 = "Default State2";
	
	bool dropped;
	
	Vector3 lastLocation;
	/// <summary>
	/// Refreshed every frame while not held, so it is the pose from just before pickup.
	/// </summary>
	Vector3 locationBeforePickup;
	Quaternion rotationBeforePickup;
	
	public bool hitSomething;
	
	public bool popUpTextExists;
	public Sprite image1;
	
	/// <summary>
	/// Frames since pickup or drop; counter2 counts only from pickup.
	/// </summary>
	public int counter;
	public int counter2;
	
	  
	
	// Use this for initialization
	void Start () 
	{
		lastLocation = transform.position;
		locationBeforePickup = transform.position;
		rotationBeforePickup = transform.rotation;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (pickedUp == true)
		{
			if(dropped == false)
			{
				Vector3 target;
				// Requires a parent, so the object must be parented to its holder before pickedUp
				// is set.
				target = transform.parent.transform.position + transform.parent.forward*1.5f;
				if(hitSomething == false)
				{
					lastLocation = transform.position;
					transform.position = target;
				}
				else
				{
					// Steps back to the previous frame's position, before the blocked move.
					transform.position = lastLocation;
					DropLittleBitch();
					hitSomething = false;
				}
			}

			// Waiting more than 3 frames lets the body gain speed after release; otherwise its
			// zero starting speed would freeze it at once.
			if(Vector3.Magnitude(GetComponent<Rigidbody>().velocity)<0.10f && dropped == true && counter>3)
			{
				GetComponent<Rigidbody>().isKinematic = true;
				pickedUp = false;
				dropped = false;
				hitSomething = false;
			}
			counter ++;
			counter2 ++;
		}
		else
		{
			locationBeforePickup = transform.position;
			
			rotationBeforePickup = transform.rotation;
		}
	}
	
	public void PickUpLittleBitch()
	{
		pickedUp = true;
		dropped = false;
		hitSomething = false;
		GetComponent<Rigidbody>().isKinematic = true;
		counter = 0;
		counter2 = 0;
	}
	
	public void DropLittleBitch()
	{
		// The holder's parent owns the player state that is cleared here.
		transform.parent.transform.parent.GetComponent<PlayerScript>().pickUpTarget = null;
		transform.parent.transform.parent.GetComponent<PlayerScript>().holdingObject = false;
		transform.parent = null;
		GetComponent<Rigidbody>().isKinematic = false;
		dropped = true;
		counter=0;
	}
	
	//want some sort of collider which detects if the object is pushing against something
	void OnTriggerEnter(Collider other)
	{
		// Contacts in the first 3 frames are left to OnTriggerStay, which cancels rather than
		// drops.
		if(other.tag != "Player" && counter >3)
		{
			hitSomething = true;
			return;
		}
	}
	
	void OnTriggerStay(Collider other)//using this because sometimes, for no reason, in oneTriggerEnter it doesnt register?
	{
		// Cancels the pickup only in its first 3 frames; counter2 is not reset by a drop.
		if(other.tag != "Player" && pickedUp == true && counter2 < 3)
		{
			pickedUp = false;
			dropped = false;
			GetComponent<Rigidbody>().isKinematic = true;
			transform.position = locationBeforePickup;
			transform.rotation = rotationBeforePickup;
			transform.parent.parent.GetComponent<PlayerScript>().pickUpTarget = null;
			transform.parent.parent.GetComponent<PlayerScript>().holdingObject = false;
			transform.parent = null;
		}
	}
}
