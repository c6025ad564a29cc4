using System;

namespace ElviDex.SDK.GeometryBackend
{
  /// <summary>
  /// Implementation of the file upload result interface.
  /// </summary>
  /// <remarks>
  /// A file upload can either be successful or unsuccessful.
  /// In the former case, the <see cref="FileId"/> property will be set, in the latter case the <see cref="Exception"/>.
  /// </remarks>
  public class FileUploadResult : IFileUploadResult
  {
    /// <inheritdoc/>
    public string ParameterId { get; set; }
    /// <inheritdoc/>
    public string FileId { get; set; }
    /// <inheritdoc/>
    public bool Success { get; set; }
    /// <inheritdoc/>
    public Exception Exception { get; set; }
  }
}
