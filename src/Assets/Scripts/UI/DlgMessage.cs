/*
 * Shows a modal message box that closes on the next mouse release anywhere. Show saves the three
 * input flags and the button mode, clears them and blocks the main update. InitElements then
 * builds the message text and the title, middle and bottom bars, each placed from the one before.
 * Update undoes all of that on a button release and then calls the optional callback with 0.
 */
using UnityEngine;

public class DlgMessage : MonoBehaviour {

    private const float TEXT_DISTANCE_TO_BORDER = 0.042f;
    private GUICallbackDelegate callInputHandler;

    // internal system state
    private SystemRegistry mReg;
    public ScreenSprite bgTitleBar;
    public ScreenSprite bgMiddleBar;
    public ScreenSprite bgBottomBar;
    public FontBasic font;
    public FontBasic fontHeader;
    private int buttonModeBackup;
    private bool isBattelfieldBackup;
    private bool isScrollListBackup;
    private bool isCharPanelBackup;

    /// <summary>
    /// Uses black as the message color.
    /// </summary>
    public void Show(SystemRegistry reg, string header, string message, GUICallbackDelegate callbackCloseMessageBox = null) {
        Show(reg, header, message, GameConfiguration.COLOR_BLACK, callbackCloseMessageBox);
    }

    public void Show(SystemRegistry reg, string header, string message, int color, GUICallbackDelegate callbackCloseMessageBox = null) {
        mReg = reg;
        callInputHandler = callbackCloseMessageBox;

        isBattelfieldBackup = mReg.game.isBattlefieldInputActive;
        isScrollListBackup = mReg.game.isScrollListInputActive;
        isCharPanelBackup = mReg.game.isCharPanelInputActive;

        mReg.game.isBattlefieldInputActive = false;
        mReg.game.isScrollListInputActive = false;
        mReg.game.isCharPanelInputActive = false;
        // Besides the input flags, this also stops the main game update until the box closes.
        mReg.game.flagMainUpdateBlocked = true;
        buttonModeBackup = mReg.game.GetButtonMode();
        mReg.game.SetButtonMode(GameService.MODE_NONE);

        MouseController.Reset();
        InitElements(header, message, color);
        gameObject.SetActive(true);
    }

    private void InitElements (string header, string message, int color) {

        // MESSAGE
        font.Init(mReg, mReg.game.orthoCamera);
        font.SetColorMaterial(color);
        // The message is laid out first, because the title bar and the middle bar's height are
        // both derived from the text's position and height.
        font.SetText(message, 0.65f, 0f);
        font.SetPosition(font.GetCenterX(), font.GetCenterY() - mReg.game.hudCamera.rect.height / 2f, -3f);

        // BOX
        bgTitleBar.Init(mReg, mReg.game.orthoCamera);
        // The title bar's y is the text's y minus the bar's own height minus the 0.042 margin.
        bgTitleBar.SetPosition(bgTitleBar.GetCenterX(), font.GetY() - bgTitleBar.GetHeightInScreenSpace() - TEXT_DISTANCE_TO_BORDER, -2.5f);

        bgMiddleBar.Init(mReg, mReg.game.orthoCamera);
        // The middle bar starts where the title bar ends: the title's y plus its height.
        bgMiddleBar.SetPosition(bgMiddleBar.GetCenterX(), bgTitleBar.GetY() + bgTitleBar.GetHeightInScreenSpace(), -2.5f);
        // This is the fraction of the middle bar's full height that is needed for the text plus a
        // 0.042 margin on each side. For text 0.3 high in a bar 0.6 high: (0.3 + 0.084) / 0.6 =
        // 0.64.
        float marginReduction = (font.GetHeightInScreenSpace() + 2f * TEXT_DISTANCE_TO_BORDER) / bgMiddleBar.GetHeightInScreenSpace();
        bgMiddleBar.SetFillRateVertically(marginReduction);

        bgBottomBar.Init(mReg, mReg.game.orthoCamera);
        // The bottom bar is placed at the end of the shortened middle bar, using its height scaled
        // by the same fraction, so the box stays closed.
        bgBottomBar.SetPosition(bgBottomBar.GetCenterX(), bgMiddleBar.GetY() + bgMiddleBar.GetHeightInScreenSpace() * marginReduction, -2.5f);

        fontHeader.Init(mReg, mReg.game.orthoCamera);
        fontHeader.SetColorMaterial(GameConfiguration.COLOR_BLACK);
        fontHeader.SetText(header);
        // The header is placed 0.014 past the title bar's y.
        fontHeader.SetPosition(fontHeader.GetCenterX(), bgTitleBar.GetY() + 0.014f, -3f);
    }

    private void Update () {
        // Any release closes the box; no hit test is done.
        if (MouseController.IsButtonReleased()) {
            gameObject.SetActive(false);

            mReg.game.isBattlefieldInputActive = isBattelfieldBackup;
            mReg.game.isScrollListInputActive = isScrollListBackup;
            mReg.game.isCharPanelInputActive = isCharPanelBackup;

            // reactivate cursor and user input
            mReg.game.SetButtonMode(buttonModeBackup);
            mReg.game.flagMainUpdateBlocked = false;

            if (callInputHandler != null) {
                // The callback always receives 0, since this box has only one outcome.
                callInputHandler(0);
            }
        }
    }
}
