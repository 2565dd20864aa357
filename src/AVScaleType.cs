/// <summary>
/// Choices for which dimension to scale by: width, height, both, or none.
/// </summary>
public enum AVScaleType {
	Width = 0,
	Height = 1,
	Both = 2,
	NoScale = 3,
}
