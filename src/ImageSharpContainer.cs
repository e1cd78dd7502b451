using System;
using System.IO;
using QuaraNo.Common.Imaging;

namespace QuaraNo.Common.ImageSharp;

/// <inheritdoc/>
public class ImageSharpContainer : IDisposable
{
    /// <summary>
    /// Null until a load succeeds. Width, Height and Save dereference it, so they throw until then.
    /// </summary>
    public virtual SixLabors.ImageSharp.Image CurrentImage { get; set; }

    /// <summary>
    /// Image Width
    /// </summary>    
    public virtual int Width
    {
        get
        {
            return CurrentImage.Width;
        }
    }

    /// <summary>
    /// Image Height
    /// </summary>   
    public virtual int Height
    {
        get
        {
            return CurrentImage.Height;
        }
    }

    /// <summary>
    /// Replaces CurrentImage without disposing any image it held before. Returns this so the static
    /// Load methods can chain it.
    /// </summary>
    public virtual ImageSharpContainer LoadFromFile(FileInfo imageFile)
    {
        CurrentImage = SixLabors.ImageSharp.Image.Load(imageFile.FullName);
        return this;
    }

    /// <summary>
    /// Loads an image based on a filename
    /// </summary>
    /// <param name="filename"></param>
    /// <returns>ImageSharpContainer</returns>
    public static ImageSharpContainer Load(string filename)
    {
        return new ImageSharpContainer().LoadFromFile(new FileInfo(filename));
    }

    /// <summary>
    /// Loads an image based via fileinfo
    /// </summary>
    /// <param name="file"></param>
    /// <returns>ImageSharpContainer</returns>
    public static ImageSharpContainer Load(FileInfo file)
    {
        return new ImageSharpContainer().LoadFromFile(file);
    }

    /// <summary>
    /// Saves the current image into <see cref="destination"/> based on the <see cref="encoder"/>
    /// </summary>
    /// <param name="destination"></param>
    /// <param name="encoder"></param>
    public virtual void Save(FileInfo destination, SixLabors.ImageSharp.Formats.IImageEncoder encoder)
    {
        // create empty file
        using (var fs = File.Create(destination.FullName))
        {
            CurrentImage.Save(fs, encoder);
        }
    }

    public virtual void Dispose()
    {
        // Nulling after dispose makes a second Dispose a no-op.
        CurrentImage?.Dispose();
        CurrentImage = null;
    }
}
