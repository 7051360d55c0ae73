/*
 * Keeps an on/off state that activates or deactivates the target object, and can instead copy it
 * each frame from a polaroid level's completed flag. ToggleSwitch flips the state and applies it
 * to the target. Start uses ToggleSwitch when startOn is set.
 */
using UnityEngine;

public class SwitchScript : MonoBehaviour {

  public GameObject target;
  public bool popUpTextExists;
  public bool isOn;
  public bool startOn;
  public string nameOfObject = "Default Name";
  public string textpopup1 = "Default State1";
  public string textpopup2 = "Default State2";
  public bool pullFromPolaroid;
  public PolaroidLevelScript polaroidScriptRef;

  public Sprite image1;

  void Start()
  {
    if(startOn)
    {
      // Toggles from off, so the target ends active and isOn true.
      isOn = false;
      ToggleSwitch();
      isOn = true;
    }
  }

  void Update()
  {
    if(pullFromPolaroid)
    {
      // This only overwrites isOn and does not call ToggleSwitch, so the target's active state is
      // not changed here.
      isOn = polaroidScriptRef.completed;
    }
  }
  public void ToggleSwitch()
  {
    isOn = !isOn;
    if (target != null)
        {
            target.SetActive(isOn);
        }

  }
  }
