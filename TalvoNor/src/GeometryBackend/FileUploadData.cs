using System.IO;

namespace ElviDex.SDK.GeometryBackend
{
  /// <summary>
  /// Implementation of the file upload data interface.
  /// </summary>
  /// <remarks>
  /// You can either specify the upload data by providing the <see cref="IFileUploadData.Stream"/>, its
  /// <see cref="IFileUploadData.ContentType"/> and its <see cref="IFileUploadData.Id"/>, or you provide only the <see cref="IFileUploadData.Stream"/>.
  /// In the latter case the id of the file and the content type will be automatically inferred from the stream's file name.
  /// </remarks>
  public class FileUploadData : IFileUploadData
  {
    /// <inheritdoc/>
    public string Id { get; set; }
    /// <inheritdoc/>
    public Stream Stream { get; set; }
    /// <inheritdoc/>
    public string ContentType { get; set; }
  }
}
