/*
 * Works like TextFacingCamera, with one difference: lookedAt is never cleared here, and the object
 * is destroyed five seconds after Start whatever happens. If lookedAt is false, t is held at -0.1,
 * so the text stays fully transparent and at its starting height until the timer runs out.
 */
using UnityEngine;

public class TextFacingCamera1 : MonoBehaviour
{
  public Camera cam;
  private float initialYPos;
  public TextMesh textToChange;
  public string textToDisplay;
  private float t;
  private float timer;
  public bool lookedAt = true;
  public float tTime = 1.0f;
    // Start is called before the first frame update
    void Start()
    {
      cam = GameObject.Find("FirstPersonCharacter").GetComponent<Camera>();
      textToChange = this.GetComponent<TextMesh>();
      initialYPos = this.transform.position.y;
      // The deadline is fixed once at Start. Being looked at does not extend it.
      timer = Time.time+5.0f;
    }

    // Update is called once per frame
    void Update()
    {
        textToChange.text = textToDisplay;
        this.transform.LookAt(cam.transform.position);
        this.transform.position = new Vector3(transform.position.x,Mathf.SmoothStep(initialYPos,initialYPos+0.1f, t*2),transform.position.z);
        textToChange.color = new Color(1,1,1,Mathf.SmoothStep(0,1,t));
        if (lookedAt == false)
        {
          // Because of this reset the fade starts over from zero each time lookedAt becomes true
          // again.
          t = -0.1f;
        } else
        {
          t += 1.0f*Time.deltaTime;
        }
        if (t > 1.0f)
        {
          t = 1.0f;
        }
        if (Time.time > timer)
        {
          Destroy(this.gameObject);
        }
    }
}
