/*
 * An animated cursor sprite that switches among seven looping frame sequences, one for each cursor
 * state. Each setter compares the stored array reference with its own and calls SetFrameSequence
 * only when they differ. Because of that check it can be called every frame without restarting the
 * animation. The frame speed is set once in the constructor.
 */
using UnityEngine;

public class Cursor : GridSprite
{
    public Cursor() : base()
    {
        // Field initializers run before the constructor body, so FRAME_SPEED already holds 0.1
        // here.
        SetFrameSequenceSpeed(FRAME_SPEED);
    }

    SystemRegistry mReg;
    
    /// <summary>
    /// Starts null, so the first setter call always applies its sequence.
    /// </summary>
    int[] mCurrentFrameSequence = null;

    int[] FRAME_SEQ_NORMAL = {
        0, 1, 2, 3, 2, 1
    };

    int[] FRAME_SEQ_WALK = {
        4, 5, 6, 5
    };

    int[] FRAME_SEQ_ATTACK = {
        8, 9, 10, 11, 10, 9
    };

    int[] FRAME_SEQ_SPM = {
        12, 13, 14, 15, 14, 13
    };

    /// <summary>
    /// A single frame, so the hourglass does not animate.
    /// </summary>
    int[] FRAME_SEQ_HOURGLASS = {
        7
    };

    int[] FRAME_SEQ_FORBIDDEN = {
        16, 16, 17, 17
    };

    /// <summary>
    /// Each frame is listed four times so it is held longer at the same frame speed.
    /// </summary>
    int[] FRAME_SEQ_TALK = {
        18, 18, 18, 18, 19, 19, 19, 19,
    };

    float FRAME_SPEED = 0.1f;

    public void SetCursorNormal()
    {
        // Reference comparison: only switching to a different state array triggers
        // SetFrameSequence.
        if (mCurrentFrameSequence != FRAME_SEQ_NORMAL)
        {
            mCurrentFrameSequence = FRAME_SEQ_NORMAL;

            SetFrameSequence(mCurrentFrameSequence);
        }
    }

    public void SetCursorWalk()
    {
        if (mCurrentFrameSequence != FRAME_SEQ_WALK)
        {
            mCurrentFrameSequence = FRAME_SEQ_WALK;

            SetFrameSequence(mCurrentFrameSequence);
        }
    }

    public void SetCursorAttack()
    {
        if (mCurrentFrameSequence != FRAME_SEQ_ATTACK)
        {
            mCurrentFrameSequence = FRAME_SEQ_ATTACK;

            SetFrameSequence(mCurrentFrameSequence);
        }
    }

    public void SetCursorForbidden()
    {
        if (mCurrentFrameSequence != FRAME_SEQ_FORBIDDEN)
        {
            mCurrentFrameSequence = FRAME_SEQ_FORBIDDEN;

            SetFrameSequence(mCurrentFrameSequence);
        }
    }

    public void SetCursorTalk()
    {
        if (mCurrentFrameSequence != FRAME_SEQ_TALK)
        {
            mCurrentFrameSequence = FRAME_SEQ_TALK;

            SetFrameSequence(mCurrentFrameSequence);
        }
    }

    public void SetCursorHourglass()
    {
        if (mCurrentFrameSequence != FRAME_SEQ_HOURGLASS)
        {
            mCurrentFrameSequence = FRAME_SEQ_HOURGLASS;

            SetFrameSequence(mCurrentFrameSequence);
        }
    }

    public void SetCursorSPM()
    {
        if (mCurrentFrameSequence != FRAME_SEQ_SPM)
        {
            mCurrentFrameSequence = FRAME_SEQ_SPM;

            SetFrameSequence(mCurrentFrameSequence);
        }
    }

}
