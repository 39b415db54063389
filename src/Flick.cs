/*
 * Turns touch drags into a one-axis scroll value with release momentum and optional snapping to
 * evenly spaced notches. Each LateUpdate, while Global.controlCOM reports the touch screen hidden,
 * UpdateTouchFlick logs a touch sample into a ring buffer and follows the finger while a press
 * that began on the target is held. On release it derives a fling velocity from about the last 0.2
 * seconds of samples. Without notches that velocity eases to zero; with notches,
 * CalculateVelOnNotchRelease picks a destination and ProcessNotch steers val onto it, while
 * SetLimits, ClampPage and Limit bound the result.
 */
using UnityEngine;
using TaldeVex.Core.Tools;

public class Flick : MonoBehaviour {
	const float inertiaDuration = 0.85f;
	/// <summary>
	/// Slots in posBuffer; at 60 frames per second this covers far more than the 0.2-second window
	/// the release velocity reads.
	/// </summary>
	public const int POS_BUFFER_SIZE = 100;
    /// <summary>
    /// Per-frame lerp factors toward zero velocity, both multiplied by -slideDeceleration; the
    /// stronger slow factor applies below SLOW_SCROLL_VELOCITY and also serves as the near-zero
    /// speed threshold in CalculateVelOnNotchRelease.
    /// </summary>
    public const float SCROLL_SLOWDOWN_LERP = 0.001f;
    public const float SCROLL_SLOWDOWN_SLOW_LERP = 0.01f;
    public const float SLOW_SCROLL_VELOCITY = 200f;
    /// <summary>
    /// Seconds of touch history that the release velocity is measured over.
    /// </summary>
    const float velDelayTime = 0.2f;
    /// <summary>
    /// Only the axis chosen by verticalFlick is bounded and inertia-driven, but a drag writes both
    /// components.
    /// </summary>
    public Vector2 val;
	float scrollVelocity = 0.0f;
	/// <summary>
	/// Signed acceleration used only by notch steering; zero means no steering.
	/// </summary>
	float acc = 0.0f;

    float targetPos = 0.0f;
    float timeTouchPhaseEnded = 0.0f;
    public float speedClamp = 0.0f;
    /// <summary>
    /// Hit area in screen percent, used when no Button component is present, tested against the
    /// touch with y flipped.
    /// </summary>
    public Rect clickRectPerc;

    /// <summary>
    /// Scroll bounds; in notch mode, both zero leaves Limit and the target clamp unapplied.
    /// </summary>
    float flickMin = 0, flickMax = 0;
    /// <summary>
    /// Zero turns snapping off and uses plain eased inertia.
    /// </summary>
    public float notchSize = 0.0f;
    /// <summary>
    /// Most notches one drag may travel from the notch nearest its start; zero or less disables
    /// this.
    /// </summary>
    public int maxNotchFlick = -1;

    public Vector2 startVal = Vector2.zero;
    public Vector2 downScrollPosition = Vector2.zero;
    public int selected = -1;
    public bool verticalFlick = true;
    public float flickScale = 1f;
    public bool clickRectMode2 = true;
    /// <summary>
    /// The eased slowdown multiplies by its negation, so the default -1 keeps the base factors; in
    /// notch mode a negative value makes the release acceleration oppose the velocity.
    /// </summary>
    public float slideDeceleration = -1;

    /// <summary>
    /// Per frame: [i,0] is the touch coordinate in percent along the flick axis, or -1 when not
    /// touching; [i,1] is that frame's deltaTime.
    /// </summary>
    float[,] posBuffer = new float[POS_BUFFER_SIZE, 2];
    int posBufferIndex = 0;
    float scrScale = 0.0f;
    public bool flickEnabled = true;
    float idleTime = 0;

    public float IdleTime
    {
        get
        {
            return idleTime;
        }
    }

    public void ResetIdleTime()
    {
        idleTime = 0;
    }

    public void Start () {
        if (clickRectMode2)
        {
            // Rescales x and width about the screen centre by height over width: on 1920x1080 the
            // factor is 0.5625, so x 40 and width 20 become 44.375 and 11.25.
            clickRectPerc.x = (clickRectPerc.x - 50f) * ((float)Screen.height / (float)Screen.width) + 50f;
            clickRectPerc.width = clickRectPerc.width * ((float)Screen.height / (float)Screen.width);
        }
        scrScale = 2f;

        Reset();
	}
	
	public void LateUpdate()
    {
        if (Global.controlCOM.IsTouchScreenVisible() == false)
        {
            UpdateTouchFlick();
        }
	}

    public float GetValue()
    {
        float result = 0;

        // While pressed, the live position is truncated toward zero to a whole notch count;
        // otherwise the notch destination targetPos is used.
        if (Global.controlCOM.inputScreenPressed)
        {
            result = verticalFlick ? val.y : val.x;
            result /= notchSize;
            result = (int)result;
        }
        else
        {
            result = targetPos / notchSize;
        }

        return result;
    }

    public void EnableFlick(bool enable)
    {
        flickEnabled = enable;
        if (flickEnabled == false && GetComponent<Button>() && GetComponent<Button>().o_cancelled == true)
        {
            GetComponent<Button>().ForceCancelled();
        }
    }

    public bool SetLimits(float min, float max)
    {
        return SetLimits(min, max, min);
    }

    public bool SetLimits(float min, float max, float start)
    {
        // An inverted range collapses to min and locks the flick; the result is false then and
        // also when min equals max.
        if (max < min)
        {
            max = min;
            CoreLogger.LogDebug(this, "Flick: Max larger than min - so locking [" + name + "]");
        }

        flickMin = min;
        flickMax = max;

        if (verticalFlick)
        {
            // The clamped start also becomes the notch target, so GetValue agrees before any
            // touch.
            val.y = Mathf.Clamp(start, flickMin, flickMax);
            targetPos = val.y;
        }
        else
        {
            val.x = Mathf.Clamp(start, flickMin, flickMax);
            targetPos = val.x;
        }

        CoreLogger.LogDebug(this, "Flick[" + name + "]: Min= " + flickMin + "   Max= " + flickMax);

        return flickMax > flickMin;
    }

    public bool IsPressed()
    {
        return (selected != -1);
    }

    public void UpdateTouchFlick()
    {
        bool clamped = false;

        if (flickEnabled)
        {
            // Frames without contact, or with the flick disabled, store -1, which the release scan
            // treats as the start of the stroke.
            if (Global.controlCOM.inputScreenDown || Global.controlCOM.inputScreenReleased)
            {
                posBuffer[posBufferIndex, 0] = (verticalFlick ? Global.controlCOM.inputTouchPositionPerc.y : Global.controlCOM.inputTouchPositionPerc.x);
                Global.AddDebugText(name + ":    Button pressed");
            }
            else
            {
                posBuffer[posBufferIndex, 0] = -1;
                Global.AddDebugText(name + ":    No Button");
            }
        }
        else
        {
            posBuffer[posBufferIndex, 0] = -1;
            Global.AddDebugText(name + ":    No Button");
        }

        posBuffer[posBufferIndex, 1] = Time.deltaTime;
        // After this advance the newest sample sits one slot behind posBufferIndex.
        posBufferIndex = Global.LoopingOffset(posBufferIndex, 1, POS_BUFFER_SIZE);

        // Free-running branch: no contact, or a finger that is down but did not grab this flick on
        // its press frame, or the flick is disabled.
        if ((Global.controlCOM.inputScreenDown == false && Global.controlCOM.inputScreenReleased == false) ||
            (Global.controlCOM.inputScreenDown == true && Global.controlCOM.inputScreenPressed == false && selected == -1) ||
            flickEnabled == false)
        {
            selected = -1;

            if (notchSize > 0f)
            {
                ProcessNotch();
            }
            else if (scrollVelocity != 0f)
            {
                if (Mathf.Abs(scrollVelocity) < SLOW_SCROLL_VELOCITY)
                {
                    scrollVelocity = Global.FramerateLerp(scrollVelocity, 0f, SCROLL_SLOWDOWN_SLOW_LERP * -slideDeceleration);
                    Global.AddDebugText(name + "    FASTSLOWDOWN: " + scrollVelocity);
                }
                else
                {
                    scrollVelocity = Global.FramerateLerp(scrollVelocity, 0f, SCROLL_SLOWDOWN_LERP * -slideDeceleration);
                }
            }

            if (verticalFlick)
            {
                val.y += scrollVelocity * Time.deltaTime;
            }
            else
            {
                val.x += scrollVelocity * Time.deltaTime;
            }
        }
        else
        {
            if (Global.controlCOM.inputScreenPressed)
            {
                Vector2 newPos = new Vector2(Global.controlCOM.inputTouchPositionPerc.x, 100f - Global.controlCOM.inputTouchPositionPerc.y);


                bool pressedInTarget = false;

                if (GetComponent<Button>())
                {
                    pressedInTarget = (GetComponent<Button>().o_down && GetComponent<Button>().o_cancelled == false);
                }
                else
                {
                    pressedInTarget = clickRectPerc.Contains(newPos);
                }

                // Grabbing stops inertia and records the anchor that the drag is measured from.
                if (pressedInTarget)
                {
                    selected = 1;
                    scrollVelocity = 0.0f;
                    downScrollPosition = val;
                }

                CoreLogger.LogDebug(this, "Pressed on flick[" + name + "]: pressedInTarget= " + pressedInTarget);
            }

            if ((selected != -1) && (Global.controlCOM.inputHasMoved))
            {
                // Absolute drag: the anchor plus the full touch displacement since touch-down,
                // times scrScale and flickScale; a 10 percent move with flickScale 1 moves val by
                // 20.
                val = downScrollPosition + ((Global.controlCOM.inputTouchPositionPerc - Global.controlCOM.inputDownPositionPerc) * scrScale * flickScale);
                scrollVelocity = 0;
            }
        }

        // While held, keep the value within maxNotchFlick notches of its starting notch; the flag
        // tells the release step that the drag hit that bound.
        if (selected > 0 && ClampPage())
        {
            scrollVelocity = 0;
            Global.AddDebugText("Flick clamped: " + name);
            clamped = true;
        }


        bool releaseToOtherButton = false;

        // A cancelled Button press ends the drag like a release, so momentum is still computed.
        if (GetComponent<Button>() && GetComponent<Button>().o_cancelled == true)
        {
            releaseToOtherButton = true;
        }


        if (Global.controlCOM.inputScreenReleased || releaseToOtherButton)
        {
            if (selected >= 0)
            {
                float timeTotal = 0.0f;


                // Walk back from the newest sample, summing frame times, until the sum passes
                // velDelayTime or a no-contact marker appears; on a marker, the next newer slot is
                // the oldest sample. Velocity is the change from that sample to the newest, scaled
                // like the drag, divided by the summed time and then doubled. For example, 6
                // percent over 0.2 s with scales 2 and 1 gives 6*2/0.2*2 = 120.
                for (int i = 1; i < POS_BUFFER_SIZE; ++i)
                {
                    int indexOffset = Global.LoopingOffset(posBufferIndex, -i, POS_BUFFER_SIZE);

                    timeTotal += posBuffer[indexOffset, 1];

                    if (timeTotal > velDelayTime || posBuffer[indexOffset, 0] == -1)
                    {
                        if (posBuffer[indexOffset, 0] == -1)
                        {
                            indexOffset = Global.LoopingOffset(indexOffset, 1, POS_BUFFER_SIZE);
                        }

                        scrollVelocity = (posBuffer[Global.LoopingOffset(posBufferIndex, -1, POS_BUFFER_SIZE), 0] - posBuffer[indexOffset, 0]) * scrScale * flickScale / timeTotal;
                        scrollVelocity *= 2f;

                        break;
                    }
                }

                timeTouchPhaseEnded = Time.time;
                selected = -1;

                if (speedClamp != 0f)
                {
                    scrollVelocity = Mathf.Clamp(scrollVelocity, -speedClamp, speedClamp);
                }

                if (notchSize > 0f)
                {
                    CalculateVelOnNotchRelease(clamped);
                }
            }
        }

        // Bounds apply except in notch mode with both limits zero.
        if (notchSize == 0.0f || flickMin != 0 || flickMax != 0.0f)
        {
            Limit();
        }

        if (scrollVelocity == 0f)
        {
            if (flickEnabled && selected <= 0)
            {
                idleTime += Time.deltaTime;
            }
        }
        else
        {
            idleTime = 0;
        }
	}

    /// <summary>
    /// Applies ClampPageValue to the active axis; hitting either edge zeroes the velocity and
    /// returns true.
    /// </summary>
    public bool ClampPage()
    {
        if (maxNotchFlick > 0)
        {
            bool clamped = false;

            if (verticalFlick)
            {
                float cropVal = val.y;
                clamped = ClampPageValue(ref cropVal);
                val = new Vector2(val.x, cropVal);
            }
            else
            {
                float cropVal = val.x;
                clamped = ClampPageValue(ref cropVal);
                val = new Vector2(cropVal, val.y);
            }

            if (clamped)
            {
                scrollVelocity = 0f;
                Global.AddDebugText("Flick clamped: " + name);
            }

            return clamped;
        }

        return false;
    }

    public bool ClampPageValue(ref float clampVal)
    {
        // The window is centred on the notch nearest the drag anchor. With notchSize 10, anchor 23
        // and maxNotchFlick 1, the centre is 20 and the range is 10..30. The result is true
        // whenever the value sits exactly on an edge.
        float centerFlickPos = Mathf.Round((verticalFlick ? downScrollPosition.y : downScrollPosition.x) / notchSize) * notchSize;
        float maxClamp = maxNotchFlick * notchSize;
        clampVal = Mathf.Clamp(clampVal, centerFlickPos - maxClamp, centerFlickPos + maxClamp);

        return (clampVal == (centerFlickPos - maxClamp) || clampVal == (centerFlickPos + maxClamp));
    }

    /// <summary>
    /// Velocity stops only when it pushes further past a bound; the active axis is then clamped
    /// into range.
    /// </summary>
    void Limit()
    {
        if (verticalFlick)
        {
            if (scrollVelocity < 0.0f && val.y <= flickMin)
            {
                scrollVelocity = 0.0f;
            }

            if (scrollVelocity > 0.0f && val.y >= flickMax)
            {
                scrollVelocity = 0.0f;
            }

            val.y = Mathf.Clamp(val.y, flickMin, flickMax);
        }
        else
        {
            if (scrollVelocity < 0.0f && val.x <= flickMin)
            {
                scrollVelocity = 0.0f;
            }

            if (scrollVelocity > 0.0f && val.x >= flickMax)
            {
                scrollVelocity = 0.0f;
            }

            val.x = Mathf.Clamp(val.x, flickMin, flickMax);
        }
    }

    void CalculateVelOnNotchRelease(bool wasClamped)
    {
        float scrollVal = verticalFlick ? val.y : val.x;

        // A near-zero fling snaps to the nearest notch; the tiny acc is nonzero so that
        // ProcessNotch begins steering toward it.
        if (Mathf.Abs(scrollVelocity) < SCROLL_SLOWDOWN_SLOW_LERP)
        {
            targetPos = Mathf.Round(scrollVal / notchSize) * notchSize;
            acc = 0.000001f;
        }
        else
        {
            // Otherwise, predict where constant braking would stop: t is the stop time and d = v t
            // + a t²/2. With v 100 and slideDeceleration -50, acc is -50, t is 2 and d is 100;
            // from 35 with notchSize 20 that gives 135/20 = 6.75, rounded to notch 7 at 140.
            acc = scrollVelocity > 0 ?
                slideDeceleration : -slideDeceleration;
            float t = (-scrollVelocity) / acc;
            float d = scrollVelocity * t + acc * t * t * 0.5f;
            targetPos = Mathf.Round((scrollVal + d) / notchSize) * notchSize;
        }

        // Page mode limits the destination to the notches around the anchor, and a drag that
        // already hit the edge drops its velocity; otherwise nonzero limits clamp the destination.
        if (maxNotchFlick > 0)
        {
            ClampPageValue(ref targetPos);

            if (wasClamped)
            {
                scrollVelocity = 0f;
                CoreLogger.LogDebug(this, "Clamped!");
            }
        }
        else if (flickMin != 0.0f || flickMax != 0.0f)
        {
            targetPos = Mathf.Clamp(targetPos, flickMin, flickMax);
        }
    }

    /// <summary>
    /// Targets the notch notchOffset steps from the nearest one and re-anchors the page window
    /// here; the tiny acc lets ProcessNotch choose a real acceleration next frame.
    /// </summary>
    public void SetNextNotchTarget(int notchOffset)
    {
        float scrollVal = verticalFlick ? val.y : val.x;

        downScrollPosition = val;

        targetPos = (Mathf.Round(scrollVal / notchSize) + notchOffset) * notchSize;

        acc = 0.000001f;
    }

    public void SetNotchTarget(int pos)
    {
        targetPos = pos * notchSize;
        acc = 0.000001f;
    }

    /// <summary>
    /// Runs before this frame's movement is applied, so it tests the coming step scrollVal + v dt.
    /// </summary>
    void ProcessNotch()
    {
        float scrollVal = verticalFlick ? val.y : val.x;

        bool beforePos = targetPos > scrollVal;

        scrollVelocity = scrollVelocity + acc * Time.deltaTime;

        // If that step would cross the target, snap exactly onto it and stop.
        if (beforePos != targetPos > scrollVal + scrollVelocity * Time.deltaTime && scrollVelocity != 0f)
        {
            scrollVelocity = 0.0f;
            acc = 0.0f;
            scrollVal = targetPos;
            if (verticalFlick)
            {
                val.y = scrollVal;
            }
            else
            {
                val.x = scrollVal;
            }

            return;
        }

        if (acc != 0f)
        {
            // A negative stop time means acc points along the velocity, so flipping it turns it
            // into a brake.
            float t = (-scrollVelocity) / acc;

            if (t < 0)
            {
                acc = -acc;
                t = -t;
            }
            float d = scrollVelocity * t + acc * t * t * 0.5f;

            // If braking would carry past the target, use the deceleration v²/(2·distance) that
            // stops exactly on it, limited to twice slideDeceleration; v 50 over distance 20 gives
            // -62.5, clamped to -40 when slideDeceleration is -20. Otherwise the scroll would stop
            // short, so accelerate toward the target.
            if ((targetPos < scrollVal && scrollVal + d < targetPos) ||
                (targetPos > scrollVal && scrollVal + d > targetPos))
            {
                acc = -scrollVelocity * scrollVelocity / (2 * (targetPos - scrollVal));
                acc = Mathf.Clamp(acc, slideDeceleration * 2f, -slideDeceleration * 2f);
            }
            else
            {
                acc = targetPos - scrollVal < 0 ?
                slideDeceleration : -slideDeceleration;
            }
        }
    }

    /// <summary>
    /// targetPos and the limits are left as they were.
    /// </summary>
    public void Reset()
    {
        val = startVal;
        scrollVelocity = 0f;
        acc = 0f;
        selected = -1;
    }

    public void AngleWrap()
    {
        if (verticalFlick)
        {
            val.y = Global.AngleWrap(val.y);
        }
        else
        {
            val.x = Global.AngleWrap(val.x);
        }
    }
}
