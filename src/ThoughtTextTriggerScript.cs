/*
 * Holds a text string and a textSpawned flag, with no behaviour of its own.
 */
using UnityEngine;

public class ThoughtTextTriggerScript : MonoBehaviour
{
	public string text;
  public bool textSpawned;

}
