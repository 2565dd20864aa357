/// <summary>
/// Callback type and enums for a message box, covering its button layout and the button the player
/// answered with.
/// </summary>
public delegate void AVMsgBoxHandler(AVMsgBoxResponse response);

public enum AVMsgBoxResponse {
	YES = 0,
	NO = 1,
	OK = 2,
}

public enum AVMsgBoxType {
	YES_NO = 0,
	OK = 1,
}
