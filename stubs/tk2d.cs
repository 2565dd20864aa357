// Stand-in for 2D Toolkit (tk2d): the button's touch events, the text mesh's text and the sprite
// collection type, as src/ calls them. The host delivers a touch as OnMouseDown and OnMouseUp.
using UnityEngine;

public class tk2dButton : MonoBehaviour {
	public delegate void ButtonHandlerDelegate (tk2dButton source);

	public event ButtonHandlerDelegate ButtonDownEvent, ButtonUpEvent, ButtonPressedEvent;

	void OnMouseDown () {
		ButtonDownEvent?.Invoke (this);
	}

	void OnMouseUp () {
		ButtonUpEvent?.Invoke (this);
		ButtonPressedEvent?.Invoke (this);
	}
}

public class tk2dTextMesh : MonoBehaviour {
	public string text = string.Empty;
}

public class tk2dSpriteCollectionData : Object {
}
