namespace QuaraNo.Common.Mimetypes;

/// <summary>
/// Image mime types
/// </summary>
public enum eMimeType
{
    /// <summary>
    /// image/jpeg
    /// </summary>
    JPEG,

    /// <summary>
    /// image/gif
    /// </summary>
    GIF,

    /// <summary>
    /// image/png
    /// </summary>
    PNG,

    /// <summary>
    /// image/tiff
    /// </summary>
    TIFF,

    /// <summary>
    /// image/webp
    /// </summary>
    WEBP,

    /// <summary>
    /// image/bmp
    /// </summary>
    BMP
}
