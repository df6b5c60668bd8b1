/*
 * Shows a modal text-entry dialog and passes the entered text to a callback. Show refuses a second
 * call while the dialog is open. Otherwise it saves the game's three input flags and its button
 * mode, then clears them so only the GUI reacts. OnClickOk and OnClickCancel both close through
 * CloseDialog, which restores the saved values before the matching callback runs. The saved values
 * are kept in fields, so each successful Show must be closed once before another Show can succeed.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class DlgInputField : MonoBehaviour {

    public GameObject canvasObject;
    public Text textHeader;
    public InputField textContent;

    private GUICallbackDelegateInputField callbackOk;
    private Action callbackCancel;
    public delegate void GUICallbackDelegateInputField(string fieldValue);

    // internal system state
    private SystemRegistry mReg;
    private bool isBattelfieldBackup;
    private bool isScrollListBackup;
    private bool isCharPanelBackup;
    private bool isHudBackup;
    private bool isPanelSaveBackup;
    private int formerButtonMode;

    private bool flagCurrentlyUsed = false;

    protected MouseController mouseController = new MouseController();

    //necessary for singleton pattern
    static DlgInputField instance = null;
    /// <summary>
    /// Looks the object up in the scene on first use and caches it. If the scene has no such
    /// object, the result is null.
    /// </summary>
    public static DlgInputField GetInstance () {
        if (instance == null) {
            instance = FindObjectOfType<DlgInputField>();
        }
        return instance;
    }

    /// <summary>
    /// Returns false and changes nothing while the dialog is already open. Carets in content become
    /// line breaks, so "a^b" shows as two lines.
    /// </summary>
    public bool Show (SystemRegistry reg, string header, string content, int characterLimit, GUICallbackDelegateInputField callbackForOk, Action callbackForCancel) {
        // avoid nested calls
        if(flagCurrentlyUsed) {
            return false;
        }

        flagCurrentlyUsed = true;
        mReg = reg;
        SetActive(true);

        callbackOk = callbackForOk;
        callbackCancel = callbackForCancel;

        // set text
        textHeader.text = header;
        textContent.ActivateInputField();
        textContent.text = content.Replace("^", "\n");
        textContent.Select();
        textContent.characterLimit = characterLimit;

        // backup current state
        isBattelfieldBackup = mReg.game.isBattlefieldInputActive;
        isScrollListBackup = mReg.game.isScrollListInputActive;
        isCharPanelBackup = mReg.game.isCharPanelInputActive;

        // overwrite state and block user input for  everything but GUI
        mReg.game.isBattlefieldInputActive = false;
        mReg.game.isScrollListInputActive = false;
        mReg.game.isCharPanelInputActive = false;
        formerButtonMode = mReg.game.GetButtonMode();
        mReg.game.SetButtonMode(GameService.MODE_NONE);

        MouseController.Reset();

        return true;
    }

    public void OnClickOk () {
        // An empty field leaves the dialog open and calls nothing, so OK does nothing until some
        // text is entered.
        if (textContent.text.Length == 0) {
            return;
        }

        // The dialog closes and input state is restored before the callback runs, so the callback
        // may open the dialog again.
        CloseDialog();
        if (callbackOk != null) {
            callbackOk(textContent.text);
        }
    }

    public void OnClickCancel () {
        CloseDialog();
        if (callbackCancel != null) {
            callbackCancel();
        }
    }

    private void CloseDialog () {
        SetActive(false);

        // reactivate coursor and user input
        mReg.game.SetButtonMode(formerButtonMode);
        mReg.game.isBattlefieldInputActive = isBattelfieldBackup;
        mReg.game.isScrollListInputActive = isScrollListBackup;
        mReg.game.isCharPanelInputActive = isCharPanelBackup;

        // The flag is cleared last, and only then does the next Show get through.
        flagCurrentlyUsed = false;
    }

    public void SetActive (bool flag) {
        canvasObject.SetActive(flag);
    }
}
