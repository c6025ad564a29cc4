/*
 * Builds the same summary as ComputationResult, but from the entries of ResultDto.Exports. The
 * summary is a maximum delay, the newline-joined messages and a failure flag. All three are
 * computed once in the constructor through Update.
 */
using ElviDex.SDK.GeometryBackend.DTO;
using System;
using System.Linq;

namespace ElviDex.SDK.GeometryBackend
{
    /// <summary>
    /// See <see cref="IComputationResult"/>
    /// </summary>
    public class ExportResult : IComputationResult
    {
        public ExportResult( GeometryBackendResultDto result )
        {
            ResultDto = result;
            Update();
        }
        private void Update()
        {
            // Starts at -1 so that an empty Exports collection, or one where every Delay is null,
            // leaves Delay at -1.
            int result_delay = -1;
            string result_message = null;

            foreach( var item in ResultDto.Exports )
            {
                string export_key = item.Key;
                GeometryBackendExportDto export_value = item.Value;

                if( export_value.Delay != null )
                    result_delay = Math.Max( result_delay, (int)export_value.Delay );

                // Null or empty messages are ignored. A message that follows an earlier one is
                // appended after a newline, so the message order matches the enumeration order of
                // Exports.
                if( !String.IsNullOrEmpty( export_value.Msg ) )
                {
                    if( String.IsNullOrEmpty( result_message ) )
                        result_message = export_value.Msg;
                    else
                        result_message += Environment.NewLine + export_value.Msg;
                }
            }

            Delay = result_delay;
            Message = result_message;

            // A result fails only when some export left a message and no export reported a delay.
            // An export with delay 0 is enough to keep HasFailed false.
            HasFailed = !String.IsNullOrEmpty( Message ) && Delay < 0;
        }
        public GeometryBackendResultDto ResultDto { get; }

        public int Delay { get; private set; }
        public bool HasFailed { get; private set; }
        public string Message { get; private set; }
    }
}
