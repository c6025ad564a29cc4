// Stand-in for MaterialDesignThemes.Wpf.SnackbarMessageQueue (the MaterialDesignInXAML toolkit):
// the real queue shows each message as a snackbar on the UI thread for the given duration; this one
// keeps the duration and the queued contents in order, which the Snackbar stand-in shows.
using System;
using System.Collections.Generic;

namespace MaterialDesignThemes.Wpf
{
    public class SnackbarMessageQueue
    {
        private readonly List<object> _messages = new List<object>();

        public SnackbarMessageQueue(TimeSpan messageDuration)
        {
            MessageDuration = messageDuration;
        }

        /// <summary>How long the Snackbar shows each message.</summary>
        public TimeSpan MessageDuration { get; }

        /// <summary>The contents queued so far, oldest first.</summary>
        public IReadOnlyList<object> Messages => _messages;

        public void Enqueue(object content)
        {
            _messages.Add(content);
        }
    }
}
