namespace QuaraNo.Common.Mimetypes;

/// <summary>
/// Type of a file
/// </summary>
public class FileType
{
    /// <summary>
    /// The <see cref="Mimetypes.eMimeType"/> value of the type
    /// </summary>
    public int eMimeType { get; set; }
}
