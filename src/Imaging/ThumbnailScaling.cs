namespace QuaraNo.Common.Imaging;

/// <summary>
/// How a thumbnail is fitted to its box
/// </summary>
public enum ThumbnailScaling
{
    /// <summary>
    /// Fits inside the box
    /// </summary>
    Maximum,

    /// <summary>
    /// Fills the box exactly, cropping what lies outside
    /// </summary>
    CenterCropped,

    /// <summary>
    /// Covers the box, one side may exceed it
    /// </summary>
    Minimum
}
