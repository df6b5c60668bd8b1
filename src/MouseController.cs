/*
 * Turns raw left-button polling into tap, drag and long-press results kept in static fields, so
 * every caller shares one state. IsButtonReleased has to be polled each frame to advance that
 * state. It records the press, marks a drag or a long press while the button is held, and reports
 * a release that was not a drag. IsLongPressOnce then reads and clears the long-press mark.
 */
using UnityEngine;

public class MouseController
{
    /// <summary>
    /// A move of more than 24 pixels on either axis counts as a drag; (100,100) to (130,105) is a
    /// drag because 30 &gt; 24.
    /// </summary>
    public static int DEFAULT_DRAG_THRESHOLD_PIXEL = 24;
    private static float LONG_TAP_TIME_INTERVAL = 1f;

    private static Vector3 initialClickPosition = new Vector3();
    private static bool flagMouseClickActive;
    private static bool flagIsDrag = false;
    private static bool flagIsLongClick = false;
    private static bool flagLongClickReported = false;
    private static float timestampClickStarted = 0f;


    /// <summary>
    /// Returns true at most once per press, because reading clears the flag and
    /// flagLongClickReported stops it being set again until the next press. During a drag it
    /// returns false without clearing.
    /// </summary>
    public static bool IsLongPressOnce()
    {
        if (flagIsDrag)
        {
            return false;
        }
        if (flagIsLongClick)
        {
            flagIsLongClick = false;
            return true;
        }

        return false;
    }

    /// <summary>
    /// Checks if mouseButton was pressed and released
    /// </summary>
    public static bool IsButtonReleased()
    {
        if (Input.GetMouseButtonDown(0))
        {
            flagMouseClickActive = true;
            flagIsDrag = false;
            flagLongClickReported = false;
            initialClickPosition = Input.mousePosition;
            timestampClickStarted = Time.time;

            return false;
        }
        else if (flagMouseClickActive && Input.GetMouseButton(0))
        {
            // Set once, after the button has been held for more than one second.
            if (!flagLongClickReported && (Time.time - timestampClickStarted) > LONG_TAP_TIME_INTERVAL)
            {
                flagIsLongClick = true;
                flagLongClickReported = true;
            }

            if (!flagIsDrag)
            {
                Vector3 currentMousePosition = Input.mousePosition;
                if ((Mathf.Abs(currentMousePosition.x - initialClickPosition.x) > DEFAULT_DRAG_THRESHOLD_PIXEL) ||
                    (Mathf.Abs(currentMousePosition.y - initialClickPosition.y) > DEFAULT_DRAG_THRESHOLD_PIXEL))
                {
                    flagIsDrag = true;
                }
            }
        }
        // Not part of the else chain, so it also runs after the held branch; the press frame has
        // already returned above.
        if (flagMouseClickActive && !Input.GetMouseButton(0))
        {
            flagMouseClickActive = false;
            flagIsLongClick = false;
            if (!flagIsDrag)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Leaves flagIsDrag and flagLongClickReported as they are; the next press resets them.
    /// </summary>
    public static void Reset()
    {
        flagMouseClickActive = false;
        flagIsLongClick = false;
        initialClickPosition.Set(0, 0, 0);
    }
}
