using ElviDex.SDK.GeometryBackend;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace TalvoNor.SdTf
{
    /// <summary>
    /// See <see cref="IGeometryBackendSdtfUtil"/>. Parameter data that also implements
    /// <see cref="ISdtfUploadData"/> is uploaded in one call through the context's client; the
    /// client is taken from the context because GeometryBackendClient itself depends on this class.
    /// </summary>
    public class GeometryBackendSdtfUtilSingleton : IGeometryBackendSdtfUtil
    {
        public async Task<IEnumerable<IParameterData>> UploadSdtfAsset(IGeometryBackendContext context, IEnumerable<IParameterData> paramData)
        {
            // Enumerated once: callers may pass a lazy query that must not run twice.
            var items = paramData.ToList();
            var sdtfItems = items.Where(p => p is ISdtfUploadData).ToList();
            if (sdtfItems.Count == 0)
            {
                return items;
            }

            // Results come back in the order of the given parts.
            var results = (await context.GeometryBackendClient.UploadSdtf(context, sdtfItems.Cast<ISdtfUploadData>().ToList())).ToList();
            var converted = new List<IParameterData>();
            int next = 0;
            foreach (var item in items)
            {
                if (!(item is ISdtfUploadData))
                {
                    converted.Add(item);
                    continue;
                }
                var result = results[next++];
                if (!result.Success)
                {
                    throw new GeometryBackendError("sdTF upload failed for parameter " + item.Id, result.Exception);
                }
                converted.Add(new ParameterData(item.Id, item.StringValue, result.Dto.Id, item.AdvancedValue));
            }
            return converted;
        }
    }
}
