/*
 * Renders a string as a mesh of 12-unit glyph quads cut from a fixed bitmap atlas. It handles
 * precomposed Hangul syllables, standalone jamo, digits, Latin letters and a set of symbols.
 * Setting Text, either directly, in Start, or when Update sees the text field change, converts
 * each UTF-16 unit to a KSSM record. It then measures line widths with GetWidth and walks the
 * records, placing up to three overlapping quads per Hangul character or one quad per drawn
 * symbol. Lines end at explicit newlines or when GetWidth's maxLength test closes them, and both
 * passes use the same per-code advances so they agree. The geometry replaces the MeshFilter's
 * shared mesh, and a renderer without a material gets a copy of material plus the font texture.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Base label type whose Text returns an empty string and ignores assignments; Gulim12Text
/// overrides it to store and draw real text.
/// </summary>
public class TextLabel : MonoBehaviour
{
    public virtual string Text
    {
        get { return string.Empty; }
        set { }
    }
}

public partial class Gulim12Text : TextLabel
{
    /// <summary>
    /// Horizontal placement of each line relative to the object's origin: a line of width w starts
    /// near -w/2 for Center, at 0 for Left and near -w for Right.
    /// </summary>
    public enum FontAlign
    {
        Center,
        /// <summary>글자 왼쪽으로 붙음</summary>
        Left,
        /// <summary>글자 오른쪽으로 붙음</summary>
        Right,
    }

    /// <summary>
    /// Vertical offset of the whole block: Top starts at y 0.5, while Center and Bottom raise it by
    /// about half or all of the block height computed from the line count.
    /// </summary>
    public enum VerticalFontAlign
    {
        Center,
        Top,
        Bottom,
    }

    /// <summary>
    /// Writing the value to both previousText and text before rebuilding keeps Update from seeing a
    /// difference and rebuilding again on the next frame.
    /// </summary>
    public override string Text
    {
        get { return previousText; }
        set
        {
            previousText = value;
            text = previousText;
            UpdateString(previousText);
        }
    }

    /// <summary>
    /// Only records the alignment; the mesh keeps its old layout until the next rebuild through
    /// Text or a change Update detects.
    /// </summary>
    public FontAlign Align
    {
        set { fontAlign = value; }
    }

    /// <summary>
    /// Stores the color for later rebuilds and tints the current renderer material at once;
    /// sharedMaterial is changed in place, so any other renderer using that same material instance
    /// is tinted too.
    /// </summary>
    public Color TextColor
    {
        set
        {
            color = value;

            MeshRenderer mr = GetComponent<MeshRenderer>();

            if (mr != null)
            {
                mr.sharedMaterial.color = value;
            }
        }
    }

    /// <summary>
    /// Builds the lookup tables read by UTF2KSSMSpecial; each is built only while still null, so a
    /// table that already exists is reused.
    /// </summary>
    private void Awake()
    {
        if (symbolMap == null)
        {
            // Maps non-Hangul characters to MessageType codes whose ranges choose the drawing
            // branch in UpdateString and GetWidth: 1 space, 2 newline, 3 to 12 digits, 13 to 38
            // lowercase, 39 to 64 uppercase, 65 to 105 punctuation and symbols. Characters absent
            // here also become code 1, so they advance like a space.
            symbolMap = new Dictionary<char, byte>(50)
            {
                { (char)' ', 1 },
                { (char)'\n', 2 },
                { (char)'0', 3 },
                { (char)'1', 4 },
                { (char)'2', 5 },
                { (char)'3', 6 },
                { (char)'4', 7 },
                { (char)'5', 8 },
                { (char)'6', 9 },
                { (char)'7', 10 },
                { (char)'8', 11 },
                { (char)'9', 12 },
                { (char)'a', 13 },
                { (char)'b', 14 },
                { (char)'c', 15 },
                { (char)'d', 16 },
                { (char)'e', 17 },
                { (char)'f', 18 },
                { (char)'g', 19 },
                { (char)'h', 20 },
                { (char)'i', 21 },
                { (char)'j', 22 },
                { (char)'k', 23 },
                { (char)'l', 24 },
                { (char)'m', 25 },
                { (char)'n', 26 },
                { (char)'o', 27 },
                { (char)'p', 28 },
                { (char)'q', 29 },
                { (char)'r', 30 },
                { (char)'s', 31 },
                { (char)'t', 32 },
                { (char)'u', 33 },
                { (char)'v', 34 },
                { (char)'w', 35 },
                { (char)'x', 36 },
                { (char)'y', 37 },
                { (char)'z', 38 },
                { (char)'A', 39 },
                { (char)'B', 40 },
                { (char)'C', 41 },
                { (char)'D', 42 },
                { (char)'E', 43 },
                { (char)'F', 44 },
                { (char)'G', 45 },
                { (char)'H', 46 },
                { (char)'I', 47 },
                { (char)'J', 48 },
                { (char)'K', 49 },
                { (char)'L', 50 },
                { (char)'M', 51 },
                { (char)'N', 52 },
                { (char)'O', 53 },
                { (char)'P', 54 },
                { (char)'Q', 55 },
                { (char)'R', 56 },
                { (char)'S', 57 },
                { (char)'T', 58 },
                { (char)'U', 59 },
                { (char)'V', 60 },
                { (char)'W', 61 },
                { (char)'X', 62 },
                { (char)'Y', 63 },
                { (char)'Z', 64 },
                { (char)'!', 65 },
                { (char)'#', 66 },
                { (char)'$', 67 },
                { (char)'^', 68 },
                { (char)'&', 69 },
                { (char)'*', 70 },
                { (char)'(', 71 },
                { (char)')', 72 },
                { (char)'-', 73 },
                { (char)'_', 74 },
                { (char)'+', 75 },
                { (char)'=', 76 },
                { (char)'\\', 77 },
                { (char)'"', 78 },
                { (char)'\'', 79 },
                { (char)':', 80 },
                { (char)';', 81 },
                { (char)'/', 82 },
                { (char)'.', 83 },
                { (char)',', 84 },
                { (char)'<', 85 },
                { (char)'>', 86 },
                { (char)'[', 87 },
                { (char)']', 88 },
                { (char)'{', 89 },
                { (char)'}', 90 },
                { (char)'~', 91 },
                { (char)'@', 92 },
                { (char)'%', 93 },
                { (char)'＠', 94 },
                { (char)'※', 95 },
                { (char)'☆', 96 },
                { (char)'★', 97 },
                { (char)'→', 98 },
                { (char)'←', 99 },
                { (char)'♡', 100 },
                { (char)'♥', 101 },
                { (char)'♨', 102 },
                { (char)'☎', 103 },
                { (char)'♪', 104 },
                { (char)'?', 105 },
            };
        }

        if (initialMap == null)
        {
            // Standalone consonant jamo mapped to the same initial indices UTF2KSSM derives from a
            // precomposed syllable, so they reuse the initial glyph offsets.
            initialMap = new Dictionary<char, byte>()
            {
                { 'ㄱ', 0 }, { 'ㄲ', 1 }, { 'ㄴ', 2 }, { 'ㄷ', 3 },
                {'ㄸ', 4 },{'ㄹ', 5 },{'ㅁ', 6 },{'ㅂ', 7 },{'ㅃ', 8 },
                {'ㅅ', 9 },{'ㅆ', 10 },{'ㅇ', 11 },{'ㅈ', 12 },{'ㅉ', 13 },
                {'ㅊ', 14 },{'ㅋ', 15 },{'ㅌ', 16 },{'ㅍ', 17 },{'ㅎ', 18 },
            };
        }
        if (medialMap == null)
        {
            // Vowel jamo in the 21-entry medial order UTF2KSSM uses, from 0 for ㅏ to 20 for ㅣ.
            medialMap = new Dictionary<char, byte>()
            {
                {'ㅏ',0 },
                {'ㅐ',1 },
                {'ㅑ',2 },
                {'ㅒ',3 },

                {'ㅓ',4 },
                {'ㅔ',5 },
                {'ㅕ',6 },
                {'ㅖ',7 },

                {'ㅗ',8 },
                {'ㅘ',9 },
                {'ㅙ',10 },
                {'ㅚ',11 },
                {'ㅛ',12 },

                {'ㅜ',13 },
                {'ㅝ',14 },
                {'ㅞ',15 },
                {'ㅟ',16 },
                {'ㅠ',17 },

                {'ㅡ',18 },
                {'ㅢ',19 },
                {'ㅣ',20 },
            };
        }
        if (finalMap == null)
        {
            // Final consonants numbered from 1 in the order of the last term of a syllable's
            // decomposition, leaving 0 for a syllable with no final.
            finalMap = new Dictionary<char, byte>()
            {
            { 'ㄱ', 1}, { 'ㄲ', 2},{'ㄳ', 3},
            {'ㄴ', 4},{'ㄵ', 5},{'ㄶ', 6},
            {'ㄷ', 7},
            {'ㄹ', 8},{'ㄺ', 9},{'ㄻ', 10},{'ㄼ', 11},{'ㄽ', 12},{'ㄾ', 13},{'ㄿ', 14},{'ㅀ', 15},
            {'ㅁ', 16},
            {'ㅂ', 17},{'ㅄ', 18},
            {'ㅅ', 19},{'ㅆ', 20},
            {'ㅇ', 21},
            {'ㅈ', 22},
            {'ㅊ', 23},
            {'ㅋ', 24},
            {'ㅌ', 25},
            {'ㅍ', 26},
            {'ㅎ', 27}, 
            };
        }
    }

    /// <summary>
    /// Draws the serialized text once the component starts, then applies color to an existing
    /// renderer's material.
    /// </summary>
    void Start()
    {
        Text = text;

        MeshRenderer mr = GetComponent<MeshRenderer>();

        if (mr != null)
        {
            mr.sharedMaterial.color = color;
        }
    }

    /// <summary>
    /// Rebuilds only when the text field differs from the last rendered string, which catches
    /// assignments made to the field instead of to Text.
    /// </summary>
    void Update()
    {
        if (text != previousText)
        {
            Text = text;
        }
    }

    /// <summary>
    /// Rebuilds the whole mesh for p_string, with every glyph a 12 by 12 quad at vBase and its row
    /// taken from lineCount inside MakeVertices. Atlas cells are 12 pixels square in 21 columns,
    /// and index i maps to column i % 21 and row i / 21 counted from the top. The second block is
    /// offset by 21 columns plus 4 pixels, so its column c starts at pixel 256 + 12c.
    /// </summary>
    void UpdateString(string p_string)
    {
        Vector3 t_curr_pos = transform.position;
        // Floors each world coordinate when autoRefresh is set so glyph edges fall on whole units;
        // for example, (3.7, -1.2, 0) becomes (3, -2, 0).
        if (autoRefresh) transform.position = new Vector3(Mathf.FloorToInt(t_curr_pos.x), Mathf.FloorToInt(t_curr_pos.y), Mathf.FloorToInt(t_curr_pos.z));

        KSSM[] hangeulcodes = HangulCodeConvert(p_string);
        // GetWidth reads kssmCodes, so this assignment must come before the widths are measured
        // below.
        kssmCodes = hangeulcodes;

        List<Vector3> t_vertices = new List<Vector3>();
        List<Vector2> t_UV2 = new List<Vector2>();
        List<int> t_triangles = new List<int>();

        int stringCount = hangeulcodes.Length;
        // Holds one width per line and is never empty, so charWidth[0] is valid even for an empty
        // string.
        List<int> charWidth = GetWidth();

        int vertexNumber = 0;

        // Reset because MakeVertices places each quad on row lineCount.
        lineCount = 0;

        Vector2 vBase = Vector2.zero;

        switch (fontAlign)
        {
            case FontAlign.Center: vBase = new Vector2((int)((-charWidth[lineCount] / 2f) - 1), 0); break;
            case FontAlign.Left: vBase = new Vector2(0, 0); break;
            case FontAlign.Right: vBase = new Vector2((int)(-charWidth[lineCount] - 1f), 0); break;
        }

        // With 3 lines and lineSpacing 2, Center gives (int)(13 * 3 / 2) = 19 and Bottom gives
        // (int)(15 * 3) + 0.5 = 45.5; MakeVertices adds this offset to every row.
        switch (verticalFontAlign)
        {
            case VerticalFontAlign.Center: vBase.y = (int)(((12 + lineSpacing * 0.5f) * charWidth.Count) / 2f); break;
            case VerticalFontAlign.Top: vBase.y = 0.5f; break;
            case VerticalFontAlign.Bottom: vBase.y = (int)((13 + lineSpacing) * charWidth.Count) + 0.5f; break;
        }

        for (int i = 0; i < stringCount; ++i)
        {
            bool t_NewLine = false;

            // MessageType 0 is Hangul, either a precomposed syllable or a standalone jamo whose
            // absent positions hold 255.
            if (hangeulcodes[i].MessageType == (byte)0)
            {
                // Covers no final consonant (0) or a standalone jamo (255), so at most an initial
                // and a medial glyph are drawn.
                if (hangeulcodes[i].jongseong == 0 || hangeulcodes[i].jongseong == 255)
                {
                    if (hangeulcodes[i].cho_seong != 255)
                    {
                        if (hangeulcodes[i].jungseong != 255)
                        {
                            // Initial glyph: its base offset plus a variant picked from
                            // initialGlyphs by all three positions of the syllable.
                            MakeVertices(t_vertices, t_UV2, t_triangles, vBase,
                                new Vector2((initialOffsets[hangeulcodes[i].cho_seong] + initialGlyphs[hangeulcodes[i].cho_seong, hangeulcodes[i].jungseong, hangeulcodes[i].jongseong]) % 21 * 12 / textureWidth,
                                1.0f - ((initialOffsets[hangeulcodes[i].cho_seong] + initialGlyphs[hangeulcodes[i].cho_seong, hangeulcodes[i].jungseong, hangeulcodes[i].jongseong]) / 21 + 1) * 12 / textureHeight),
                                new Vector2(((initialOffsets[hangeulcodes[i].cho_seong] + initialGlyphs[hangeulcodes[i].cho_seong, hangeulcodes[i].jungseong, hangeulcodes[i].jongseong]) % 21 + 1) * 12 / textureWidth,
                                1.0f - (initialOffsets[hangeulcodes[i].cho_seong] + initialGlyphs[hangeulcodes[i].cho_seong, hangeulcodes[i].jungseong, hangeulcodes[i].jongseong]) / 21 * 12 / textureHeight), ref vertexNumber);

                            // Medial glyph: its offset plus a variant picked by final and initial.
                            // Values above 441 lie in the second atlas block; for example, 450
                            // becomes 9, column 9, row 0, spanning pixels 364 to 376.
                            int jungseongIndex = medialOffsets[hangeulcodes[i].jungseong] + medialGlyphs[hangeulcodes[i].jungseong, hangeulcodes[i].jongseong, hangeulcodes[i].cho_seong];

                            Vector2 v1, v2;

                            if (jungseongIndex > 441)
                            {
                                jungseongIndex = jungseongIndex - 441;

                                int x = jungseongIndex % 21;
                                int y = jungseongIndex / 21;

                                v1.x = ((x + 21) * 12f + 4f) / textureWidth;
                                v1.y = 1.0f - (y + 1) * 12 / textureHeight;

                                v2.x = ((x + 22) * 12f + 4f) / textureWidth;
                                v2.y = 1.0f - (y) * 12 / textureHeight;
                            }
                            else
                            {
                                int x = jungseongIndex % 21;
                                int y = jungseongIndex / 21;

                                v1.x = x * 12 / textureWidth;
                                v1.y = 1.0f - (y + 1) * 12 / textureHeight;

                                v2.x = (x + 1) * 12 / textureWidth;
                                v2.y = 1.0f - (y) * 12 / textureHeight;
                            }

                            MakeVertices(t_vertices, t_UV2, t_triangles, vBase, v1, v2, ref vertexNumber);
                        }
                        else
                        {
                            // Standalone consonant: only the base initial glyph is drawn, with no
                            // variant lookup because there is no vowel.
                            MakeVertices(t_vertices, t_UV2, t_triangles, vBase,
                                new Vector2(initialOffsets[hangeulcodes[i].cho_seong] % 21 * 12 / textureWidth,
                                1.0f - (initialOffsets[hangeulcodes[i].cho_seong] / 21 + 1) * 12 / textureHeight),
                                new Vector2((initialOffsets[hangeulcodes[i].cho_seong] % 21 + 1) * 12 / textureWidth,
                            1.0f - initialOffsets[hangeulcodes[i].cho_seong] / 21 * 12 / textureHeight), ref vertexNumber);
                        }
                    }
                    else
                    {
                        // Standalone vowel: only the base medial glyph is drawn.
                        int jungseongIndex = medialOffsets[hangeulcodes[i].jungseong];

                        Vector2 v1, v2;

                        if (jungseongIndex > 441)
                        {
                            jungseongIndex = jungseongIndex - 441;

                            int x = jungseongIndex % 21;
                            int y = jungseongIndex / 21;

                            v1.x = ((x + 21) * 12f + 4f) / textureWidth;
                            v1.y = 1.0f - (y + 1) * 12 / textureHeight;

                            v2.x = ((x + 22) * 12f + 4f) / textureWidth;
                            v2.y = 1.0f - (y) * 12 / textureHeight;
                        }
                        else
                        {
                            int x = jungseongIndex % 21;
                            int y = jungseongIndex / 21;

                            v1.x = x * 12 / textureWidth;
                            v1.y = 1.0f - (y + 1) * 12 / textureHeight;

                            v2.x = (x + 1) * 12 / textureWidth;
                            v2.y = 1.0f - (y) * 12 / textureHeight;
                        }
                        MakeVertices(t_vertices, t_UV2, t_triangles, vBase, v1, v2, ref vertexNumber);
                    }
                }
                else
                {
                    // Syllable with a final: the initial, medial and final quads are stacked on
                    // the same cell.
                    MakeVertices(t_vertices, t_UV2, t_triangles, vBase,
                new Vector2((initialOffsets[hangeulcodes[i].cho_seong] + initialGlyphs[hangeulcodes[i].cho_seong, hangeulcodes[i].jungseong, hangeulcodes[i].jongseong]) % 21 * 12 / textureWidth,
                1.0f - ((initialOffsets[hangeulcodes[i].cho_seong] + initialGlyphs[hangeulcodes[i].cho_seong, hangeulcodes[i].jungseong, hangeulcodes[i].jongseong]) / 21 + 1) * 12 / textureHeight),
                new Vector2(((initialOffsets[hangeulcodes[i].cho_seong] + initialGlyphs[hangeulcodes[i].cho_seong, hangeulcodes[i].jungseong, hangeulcodes[i].jongseong]) % 21 + 1) * 12 / textureWidth,
                1.0f - (initialOffsets[hangeulcodes[i].cho_seong] + initialGlyphs[hangeulcodes[i].cho_seong, hangeulcodes[i].jungseong, hangeulcodes[i].jongseong]) / 21 * 12 / textureHeight), ref vertexNumber);

                    int choseongIndex;
                    int jungseongIndex = medialOffsets[hangeulcodes[i].jungseong] + medialGlyphs[hangeulcodes[i].jungseong, hangeulcodes[i].jongseong, hangeulcodes[i].cho_seong];

                    Vector2 v1, v2;

                    if (jungseongIndex > 441)
                    {
                        jungseongIndex = jungseongIndex - 441;

                        int x = jungseongIndex % 21;
                        int y = jungseongIndex / 21;

                        v1.x = ((x + 21) * 12f + 4f) / textureWidth;
                        v1.y = 1.0f - (y + 1) * 12 / textureHeight;

                        v2.x = ((x + 22) * 12f + 4f) / textureWidth;
                        v2.y = 1.0f - (y) * 12 / textureHeight;
                    }
                    else
                    {
                        int x = jungseongIndex % 21;
                        int y = jungseongIndex / 21;

                        v1.x = x * 12 / textureWidth;
                        v1.y = 1.0f - (y + 1) * 12 / textureHeight;

                        v2.x = (x + 1) * 12 / textureWidth;
                        v2.y = 1.0f - (y) * 12 / textureHeight;
                    }

                    MakeVertices(t_vertices, t_UV2, t_triangles, vBase, v1, v2, ref vertexNumber);


                    // Final glyph indices are always treated as second-block indices, so 441 is
                    // subtracted unconditionally.
                    int index = finalOffsets[hangeulcodes[i].jongseong] + finalGlyphs[hangeulcodes[i].jongseong, hangeulcodes[i].jungseong, hangeulcodes[i].cho_seong];

                    choseongIndex = index - 441;

                    v1.x = ((choseongIndex % 21 + 21) * 12f + 4f) / textureWidth;
                    v1.y = 1.0f - (choseongIndex / 21 + 1) * 12 / textureHeight;

                    v2.x = ((choseongIndex % 21 + 22) * 12f + 4f) / textureWidth;
                    v2.y = 1.0f - (choseongIndex / 21) * 12 / textureHeight;

                    MakeVertices(t_vertices, t_UV2, t_triangles, vBase, v1, v2, ref vertexNumber);
                }

                // Every Hangul character, whether drawn with one, two or three quads, advances a
                // full 12-unit cell.
                vBase.x += 12;

                textWidth += 12;
            }
            else
            {
                // Non-Hangul codes from symbolMap. Each range's advance matches the one in
                // GetWidth, which the wrap test below depends on.
                byte specialCode = hangeulcodes[i].MessageType;

                if (specialCode == 2)
                {
                    // A line with glyphs has already advanced on reaching its width; an empty one
                    // (at the start or after another break) has not.
                    if (i > 0 && hangeulcodes[i - 1].MessageType != 2)
                        --lineCount;
                    t_NewLine = true;
                }
                else if (3 <= specialCode && specialCode <= 12)
                {
                    // Digits use second-block indices 310 to 319 and advance 7; '5' is code 8,
                    // index 315, column 0, row 15, at pixels 256 to 268.
                    int index = 310 + (specialCode - 3);
                    int xi = index % 21;
                    int yi = index / 21;

                    Vector2 v1, v2;

                    v1.x = ((xi + 21) * 12f + 4f) / textureWidth;
                    v1.y = 1.0f - (yi + 1) * 12 / textureHeight;

                    v2.x = ((xi + 22) * 12f + 4f) / textureWidth;
                    v2.y = 1.0f - (yi) * 12 / textureHeight;

                    MakeVertices(t_vertices, t_UV2, t_triangles, vBase, v1, v2, ref vertexNumber);

                    vBase.x += 7;

                    textWidth += 7;
                }
                else if (13 <= specialCode && specialCode <= 38)
                {
                    // Lowercase letters use indices 346 to 371, each advancing by its initialTable
                    // entry.
                    int index = 346 + (specialCode - 13);
                    int xi = index % 21;
                    int yi = index / 21;

                    Vector2 v1, v2;

                    v1.x = ((xi + 21) * 12f + 4) / textureWidth;
                    v1.y = 1.0f - (yi + 1) * 12 / textureHeight;

                    v2.x = ((xi + 22) * 12f + 4) / textureWidth;
                    v2.y = 1.0f - (yi) * 12 / textureHeight;

                    MakeVertices(t_vertices, t_UV2, t_triangles, vBase, v1, v2, ref vertexNumber);

                    vBase.x += initialTable[specialCode - 13];
                    textWidth += initialTable[specialCode - 13];
                }
                else if (39 <= specialCode && specialCode <= 64)
                {
                    // Uppercase letters use indices 320 to 345 and advance by their medialTable
                    // width plus 1.
                    int index = 320 + (specialCode - 39);
                    int xi = index % 21;
                    int yi = index / 21;

                    Vector2 v1, v2;

                    v1.x = ((xi + 21) * 12f + 4f) / textureWidth;
                    v1.y = 1.0f - (yi + 1) * 12 / textureHeight;

                    v2.x = ((xi + 22) * 12f + 4f) / textureWidth;
                    v2.y = 1.0f - (yi) * 12 / textureHeight;

                    MakeVertices(t_vertices, t_UV2, t_triangles, vBase, v1, v2, ref vertexNumber);

                    vBase.x += medialTable[specialCode - 39] + 1;
                    textWidth += medialTable[specialCode - 39] + 1;
                }
                else if (65 <= specialCode && specialCode <= 105)
                {
                    // '!' (65) maps to 372 and '?' (105) to 373, while the others start at 374, so
                    // '#' (66) is 374 and '♪' (104) is 412.
                    int index;

                    if (specialCode == 65)
                    {
                        index = 372;
                    }
                    else if (specialCode == 105)
                    {
                        index = 373;
                    }
                    else
                    {
                        index = 372 + (specialCode - 64);
                    }

                    int xi = index % 21;
                    int yi = index / 21;

                    Vector2 v1, v2;

                    v1.x = ((xi + 21) * 12f + 4f) / textureWidth;
                    v1.y = 1.0f - (yi + 1) * 12 / textureHeight;

                    v2.x = ((xi + 22) * 12f + 4f) / textureWidth;
                    v2.y = 1.0f - (yi) * 12 / textureHeight;

                    MakeVertices(t_vertices, t_UV2, t_triangles, vBase, v1, v2, ref vertexNumber);

                    vBase.x += finalTable[specialCode - 65];
                    textWidth += finalTable[specialCode - 65];
                }
                else
                {
                    // Code 1, which is a space or any unmapped character, draws nothing and
                    // advances 3.
                    vBase.x += 3f;
                    textWidth += 3f;
                }
            }


            // A line ends once its drawn width reaches the width GetWidth measured for it, or at
            // an explicit break; the next line's x is then re-derived from its own width and the
            // alignment.
            if (textWidth >= charWidth[lineCount] || t_NewLine)
            {
                textWidth = 0;

                // The last line never advances, so lineCount stays a valid index into charWidth.
                if (charWidth.Count - 1 != lineCount)
                {
                    ++lineCount;

                    switch (fontAlign)
                    {
                        case FontAlign.Center: vBase.x = -charWidth[lineCount] * 0.5f; break;
                        case FontAlign.Left: vBase.x = 0; break;
                        case FontAlign.Right: vBase.x = -charWidth[lineCount]; break;
                    }

                }
            }
        }

        // The MeshFilter and its mesh are reused across rebuilds rather than replaced.
        MeshFilter t_mf = gameObject.GetComponent<MeshFilter>();

        if (t_mf == null)
        {
            t_mf = gameObject.AddComponent<MeshFilter>();
        }

        if (t_mf.sharedMesh != null)
        {
            // Clearing first lets a shorter vertex array be assigned without the old triangle
            // indices pointing past it.
            t_mf.sharedMesh.Clear();
        }
        else
        {
            t_mf.sharedMesh = new Mesh();
        }


        // Vertices are set before triangles because Unity checks triangle indices against the
        // current vertex count.
        t_mf.sharedMesh.vertices = t_vertices.ToArray();
        t_mf.sharedMesh.uv = t_UV2.ToArray();
        t_mf.sharedMesh.triangles = t_triangles.ToArray();

        MeshRenderer t_mr = gameObject.GetComponent<MeshRenderer>();
        if (t_mr == null)
        {
            t_mr = gameObject.AddComponent<MeshRenderer>();
            // A newly added renderer gets its own copy of material, so tinting it leaves the
            // source material unchanged.
            t_mr.sharedMaterial = new Material(material);
            t_mr.sharedMaterial.color = color;
        }
        else
        {
            if (t_mr.sharedMaterial == null) t_mr.sharedMaterial = new Material(material);
            t_mr.sharedMaterial.color = color;
        }

        // The font atlas is loaded from Resources only when the material has no texture, and the
        // offset is reset so UVs map straight onto atlas cells.
        if (t_mr.sharedMaterial.mainTexture == null) t_mr.sharedMaterial.mainTexture = (Texture)Resources.Load("Resource Pack/Font/gulim_12pt");
        t_mr.sharedMaterial.mainTextureOffset = new Vector2(0, 0);
    }

    void MakeVertices(List<Vector3> t_vertices, List<Vector2> t_UV2, List<int> t_triangles, Vector2 vBase, Vector2 v1, Vector2 v2, ref int vertexNumber)
    {
        t_vertices.Add(new Vector3(vBase.x, -(13 + lineSpacing) * lineCount + vBase.y + 0.5f, 0));
        t_vertices.Add(new Vector3(vBase.x + 12, -(13 + lineSpacing) * lineCount + vBase.y + 0.5f, 0));
        t_vertices.Add(new Vector3(vBase.x, -12 - (13 + lineSpacing) * lineCount + vBase.y + 0.5f, 0));
        t_vertices.Add(new Vector3(vBase.x + 12, -12 - (13 + lineSpacing) * lineCount + vBase.y + 0.5f, 0));

        t_UV2.Add(new Vector2(v1.x, v2.y));
        t_UV2.Add(new Vector2(v2.x, v2.y));
        t_UV2.Add(new Vector2(v1.x, v1.y));
        t_UV2.Add(new Vector2(v2.x, v1.y));

        t_triangles.Add(vertexNumber + 0);
        t_triangles.Add(vertexNumber + 1);
        t_triangles.Add(vertexNumber + 2);

        t_triangles.Add(vertexNumber + 2);
        t_triangles.Add(vertexNumber + 1);
        t_triangles.Add(vertexNumber + 3);

        vertexNumber += 4;
    }

    /// <summary>
    /// Returns the width of each line of kssmCodes using the same advances as UpdateString, giving
    /// one entry per rendered line. A newline closes the current line. When a character pushes the
    /// sum past maxLength, the line closes without it and that character opens the next line,
    /// unless it is the last character, which stays. With maxLength 30, three syllables give [36]
    /// and four give [24, 24].
    /// </summary>
    public List<int> GetWidth()
    {
        List<int> ret = new List<int>();

        if (kssmCodes == null)
        {
            // Before any conversion, the text is treated as a single zero-width line.
            ret.Add(0);
            return ret;
        }

        int sum = 0;

        int length = kssmCodes.Length;

        for (int i = 0; i < length; ++i)
        {
            int v = 0;
            if (kssmCodes[i].MessageType == 0)
            {
                sum += 12;
                v = 12;
            }
            else
            {
                byte specialCode = kssmCodes[i].MessageType;

                // newLine
                if (specialCode == 2)
                {
                    // v is still 0 here, so the full sum is recorded and the next line starts
                    // empty; continue skips the maxLength test for the break itself.
                    ret.Add(sum - v);
                    sum = v;
                    continue;
                }

                if (3 <= specialCode && specialCode <= 12)
                {
                    sum += 7;
                    v = 7;
                }
                else if (13 <= specialCode && specialCode <= 38)
                {
                    sum += initialTable[specialCode - 13];
                    v = initialTable[specialCode - 13];
                }
                else if (39 <= specialCode && specialCode <= 64)
                {
                    sum += medialTable[specialCode - 39] + 1;
                    v = medialTable[specialCode - 39] + 1;
                }
                else if (65 <= specialCode && specialCode <= 105)
                {
                    sum += finalTable[specialCode - 65];
                    v = finalTable[specialCode - 65];
                }
                else
                {
                    sum += 3;
                    v = 3;
                }
            }

            if (sum > maxLength)
            {
                if (i == length - 1)
                {
                    ret.Add(sum);
                    sum = v;
                    return ret;
                }
                else
                {
                    ret.Add(sum - v);
                }
                sum = v;
            }

        }

        // Closes the last line, so an empty string yields a single 0.
        ret.Add(sum);

        return ret;
    }

    /// <summary>
    /// Produces one record per UTF-16 unit, so every array slot is filled. 44032 to 55203 is the
    /// precomposed syllable block U+AC00 to U+D7A3; anything else, including each half of a
    /// surrogate pair, goes through the table lookups.
    /// </summary>
    KSSM[] HangulCodeConvert(string str)
    {
        int CodeLength = str.Length;
        KSSM[] Code = new KSSM[CodeLength];

        int unicode = 0;

        for (int i = 0; i < CodeLength; ++i)
        {
            unicode = (int)str[i];

            if (unicode >= 44032 && unicode <= 55203)
            {
                Code[i] = UTF2KSSM((char)unicode);
            }
            else
            {
                Code[i] = UTF2KSSMSpecial((char)unicode);
            }
        }

        return Code;
    }

    /// <summary>
    /// Splits the offset s = code - 44032 into initial s / 588, medial s / 28 % 21 and final s %
    /// 28. For '한' (54620), s = 10588 gives initial 18, medial 0 and final 4.
    /// </summary>
    KSSM UTF2KSSM(char UTFcode)
    {
        return new KSSM(0,
                      (byte)(((UTFcode - 44032) / 28 / 21) % 19),
                      (byte)((UTFcode - 44032) / 28 % 21),
                      (byte)((UTFcode - 44032) % 28));
    }

    /// <summary>
    /// Consonants resolve through initialMap and vowels through medialMap, getting 255 in the
    /// positions they lack. Symbols carry their code as MessageType with zero positions, and
    /// unmapped characters become code 1.
    /// </summary>
    KSSM UTF2KSSMSpecial(char UTFcode)
    {
        byte temp;

        if (initialMap.TryGetValue(UTFcode, out temp))
        {
            return new KSSM(0, temp, 255, 255);
        }

        if (medialMap.TryGetValue(UTFcode, out temp))
        {
            return new KSSM(0, 255, temp, 255);
        }

        if (symbolMap.TryGetValue(UTFcode, out temp))
        {
            return new KSSM(temp, 0, 0, 0);
        }

        return new KSSM(1, 0, 0, 0);
    }

    /// <summary>
    /// Per-character record: MessageType 0 marks Hangul with its three position indices, using 255
    /// for an absent one. Any other MessageType is a symbolMap code, and the positions are not read
    /// for it.
    /// </summary>
    private class KSSM
    {
        public KSSM(byte t_mt, byte cho, byte jung, byte jong)
        {
            MessageType = t_mt;
            cho_seong = cho;
            jungseong = jung;
            jongseong = jong;
        }
        public byte MessageType = 0;
        public byte cho_seong = 0;
        public byte jungseong = 0;
        public byte jongseong = 0;
    }
}
