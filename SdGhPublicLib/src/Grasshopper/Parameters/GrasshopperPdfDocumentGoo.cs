using System.IO;
using Grasshopper.Kernel.Types;
using PdfSharp.Pdf;

namespace ElviDex.Public.Grasshopper.Parameters
{
  /// <summary>
  /// Goo over a PDF document; the general exporter writes it out as a PDF asset.
  /// </summary>
  public class GrasshopperPdfDocumentGoo : GH_Goo<PdfDocument>
  {
    public GrasshopperPdfDocumentGoo()
    {
    }

    public GrasshopperPdfDocumentGoo(PdfDocument document)
    {
      Value = document;
    }

    private PdfDocument _savedDocument;
    private byte[] _savedBytes;

    /// <summary>
    /// The document saved into a new stream, positioned at its start. PDFsharp saves a document
    /// only once, so the bytes of that save are kept and handed out again.
    /// </summary>
    public Stream GetStream()
    {
      if (_savedDocument != Value)
      {
        var stream = new MemoryStream();
        Value.Save(stream, false);
        _savedBytes = stream.ToArray();
        _savedDocument = Value;
      }
      return new MemoryStream(_savedBytes);
    }

    public override bool IsValid { get { return Value != null; } }

    public override string TypeName { get { return "PDF Document"; } }

    public override string TypeDescription { get { return "A PDF document"; } }

    public override IGH_Goo Duplicate()
    {
      return new GrasshopperPdfDocumentGoo(Value);
    }

    public override string ToString()
    {
      return Value == null ? "Null PDF Document" : $"PDF Document ({Value.PageCount} pages)";
    }
  }
}
