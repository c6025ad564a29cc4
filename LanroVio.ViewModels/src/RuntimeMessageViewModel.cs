#region

using System;
using ElviDexMVVM;
using TalviRix;

#endregion

namespace LanroVio.ViewModels
{
    /// <summary>
    ///     Interface for a message from the runtime.
    /// </summary>
    public interface IRuntimeMessageViewModel
    {
        /// <summary>
        ///     Message from the runtime.
        /// </summary>
        string Message { get; set; }

        /// <summary>
        ///     Message severity.
        /// </summary>
        SdRuntimeMessageSeverity Severity { get; set; }
    }

    /// <summary>
    ///     ViewModel class for a messages from the runtime.
    /// </summary>
    public class RuntimeMessageViewModel : BaseViewModel, IRuntimeMessageViewModel
    {
        private string _msg;

        private SdRuntimeMessageSeverity _severity;

        /// <summary>
        ///     Message from the rutime.
        ///     <para>Setting this triggers INotifyPropertyChanged.PropertyChanged.</para>
        /// </summary>
        public string Message
        {
            get => _msg;
            set
            {
                // Ordinal comparison means a change in case alone still counts as a change and
                // raises PropertyChanged.
                if (string.Equals(_msg, value, StringComparison.Ordinal))
                    return;
                _msg = value;
                RaisePropertyChanged(@"Message");
            }
        }

        /// <summary>
        ///     Message severity.
        /// </summary>
        public SdRuntimeMessageSeverity Severity
        {
            get => _severity;
            set
            {
                // Setting the same severity again raises no notification.
                if (_severity == value)
                    return;
                _severity = value;
                RaisePropertyChanged(@"Severity");
            }
        }

        /// <summary>
        ///     Constructor using a IElviDexRuntimeMessage from the Cloud.
        /// </summary>
        /// <param name="msg">IElviDexRuntimeMessage object used to populate the properties.</param>
        public RuntimeMessageViewModel(ISdRuntimeMessage msg)
        {
            // Severity is assigned before Message, so a listener that reacts to Message already
            // sees the matching severity.
            Severity = msg.Severity;
            Message = msg.Message;
        }

        /// <summary>
        ///     Constructor using it's properties.
        /// </summary>
        /// <param name="msg">Message from the runtime.</param>
        /// <param name="severity">Message severity.</param>
        public RuntimeMessageViewModel(string msg, SdRuntimeMessageSeverity severity)
        {
            // Same order as the other constructor: severity first, then message.
            Severity = severity;
            Message = msg;
        }
    }
}
