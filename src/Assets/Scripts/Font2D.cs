using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class GalvelioFontCharacter
{
    public char Character;
    public Vector2 Size;
    public Vector2 Offset;
    public float Advance;
    // the glyph's place in the font's image (0..1)
    public Rect UVCoord;
}

// a bitmap font for Text2D: its glyphs, spacing, and where its image lies in the atlas
public class Font2D : MonoBehaviour
{
    public GalvelioFontCharacter[] Characters;
    public Rect AtlasRect = new Rect(0, 0, 1, 1);
    public float SpaceDistance;
    public float TabDistance;
    public float NewLineDistance;

    private Dictionary<char, GalvelioFontCharacter> _lookup;
    private GalvelioFontCharacter _missing;

    // a character the font lacks is drawn as an empty space
    public GalvelioFontCharacter this[char c]
    {
        get
        {
            if (_lookup == null)
            {
                _lookup = new Dictionary<char, GalvelioFontCharacter>();
                for (int i = 0; i < Characters.Length; i++)
                    _lookup[Characters[i].Character] = Characters[i];
                _missing = new GalvelioFontCharacter();
                _missing.Advance = SpaceDistance;
            }
            GalvelioFontCharacter ret;
            return _lookup.TryGetValue(c, out ret) ? ret : _missing;
        }
    }

    public Rect LocalToGlobalRect(Rect local)
    {
        return new Rect(AtlasRect.x + local.x * AtlasRect.width, AtlasRect.y + local.y * AtlasRect.height,
                        local.width * AtlasRect.width, local.height * AtlasRect.height);
    }
}
