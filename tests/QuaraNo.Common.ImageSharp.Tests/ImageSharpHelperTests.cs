/*
 * Tests ImageSharpHelper on generated PNG sources whose coloured edge strips show which part of
 * the image survives each operation. Each test writes into the per-test temporary folder from
 * TempImages, then reloads the output with ImageSharp. It checks format, size, pixel colours, EXIF
 * removal or JPEG quality across scaling modes, gravity, orientation, bad arguments and encoder
 * choice.
 */
using System;
using System.IO;
using QuaraNo.Common.Imaging;
using QuaraNo.Common.Mimetypes;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.Formats.Bmp;
using SixLabors.ImageSharp.Formats.Gif;
using SixLabors.ImageSharp.Formats.Jpeg;
using SixLabors.ImageSharp.Formats.Png;
using SixLabors.ImageSharp.Formats.Tiff;
using SixLabors.ImageSharp.Formats.Webp;
using Xunit;

namespace QuaraNo.Common.ImageSharp.Tests;

public class ImageSharpHelperTests : TempImages
{
    private readonly ImageSharpHelper helper = new();

    /// <summary>
    /// Expected sizes are of the oriented image. Orientation 6 turns 400x300 into 300x400, so
    /// Maximum into 200x200 scales by 200/400 to 150x200. Minimum into 100x100 scales 400x300 by
    /// 100/300 to 133x100. For 640x480 into 200x100 the height binds, 100/480, giving 133x100. With
    /// only width 150, CenterCropped on the oriented 300x400 is expected to give 150x400.
    /// </summary>
    [Theory]
    [InlineData(400, 300, 0, ThumbnailScaling.Maximum, 100, 100, 100, 75)]
    [InlineData(400, 300, 0, ThumbnailScaling.Minimum, 100, 100, 133, 100)]
    [InlineData(400, 300, 0, ThumbnailScaling.Maximum, 100, null, 100, 75)]
    [InlineData(400, 300, 0, ThumbnailScaling.Minimum, null, 150, 200, 150)]
    [InlineData(640, 480, 0, ThumbnailScaling.Maximum, 200, 100, 133, 100)]
    [InlineData(120, 127, 0, ThumbnailScaling.CenterCropped, 100, 100, 100, 100)]
    [InlineData(400, 300, 6, ThumbnailScaling.Maximum, 200, 200, 150, 200)]
    [InlineData(400, 300, 6, ThumbnailScaling.Minimum, 100, 100, 100, 133)]
    [InlineData(400, 300, 6, ThumbnailScaling.CenterCropped, 150, null, 150, 400)]
    public void ResizeImage_ScalesOrientedImageAndDropsExif(int sourceWidth, int sourceHeight, ushort orientation, ThumbnailScaling scaling, int? width, int? height, int expectedWidth, int expectedHeight)
    {
        var destination = InFolder("thumb.png");

        Assert.True(helper.ResizeImage(Source(sourceWidth, sourceHeight, orientation), Type(eMimeType.PNG), scaling, width, height, null, destination));

        using var thumb = Image.Load(destination.FullName, out var format);
        Assert.Equal(PngFormat.Instance, format);
        Assert.Equal((expectedWidth, expectedHeight), (thumb.Width, thumb.Height));
        Assert.Null(thumb.Metadata.ExifProfile);
    }

    [Fact]
    public void ResizeImage_CenterCroppedFillsBoxWithTheGravitySide()
    {
        var landscape = Source(400, 300);
        var portrait = Source(300, 400);
        // Filling 100x100 scales 400x300 by 1/3 to about 133x100, so about 33 columns are cut. The
        // 40-pixel strips shrink to about 13 pixels. West keeps the red strip at x=2 and East the
        // blue one at x=97. Center trims about 16 columns per side, so both probes are white. The
        // portrait rows work the same way with green and yellow.
        var cases = new (FileInfo Source, ImageGravity Gravity, int X, int Y, Color Colour)[]
        {
            (landscape, ImageGravity.West, 2, 50, Color.Red),
            (landscape, ImageGravity.East, 97, 50, Color.Blue),
            (landscape, ImageGravity.Center, 2, 50, Color.White),
            (landscape, ImageGravity.Center, 97, 50, Color.White),
            (portrait, ImageGravity.North, 50, 2, Color.Green),
            (portrait, ImageGravity.South, 50, 97, Color.Yellow),
            (portrait, ImageGravity.Center, 50, 2, Color.White),
        };
        foreach (var c in cases)
        {
            var destination = InFolder($"{c.Gravity}.png");
            helper.ResizeImage(c.Source, Type(eMimeType.PNG), ThumbnailScaling.CenterCropped, 100, 100, null, destination, c.Gravity);

            using var thumb = Image.Load(destination.FullName);
            Assert.Equal((100, 100), (thumb.Width, thumb.Height));
            Assert.Equal(c.Colour, At(destination, c.X, c.Y));
        }
    }

    [Fact]
    public void ResizeImage_WithoutSizeReturnsFalseAndWithUnknownScalingThrows()
    {
        var source = Source(40, 30);
        var destination = InFolder("thumb.png");

        Assert.False(helper.ResizeImage(source, Type(eMimeType.PNG), ThumbnailScaling.Maximum, null, null, null, destination));
        Assert.False(destination.Exists);
        // With neither size the call returns false and writes nothing. A ThumbnailScaling value
        // outside the enum is expected to throw NotImplementedException.
        Assert.Throws<NotImplementedException>(() => helper.ResizeImage(source, Type(eMimeType.PNG), (ThumbnailScaling)9, 10, 10, null, destination));
    }

    [Fact]
    public void Convert_WritesOrientedImageInTypeWithoutExif()
    {
        var destination = InFolder("converted.png");

        Assert.True(helper.Convert(Source(400, 300, 6), new ImageConvertSettings { DestinationFileType = Type(eMimeType.PNG) }, destination));

        using var image = Image.Load(destination.FullName, out var format);
        Assert.Equal(PngFormat.Instance, format);
        Assert.Equal((300, 400), (image.Width, image.Height));
        // Orientation 6 turns the image a quarter clockwise, so the red left strip of the 400x300
        // source becomes the top 40 rows of the 300x400 output.
        Assert.Equal(Color.Red, At(destination, 150, 2));
        Assert.Null(image.Metadata.ExifProfile);
    }

    [Fact]
    public void CropArea_CutsRectangleOutOfOrientedImage()
    {
        var destination = InFolder("crop.png");

        // The rectangle is taken from the oriented 300x400 image. Its rows 10 to 29 lie in the
        // 40-row red top strip, so the cut-out pixel (25, 10) is red.
        Assert.True(helper.CropArea(Source(400, 300, 6), Type(eMimeType.PNG), destination, new CropSettings { X = 100, Y = 10, Width = 50, Height = 20 }));

        using var image = Image.Load(destination.FullName);
        Assert.Equal((50, 20), (image.Width, image.Height));
        Assert.Equal(Color.Red, At(destination, 25, 10));
    }

    [Fact]
    public void CropArea_ThrowsOnMissingFileOrUnsetField()
    {
        var destination = InFolder("crop.png");
        // Height is unset, so an existing source is expected to give InvalidOperationException. A
        // missing source fails earlier with FileNotFoundException.
        var settings = new CropSettings { X = 0, Y = 0, Width = 10 };

        Assert.Throws<FileNotFoundException>(() => helper.CropArea(InFolder("missing.png"), Type(eMimeType.PNG), destination, settings));
        Assert.Throws<InvalidOperationException>(() => helper.CropArea(Source(40, 30), Type(eMimeType.PNG), destination, settings));
    }

    [Fact]
    public void UnsupportedType_ThrowsBeforeSourceIsReadAndWritesNothing()
    {
        var missing = InFolder("missing.png");
        var destination = InFolder("out.png");
        var type = new FileType { eMimeType = 99 };

        // The source does not exist, so getting the type message instead of a file error shows
        // that the destination type is checked before the source is read.
        Assert.Equal("Unsupported filetype", Assert.Throws<Exception>(() => helper.ResizeImage(missing, type, ThumbnailScaling.Maximum, 10, 10, null, destination)).Message);
        Assert.Equal("Unsupported filetype", Assert.Throws<Exception>(() => helper.Convert(missing, new ImageConvertSettings { DestinationFileType = type }, destination)).Message);
        Assert.False(destination.Exists);
    }

    [Theory]
    [InlineData(eMimeType.JPEG, typeof(JpegEncoder))]
    [InlineData(eMimeType.GIF, typeof(GifEncoder))]
    [InlineData(eMimeType.PNG, typeof(PngEncoder))]
    [InlineData(eMimeType.TIFF, typeof(TiffEncoder))]
    [InlineData(eMimeType.WEBP, typeof(WebpEncoder))]
    [InlineData(eMimeType.BMP, typeof(BmpEncoder))]
    public void DetermineImageEncoder_GivesEncoderOfType(eMimeType type, Type encoder)
    {
        // Each eMimeType value, passed with a null second argument, must yield the matching
        // ImageSharp encoder class.
        Assert.IsType(encoder, helper.DetermineImageEncoder(Type(type), null));
    }

    [Fact]
    public void JpegQuality_IsNormalUnlessGivenAndHighInCropArea()
    {
        var source = Source(40, 30);
        var converted = InFolder("converted.jpg");
        var cropped = InFolder("crop.jpg");

        helper.Convert(source, new ImageConvertSettings { DestinationFileType = Type(eMimeType.JPEG) }, converted);
        helper.CropArea(source, Type(eMimeType.JPEG), cropped, new CropSettings { X = 0, Y = 0, Width = 10, Height = 10 });

        using var normal = Image.Load(converted.FullName);
        using var high = Image.Load(cropped.FullName);
        // Convert without a Quality writes JPEG at 75, ImageQuality.Normal, while CropArea writes
        // at 90.
        Assert.Equal(75, normal.Metadata.GetJpegMetadata().Quality);
        Assert.Equal(90, high.Metadata.GetJpegMetadata().Quality);
    }
}
