/*
 * Command-line demo that runs each image operation of ImageSharpHelper on one source image and
 * writes five files into the output folder. It then reloads each written file with
 * ImageSharpContainer and prints its pixel size.
 */
using System;
using System.IO;
using QuaraNo.Common.ImageSharp;
using QuaraNo.Common.Imaging;
using QuaraNo.Common.Mimetypes;

// Exactly four arguments are required; otherwise usage is printed and the process exits with code
// 1.
if (args.Length != 4)
{
    Console.WriteLine("usage: dotnet run --project example -- <image> <output-folder> <width> <height>");
    return 1;
}

var source = new FileInfo(args[0]);
var folder = Directory.CreateDirectory(args[1]);
// int.Parse throws on text that is not a whole number, so a bad size ends the run with an
// exception.
var width = int.Parse(args[2]);
var height = int.Parse(args[3]);
var helper = new ImageSharpHelper();
FileInfo Output(string name) => new(Path.Combine(folder.FullName, name));
FileType Type(eMimeType type) => new() { eMimeType = (int)type };

helper.ResizeImage(source, Type(eMimeType.JPEG), ThumbnailScaling.Maximum, width, height, null, Output("maximum.jpg"));
helper.ResizeImage(source, Type(eMimeType.PNG), ThumbnailScaling.CenterCropped, width, height, null, Output("cropped.png"), ImageGravity.Center);
helper.ResizeImage(source, Type(eMimeType.WEBP), ThumbnailScaling.Minimum, width, height, null, Output("minimum.webp"));
helper.Convert(source, new ImageConvertSettings { DestinationFileType = Type(eMimeType.BMP) }, Output("converted.bmp"));
helper.CropArea(source, Type(eMimeType.PNG), Output("crop.png"), new CropSettings { X = 0, Y = 0, Width = width, Height = height });

foreach (var name in new[] { "maximum.jpg", "cropped.png", "minimum.webp", "converted.bmp", "crop.png" })
{
    using var image = ImageSharpContainer.Load(Output(name));
    Console.WriteLine($"{name}: {image.Width}x{image.Height}");
}

return 0;
