/*
 * Shows a text mesh that turns toward the first-person camera every frame. The text fades in over
 * one second and rises 0.1 units over half a second. lookedAt is cleared after each frame, so it
 * must be set true again every frame or the object destroys itself.
 */
using UnityEngine;

public class TextFacingCamera : MonoBehaviour
{
  public Camera cam;
  private float initialYPos;
  public TextMesh textToChange;
  public string textToDisplay;
  private float t;
  public bool lookedAt = true;
  public float tTime = 1.0f;
    // Start is called before the first frame update
    void Start()
    {
      // The camera is found by object name, so a scene without an object called
      // "FirstPersonCharacter" fails here.
      cam = GameObject.Find("FirstPersonCharacter").GetComponent<Camera>();
      textToChange = this.GetComponent<TextMesh>();
      initialYPos = this.transform.position.y;
    }

    // Update is called once per frame
    void Update()
    {
        textToChange.text = textToDisplay;
        this.transform.LookAt(cam.transform.position);
        this.transform.position = new Vector3(transform.position.x,Mathf.SmoothStep(initialYPos,initialYPos+0.1f, t*2),transform.position.z);
        textToChange.color = new Color(1,1,1,Mathf.SmoothStep(0,1,t));
        // On a missed frame t drops to -0.1, which meets the test at the bottom, so the object is
        // destroyed in that same frame.
        if (lookedAt == false)
        {
          t = -0.1f;
        } else
        {
          t += 1.0f*Time.deltaTime;
          lookedAt = false;
        }
        if (t > 1.0f)
        {
          t = 1.0f;
        } else if(t <= -0.1f)
        {
          Destroy(this.gameObject);
        }
    }
}
