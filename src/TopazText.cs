/*
 * Draws a line of text as a row of child UI Image objects, one per character, each showing a
 * sprite from a sheet loaded from Resources. Refresh is the single redraw path: it destroys
 * earlier letter objects by name, loads the sheet if needed and, for the TOPAZ_36 type, calls
 * DrawTopaz36 with the serialized text, alignment, colour and scale fields. The TextLine and
 * TextColor setters store their value and then call Refresh, so every change rebuilds all letters.
 * MeasureTopaz32String uses the same width table and spacingSize to report a string's advance
 * without drawing it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

/// <summary>
/// ExecuteInEditMode lets Start and Refresh run in the editor as well as in play mode, so the text
/// is drawn while the scene is being edited.
/// </summary>
[ExecuteInEditMode]
public class TopazText : MonoBehaviour {

    /// <summary>
    /// Text that Refresh draws; each char is looked up in DrawTopaz36's table, and a null value
    /// throws at ToCharArray.
    /// </summary>
    public string textLine;

    /// <summary>
    /// Refresh has a drawing path only for TOPAZ_36; with TOPAZ_12 selected, Refresh clears the
    /// letters and draws nothing.
    /// </summary>
    public enum TopazType
    {
        TOPAZ_12,
        TOPAZ_36,
    };


    public TopazType topazType;

    /// <summary>
    /// When true, DrawTopaz36 starts at the point that centres the summed advances between 0 and
    /// 640 instead of at the left edge.
    /// </summary>
    public bool centered;

    /// <summary>
    /// Draws the characters in reverse order, each placed to the left of the one before, starting
    /// from the left bound or from the centred start.
    /// </summary>
    public bool rightAligned;

    /// <summary>
    /// Each letter Image takes its tint from this field.
    /// </summary>
    public Color color;
    /// <summary>
    /// Uniform localScale given to every letter object; it does not change the advance between
    /// letters.
    /// </summary>
    public float size;
    /// <summary>
    /// Multiplier on each glyph's advance (glyph width plus 11), truncated to int after
    /// multiplying; for example, 1.5 turns 'A' from 27 into 40.
    /// </summary>
    public float spacingSize;

    /// <summary>
    /// Sprite sheet indexed as row*6+column; it must hold at least 62 sprites, because the highest
    /// indices used are 59 for '4', 60 for '!' and 61 for space and unknown characters.
    /// </summary>
    Sprite[] topaz36;

	// Use this for initialization
	void Start ()
    {
        // LoadAll returns the sprites under Resources/Topaz/topaz36, and DrawTopaz36 depends on
        // their order matching its row-and-column table.
        topaz36 = Resources.LoadAll<Sprite>("Topaz/topaz36");
        // Refresh removes letters saved with the scene in edit mode before drawing.
        Refresh();
    }


    // Update is called once per frame
    void Update ()
    {
	}

    /// <summary>
    /// Builds one child Image per character in two passes. The first pass maps each char to a sheet
    /// cell and an advance; the second creates and positions the objects. y is the local vertical
    /// position of every letter, and maxX only matters when centred. Letters are added on top of
    /// any existing ones, so callers clear old letters first, as Refresh does.
    /// </summary>
    public void DrawTopaz36(string text, int minX, int maxX, int y, Color color, bool centered, bool rAligned)
    {
        int xCoordinate = minX;
        // Fixed gap added to every glyph's width before spacingSize is applied, so even '.' (width
        // 0) advances by 11 at spacing 1.
        int spaceSize   = 11;
        char[] charList = text.ToCharArray();
        int[] widthList = new int[charList.Count()];
        Sprite[] spriteList = new Sprite[charList.Count()];
        int spriteVar = 0;
        int spriteHor = 0;
        int width = 0;
        bool unknown = false;

        for (int i = 0; i < charList.Count(); i++)
        {
            // Each case sets the sheet row (spriteHor), the column (spriteVar) and the glyph
            // width. Rows hold six cells, so 'G' at row 1, column 0 directly follows 'F' at row 0,
            // column 5.
            switch (charList[i])
            {
                case 'A':
                    spriteHor = 0;
                    spriteVar = 0;
                    width = 16;
                    break;
                case 'B':
                    spriteHor = 0;
                    spriteVar = 1;
                    width = 16;
                    break;
                case 'C':
                    spriteHor = 0;
                    spriteVar = 2;
                    width = 16;
                    break;
                case 'D':
                    spriteHor = 0;
                    spriteVar = 3;
                    width = 16;
                    break;
                case 'E':
                    spriteHor = 0;
                    spriteVar = 4;
                    width = 16;
                    break;
                case 'F':
                    spriteHor = 0;
                    spriteVar = 5;
                    width = 16;
                    break;
                // '!' and space sit outside the six-column grid. They use row 0 with columns 60
                // and 61, which resolve straight to sheet indices 60 and 61.
                case '!':
                    spriteHor = 0;
                    spriteVar = 60;
                    width = 10;
                    break;
                case 'G':
                    spriteHor = 1;
                    spriteVar = 0;
                    width = 16;
                    break;
                case 'H':
                    spriteHor = 1;
                    spriteVar = 1;
                    width = 16;
                    break;
                case 'I':
                    spriteHor = 1;
                    spriteVar = 2;
                    width = 8;
                    break;
                case 'J':
                    spriteHor = 1;
                    spriteVar = 3;
                    width = 16;
                    break;
                case 'K':
                    spriteHor = 1;
                    spriteVar = 4;
                    width = 20;
                    break;
                case 'L':
                    spriteHor = 1;
                    spriteVar = 5;
                    width = 16;
                    break;
                case 'M':
                    spriteHor = 2;
                    spriteVar = 0;
                    width = 20;
                    break;
                case 'N':
                    spriteHor = 2;
                    spriteVar = 1;
                    width = 20;
                    break;
                case 'O':
                    spriteHor = 2;
                    spriteVar = 2;
                    width = 16;
                    break;
                case 'P':
                    spriteHor = 2;
                    spriteVar = 3;
                    width = 16;
                    break;
                case 'Q':
                    spriteHor = 2;
                    spriteVar = 4;
                    width = 20;
                    break;
                case 'R':
                    spriteHor = 2;
                    spriteVar = 5;
                    width = 16;
                    break;
                case 'S':
                    spriteHor = 3;
                    spriteVar = 0;
                    width = 16;
                    break;
                case 'T':
                    spriteHor = 3;
                    spriteVar = 1;
                    width = 16;
                    break;
                case 'U':
                    spriteHor = 3;
                    spriteVar = 2;
                    width = 16;
                    break;
                case 'V':
                    spriteHor = 3;
                    spriteVar = 3;
                    width = 16;
                    break;
                case 'W':
                    spriteHor = 3;
                    spriteVar = 4;
                    width = 20;
                    break;
                case 'X':
                    spriteHor = 3;
                    spriteVar = 5;
                    width = 24;
                    break;
                case 'Y':
                    spriteHor = 4;
                    spriteVar = 0;
                    width = 24;
                    break;
                case 'Z':
                    spriteHor = 4;
                    spriteVar = 1;
                    width = 20;
                    break;
                case 'a':
                    spriteHor = 4;
                    spriteVar = 2;
                    width = 16;
                    // In right-aligned mode, 'a' and 'i' get different widths (4 and 6), which
                    // changes the gap beside them; MeasureTopaz32String always uses 16 and 4.
                    if (rAligned)
                    {
                        width = 4;
                    }
                    break;
                case 'b':
                    spriteHor = 4;
                    spriteVar = 3;
                    width = 16;
                    break;
                case 'c':
                    spriteHor = 4;
                    spriteVar = 4;
                    width = 12;
                    break;
                case 'd':
                    spriteHor = 4;
                    spriteVar = 5;
                    width = 16;
                    break;
                case 'e':
                    spriteHor = 5;
                    spriteVar = 0;
                    width = 16;
                    break;
                case 'f':
                    spriteHor = 5;
                    spriteVar = 1;
                    width = 12;
                    break;
                case 'g':
                    spriteHor = 5;
                    spriteVar = 2;
                    width = 16;
                    break;
                case 'h':
                    spriteHor = 5;
                    spriteVar = 3;
                    width = 16;
                    break;
                case 'i':
                    spriteHor = 5;
                    spriteVar = 4;
                    width = 4;
                    if (rAligned)
                    {
                        width = 6;
                    }
                    break;
                case 'j':
                    spriteHor = 5;
                    spriteVar = 5;
                    width = 12;
                    break;
                case 'k':
                    spriteHor = 6;
                    spriteVar = 0;
                    width = 16;
                    break;
                case 'l':
                    spriteHor = 6;
                    spriteVar = 1;
                    width = 4;
                    break;
                case 'm':
                    spriteHor = 6;
                    spriteVar = 2;
                    width = 20;
                    break;
                case 'n':
                    spriteHor = 6;
                    spriteVar = 3;
                    width = 16;
                    break;
                case 'o':
                    spriteHor = 6;
                    spriteVar = 4;
                    width = 16;
                    break;
                case 'p':
                    spriteHor = 6;
                    spriteVar = 5;
                    width = 16;
                    break;
                case 'q':
                    spriteHor = 7;
                    spriteVar = 0;
                    width = 16;
                    break;
                case 'r':
                    spriteHor = 7;
                    spriteVar = 1;
                    width = 16;
                    break;
                case 's':
                    spriteHor = 7;
                    spriteVar = 2;
                    width = 16;
                    break;
                case 't':
                    spriteHor = 7;
                    spriteVar = 3;
                    width = 12;
                    break;
                case 'u':
                    spriteHor = 7;
                    spriteVar = 4;
                    width = 16;
                    break;
                case 'v':
                    spriteHor = 7;
                    spriteVar = 5;
                    width = 16;
                    break;
                case 'w':
                    spriteHor = 8;
                    spriteVar = 0;
                    width = 20;
                    break;
                case 'x':
                    spriteHor = 8;
                    spriteVar = 1;
                    width = 20;
                    break;
                case 'y':
                    spriteHor = 8;
                    spriteVar = 2;
                    width = 16;
                    break;
                case 'z':
                    spriteHor = 8;
                    spriteVar = 3;
                    width = 16;
                    break;
                case '-':
                    spriteHor = 8;
                    spriteVar = 4;
                    width = 16;
                    break;
                case '.':
                    spriteHor = 8;
                    spriteVar = 5;
                    width = 0;
                    break;
                // 'ñ' and 'ª' have their own cells between the digits, so only the digits 1 to 4
                // are drawable; any other digit falls to the default case.
                case 'ñ':
                    spriteHor = 9;
                    spriteVar = 0;
                    width = 20;
                    break;
                case '1':
                    spriteHor = 9;
                    spriteVar = 1;
                    width = 18;
                    break;
                case '2':
                    spriteHor = 9;
                    spriteVar = 2;
                    width = 18;
                    break;
                case 'ª':
                    spriteHor = 9;
                    spriteVar = 3;
                    width = 5;
                    break;
                case '3':
                    spriteHor = 9;
                    spriteVar = 4;
                    width = 18;
                    break;
                case '4':
                    spriteHor = 9;
                    spriteVar = 5;
                    width = 22;
                    break;
                case ' ':
                    spriteHor = 0;
                    spriteVar = 61;
                    width = 5;
                    break;
                // Any unlisted character draws the same cell and width as a space, so unsupported
                // text shows as blank gaps rather than failing.
                default:
                    unknown = true;
                    spriteHor = 0;
                    spriteVar = 61;
                    width = 5;
                    break;
            }

            // The advance is truncated after scaling: for 'I', spacingSize 1 gives (11+8)*1 = 19,
            // and 0.5 gives 9.
            widthList[i] = (int)((spaceSize + width) * spacingSize);

            // For example, 'K' at row 1, column 4 maps to 1*6+4 = 10, and 'z' at row 8, column 3
            // maps to 51.
            int spriteIndex = spriteHor * 6 + spriteVar;

            // Indexing throws IndexOutOfRangeException if the loaded sheet has fewer sprites than
            // the computed index.
            spriteList[i] = topaz36[spriteIndex];
        }

       

       

        // Figure out starting point 
        if (!centered)
        {
            // Unless centred, both left-aligned and right-aligned text start at minX.
            xCoordinate = minX;
        }
        else
        {

            // Uses integer division: for minX 0, maxX 640 and summed advances of 270, the start is
            // (640-270+0)/2 = 185, so the run spans 185 to 455. With empty text the start is 320.
            xCoordinate = (maxX - widthList.Sum() + minX) / 2;

        }

        
        for (int i = 0; i < charList.Count(); i++)
        {
            // The name must stay "LetterObj", because Refresh finds the letters to destroy by this
            // exact name.
            GameObject go = new GameObject("LetterObj");
            // Parenting makes localPosition relative to this object's transform, so the letters
            // move with it.
            go.transform.SetParent(this.transform);
            Image iconImage = go.AddComponent<Image>();
            if (!rAligned)
            {
                iconImage.sprite = spriteList[i];
                iconImage.color = this.color;
                // Each letter is placed at its own start, then x advances by that letter's width;
                // for "AB" at spacing 1 and minX 0, A sits at 0 and B at 27.
                iconImage.rectTransform.localPosition = new Vector2(xCoordinate, y);
                iconImage.rectTransform.localScale = new Vector2(size, size);
                xCoordinate += widthList[i];
            }
            else
            {
                // Walks the characters from last to first, so the final character is placed at the
                // starting x and earlier ones go leftwards.
                iconImage.sprite = spriteList[charList.Count() - 1 - i];
                iconImage.color = this.color;
                iconImage.rectTransform.localPosition = new Vector2(xCoordinate, y);
                iconImage.rectTransform.localScale = new Vector2(size, size);
                // Steps left by the width of the character drawn next (index count-2-i), not the
                // one just drawn. For "ab" from x 0, 'b' sits at 0 and 'a' at minus the advance of
                // 'a'. The last pass skips this step so it never reads index -1.
                if (i < charList.Count() - 1)
                    xCoordinate -= widthList[charList.Count() - 2 - i];
            }
        }
    }

    /// <summary>
    /// Returns the summed advance of a string in the same units DrawTopaz36 uses, applying
    /// spacingSize and the same fixed gap of 11, without the right-aligned width changes. Empty
    /// text returns 0, and null text throws at ToCharArray.
    /// </summary>
    public int MeasureTopaz32String(string text, float size)
    {
        int spaceSize = 11;
        char[] charList = text.ToCharArray();
        int[] widthList = new int[charList.Count()];
        int width = 0;

        for (int i = 0; i < charList.Count(); i++)
        {
            switch (charList[i])
            {
                case 'A':
                    width = 16;
                    break;
                case 'B':
                    width = 16;
                    break;
                case 'C':
                    width = 16;
                    break;
                case 'D':
                    width = 16;
                    break;
                case 'E':
                    width = 16;
                    break;
                case 'F':
                    width = 16;
                    break;
                case '!':
                    width = 10;
                    break;
                case 'G':
                    width = 16;
                    break;
                case 'H':
                    width = 16;
                    break;
                case 'I':
                    width = 8;
                    break;
                case 'J':
                    width = 16;
                    break;
                case 'K':
                    width = 20;
                    break;
                case 'L':
                    width = 16;
                    break;
                case 'M':
                    width = 20;
                    break;
                case 'N':
                    width = 20;
                    break;
                case 'O':
                    width = 16;
                    break;
                case 'P':
                    width = 16;
                    break;
                case 'Q':
                    width = 20;
                    break;
                case 'R':
                    width = 16;
                    break;
                case 'S':
                    width = 16;
                    break;
                case 'T':
                    width = 16;
                    break;
                case 'U':
                    width = 16;
                    break;
                case 'V':
                    width = 16;
                    break;
                case 'W':
                    width = 20;
                    break;
                case 'X':
                    width = 24;
                    break;
                case 'Y':
                    width = 24;
                    break;
                case 'Z':
                    width = 20;
                    break;
                case 'a':
                    width = 16;
                    break;
                case 'b':
                    width = 16;
                    break;
                case 'c':
                    width = 12;
                    break;
                case 'd':
                    width = 16;
                    break;
                case 'e':
                    width = 16;
                    break;
                case 'f':
                    width = 12;
                    break;
                case 'g':
                    width = 16;
                    break;
                case 'h':
                    width = 16;
                    break;
                case 'i':
                    width = 4;
                    break;
                case 'j':
                    width = 12;
                    break;
                case 'k':
                    width = 16;
                    break;
                case 'l':
                    width = 4;
                    break;
                case 'm':
                    width = 20;
                    break;
                case 'n':
                    width = 16;
                    break;
                case 'o':
                    width = 16;
                    break;
                case 'p':
                    width = 16;
                    break;
                case 'q':
                    width = 16;
                    break;
                case 'r':
                    width = 16;
                    break;
                case 's':
                    width = 16;
                    break;
                case 't':
                    width = 12;
                    break;
                case 'u':
                    width = 16;
                    break;
                case 'v':
                    width = 16;
                    break;
                case 'w':
                    width = 20;
                    break;
                case 'x':
                    width = 20;
                    break;
                case 'y':
                    width = 16;
                    break;
                case 'z':
                    width = 16;
                    break;
                case '-':
                    width = 16;
                    break;
                case '.':
                    width = 0;
                    break;
                case 'ñ':
                    width = 20;
                    break;
                case '1':
                    width = 18;
                    break;
                case '2':
                    width = 18;
                    break;
                case 'ª':
                    width = 5;
                    break;
                case '3':
                    width = 18;
                    break;
                case '4':
                    width = 22;
                    break;
                // Space and any other unlisted character count as width 5, matching DrawTopaz36's
                // space and default cases.
                default:
                    width = 5;
                    break;
            }

            widthList[i] = (int)((spaceSize + width) * spacingSize);
        }
        // This is the sum of the truncated per-character values, so for the same text it equals
        // widthList.Sum() in a non-right-aligned DrawTopaz36 call.
        return widthList.Sum();
    }

    /// <summary>
    /// Write-only; each assignment redraws at once, so setting the same text twice still rebuilds
    /// every letter.
    /// </summary>
    public string TextLine
    {
        set
        {
            textLine = value;
            Refresh();
        }
    }

    /// <summary>
    /// Write-only; it stores the tint and then redraws, because existing letter Images keep the
    /// colour they were created with.
    /// </summary>
    public Color TextColor
    {
        set
        {
            color = value;
            Refresh();
        }
    }


    /// <summary>
    /// Rebuilds the whole line: destroys the previous letter objects, makes sure the sheet is
    /// loaded and redraws from the current fields.
    /// </summary>
    public void Refresh()
    {
        // Collects this transform and all its descendants; only those named "LetterObj" are
        // removed, so other children remain.
        Transform[] children = this.GetComponentsInChildren<Transform>();

        for (int i = 0; i < children.Length; i++)
        {
            if(children[i].gameObject.name == "LetterObj")
            {
                children[i].GetComponent<Image>().sprite = null;
                // Destroy takes effect at the end of the current frame, so these objects still
                // exist while the new letters are created below.
                Destroy(children[i].gameObject);
            }
        }

        // Refresh can run through the setters before Start has loaded the sheet, so the sheet is
        // loaded on demand here.
        if(topaz36 == null)
        {
            topaz36 = Resources.LoadAll<Sprite>("Topaz/topaz36");
        }

        if (topazType == TopazType.TOPAZ_36)
        {
            // Uses fixed bounds: left edge 0, a centring width of 640 and a local vertical
            // position of 0.
            DrawTopaz36(textLine, 0, 640, 0, color, centered, rightAligned);
        }
    }
}
