using QuaraNo.Common.Mimetypes;

namespace QuaraNo.Common.Imaging;

/// <summary>
/// Settings for re-encoding an image
/// </summary>
public class ImageConvertSettings
{
    /// <summary>
    /// Type of the written image
    /// </summary>
    public FileType DestinationFileType { get; set; }

    /// <summary>
    /// Encoding quality; null for <see cref="ImageQuality.Normal"/>
    /// </summary>
    public ImageQuality? Quality { get; set; }
}
