/*
 * Checks that ImageSharpContainer loads the same image by path string or by FileInfo, saves with
 * an explicit encoder and can be disposed twice.
 */
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.Formats.Gif;
using Xunit;

namespace QuaraNo.Common.ImageSharp.Tests;

public class ImageSharpContainerTests : TempImages
{
    [Fact]
    public void LoadsByNameAndFileSavesWithEncoderAndDisposesTwice()
    {
        var source = Source(40, 30);
        var destination = InFolder("saved.gif");
        using (var byName = ImageSharpContainer.Load(source.FullName))
        {
            Assert.Equal((40, 30), (byName.Width, byName.Height));
        }

        var byFile = ImageSharpContainer.Load(source);
        byFile.Save(destination, new GifEncoder());
        // The second Dispose must not throw, and afterwards CurrentImage is expected to be null.
        byFile.Dispose();
        byFile.Dispose();

        using var saved = Image.Load(destination.FullName, out var format);
        Assert.Equal(GifFormat.Instance, format);
        Assert.Equal((40, 30), (saved.Width, saved.Height));
        Assert.Null(byFile.CurrentImage);
    }
}
