namespace QuaraNo.Common.Imaging;

/// <summary>
/// Rectangle to cut out of an image, in pixels of the oriented image
/// </summary>
public class CropSettings
{
    /// <summary>
    /// Left edge
    /// </summary>
    public int? X { get; set; }

    /// <summary>
    /// Top edge
    /// </summary>
    public int? Y { get; set; }

    /// <summary>
    /// Width
    /// </summary>
    public int? Width { get; set; }

    /// <summary>
    /// Height
    /// </summary>
    public int? Height { get; set; }
}
