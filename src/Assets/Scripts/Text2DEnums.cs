/// <summary>
/// Ways Text2D may wrap lines, and its one justification, Regular.
/// </summary>
public enum Text2DWrapMode
{
    None,
    CharacterWrap,
    WordWrap
}

public enum Text2DJustify
{
    Regular
}
