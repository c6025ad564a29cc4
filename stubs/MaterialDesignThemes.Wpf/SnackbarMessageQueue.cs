// Stand-in for MaterialDesignThemes.Wpf.SnackbarMessageQueue (the MaterialDesignInXAML toolkit):
// the real queue shows each message as a snackbar on the UI thread for the given duration; this one
// keeps the queued contents in order, so they can be read back.
using System;
using System.Collections.Generic;

namespace MaterialDesignThemes.Wpf
{
    public class SnackbarMessageQueue
    {
        private readonly List<object> _messages = new List<object>();

        public SnackbarMessageQueue(TimeSpan messageDuration)
        {
        }

        /// <summary>The contents queued so far, oldest first.</summary>
        public IReadOnlyList<object> Messages => _messages;

        public void Enqueue(object content)
        {
            _messages.Add(content);
        }
    }
}
