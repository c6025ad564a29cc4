/*
 * Condenses a backend result DTO into one delay, one joined message and a failure flag. The
 * constructor stores the DTO and calls Update straight away, so all three values are fixed when
 * construction ends. Update draws them from the entries of ResultDto.Outputs.
 */
using ElviDex.SDK.GeometryBackend.DTO;
using System;
using System.Linq;

namespace ElviDex.SDK.GeometryBackend
{
    /// <summary>
    /// See <see cref="IComputationResult"/>
    /// </summary>
    public class ComputationResult : IComputationResult
    {
        public ComputationResult( GeometryBackendResultDto result )
        {
            ResultDto = result;
            Update();
        }
        private void Update()
        {
            // -1 stands for "no output reported a delay". Math.Max keeps the largest value, so
            // delays 2, null and 5 give 5.
            int result_delay = -1;
            string result_message = null;

            foreach( var item in ResultDto.Outputs )
            {
                string output_key = item.Key;
                GeometryBackendOutputDto output_value = item.Value;

                if( output_value.Delay != null )
                    result_delay = Math.Max( result_delay, (int)output_value.Delay );

                if( !String.IsNullOrEmpty( output_value.Msg ) )
                {
                    // Non-empty messages are joined in enumeration order with Environment.NewLine
                    // between them, and empty ones are skipped. Messages "a", "" and "b" give
                    // "a\nb".
                    if( String.IsNullOrEmpty( result_message ) )
                        result_message = output_value.Msg;
                    else
                        result_message += Environment.NewLine + output_value.Msg;
                }
            }

            Delay = result_delay;
            Message = result_message;

            // Only a message with no delay counts as failure. A message together with any delay of
            // 0 or more leaves HasFailed false, and so does no message at all.
            HasFailed = !String.IsNullOrEmpty( Message ) && Delay < 0;
        }
        public GeometryBackendResultDto ResultDto { get; }

        public int Delay { get; private set; }
        public bool HasFailed { get; private set; }
        public string Message { get; private set; }
    }
}
