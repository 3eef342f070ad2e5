/// <summary>
/// The two states the colour palette's animation can be in.
/// </summary>
public enum ColorPalleteAnimation {
	Openning,
	Closing
}
