/*
 * Holds a polaroid's goal for one level: a player position and view angles, positions for movable
 * objects, and states for switches. CheckForCompletion, called by PlayerScript at each shot,
 * compares the scene with that goal. Every failed condition turns on its ghost objects for 20
 * seconds, and Update hides them again afterwards. The first success marks the polaroid completed
 * and can activate an extra object; ReturnToOriginalLocationLevelCompleted then puts the polaroid
 * back and puts the photo on the completed frame. The criteria, target and ghost arrays are
 * matched by index and must be at least as long as their criteria array.
 */
using UnityEngine;

public class PolaroidLevelScript : MonoBehaviour
{
    public string nameOfObject = "Default Name";
    public Sprite image1;

    /// <summary>
    /// Pose captured in Awake and restored whenever the polaroid is put back.
    /// </summary>
    Vector3 originalLocation;
    Quaternion originalRotation;

    public bool completed;
    public Transform completedPolaroidPhoto;


    public bool createObject;
    public GameObject objectToCreate;

    public GameObject player;
    /// <summary>
    /// Compared on the horizontal plane with the player's y forced to 0, so its own y should be 0.
    /// </summary>
    public Vector3 playerLocation;
    /// <summary>
    /// Head angles to match; Awake wraps each into the 0 to 360 range used by the check.
    /// </summary>
    public Vector3 playerRotation;

    public GameObject ghostCamera;

    public GameObject[] moveableObjectCriteria;
    public Vector3[] moveObjLocations;
    public Vector3[] moveObjRotations;
    public GameObject[] moveableObjectGhosts;

    public SwitchScript[] switchObjectCriteria;
    public bool[] switchObjBooleans;
    public GameObject[] switchObjectGhosts;

    /// <summary>
    /// ghosties is true while hint objects are shown; ghostieTimer is when they are hidden.
    /// </summary>
    float ghostieTimer;
    bool ghosties;

    private void Awake()
    {
        originalLocation = transform.position;
        originalRotation = transform.rotation;

        //change camera rotations to real camera rotations
        playerRotation = new Vector3(ClampRotationValues(playerRotation.x), ClampRotationValues(playerRotation.y), ClampRotationValues(playerRotation.z));

        for (int i = 0; i < moveObjRotations.Length; i++)
        {
            moveObjRotations[i] = new Vector3(ClampRotationValues(moveObjRotations[i].x), ClampRotationValues(moveObjRotations[i].y), ClampRotationValues(moveObjRotations[i].z));
        }

        // The completed frame stays hidden until the level is done, unless the polaroid starts out
        // completed.
        if ((!completed) && (completedPolaroidPhoto != null))
        {
            completedPolaroidPhoto.GetComponent<MeshRenderer>().enabled = false;
        }

        // The reward object is hidden until the first success turns it on.
        if (createObject)
        {
            objectToCreate.SetActive(false);
        }
    }

    private void Update()
    {
        if (ghosties)
        {
            // After the timer, the ghost camera and every ghost object are turned off together.
            if (Time.time > ghostieTimer)
            {
                ghosties = false;
                ghostCamera.SetActive(false);
                for (int i = 0; i < moveableObjectGhosts.Length; i++)
                {
                    moveableObjectGhosts[i].SetActive(false);
                }
                for (int i = 0; i < switchObjectGhosts.Length; i++)
                {
                    switchObjectGhosts[i].SetActive(false);
                }
            }
        }
    }

    public bool CheckForCompletion()
    {
        bool success = true;

        Vector3 camRot;
        Vector3 playerPos;

        playerPos = player.transform.position;
        playerPos = new Vector3(playerPos.x, 0, player.transform.position.z);

        // Fails beyond 5 units; e.g. the player at (3, 1, 4) against a target at the origin gives
        // exactly 5 and passes.
        if (Vector3.Distance(playerPos, playerLocation) > 5)
        {
            success = false;
            ghostCamera.gameObject.SetActive(true);
            InitializeGhosties();
            Debug.Log("player location is off " + playerPos + " " + Vector3.Distance(playerPos, playerLocation));
        }




        // Head angles are wrapped the same way as the stored target before comparing.
        camRot = new Vector3(ClampRotationValues(player.transform.GetChild(0).transform.rotation.eulerAngles.x), ClampRotationValues(player.transform.GetChild(0).transform.rotation.eulerAngles.y), ClampRotationValues(player.transform.GetChild(0).transform.rotation.eulerAngles.z));
        // Each angle's difference is wrapped first, so 355 against 5 on y counts as 10.
        float distRot = new Vector3(Mathf.DeltaAngle(camRot.x, playerRotation.x), Mathf.DeltaAngle(camRot.y, playerRotation.y), Mathf.DeltaAngle(camRot.z, playerRotation.z)).magnitude;
        while (distRot > 359f)
        {
            distRot = distRot - 360;
        }
        while (distRot < 0)
        {
            distRot = distRot + 360;
        }
        // The combined error must stay within 20 degrees; e.g. deltas of 12 and 16 give exactly 20
        // and pass.
        if (distRot > 20)
        {
            success = false;
            ghostCamera.gameObject.SetActive(true);
            InitializeGhosties();
            Debug.Log("player rotation is off " + player.transform.GetChild(0).rotation.eulerAngles + " " + distRot);
        }



        for (int i = 0; i < moveableObjectCriteria.Length; i++)
        {
            // Each object must lie within 0.5 units of its target in full 3D; a failure shows only
            // that object's ghost.
            if (Vector3.Distance(moveableObjectCriteria[i].transform.position, moveObjLocations[i]) > 0.5f)
            {
                success = false;
                moveableObjectGhosts[i].gameObject.SetActive(true);
                InitializeGhosties();
                Debug.Log("object " + i + " location is off " + moveableObjectCriteria[i].transform.position);
            }
        }

        for (int i = 0; i < switchObjectCriteria.Length; i++)
        {
            if (switchObjectCriteria[i].isOn != switchObjBooleans[i])
            {
                success = false;
                switchObjectGhosts[i].gameObject.SetActive(true);
                InitializeGhosties();
                Debug.Log("switch " + i + " is incorrect " + switchObjectCriteria[i].isOn);
            }
        }

        // This polaroid must be the one held up. Setting the timer to now means any ghosts turned
        // on above are hidden on the next Update.
        if (player.GetComponent<PlayerScript>().pickUpTarget != transform)
        {
            success = false;
            ghostieTimer = Time.time;
            Debug.Log("picture not being held up");
        }



        // completed is set only once; a later failing check never clears it, though the failure is
        // still returned.
        if (!completed)
        {
            completed = success;
            if (createObject)
            {
                if (success)
                {
                    objectToCreate.SetActive(true);
                }
            }
        }

        return success;
    }

    /// <summary>
    /// Shows hints for 20 seconds, counted from the latest call.
    /// </summary>
    void InitializeGhosties()
    {
        ghosties = true;
        ghostieTimer = Time.time + 20;
    }

    public void SelectPolaroid()
    {

    }

    /// <summary>
    /// Detaches from the player's head and shows the polaroid again at its starting pose.
    /// </summary>
    public void ReturnToOriginalLocation()
    {
        transform.position = originalLocation;
        transform.rotation = originalRotation;
        transform.parent = null;
        GetComponent<MeshRenderer>().enabled = true;
    }

    /// <summary>
    /// Wraps an angle by steps of 360 until it lies in [0, 359]; e.g. -30 becomes 330 and 725
    /// becomes 5.
    /// </summary>
    float ClampRotationValues(float value)
    {
        float clampedValue = value;
        while (clampedValue > 359f)
        {
            clampedValue = clampedValue - 360;
        }
        while (clampedValue < 0)
        {
            clampedValue = clampedValue + 360;
        }

        return clampedValue;
    }

    /// <summary>
    /// Assumes the polaroid is parented to the head, whose parent carries PlayerScript.
    /// selectedPolaroid is cleared there before unparenting. The photo goes on material 1 of the
    /// completed frame with a white tint.
    /// </summary>
    public void ReturnToOriginalLocationLevelCompleted(Texture2D finishedPhoto)
    {
        transform.position = originalLocation;
        transform.rotation = originalRotation;
        transform.parent.parent.GetComponent<PlayerScript>().selectedPolaroid = null;
        transform.parent = null;
        GetComponent<MeshRenderer>().enabled = true;
        completedPolaroidPhoto.GetComponent<Renderer>().materials[1].SetTexture("_MainTex", finishedPhoto);
        completedPolaroidPhoto.GetComponent<Renderer>().materials[1].SetColor("_Color", Color.white);
        completedPolaroidPhoto.GetComponent<MeshRenderer>().enabled = true;
    }
}
