using System;
using System.IO;
using System.Threading.Tasks;
using ElviDex.SDK.GeometryBackend.DTO;

namespace ElviDex.SDK.GeometryBackend
{
  /// <summary>
  /// Implementation of the <see cref="IGeometryBackendAsset"/> interface, that enables the client to download the content of the asset. 
  /// </summary>
  public class GeometryBackendAsset : IGeometryBackendAsset
  {
    /// <summary>
    /// Constructor, creates a new instance of the <see cref="IGeometryBackendAsset"/> interface based on a <see cref="IGeometryBackendOutput"/> and an <see cref="GeometryBackendOutputContentDto"/> object.
    /// </summary>
    /// <param name="context">The geometry backend context</param>
    /// <param name="outputContentDto">The output content dto object</param>
    /// <param name="outputId">The id of the output</param>
    public GeometryBackendAsset(IGeometryBackendContext context, GeometryBackendOutputContentDto outputContentDto, string outputId)
    {
      Context = context;
      Size = outputContentDto.Size;
      Format = outputContentDto.Format;
      ContentType = outputContentDto.ContentType;
      Href = outputContentDto.Href;
      OutputId = outputId;

      // The download link is required, since GetStream fetches the asset through it.
      if (string.IsNullOrEmpty(Href))
      {
        throw new ArgumentException("For constructing a GeometryBackendAsset use output or export content which contains an Href");
      }
    }

    /// <summary>
    /// Constructor, creates a new instance of the <see cref="IGeometryBackendAsset"/> interface based on a <see cref="IGeometryBackendExport"/> and an <see cref="GeometryBackendExportContentDto"/> object.
    /// </summary>
    /// <param name="context">The geometry backend context</param>
    /// <param name="exportContentDto">The export content dto object</param>
    /// <param name="exportId">Id of the export</param>
    /// <param name="filename">Name of the file</param>
    public GeometryBackendAsset(IGeometryBackendContext context, GeometryBackendExportContentDto exportContentDto, string exportId, string filename)
    {
      // ContentType is not set from export content and stays null.
      Context = context;
      Size = exportContentDto.Size;
      Format = exportContentDto.Format;
      Href = exportContentDto.Href;
      ExportId = exportId;
      Filename = filename;

      if (string.IsNullOrEmpty(Href))
      {
        throw new ArgumentException("For constructing a GeometryBackendAsset use output or export content which contains an Href");
      }
    }

    /// <inheritdoc/>
    public int Size { get; private set; }

    /// <inheritdoc/>
    public string Format { get; private set; }

    /// <inheritdoc/>
    public String ContentType { get; private set; }

    /// <inheritdoc/>
    public string Filename { get; private set; }

    /// <inheritdoc/>
    public string OutputId { get; private set; }

    /// <inheritdoc/>
    public string ExportId { get; private set; }

    private IGeometryBackendContext Context { get; set; }

    private string Href { get; set; }

    /// <inheritdoc/>
    public Task<Stream> GetStream()
    {
      // The request uses the context's current token at call time, so a token refreshed after
      // construction is picked up.
      return Context.GeometryBackendClient.GetAsset(Context, Href);
    }
  }
}
