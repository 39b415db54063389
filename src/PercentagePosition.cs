/*
 * Places and sizes a transform from a screen-percent rectangle, with the screen height mapped to
 * 200 world units centred on the origin. The default mode2 path, SetPosition2 then
 * UpdatePosition2, anchors the rectangle and measures x in height percent about the centre.
 * SetPosition with UpdatePosition treats x as width percent and divides by the screen ratio. The
 * static ratio is shared by every instance and converter, and is refreshed in each Awake or
 * whenever it is still zero.
 */
using UnityEngine;

public class PercentagePosition : MonoBehaviour {
    /// <summary>
    /// 100 percent maps to 200 world units.
    /// </summary>
    public const float PANE_SCALE = 2f;
    public const float PANE_SCALE2 = 2f;

    public Rect percentagePosition;
    public bool localPosition = false;
    public bool retainRatio = false;
    public bool mode2 = true;

    /// <summary>
    /// Screen height over width, e.g. 0.5625 at 1920x1080.
    /// </summary>
    public static float o_invScreenRatio = 0;
    
    public ePositionMode mode;

    Vector3 basePos;

    bool initialised = false;

    public bool Initialised
    {
        set
        {
            initialised = value;
        }
        get
        {
            return initialised;
        }
    }

    void Awake()
    {
        // Only z of the starting position survives; x and y come from the rectangle.
        basePos = transform.position;
        SetScreenRatio();
        ResetPosition();

        initialised = true;
    }

    public void SetNewPosition(float x, float y, float width, float height)
    {
        percentagePosition.x = x;
        percentagePosition.y = y;
        percentagePosition.width = width;
        percentagePosition.height = height;

        ResetPosition();
    }

    public void ResetPosition()
    {
        if (mode2)
        {
            SetPosition2(percentagePosition.x, percentagePosition.y, percentagePosition.width, percentagePosition.height);
        }
        else
        {
            SetPosition(percentagePosition.x, percentagePosition.y, percentagePosition.width, percentagePosition.height);
        }
    }

    public void SetPosition2(float left, float top, float width, float height)
    {
        percentagePosition = new Rect(left, top, width, height);

        // xOffset is half the screen width in height-percent units, so minX and maxX are the
        // screen edges: about -38.9 and 138.9 at 1920x1080. A top-right box 20 wide starts at
        // 118.9, and its right edge maps to X 177.8.
        float xOffset = (100f / o_invScreenRatio * 0.5f);

        float minX = 50f - xOffset;
        float maxX = 50f + xOffset;

        switch (mode)
        {
            case ePositionMode.EPM_TOP_LEFT:
                percentagePosition.x = minX;
                percentagePosition.y = 0f;
                break;
            case ePositionMode.EPM_TOP_RIGHT:
                percentagePosition.x = maxX - percentagePosition.width;
                percentagePosition.y = 0f;
                break;
            case ePositionMode.EPM_BOTTOM_LEFT:
                percentagePosition.x = minX;
                percentagePosition.y = 100f - percentagePosition.height;
                break;
            case ePositionMode.EPM_BOTTOM_RIGHT:
                percentagePosition.x = maxX - percentagePosition.width;
                percentagePosition.y = 100f - percentagePosition.height;
                break;
            case ePositionMode.EPM_TOP_MIDDLE:
                percentagePosition.x = 50f - (percentagePosition.width / 2f);
                percentagePosition.y = 0f;
                break;
            case ePositionMode.EPM_BOTTOM_MIDDLE:
                percentagePosition.x = 50f - (percentagePosition.width / 2f);
                percentagePosition.y = 100f - percentagePosition.height;
                break;
            // Spans the full width between the edges and keeps the given height.
            case ePositionMode.EPM_TOP_BANNER:
                percentagePosition.x = minX;
                percentagePosition.y = 0f;
                percentagePosition.width = maxX - minX;
                break;
        }

        UpdatePosition2();
    }

    public void SetPosition(float left, float top, float width, float height)
    {
        percentagePosition = new Rect(left, top, width, height);

        // Width-percent anchoring; modes not listed keep the given left and top.
        switch(mode)
        {
            case ePositionMode.EPM_TOP_LEFT:
                percentagePosition.x = 0;
                percentagePosition.y = 0;
                break;
            case ePositionMode.EPM_TOP_RIGHT:
                percentagePosition.x = 100f - percentagePosition.width;
                percentagePosition.y = 0f;
                break;
            case ePositionMode.EPM_BOTTOM_LEFT:
                percentagePosition.x = 0f;
                percentagePosition.y = 100f - percentagePosition.height;
                break;
            case ePositionMode.EPM_BOTTOM_RIGHT:
                percentagePosition.x = 100f - percentagePosition.width;
                percentagePosition.y = 100f - percentagePosition.height;
                break;
            case ePositionMode.EPM_TOP_MIDDLE:
                percentagePosition.x = 50f - (percentagePosition.width / 2f);
                percentagePosition.y = 0f;
                break;
        }

        UpdatePosition();
    }

    public void UpdatePosition()
    {
        if (o_invScreenRatio == 0)
        {
            SetScreenRatio();
        }

        Vector3 newPos;

        if (retainRatio)
        {
            float horizRetainRatio = 1f;

            switch (mode)
            {
                case ePositionMode.EPM_TOP_LEFT:
                case ePositionMode.EPM_TOP_RIGHT:
                case ePositionMode.EPM_BOTTOM_LEFT:
                case ePositionMode.EPM_BOTTOM_RIGHT:
                case ePositionMode.EPM_TOP_MIDDLE:
                    horizRetainRatio = o_invScreenRatio;
                    break;
            }

            // The mode2 Y converter equals GetPercentagePositionY while both pane scales are 2.
            newPos = new Vector3(GetPercentagePositionX(percentagePosition.x + ((percentagePosition.width * 0.5f) * horizRetainRatio)), GetPercentagePosition2Y(percentagePosition.y + percentagePosition.height * 0.5f), basePos.z);

            if (percentagePosition.width != 0 && percentagePosition.height != 0)
            {
                // Size is height-relative in both axes, so the box keeps its shape. For the corner
                // and top-middle modes the half width is multiplied by the ratio to place the centre
                // in width percent.
                this.transform.localScale = new Vector3(percentagePosition.width * PANE_SCALE, percentagePosition.height * PANE_SCALE * (retainRatio ? 1f : o_invScreenRatio), 1);
            }
        }
        else
        {
            newPos = new Vector3(GetPercentagePositionX(percentagePosition.x + percentagePosition.width * 0.5f), GetPercentagePositionY(percentagePosition.y + percentagePosition.height * 0.5f), basePos.z);
            // A zero width or height leaves the scale untouched and only moves the transform.
            if (percentagePosition.width != 0 && percentagePosition.height != 0)
            {
                // At ratio 0.5625, a width of 10 percent gives 10*2/0.5625 ≈ 35.6 units.
                this.transform.localScale = new Vector3(GetPercentagePositionSizeX(percentagePosition.width), GetPercentagePositionSizeY(percentagePosition.height), 1);
            }
        }

        if (localPosition)
        {
            this.transform.localPosition = newPos;
        }
        else
        {
            this.transform.position = newPos;
        }
    }

    public void UpdatePosition2()
    {
        if (o_invScreenRatio == 0)
        {
            SetScreenRatio();
        }

        Vector3 newPos = new Vector3(GetPercentagePosition2X(percentagePosition.x + percentagePosition.width * 0.5f), GetPercentagePosition2Y(percentagePosition.y + percentagePosition.height * 0.5f), basePos.z);
        if (percentagePosition.width != 0 && percentagePosition.height != 0)
        {
            this.transform.localScale = new Vector3(GetPercentagePositionSize2X(percentagePosition.width), GetPercentagePositionSizeY(percentagePosition.height), 1);
        }

        if (localPosition)
        {
            this.transform.localPosition = newPos;
        }
        else
        {
            this.transform.position = newPos;
        }
    }

    public void SetScreenRatio()
    {
        o_invScreenRatio = (float)Screen.height / (float)Screen.width;
    }

    public static float GetPercentagePositionX(float x)
    {
        // At ratio 0.5625, x 100 gives 50*2/0.5625 ≈ 177.8.
        return ((x - 50f) * PANE_SCALE) / o_invScreenRatio;
    }

    public static float GetPercentagePosition2X(float x)
    {
        return (x - 50f) * PANE_SCALE2;
    }

    public static float GetPercentagePositionY(float y)
    {
        // Y grows upward: the top (0 percent) maps to 100 and the bottom to -100.
        return (50f - y) * PANE_SCALE;
    }

    public static float GetPercentagePosition2Y(float y)
    {
        return (50f - y) * PANE_SCALE2;
    }

    public static float GetPercentagePositionSizeX(float x)
    {
        return (x * PANE_SCALE) / o_invScreenRatio;
    }

    public static float GetPercentagePositionSize2X(float x)
    {
        return x * PANE_SCALE2;
    }

    public static float GetPercentagePositionSizeY(float y)
    {
        return y * PANE_SCALE;
    }

    public static float GetPercentagePositionSize2Y(float y)
    {
        return -y * PANE_SCALE2;
    }

    public static float GetScreenHeight()
    {
        // Screen height in units where the width spans 200, e.g. 112.5 at 1920x1080.
        return (100f * 2f) * o_invScreenRatio;
    }

    void Update()
    {

    }
}
