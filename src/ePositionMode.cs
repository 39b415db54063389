/// <summary>
/// Placement modes for on-screen positioning: a percentage mode, plus edges, corners, middles,
/// banner.
/// </summary>
public enum ePositionMode
{
	EPM_PRECENTAGE = 0,
    EPM_TOP_LEFT = 1,
    EPM_TOP_RIGHT = 2,
    EPM_BOTTOM_LEFT = 3,
    EPM_BOTTOM_RIGHT = 4,
    EPM_TOP_MIDDLE = 5,
    EPM_BOTTOM_MIDDLE = 6,
    EPM_TOP_BANNER = 7
};
