/*
 * Forwards a tk2d button's down, up and press events to a customControl, tagged with this object's
 * id string, which customControl matches in its switch statements. Start needs a tk2dButton on the
 * same object.
 */
using UnityEngine;

public class customButton : MonoBehaviour {
	public customControl signalTo;
	public string id;

	// Use this for initialization
	void Start () {
		tk2dButton button = GetComponent<tk2dButton> ();
		
		button.ButtonPressedEvent += registerPressEvent;
		button.ButtonDownEvent += registerDownEvent;
		button.ButtonUpEvent += registerUpEvent;
	}

	void registerDownEvent (tk2dButton but){
		signalTo.triggerDownEvent (id);
	}

	void registerUpEvent (tk2dButton but){
		signalTo.triggerUpEvent (id);
	}

	void registerPressEvent(tk2dButton but){
		signalTo.triggerPressEvent (id);
	}
	
	// Update is called once per frame
	void Update () {
	}
}
