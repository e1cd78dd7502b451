namespace QuaraNo.Common.Imaging;

/// <summary>
/// Part of an image that a crop keeps
/// </summary>
public enum ImageGravity
{
    /// <summary>
    /// The middle
    /// </summary>
    Center,

    /// <summary>
    /// The top edge
    /// </summary>
    North,

    /// <summary>
    /// The right edge
    /// </summary>
    East,

    /// <summary>
    /// The bottom edge
    /// </summary>
    South,

    /// <summary>
    /// The left edge
    /// </summary>
    West
}
