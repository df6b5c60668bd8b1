/*
 * Shows a modal yes/no question and reports the answer as YES (1) or NO (-1) to a callback. Show
 * ignores calls while a question is open. Otherwise it saves the three input flags and the button
 * mode and clears them. InitElements stacks the text, title, middle and bottom bars, and sizes the
 * middle bar to fit the text plus one button row. Update waits for a release over one of the two
 * buttons. ReturnResult then restores the saved state, hides the dialog and calls the callback.
 */
using UnityEngine;

public class DlgYesNo : MonoBehaviour {

    // NEVER CHANGE! compability with stuff that does not use this constant
    public const int NO = -1;
    // NEVER CHANGE! compability with stuff that does not use this constant
    public const int YES = 1;

    private const float TEXT_DISTANCE_TO_BORDER = 0.042f;
    private GUICallbackDelegate callInputHandler;

    // internal system state
    private SystemRegistry mReg;
    public ScreenSprite bgTitleBar;
    public ScreenSprite bgMiddleBar;
    public ScreenSprite bgBottomBar;
    public ScreenSprite btnYes;
    public ScreenSprite btnNo;
    public FontBasic font;
    public FontBasic fontHeader;
    private int formerButtonMode;
    private bool isBattelfieldBackup;
    private bool isScrollListBackup;
    private bool isCharPanelBackup;

    private bool flagCurrentlyUsed = false;


    /// <summary>
    /// While a question is open, the call returns silently and its callback is never invoked.
    /// </summary>
    public void Show (SystemRegistry reg, string header, string message, GUICallbackDelegate callbackFunction) {
        // avoid nested calls
        if (flagCurrentlyUsed) {
            return;
        }

        flagCurrentlyUsed = true;
        mReg = reg;

        isBattelfieldBackup = mReg.game.isBattlefieldInputActive;
        isScrollListBackup = mReg.game.isScrollListInputActive;
        isCharPanelBackup = mReg.game.isCharPanelInputActive;

        mReg.game.isBattlefieldInputActive = false;
        mReg.game.isScrollListInputActive = false;
        mReg.game.isCharPanelInputActive = false;
        formerButtonMode = mReg.game.GetButtonMode();
        mReg.game.SetButtonMode(GameService.MODE_NONE);

        MouseController.Reset();

        callInputHandler = callbackFunction;
        InitElements(header, message);
        gameObject.SetActive(true);
    }

    /// <summary>
    /// Uses "Query" as the header.
    /// </summary>
    public void Show (SystemRegistry reg, string _text, GUICallbackDelegate _callbackFunction) {
        Show(reg, "Query", _text, _callbackFunction);
    }


    private void InitElements (string header, string message) {
        font.Init(mReg, mReg.game.orthoCamera);
        font.SetColorMaterial(GameConfiguration.COLOR_BLACK);
        font.SetText(message, 0.62f, 0f);
        font.SetPosition(font.GetCenterX(), font.GetCenterY() - mReg.game.hudCamera.rect.height / 2f, -3f);

        // BOX
        bgTitleBar.Init(mReg, mReg.game.orthoCamera);
        bgTitleBar.SetPosition(bgTitleBar.GetCenterX(), font.GetY() - bgTitleBar.GetHeightInScreenSpace() - TEXT_DISTANCE_TO_BORDER, -2.5f);

        // The yes button is initialized before the middle bar is sized, because its height is part
        // of the space reserved below the text.
        btnYes.Init(mReg, mReg.game.orthoCamera);
        //compute height with yes button as reference
        bgMiddleBar.Init(mReg, mReg.game.orthoCamera);
        bgMiddleBar.SetPosition(bgMiddleBar.GetCenterX(), bgTitleBar.GetY() + bgTitleBar.GetHeightInScreenSpace(), -2.5f);
        // Reserves room for the text, two 0.042 margins and one button height. For text 0.2,
        // button 0.1 and bar 0.6: (0.2 + 0.084 + 0.1) / 0.6 = 0.64.
        float marginReduction = (font.GetHeightInScreenSpace() + 2f * TEXT_DISTANCE_TO_BORDER + btnYes.GetHeightInScreenSpace()) / bgMiddleBar.GetHeightInScreenSpace();
        bgMiddleBar.SetFillRateVertically(marginReduction);

        bgBottomBar.Init(mReg, mReg.game.orthoCamera);
        bgBottomBar.SetPosition(bgBottomBar.GetCenterX(), bgMiddleBar.GetY() + bgMiddleBar.GetHeightInScreenSpace() * marginReduction, -2.5f);

        // Both buttons sit 0.16 left and right of center, at the bottom bar's y plus its height
        // minus 0.13.
        btnYes.SetPosition(btnYes.GetCenterX() - 0.16f, bgBottomBar.GetY() + bgBottomBar.GetHeightInScreenSpace() - 0.13f, -3f);
        btnNo.Init(mReg, mReg.game.orthoCamera);
        btnNo.SetPosition(btnNo.GetCenterX() + 0.16f, bgBottomBar.GetY() + bgBottomBar.GetHeightInScreenSpace() - 0.13f, -3f);

        fontHeader.Init(mReg, mReg.game.orthoCamera);
        fontHeader.SetColorMaterial(GameConfiguration.COLOR_BLACK);
        fontHeader.SetText(header);
        fontHeader.SetPosition(fontHeader.GetCenterX(), bgTitleBar.GetY() + 0.014f, -3f);
    }

    private void Update () {
        if (MouseController.IsButtonReleased()) {
            // A release outside both buttons is ignored, so the dialog stays open until one of
            // them is hit.
            if (btnYes.HitTest(Input.mousePosition)) {
                ReturnResult(YES);
            }
            if (btnNo.HitTest(Input.mousePosition)) {
                ReturnResult(NO);
            }
        }
    }


    private void ReturnResult (int result) {
        // cleanup
        mReg.game.SetButtonMode(formerButtonMode);
        mReg.game.isBattlefieldInputActive = isBattelfieldBackup;
        mReg.game.isScrollListInputActive = isScrollListBackup;
        mReg.game.isCharPanelInputActive = isCharPanelBackup;
        flagCurrentlyUsed = false;

        gameObject.SetActive(false);

        // return answer
        callInputHandler(result);
    }
}
