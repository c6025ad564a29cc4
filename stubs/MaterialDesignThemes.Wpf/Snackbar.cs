// Stand-in for MaterialDesignThemes.Wpf.Snackbar (the MaterialDesignInXAML toolkit): shows the
// contents queued in its MessageQueue one after the other, each for the queue's message duration,
// and hides itself while there is nothing to show.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace MaterialDesignThemes.Wpf
{
    public class Snackbar : ContentControl
    {
        public static readonly DependencyProperty MessageQueueProperty = DependencyProperty.Register(
            nameof(MessageQueue), typeof(SnackbarMessageQueue), typeof(Snackbar),
            new PropertyMetadata(null, (d, e) => ((Snackbar)d)._shown = 0));

        private readonly DispatcherTimer _timer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(250) };
        private int _shown;
        private DateTime _shownAt;

        public Snackbar()
        {
            Visibility = Visibility.Collapsed;
            _timer.Tick += (sender, e) => ShowNext();
            Loaded += (sender, e) => _timer.Start();
            Unloaded += (sender, e) => _timer.Stop();
        }

        public SnackbarMessageQueue MessageQueue
        {
            get { return (SnackbarMessageQueue)GetValue(MessageQueueProperty); }
            set { SetValue(MessageQueueProperty, value); }
        }

        /// <summary>
        /// Once the shown content has had its time, shows the next queued one, or hides the bar.
        /// </summary>
        private void ShowNext()
        {
            var queue = MessageQueue;
            if (queue == null || Content != null && DateTime.UtcNow - _shownAt < queue.MessageDuration)
                return;
            Content = _shown < queue.Messages.Count ? queue.Messages[_shown++] : null;
            _shownAt = DateTime.UtcNow;
            Visibility = Content == null ? Visibility.Collapsed : Visibility.Visible;
        }
    }
}
