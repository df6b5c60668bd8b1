/*
 * A clickable screen sprite that can carry a centered text label and shows frame 0 normally and
 * frame 1 while it is held down. The label font is created on the first SetText and parented to
 * the button. It is re-centered whenever the text or the position changes. MyUpdate drives the
 * highlight state from the left mouse button.
 */
using UnityEngine;

public class Button : ScreenSprite
{
    const float FONT_SIZE = 1f;
    FontBasic font;
    bool flagBtnHighlighted = false;

    public Button()
    {

    }

    static int[] STATE_DEFAULT = { 0 };

    static int[] STATE_HIGHLIGHTED = { 1 };

    public void SetText(string label)
    {
        if (font == null)
        {
            // The font is made once and parented so it moves with the button; later calls only
            // change the text.
            font = mReg.factory.CreateScreenFont(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), FONT_SIZE);
            font.SetColorMaterial(GameConfiguration.COLOR_WHITE);
            font.transform.parent = myTransform;
            font.SetText(string.Empty);
        }

        font.SetText(label);

        SetFontPosition();
    }

    public string GetText()
    {
        if (font == null)
            return string.Empty; 

        return font.text;
    }

    public override void SetPosition(float x, float y, float z)
    {
        base.SetPosition(x, y, z);

        if (font != null)
            SetFontPosition();
    }
    
    public void SetColorMaterialFont1(int color)
    {
        if (font != null)
        font.SetColorMaterial(color);
    }

    void SetFontPosition()
    {
        // Centers the label at a fixed z of -2; a button at x 10 with width 100 and a label 40
        // wide puts the label at 10 + 60 / 2 = 40.
        font.SetPosition(GetX()+ (GetWidthInScreenSpace() - font.GetWidthInScreenSpace()) / 2, GetY()+ (GetHeightInScreenSpace() - font.GetHeightInScreenSpace()) / 2, -2f);
    }

    void SetStateDefault()
    {
        SetFrameSequence(STATE_DEFAULT);
    }

    void SetStateHighlighted()
    {
        SetFrameSequence(STATE_HIGHLIGHTED);
    }

    public bool IsHighlighted()
    {
        return this.flagBtnHighlighted;
    }

    public override void MyUpdate()
    {

        // Highlight starts only on the frame the press begins over an active button, and ends on
        // the first update where the button is no longer held, wherever the pointer is.
        if (Input.GetMouseButtonDown(0) && gameObject.activeInHierarchy && HitTest(Input.mousePosition) && flagBtnHighlighted == false)
        {
            flagBtnHighlighted = true;

            SetFrameSequence(STATE_HIGHLIGHTED);
        }
        else if ((flagBtnHighlighted == true) && (Input.GetMouseButton(0) == false))
        {
            flagBtnHighlighted = false;

            SetFrameSequence(STATE_DEFAULT);
        }
    }

    /// <summary>
    /// Shows the default frame when disabled but leaves flagBtnHighlighted as it is, so the next
    /// MyUpdate with the mouse released clears it.
    /// </summary>
    void OnDisable()
    {
        SetFrameSequence(STATE_DEFAULT);
    }

    public bool IsActive()
    {
        return gameObject.activeInHierarchy;
    }
}
