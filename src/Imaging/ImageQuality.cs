namespace QuaraNo.Common.Imaging;

/// <summary>
/// Encoding quality; the value is the JPEG quality
/// </summary>
public enum ImageQuality
{
    /// <summary>
    /// JPEG quality 75
    /// </summary>
    Normal = 75,

    /// <summary>
    /// JPEG quality 90
    /// </summary>
    High = 90
}
