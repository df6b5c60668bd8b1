/*
 * Shows queued timed messages one at a time on the message camera. AddToQueue appends text with a
 * duration. FixedUpdate takes the head of the queue, shows it, counts time and removes it when the
 * time is up, then starts the next one on a later step. Three exact texts show a frame of a
 * picture sprite instead of the background and text. Init must run before anything else, because
 * it creates the queue and the display objects.
 */
using UnityEngine;

public class MessageDisplayer : MonoBehaviour {

    private SystemRegistry mReg;
    private ScreenSprite background;
    private ScreenSprite victoryDefeatPlayerTurn;
    private FontBasic text;

    private FlexList messageQueue;
    private DisplayMessage currMessage;
    private float timer;
    private bool flagMessageIsCurrentlyDisplayed;

    public void Init (SystemRegistry reg) {
        mReg = reg;
        messageQueue = new FlexList();

        background = reg.factory.CreateScreenSprite(reg, reg.cameraMessage, "message_bg.png");
        background.transform.parent = this.gameObject.transform;
        // The background is centered, then shifted by half the HUD camera's viewport height; the
        // text is placed the same way later.
        background.SetPosition(background.GetCenterX(), background.GetCenterY() - mReg.game.hudCamera.rect.height / 2f, -1f);
        background.SetActive(false);

        victoryDefeatPlayerTurn = reg.factory.CreateScreenSprite(reg, reg.cameraMessage, 1, 3, "msg_victory_defeat.png", 1f);
        victoryDefeatPlayerTurn.transform.parent = this.gameObject.transform;
        victoryDefeatPlayerTurn.SetActive(false);

        text = reg.factory.CreateScreenFont(reg, reg.cameraMessage, 1f);
        text.transform.parent = this.gameObject.transform;
        text.SetColorMaterial(GameConfiguration.COLOR_BLACK);
        text.SetActive(false);

        flagMessageIsCurrentlyDisplayed = false;
    }

    /// <summary>
    /// Messages are shown in the order they were added, each for the given number of seconds.
    /// </summary>
    public void AddToQueue (string text, float seconds) {
        DisplayMessage newMsg = new DisplayMessage();
        newMsg.text = text;
        newMsg.time = seconds;

        messageQueue.Add(newMsg);
    }

    /// <summary>
    /// This also drops a message that is currently on screen, whatever time it had left.
    /// </summary>
    public void RemoveAllMessages () {
        flagMessageIsCurrentlyDisplayed = false;
        messageQueue.Clear();
        background.SetActive(false);
        victoryDefeatPlayerTurn.SetActive(false);
        text.SetActive(false);
    }

    private void FixedUpdate () {
        if (flagMessageIsCurrentlyDisplayed) {
            // Inside FixedUpdate, Time.deltaTime gives the fixed step, so a 2 second message at a
            // 0.02 step lasts 100 steps.
            timer += Time.deltaTime;

            if (timer >= currMessage.time) {
                flagMessageIsCurrentlyDisplayed = false;
                // The current message stays at index 0 while shown and is removed only here. That
                // keeps it at the head of the queue and stops it from being picked twice.
                messageQueue.Remove(currMessage);
                background.SetActive(false);
                victoryDefeatPlayerTurn.SetActive(false);
                text.SetActive(false);
            }
        } else if (IsMessagePending()) {
            // The next message always starts on a step after the previous one ends, never on the
            // same step.
            currMessage = (DisplayMessage) messageQueue[0];
            text.SetText(currMessage.text);
            text.SetPosition(text.GetCenterX(), text.GetCenterY() - mReg.game.hudCamera.rect.height / 2f, -2f);
            flagMessageIsCurrentlyDisplayed = true;
            timer = 0;

            // These three texts must match exactly, including case and asterisks. Each picks one
            // frame of the picture sprite, and the text itself is then not shown.
            float yPosDisplay = 0.3f;
            if (currMessage.text.Equals("** VICTORY **")) {
                victoryDefeatPlayerTurn.SetActive(true);
                victoryDefeatPlayerTurn.SetFrameSequence(new int[] { 0 });
                victoryDefeatPlayerTurn.SetPosition(victoryDefeatPlayerTurn.GetCenterX(), yPosDisplay, -1f);
            } else if (currMessage.text.Equals("** DEFEAT **")) {
                victoryDefeatPlayerTurn.SetActive(true);
                victoryDefeatPlayerTurn.SetFrameSequence(new int[] { 1 });
                victoryDefeatPlayerTurn.SetPosition(victoryDefeatPlayerTurn.GetCenterX(), yPosDisplay, -1f);
            } else if (currMessage.text.Equals("Player Turn")) {
                victoryDefeatPlayerTurn.SetActive(true);
                victoryDefeatPlayerTurn.SetFrameSequence(new int[] { 2 });
                victoryDefeatPlayerTurn.SetPosition(victoryDefeatPlayerTurn.GetCenterX(), yPosDisplay, -1f);
            } else {
                background.SetActive(true);
                text.SetActive(true);
            }
        }
    }

    public bool IsMessagePending () {
        return !(messageQueue.Count == 0);
    }


    /// <summary>
    /// A queue entry: the text to show and how many seconds to show it.
    /// </summary>
    public class DisplayMessage {
        public string text;
        public float time;
    }
}
