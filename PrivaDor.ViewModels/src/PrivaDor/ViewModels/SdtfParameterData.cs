using System.IO;
using ElviDex.SDK.GeometryBackend;

namespace PrivaDor.ViewModels
{
    /// <summary>
    /// The value of an sdTF parameter as an sdTF stream; the upload gives it the asset id that is
    /// then sent as the parameter's value.
    /// </summary>
    public class SdtfParameterData : ParameterData, ISdtfUploadData
    {
        public SdtfParameterData(string id, Stream stream, string nameSpace)
            : base(id, null)
        {
            Stream = stream;
            Namespace = nameSpace;
        }

        public Stream Stream { get; }

        public string Namespace { get; }
    }
}
