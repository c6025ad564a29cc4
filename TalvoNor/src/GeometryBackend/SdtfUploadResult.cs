/*
 * Mutable holder for an sdtf upload outcome: an asset definition DTO, a success flag and an
 * exception, all set by whoever fills it.
 */
using ElviDex.SDK.GeometryBackend.DTO;
using System;

namespace ElviDex.SDK.GeometryBackend
{
    /// <summary>
    /// See <see cref="ISdtfUploadResult"/>.
    /// </summary>
    public class SdtfUploadResult : ISdtfUploadResult
    {
        public GeometryBackendAssetDefinitionDto Dto { get; set; }
        
        public bool Success { get; set; }

        public Exception Exception { get; set; }
    }
}
