/*
 * Lays a string out as one textured quad per visible glyph of a Font2D and feeds the quads to the
 * sibling QuadSetMesh. The text is split on '\n', each piece is laid out into visual lines by the
 * wrap mode, and Justify_Regular then shifts whole lines for center or right alignment. The layout
 * routines fill lists that grow in step: quads with their UV rectangles, the first quad index of
 * each visual line and each line's width, and they also report the widest width. RecreateText
 * pushes the result in a locked update and RecreateTextOnFly through the soft setters. Spaces and
 * tabs move the pen but make no quad.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class Text2D : MonoBehaviour
{
    /// <summary>
    /// Set from the same GameObject in Awake, replacing any value assigned before.
    /// </summary>
    public QuadSetMesh MeshCare;
	
	#region Public Members

    [SerializeField]
    protected string _Text = string.Empty;
    [SerializeField]
    protected float  _Size = 1.0f;
    [SerializeField]
    protected Color  _SolidColor = Color.white;
    [SerializeField]
    protected float  _CharDistanceMultiplyer = 1.0f;
    [SerializeField]
    protected float  _WordDistanceMultiplyer = 1.0f;
    [SerializeField]
    protected float  _LineDistanceMultiplyer = 1.0f;

    [SerializeField]
    protected TextAlignment _Alignment = TextAlignment.Left;

    public string Text
    {
        get
        {
            return _Text;
        }
        set
        {
            _Text = value;
            // Every layout setter rebuilds the whole text right away.
            RecreateText();
        } 
    }
    public float Size
    {
        get
        {
            return _Size;
        }
        set
        {
            _Size = value;
            RecreateText();
        }
    }
    public float CharacterDistanceMultiplyer
    {
        get
        {
            return _CharDistanceMultiplyer;
        }
        set
        {
            _CharDistanceMultiplyer = value;
            RecreateText();
        }
    }
    public float WordDistanceMultiplyer
    {
        get 
        {
            return _WordDistanceMultiplyer;
        }
        set
        {
            _WordDistanceMultiplyer = value;
            RecreateText();
        }
    }
    public float LineDistanceMultiplyer
    {
        get 
        {
            return _LineDistanceMultiplyer;
        }
        set
        {
            _LineDistanceMultiplyer = value;
            RecreateText();
        }
    }
    public TextAlignment Alignment
    {
        get
        {
            return _Alignment;
        }
        set
        {
            _Alignment = value;
            RecreateText();
        }
    }
    public TextAnchor Anchor
    {
        get
        {
            // AnchorPoint values other than the nine listed, such as Offset, report LowerLeft.
            switch (MeshCare.Anchor)
            {
                case AnchorPoint.BottomCenter: return TextAnchor.LowerCenter;
                case AnchorPoint.BottomLeft: return TextAnchor.LowerLeft;
                case AnchorPoint.BottomRight: return TextAnchor.LowerRight;
                case AnchorPoint.MiddleCenter: return TextAnchor.MiddleCenter;
                case AnchorPoint.MiddleLeft: return TextAnchor.MiddleLeft;
                case AnchorPoint.MiddleRight: return TextAnchor.MiddleRight;
                case AnchorPoint.TopCenter: return TextAnchor.UpperCenter;
                case AnchorPoint.TopLeft: return TextAnchor.UpperLeft;
                case AnchorPoint.TopRight: return TextAnchor.UpperRight;

                default: return TextAnchor.LowerLeft;
            }
        }
        set
        {
            // Each of the nine TextAnchor values maps to the matching AnchorPoint; the value lives
            // on MeshCare, not in a field here.
            switch(value)
            {
                case TextAnchor.LowerCenter: MeshCare.Anchor = AnchorPoint.BottomCenter; return;
                case TextAnchor.LowerLeft: MeshCare.Anchor = AnchorPoint.BottomLeft; return;
                case TextAnchor.LowerRight: MeshCare.Anchor = AnchorPoint.BottomRight; return;
                case TextAnchor.MiddleRight: MeshCare.Anchor = AnchorPoint.MiddleRight; return;
                case TextAnchor.MiddleLeft: MeshCare.Anchor = AnchorPoint.MiddleLeft; return;
                case TextAnchor.MiddleCenter: MeshCare.Anchor = AnchorPoint.MiddleCenter; return;
                case TextAnchor.UpperRight: MeshCare.Anchor = AnchorPoint.TopRight; return;
                case TextAnchor.UpperLeft: MeshCare.Anchor = AnchorPoint.TopLeft; return;
                case TextAnchor.UpperCenter: MeshCare.Anchor = AnchorPoint.TopCenter; return;
            }
        }
    }
    [SerializeField]
    protected Font2D _TargetFont;
    public Font2D TargetFont
    {
        get 
        {
            return _TargetFont;
        }
        set
        {
            _TargetFont = value;
            RecreateText();
        }
    }

    public Color SolidColor
    {
        get
        {
            return _SolidColor;
        }
        set
        {
            _SolidColor = value;
            // A color change only rewrites vertex colors and keeps the layout.
            UpdateColorOnly();
        } 
    }

    [SerializeField]
    protected float _TextWrapWidth = 0;
    [SerializeField]
    protected Text2DWrapMode _TextWrapMode;
    [SerializeField]
    protected Text2DJustify _TextJustify = Text2DJustify.Regular;

    public Text2DWrapMode WordWrap
    {
        get
        {
            return _TextWrapMode;
        }
        set
        {
            _TextWrapMode = value;
            RecreateText();
        }
    }
    public float WordWrapWidth
    {
        get
        {
            return _TextWrapWidth;
        }
        set
        {
            _TextWrapWidth = value;
            RecreateText();
        }
    }
    public Text2DJustify Justify
    {
        get
        {
            return _TextJustify;
        }
        set
        {
            _TextJustify = value;
            RecreateText();
        }
    }
	#endregion

	#region MonoBehaviour Interface Implementation


	protected void Awake()
	{
		MeshCare = GetComponent<QuadSetMesh>();
	}
	#endregion
	#region Main

    public void RecreateText()
    {
        // Without a font nothing changes, so the mesh keeps its previous text.
        if(_TargetFont == null)
        {
            return;
        }
        List<QuadSetMesh.QSQuad> text_quads = new List<QuadSetMesh.QSQuad>();
        List<Rect>     text_coords = new List<Rect>();
        // Split always returns at least one entry, so even empty text yields one line of width 0.
        string[]       lines = _Text.Split(new char[] { '\n' });
        List<float>    line_widths = new List<float>(lines.Length);
        List<int>      line_indices = new List<int>(lines.Length);
               
        RecreateText_Shared(ref text_quads, ref text_coords, ref lines, ref line_widths, ref line_indices);
        // The mesh updates happen between LockMesh and UnlockMesh. Colors are applied after Quads
        // is set, so the VertexCount they read is taken once the new quads are in place.
        MeshCare.LockMesh();
        MeshCare.QuadSetWrap = QuadSetUVWrapMode.QuadSet;
        MeshCare.Quads = text_quads.ToArray();
        MeshCare.UVCoords = text_coords.ToArray();
        UpdateColorOnly();
        MeshCare.UnlockMesh();
    }
    public void RecreateTextOnFly()
    {
        if (_TargetFont == null)
        {
            return;
        }
        List<QuadSetMesh.QSQuad> text_quads = new List<QuadSetMesh.QSQuad>();
        List<Rect> text_coords = new List<Rect>();
        string[] lines = _Text.Split(new char[] { '\n' });
        List<float> line_widths = new List<float>(lines.Length);
        List<int> line_indices = new List<int>(lines.Length);

        RecreateText_Shared(ref text_quads, ref text_coords, ref lines, ref line_widths, ref line_indices);

        // The soft setters store the new data without the locked sequence RecreateText uses, and
        // the UV wrap mode is not set here.
        MeshCare.SetQuadsSoft(text_quads.ToArray()); 
        MeshCare.SetQuadUVsSoft(text_coords.ToArray());
        UpdateColorOnlySoft();
    }

    protected void RecreateText_Shared(ref List<QuadSetMesh.QSQuad> text_quads, 
                                       ref List<Rect> text_coords, ref string[] lines, 
                                       ref List<float> line_widths, ref List<int> line_indices) 
    {
        
        // line_most ends as the widest visual line, the width every line is aligned against.
        float line_most = float.MinValue;
        // Exactly one layout routine runs, and it fills the quad, UV, index and width lists and
        // sets line_most.
        switch (_TextWrapMode)
        {
            case Text2DWrapMode.CharacterWrap:
                {
                    RecreateText_WrapCharacter(ref text_quads, ref text_coords, ref lines, ref line_widths, ref line_indices, out line_most);
                }
                break;
            case Text2DWrapMode.None:
                {
                    RecreateText_WrapNone(ref text_quads, ref text_coords, ref lines, ref line_widths, ref line_indices, out line_most);
                }
                break;
            case Text2DWrapMode.WordWrap:
                {
                    RecreateText_WrapWord(ref text_quads, ref text_coords, ref lines, ref line_widths, ref line_indices, out line_most);
                }
                break;
        }

        // Only Regular justification applies alignment; lines_count is the number of visual lines,
        // which can exceed the source lines after wrapping.
        switch (_TextJustify)
        {
            case Text2DJustify.Regular:
                {
                    Justify_Regular(ref text_quads, ref line_widths, ref line_indices, line_indices.Count, line_most);
                   
                }
                break;
        }
    }

    protected void RecreateText_WrapNone(ref List<QuadSetMesh.QSQuad> text_quads, 
                                         ref List<Rect> text_coords, ref string[] lines, 
                                         ref List<float> line_widths, ref List<int> line_indices, out float line_most)
    {
        line_most = float.MinValue;

        float line_len = 0.0f;
        int next_char_index = 0;
        string current_line = null;
        char current_char = ' ';
        int current_line_index = -1;
        // Each source line becomes exactly one visual line here.
        for (int line_id = 0; line_id < lines.Length; line_id++)
        {
            line_len = 0.0f;
            current_line = lines[line_id];            
            current_line_index++;
            // Records the index of the first quad of this line; lines are added in order, so the
            // Insert acts as an append. For the text a, b, newline, c, line_indices becomes [0, 2]
            // and there are three quads.
            line_indices.Insert(current_line_index, next_char_index);
            for (int char_id = 0; char_id < current_line.Length; char_id++)
            {
                current_char = current_line[char_id];
                switch (current_char)
                {
                    case ' ':
                        line_len += SpaceDistance;
                        break;
                    case '\t':
                        line_len += TabDistance;
                        break;
                    default:
                        {
                            GalvelioFontCharacter character = TargetFont[current_char];
                            // A glyph sits at its font offset plus the pen position. y is the line
                            // index times NewLineDistance, which is negative for a positive font
                            // line distance, so lines go downward.
                            text_quads.Add(new QuadSetMesh.QSQuad(character.Size * _Size,
                                character.Offset + new Vector2(line_len,
                                    current_line_index * NewLineDistance)));
                            // The glyph's UV rectangle is converted by the font from local to
                            // global coordinates and kept at the same index as its quad.
                            text_coords.Add(_TargetFont.LocalToGlobalRect(character.UVCoord));
                            // The pen moves by the advance, not by the quad width.
                            line_len += character.Advance * _Size * _CharDistanceMultiplyer;
                            next_char_index++;
                        }
                        break;
                }
            }
            // The recorded width includes trailing spaces and the last glyph's full advance.
            line_widths.Insert(current_line_index, line_len);
            if (line_most < line_len)
            {
                line_most = line_len;
            }
        }
    }
    protected void RecreateText_WrapCharacter(ref List<QuadSetMesh.QSQuad> text_quads,
                                         ref List<Rect> text_coords, ref string[] lines,
                                         ref List<float> line_widths, ref List<int> line_indices, out float line_most)
    {
        line_most = float.MinValue;

        float line_len = 0.0f;
        int next_char_index = 0;
        string current_line = null;
        char current_char = ' ';
        int current_line_index = -1;
        for (int line_id = 0; line_id < lines.Length; line_id++)
        {
            line_len = 0.0f;
            current_line = lines[line_id];
            current_line_index++;
            line_indices.Insert(current_line_index, next_char_index);
            for (int char_id = 0; char_id < current_line.Length; char_id++)
            {
                current_char = current_line[char_id];
                switch (current_char)
                {
                    case ' ':
                        {
                            line_len += SpaceDistance;
                            // A space that overflows is dropped: its distance is undone, the line
                            // ends at the width before it, and the next line starts at the next
                            // glyph's quad index.
                            if (line_len > _TextWrapWidth)
                            {
                                line_len -= SpaceDistance;
                                line_widths.Insert(current_line_index, line_len);
                                line_indices.Insert(current_line_index + 1, next_char_index);
                                if (line_most < line_len)
                                {
                                    line_most = line_len;
                                }
                                line_len = 0;
                                current_line_index++;
                            }
                        }
                        break;
                    case '\t':
                        {
                            line_len += TabDistance;
                            if (line_len > _TextWrapWidth)
                            {
                                line_len -= TabDistance;
                                line_widths.Insert(current_line_index, line_len);
                                line_indices.Insert(current_line_index + 1, next_char_index);
                                if (line_most < line_len)
                                {
                                    line_most = line_len;
                                }
                                line_len = 0;
                                current_line_index++;
                            }
                        }
                        break;
                    default:
                        {
                            GalvelioFontCharacter character = TargetFont[current_char];
                            // A glyph breaks the line when its quad width, not its advance, would
                            // pass _TextWrapWidth, and it is then placed at the start of the new
                            // line. Since line_len can be 0 here, a glyph wider than the limit
                            // still breaks and leaves a line of width 0 before it.
                            if (line_len + character.Size.x * _Size > _TextWrapWidth)
                            {
                                line_widths.Insert(current_line_index, line_len);
                                line_indices.Insert(current_line_index + 1, next_char_index);
                                if (line_most < line_len)
                                {
                                    line_most = line_len;
                                }
                                line_len = 0;
                                current_line_index++;
                            }

                            text_quads.Add(new QuadSetMesh.QSQuad(character.Size * _Size,
                                character.Offset + new Vector2(line_len,
                                    current_line_index * NewLineDistance)));
                            text_coords.Add(_TargetFont.LocalToGlobalRect(character.UVCoord));
                            line_len += character.Advance * _Size * _CharDistanceMultiplyer;
                            next_char_index++;
                        }
                        break;
                }
            }
            // Closes the last visual line of this source line.
            line_widths.Insert(current_line_index, line_len);
            if (line_most < line_len)
            {
                line_most = line_len;
            }
        }
    }

    protected void RecreateText_WrapWord(ref List<QuadSetMesh.QSQuad> text_quads,
                                         ref List<Rect> text_coords, ref string[] lines,
                                         ref List<float> line_widths, ref List<int> line_indices, out float line_most)
    {
        line_most = float.MinValue;

        float line_len = 0.0f;
        int next_char_index = 0;
        string current_line = null;
        char current_char = ' ';
        int current_line_index = -1;
        // last_space holds the quad count at the latest space or tab, i.e. the index of the first
        // quad of the word after it. A value of 0 means no break point, so a word without one runs
        // past the width.
        int last_space = -1;
        for (int line_id = 0; line_id < lines.Length; line_id++)
        {
            line_len = 0.0f;
            current_line = lines[line_id];
            current_line_index++;
            line_indices.Insert(current_line_index, next_char_index);
            // Reset for each source line, so a word can only be pushed back to a space on its own
            // line.
            last_space = 0;
            for (int char_id = 0; char_id < current_line.Length; char_id++)
            {
                current_char = current_line[char_id];
                switch (current_char)
                {
                    case ' ':
                        {
                            line_len += SpaceDistance;
                            // Set before the overflow test; if this space itself overflows,
                            // last_space is reset to 0 below, so the new line starts with no break
                            // point.
                            last_space = next_char_index;
                            if (line_len > _TextWrapWidth)
                            {
                                line_len -= SpaceDistance;
                                line_widths.Insert(current_line_index, line_len);
                                line_indices.Insert(current_line_index + 1, next_char_index);
                                if (line_most < line_len)
                                {
                                    line_most = line_len;
                                }
                                line_len = 0;
                                current_line_index++;
                                last_space = 0;
                            }
                        }
                        break;
                    case '\t':
                        {
                            line_len += TabDistance;
                            last_space = next_char_index;
                            if (line_len > _TextWrapWidth)
                            {
                                line_len -= TabDistance;
                                line_widths.Insert(current_line_index, line_len);
                                line_indices.Insert(current_line_index + 1, next_char_index);
                                if (line_most < line_len)
                                {
                                    line_most = line_len;
                                }
                                line_len = 0;
                                current_line_index++;
                                last_space = 0;
                            }
                        }
                        break;
                    default:
                        {
                            GalvelioFontCharacter character = TargetFont[current_char];
                            // When the glyph would overflow and a break point exists, the partial
                            // word after last_space is removed and laid out again on a new line.
                            // Take a, b, space, c, d where d overflows: last_space is 2 and c is
                            // quad 2, so quad 2 and its advance are removed. char_id goes from 4
                            // back to 3 and next_char_index from 3 to 2, and the space is
                            // subtracted. The line ends at width adv(a)+adv(b), the next line
                            // starts at quad 2, and c is placed again at x 0.
                            if (line_len + character.Size.x * _Size > _TextWrapWidth && last_space > 0)
                            {
                                for (int i = next_char_index - 1; i >= last_space; i--)
                                {
                                    // Maps quad index i back to its character: the word's glyphs
                                    // are consecutive characters ending just before char_id, with
                                    // one quad each.
                                    line_len -= TargetFont[current_line[char_id - next_char_index + i]].Advance * _Size * _CharDistanceMultiplyer;
                                    text_quads.RemoveAt(i);
                                    text_coords.RemoveAt(i);
                                }
                                // Rewinds the loop by the number of removed quads, so the word's
                                // first glyph is processed again.
                                char_id -= next_char_index - last_space;
                                next_char_index -= next_char_index - last_space;
                                // The character before the word is the space or tab that set
                                // last_space; its distance is taken off the finished line's width.
                                line_len -= current_line[char_id - 1] == '\t' ? TabDistance : SpaceDistance;
                                line_widths.Insert(current_line_index, line_len);
                                line_indices.Insert(current_line_index + 1, next_char_index);
                                // The glyph to place is now the word's first one, not the one that
                                // overflowed.
                                current_char = current_line[char_id];
                                character = TargetFont[current_char];
                                if (line_most < line_len)
                                {
                                    line_most = line_len;
                                }
                                last_space = 0;
                                line_len = 0;
                                current_line_index++;
                            }

                            text_quads.Add(new QuadSetMesh.QSQuad(character.Size * _Size,
                                character.Offset + new Vector2(line_len,
                                    current_line_index * NewLineDistance)));
                            text_coords.Add(_TargetFont.LocalToGlobalRect(character.UVCoord));
                            line_len += character.Advance * _Size * _CharDistanceMultiplyer;
                            next_char_index++;
                        }
                        break;
                }
            }
            line_widths.Insert(current_line_index, line_len);
            if (line_most < line_len)
            {
                line_most = line_len;
            }
        }
    }

    protected void Justify_Regular(ref List<QuadSetMesh.QSQuad> text_quads, ref List<float> line_widths, ref List<int> line_indices, int lines_count, float line_most)
    {
        // Left alignment leaves the quads unchanged; center shifts each line by half its gap to
        // line_most and right by the whole gap. With widths [10, 6] and line_most 10, the second
        // line moves 2 when centered and 4 when right-aligned.
        if (_Alignment != TextAlignment.Left)
        {
            if (_Alignment == TextAlignment.Center)
            {
                for (int line_id = 0; line_id < lines_count; line_id++)
                {
                    // FROM [current_line_index] index, inclusively
                    int char_start_index = line_indices[line_id];
                    // TO [next_line_index] index, NOT inclusively
                    int char_end_index = line_id == lines_count - 1 ? text_quads.Count : line_indices[line_id + 1];
                    // OFFSET all chars from [char_start_index] to [char_end_index]
                    float offset = (line_most - line_widths[line_id]) / 2.0f;
                    for (int char_id = char_start_index; char_id < char_end_index; char_id++)
                    {
                        QuadSetMesh.QSQuad quad = text_quads[char_id];
                        quad.Offset += new Vector2(offset, 0.0f);
                        // The quad is written back so the change holds even if QSQuad is a value
                        // type.
                        text_quads[char_id] = quad;
                    }

                }
            }
            else if (_Alignment == TextAlignment.Right)
            {
                for (int line_id = 0; line_id < lines_count; line_id++)
                {
                    // FROM [current_line_index] index, inclusively
                    int char_start_index = line_indices[line_id];
                    // TO [next_line_index] index, NOT inclusively
                    int char_end_index = line_id == lines_count - 1 ? text_quads.Count : line_indices[line_id + 1];
                    // OFFSET all chars from [char_start_index] to [char_end_index]
                    float offset = (line_most - line_widths[line_id]);
                    for (int char_id = char_start_index; char_id < char_end_index; char_id++)
                    {
                        QuadSetMesh.QSQuad quad = text_quads[char_id];
                        quad.Offset += new Vector2(offset, 0.0f);
                        text_quads[char_id] = quad;
                    }
                }
            }
        }
    }
	
	#endregion

    #region Implementation
    protected void UpdateColorOnly()
    {
        // One color for each vertex MeshCare reports, all set to _SolidColor.
        Color [] colors = new Color[MeshCare.VertexCount];
        for (int i = 0; i < MeshCare.VertexCount; i++)
        {
            colors[i] = _SolidColor;
        }
        MeshCare.SetVertexColors(colors);
        colors = null;
    }
    protected void UpdateColorOnlySoft()
    {
        Color[] colors = new Color[MeshCare.VertexCount];
        for (int i = 0; i < MeshCare.VertexCount; i++)
        {
            colors[i] = _SolidColor;
        }
        // Soft counterpart used by RecreateTextOnFly, storing the colors without the full update.
        MeshCare.SetVertexColorSoft(colors);
        colors = null;
    }

    /// <summary>
    /// Sums the same advances the layout uses, on one line with no wrapping, so the result matches
    /// the width of an unwrapped line of that text.
    /// </summary>
    public float GetStringWidth(string text)
    {
        float ret = 0.0f;
        for(int i=0;i<text.Length;i++)
        {
            char ch = text[i];

            switch (ch)
                {
                    case ' ':
                        ret += SpaceDistance;
                        break;
                    case '\t':
                        ret += TabDistance;
                        break;
                    default:
                        {
                            ret += TargetFont[ch].Advance * _Size * _CharDistanceMultiplyer;  
                        }
                        break;
                }
        }
        return ret;
    }


    public float SpaceDistance
    {
        get
        {
            // Space and tab distances scale with _Size and the word multiplier only, not the
            // character multiplier.
            return TargetFont.SpaceDistance * _Size *_WordDistanceMultiplyer;
        }
    }
    public float TabDistance
    {
        get
        {
            return TargetFont.TabDistance * _Size * _WordDistanceMultiplyer;
        }
    }
    public float NewLineDistance
    {
        get
        {
            // Negated so that, with a positive font line distance, each following line sits lower
            // on the y axis.
            return -TargetFont.NewLineDistance * _Size * _LineDistanceMultiplyer;
        }
    }
    #endregion
}
