using System.IO;
using QuaraNo.Common.Mimetypes;

namespace QuaraNo.Common.Imaging;

/// <summary>
/// Creates thumbnails of images
/// </summary>
public interface ImageConversionHelper
{
    /// <summary>
    /// Scales <paramref name="sourceFile"/> to <paramref name="width"/> x <paramref name="height"/> by <paramref name="scaling"/>
    /// and writes it to <paramref name="destination"/> as <paramref name="destinationFormat"/>.
    /// </summary>
    /// <param name="sourceFile">Image to read</param>
    /// <param name="destinationFormat">Type of the written image</param>
    /// <param name="scaling">How the image is fitted to the box</param>
    /// <param name="width">Width of the box; null to scale by the height alone</param>
    /// <param name="height">Height of the box; null to scale by the width alone</param>
    /// <param name="overlay">Overlay image</param>
    /// <param name="destination">File to write</param>
    /// <returns>False when neither width nor height is given, else true</returns>
    bool ResizeImage(FileInfo sourceFile, FileType destinationFormat, ThumbnailScaling scaling, int? width, int? height, FileInfo overlay, FileInfo destination);

    /// <inheritdoc cref="ResizeImage(FileInfo, FileType, ThumbnailScaling, int?, int?, FileInfo, FileInfo)"/>
    /// <param name="gravity">Side that a crop keeps</param>
    bool ResizeImage(FileInfo sourceFile, FileType destinationFormat, ThumbnailScaling scaling, int? width, int? height, FileInfo overlay, FileInfo destination, ImageGravity gravity);

    /// <inheritdoc cref="ResizeImage(FileInfo, FileType, ThumbnailScaling, int?, int?, FileInfo, FileInfo, ImageGravity)"/>
    /// <param name="quality">Encoding quality; null for <see cref="ImageQuality.Normal"/></param>
    bool ResizeImage(FileInfo sourceFile, FileType destinationFormat, ThumbnailScaling scaling, int? width, int? height, FileInfo overlay, FileInfo destination, ImageGravity gravity, ImageQuality? quality);
}
