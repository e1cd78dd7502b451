using System;
using System.IO;
using QuaraNo.Common.Mimetypes;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.Metadata.Profiles.Exif;
using SixLabors.ImageSharp.PixelFormats;

namespace QuaraNo.Common.ImageSharp.Tests;

/// <summary>
/// A temporary folder per test, with source images made in code.
/// </summary>
public abstract class TempImages : IDisposable
{
    private readonly DirectoryInfo folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()));

    protected FileInfo InFolder(string name) => new(Path.Combine(folder.FullName, name));

    protected static FileType Type(eMimeType type) => new() { eMimeType = (int)type };

    /// <summary>
    /// A white PNG with a red left, blue right, green top and yellow bottom strip, each a tenth of the side;
    /// an orientation above 0 is written as its EXIF tag.
    /// </summary>
    protected FileInfo Source(int width, int height, ushort orientation = 0)
    {
        var file = InFolder($"{width}x{height}.png");
        using var image = new Image<Rgba32>(width, height);
        for (var y = 0; y < height; y++)
        {
            for (var x = 0; x < width; x++)
            {
                image[x, y] = x < width / 10 ? Color.Red : x >= width - width / 10 ? Color.Blue
                    : y < height / 10 ? Color.Green : y >= height - height / 10 ? Color.Yellow : Color.White;
            }
        }

        if (orientation > 0)
        {
            image.Metadata.ExifProfile = new ExifProfile();
            image.Metadata.ExifProfile.SetValue(ExifTag.Orientation, orientation);
        }

        image.SaveAsPng(file.FullName);
        return file;
    }

    protected static Color At(FileInfo file, int x, int y)
    {
        using var image = Image.Load<Rgba32>(file.FullName);
        return image[x, y];
    }

    public void Dispose() => folder.Delete(true);
}
