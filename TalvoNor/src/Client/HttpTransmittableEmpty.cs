using System.Net.Http;
using System.Text;

namespace ElviDex.SDK.Client
{
    /// <summary>
    /// An empty JSON object as the body, for requests that must carry one (PATCH, POST) but have
    /// nothing to send.
    /// </summary>
    public class HttpTransmittableEmpty : IHttpTransmittable<object>
    {
        public object Data => null;

        public HttpContent ToHttpContent()
        {
            return new StringContent("{}", Encoding.UTF8, "application/json");
        }
    }
}
