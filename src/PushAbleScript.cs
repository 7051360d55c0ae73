/*
 * Moves a block one step of distanceSnap along the world axis closest to the line between player
 * and block, sliding at moveSpeed and ignoring pushes until it settles; touching a trigger sends
 * it back to where it last rested.
 */
using UnityEngine;

public class PushAbleScript : MonoBehaviour
{
    public string nameOfObject = "Default Name";
    public string nameOfObject2 = "Default Name2";

    public bool popUpTextExists;
    public string textpopup1 = "Default State1";
    public string textpopup2 = "Default State2";

    public Sprite image1;
    public Sprite image2;

    public float distanceSnap = 1;
    public float moveSpeed = 10;

    /// <summary>
    /// targetLocation is where the block is heading; lastLocation is its last settled position,
    /// used to undo a blocked move.
    /// </summary>
    Vector3 targetLocation;
    Vector3 lastLocation;

    bool alreadyMoving;

    // Use this for initialization
    void Start()
    {
        targetLocation = transform.position;
        lastLocation = transform.position;
    }

    // Update is called once per frame
    void Update()
    {
        //move to target location
        if (Vector3.Distance(targetLocation, transform.position) > 0.1f)
        {
            // Within 0.1 of the target it snaps exactly, records the rest position and accepts
            // pushes again.
            transform.position = Vector3.MoveTowards(transform.position, targetLocation, moveSpeed * Time.deltaTime);
        }
        else
        {
            transform.position = targetLocation;
            lastLocation = transform.position;
            alreadyMoving = false;
        }
    }

    public void ScootLittleBitch(Transform player, bool forward)
    {
        if (!alreadyMoving)
        {
            alreadyMoving = true;

            // The larger horizontal offset picks the axis, and ties go to z. E.g. a block at the
            // origin with the player at (-3, 0, 1) and distanceSnap 1 moves to (1, 0, 0) when
            // pushed, or to (-1, 0, 0) when pulled.
            float offsetX = player.transform.position.x - transform.position.x;
            float offsetZ = player.transform.position.z - transform.position.z;
            float sign = 1;
            if (!forward)
            {
                sign = -1;
            }

            if (Mathf.Abs(offsetX) > Mathf.Abs(offsetZ))
            {
                if (offsetX < 0)
                {
                    targetLocation = transform.position + new Vector3(distanceSnap * sign, 0, 0);
                }
                else
                {
                    targetLocation = transform.position + new Vector3(-distanceSnap * sign, 0, 0);
                }
            }
            else
            {
                if (offsetZ < 0)
                {
                    targetLocation = transform.position + new Vector3(0, 0, distanceSnap * sign);
                }
                else
                {
                    targetLocation = transform.position + new Vector3(0, 0, -distanceSnap * sign);
                }
            }
        }
    }

    void OnTriggerEnter(Collider other)
    {
        // Any trigger contact retargets the last rest position; alreadyMoving stays true until the
        // block gets there.
        targetLocation = lastLocation;
    }
}
