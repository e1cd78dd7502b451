/*
 * Loads a source image through ImageSharpContainer, applies orientation and one transformation
 * (fit, cover, cover-and-crop, a fixed crop rectangle, or none), clears the EXIF profile and
 * writes the result with an encoder picked from the destination file type. The shorter ResizeImage
 * overloads fill in Center gravity and Normal quality and pass everything to the full overload.
 * Every operation picks its encoder before opening the source, and disposes the loaded image
 * through a using block. ResizeImage returns false only when no target dimension is given; the
 * other paths return true or throw.
 */
using System;
using System.IO;
using System.Runtime.Versioning;
using QuaraNo.Common.Imaging;
using QuaraNo.Common.Mimetypes;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.Formats;
using SixLabors.ImageSharp.Formats.Bmp;
using SixLabors.ImageSharp.Formats.Gif;
using SixLabors.ImageSharp.Formats.Jpeg;
using SixLabors.ImageSharp.Formats.Png;
using SixLabors.ImageSharp.Formats.Tiff;
using SixLabors.ImageSharp.Formats.Webp;
using SixLabors.ImageSharp.Processing;

namespace QuaraNo.Common.ImageSharp;

/// <summary>
/// Helps with various image conversion taks
/// </summary>
public class ImageSharpHelper : ImageConversionHelper
{
    /// <inheritdoc/>
    public virtual bool ResizeImage(FileInfo sourceFile, FileType destinationFormat, ThumbnailScaling scaling, int? width, int? height, FileInfo overlay, FileInfo destination)
    {
        // Delegates with Center gravity and Normal quality.
        return ResizeImage(sourceFile, destinationFormat, scaling, width, height, overlay, destination, ImageGravity.Center, ImageQuality.Normal);
    }

    /// <inheritdoc/>
    public virtual bool ResizeImage(FileInfo sourceFile, FileType destinationFormat, ThumbnailScaling scaling, int? width, int? height, FileInfo overlay, FileInfo destination, ImageGravity gravity)
    {
        // Delegates with Normal quality.
        return ResizeImage(sourceFile, destinationFormat, scaling, width, height, overlay, destination, gravity, ImageQuality.Normal);
    }

    /// <inheritdoc/>
    public virtual bool ResizeImage(FileInfo sourceFile, FileType destinationFormat, ThumbnailScaling scaling, int? width, int? height, FileInfo overlay, FileInfo destination, ImageGravity gravity, ImageQuality? quality)
    {
        // The scaling helpers need at least one dimension: with both missing, the maximum ratio
        // would be 0 and the minimum ratio 1e8, so nothing is loaded or written.
        if (width is null && height is null)
        {
            return false;
        }

        // Resolving the encoder first means an unsupported destination type throws before the
        // source file is opened.
        var encoder = DetermineImageEncoder(destinationFormat, quality);


        // The using block disposes the image even when scaling or saving throws.
        using (var image = ImageSharpContainer.Load(sourceFile))
        {

            switch (scaling)
            {
                case ThumbnailScaling.Maximum:
                    ScaleMaximum(image, width, height);
                    break;
                case ThumbnailScaling.CenterCropped:
                    ScaleCropped(image, width, height, gravity);
                    break;
                case ThumbnailScaling.Minimum:
                    ScaleMinimum(image, width, height);
                    break;
                default:
                    throw new NotImplementedException($"Scaling {scaling} not implemented");
            }

            // Each scaling method has already applied AutoOrient, so dropping the EXIF profile
            // keeps viewers from rotating the saved image a second time.
            image.CurrentImage.Metadata.ExifProfile = null;
            // Save creates the destination with File.Create, replacing any existing file.
            image.Save(destination, encoder);

            return true;
        }


    }

    /// <summary>
    /// Resize maximum image <see cref="ThumbnailScaling.Maximum"/>
    /// </summary>
    /// <param name="image"></param>
    /// <param name="width"></param>
    /// <param name="height"></param>
    public virtual void ScaleMaximum(ImageSharpContainer image, int? width, int? height)
    {
        // Orientation comes first so the ratios use the displayed size; a rotated photo swaps
        // width and height.
        image.CurrentImage.Mutate(c => c.AutoOrient());

        // The larger ratio makes the whole image fit inside the box. Example: 4000x3000 into
        // 200x200 gives ratios 20 and 15, scale 20, result 200x150.
        var scale = DetermineMaximumScaling(image, width, height);

        var x = MathF.Round(image.Width / scale);
        var y = MathF.Round(image.Height / scale);

        // A source smaller than the box gets a scale below 1 and is enlarged: 100x50 into 200x200
        // gives scale 0.5 and 200x100.
        image.CurrentImage.Mutate(c => c
            .Resize((int)x, (int)y));
    }

    /// <summary>
    /// Resize cropped image <see cref="ThumbnailScaling.CenterCropped"/>
    /// </summary>
    /// <param name="image"></param>
    /// <param name="width"></param>
    /// <param name="height"></param>
    /// <param name="gravity"></param>
    public virtual void ScaleCropped(ImageSharpContainer image, int? width, int? height, ImageGravity? gravity)
    {
        image.CurrentImage.Mutate(c => c.AutoOrient());

        // A missing dimension takes the oriented image's own size. Example: 4000x3000 with only
        // width 200 gives height 3000, scale min(20, 1) = 1, no resize, and a Center crop of
        // 200x3000 at X = 1900.
        if (width is null)
        {
            width = image.Width;
        }

        if (height is null)
        {
            height = image.Height;
        }

        // Scales so the image covers the whole box. Example: 4000x3000 to 200x200 gives scale 15,
        // resized to 267x200 (266.67 rounded).
        var scale = DetermineMinimumScaling(image, width, height);

        var x = MathF.Round(image.Width / scale);
        var y = MathF.Round(image.Height / scale);


        // Offsets are in resized-image coordinates. With the example above, Center gives X = 133.5 -
        // 100 = 33 and Y = 0. North and South keep X centred, and East and West keep Y centred.
        var crop = (gravity ?? ImageGravity.Center) switch
        {
            ImageGravity.North => new SixLabors.ImageSharp.Rectangle(){
                X = (int)(x/2f - width.Value/2f),
                Y = 0,
                Width = (int)width,
                Height = (int)height
            },
            ImageGravity.East => new SixLabors.ImageSharp.Rectangle(){
                X = (int)(x - width.Value),
                Y = (int)(y/2f - height.Value/2f),
                Width = (int)width,
                Height = (int)height
            },
            ImageGravity.South => new SixLabors.ImageSharp.Rectangle(){
                X = (int)(x/2f - width.Value/2f),
                Y = (int)(y - height.Value),
                Width = (int)width,
                Height = (int)height
            },
            ImageGravity.West => new SixLabors.ImageSharp.Rectangle(){
                X = 0,
                Y = (int)(y/2f - height.Value/2f),
                Width = (int)width,
                Height = (int)height
            },
            ImageGravity.Center or _ => new SixLabors.ImageSharp.Rectangle(){
                X = (int)(x/2f - width.Value/2f),
                Y = (int)(y/2f - height.Value/2f),
                Width = (int)width,
                Height = (int)height
            }
        };

        // Resize and crop run in one Mutate, and the crop rectangle was computed from the resized
        // size x and y. East places X at x minus width, South places Y at y minus height.
        image.CurrentImage.Mutate(c => c
           .Resize((int)x, (int)y)
           .Crop(crop));
    }

    /// <summary>
    /// Resize minimum image <see cref="ThumbnailScaling.Minimum"/>
    /// </summary>
    /// <param name="image"></param>
    /// <param name="width"></param>
    /// <param name="height"></param>
    public virtual void ScaleMinimum(ImageSharpContainer image, int? width, int? height)
    {
        // Orientation is applied before the dimensions are read, as in the other scaling methods.
        image.CurrentImage.Mutate(c => c.AutoOrient());

        // Covers the box rather than fitting inside it. The result can exceed the requested size
        // on one side. Example: 4000x3000 at 200x200 gives 267x200.
        var scale = DetermineMinimumScaling(image, width, height);

        var x = MathF.Round(image.Width / scale);
        var y = MathF.Round(image.Height / scale);

        image.CurrentImage.Mutate(c => c
            .Resize((int)x, (int)y));
    }

    /// <summary>
    /// Gets the minimum scaling factor based on width/height
    /// </summary>
    /// <param name="image"></param>
    /// <param name="width"></param>
    /// <param name="height"></param>
    public virtual float DetermineMinimumScaling(ImageSharpContainer image, int? width, int? height)
    {
        // The large start value keeps a missing dimension from winning Math.Min. Example:
        // 4000x3000 with only width 200 gives min(20, 1e8) = 20 and 200x150.
        var w = 1e8f;
        var h = w;
        if (width is not null)
        {
            // Float division keeps fractional ratios: 4000 / 300 gives 13.33, not 13.
            w = (float)image.Width / (float)width;
        }

        if (height is not null)
        {
            h = (float)image.Height / (float)height;
        }

        return Math.Min(w, h);
    }

    /// <summary>
    /// Gets the maximum scaling factor based on width/height
    /// </summary>
    /// <param name="image"></param>
    /// <param name="width"></param>
    /// <param name="height"></param>
    public virtual float DetermineMaximumScaling(ImageSharpContainer image, int? width, int? height)
    {
        // Zero keeps a missing dimension from winning Math.Max, so only the given side sets the
        // scale.
        var w = 0f;
        var h = w;
        if (width is not null)
        {
            w = (float)image.Width / (float)width;
        }

        if (height is not null)
        {
            h = (float)image.Height / (float)height;
        }

        // Example: 4000x3000 against 200x200 gives max(20, 15) = 20.
        return Math.Max(w, h);
    }

    /// <summary>
    /// Determines the correct encoder with settings like quality for a given <see cref="fileType" />
    /// </summary>
    /// <param name="fileType"></param>
    /// <param name="quality"></param>
    /// <returns><see cref="IImageEncoder"/></returns>
    /// <exception cref="Exception"></exception>
    public virtual IImageEncoder DetermineImageEncoder(FileType fileType, ImageQuality? quality)
    {
        // The file type's numeric MIME value is cast to eMimeType; only six formats map to
        // encoders.
        switch ((eMimeType)fileType.eMimeType)
        {
            case eMimeType.JPEG:
                // The numeric value of ImageQuality is used directly as the JPEG quality,
                // defaulting to Normal when null, with RGB colour output.
                return new JpegEncoder()
                {
                    Quality = (int)(quality ?? ImageQuality.Normal),
                    ColorType = JpegColorType.Rgb

                };
            case eMimeType.GIF:
                return new GifEncoder();
            case eMimeType.PNG:
                return new PngEncoder();
            case eMimeType.TIFF:
                return new TiffEncoder();
            case eMimeType.WEBP:
                return new WebpEncoder();
            case eMimeType.BMP:
                return new BmpEncoder();
            default:
                // Any other type throws before an image is loaded.
                throw new Exception("Unsupported filetype");
        }
    }



    /// <summary>
    /// Re-encodes without resizing: the image is oriented, its EXIF profile removed, and it is
    /// saved in the requested type; parameters.Quality affects only JPEG output.
    /// </summary>
    public virtual bool Convert(FileInfo sourceFile, ImageConvertSettings parameters, FileInfo destination)
    {

        var encoder = DetermineImageEncoder(parameters.DestinationFileType, parameters.Quality);

        using (var image = ImageSharpContainer.Load(sourceFile))
        {
            image.CurrentImage.Mutate(c => c
                .AutoOrient());


            image.CurrentImage.Metadata.ExifProfile = null;
            image.Save(destination, encoder);

            return true;
        }
    }

    public virtual bool CropArea(FileInfo sourceFile, FileType destinationFormat, FileInfo destination, CropSettings cropper)
    {

        // The existence check throws with the full path before an encoder is chosen or the file is
        // read.
        if (!sourceFile.Exists)
        {
            throw new FileNotFoundException(sourceFile.FullName);
        }

        // Crops always use High quality, whatever the caller's settings.
        var encoder = DetermineImageEncoder(destinationFormat, ImageQuality.High);


        using (var image = ImageSharpContainer.Load(sourceFile))
        {
            // Every crop field is nullable and read with Value, so a missing one throws
            // InvalidOperationException.
            var crop = new SixLabors.ImageSharp.Rectangle(cropper.X.Value, cropper.Y.Value, cropper.Width.Value, cropper.Height.Value);



            // The crop follows AutoOrient, so the rectangle is in the coordinates of the oriented
            // image.
            image.CurrentImage.Mutate(c => c
                .AutoOrient()
                .Crop(crop));

            image.CurrentImage.Metadata.ExifProfile = null;
            image.Save(destination, encoder);

            return true;
        }
    }
}
