/*
 * Tilts this object toward finalRotation while the referenced switch is on, and back toward
 * initialRotation while it is off. Start snaps it to finalRotation if the switch starts on.
 */
using UnityEngine;

public class TiltSwitchScript : MonoBehaviour {

  public SwitchScript switchReference;
  public bool popUpTextExists;
  public Vector3 initialRotation;
  public Vector3 finalRotation;
  public float rotationSpeed = 15.0f;
  public string nameOfObject = "Default Name";
  public string textpopup1 = "Default State1";
  public string textpopup2 = "Default State2";



  void Start()
  {
    if (switchReference.startOn)
    {
      transform.rotation = Quaternion.Euler(finalRotation);
    }
  }

  void Update()
  {
    if(switchReference.isOn)
    {
      Vector3 v = transform.rotation.eulerAngles;
      // MoveTowards limits how far the whole Euler vector moves, not each axis. At 15 degrees per
      // second and 60 fps, the vector moves at most 0.25 degrees per frame in total.
      v = Vector3.MoveTowards(v, finalRotation, rotationSpeed * Time.deltaTime);
      transform.rotation= Quaternion.Euler(v.x,v.y,v.z);
    }else
    {
      Vector3 v =Vector3.MoveTowards(transform.rotation.eulerAngles,initialRotation, rotationSpeed * Time.deltaTime);
      transform.rotation= Quaternion.Euler(v.x,v.y,v.z);
    }
  }

}
