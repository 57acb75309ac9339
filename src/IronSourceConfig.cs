/// <summary>
/// Banner sizes and screen positions for IronSource ads, numbered from 1.
/// </summary>
public enum IronSourceBannerSize
{
    BANNER = 1,
    LARGE_BANNER = 2,
    RECTANGLE_BANNER = 3,
    [System.Obsolete] TABLET_BANNER = 4,
    SMART_BANNER = 5
}

public enum IronSourceBannerPosition
{
    TOP = 1,
    BOTTOM = 2
}
