/*
 * Periodically retries uploading test results whose earlier sync attempt failed. A DispatcherTimer
 * raises Timer_Tick, which pauses the timer, awaits SendToServer and re-enables it. SendToServer
 * sends only when ISyncController reports such tests, then logs the synced count or broadcasts a
 * failure notice through the MVVM Light messenger. The timer is off after construction until
 * Enabled is set to true.
 */
using Spruce.BusinessLayer.Interfaces;
using GarvoNix.Core.Interfaces;
using System;
using System.Threading.Tasks;
using System.Windows.Threading;

namespace GarvoNix.Core.BusinessLogic
{
    public class AutomaticSyncController : IAutomaticSyncController
    {

        private ISyncController _syncController;

        private ILogger _logger;

        private DispatcherTimer _timer;

        private bool _enabled;

        public AutomaticSyncController(ISyncController syncController, ILogger logger, TimeSpan period)
        {

            _syncController = syncController;

            _logger = logger;

            // Ticks are raised on the dispatcher of the thread that builds this object, so it must
            // be constructed on a thread whose dispatcher is running, such as the UI thread.
            _timer = new DispatcherTimer(DispatcherPriority.Background, Dispatcher.CurrentDispatcher);

            _timer.Interval = period;

            Period = period;

            _timer.Tick += Timer_Tick;

            _timer.IsEnabled = false;
        }

        public bool IsRunning { get; private set; }

        public TimeSpan Period { get; private set; }

        public bool Enabled
        {
            get { return _enabled; }
            set
            {
                if (value == true)
                {
                    _timer.Start();
                }
                else
                {
                    _timer.Stop();
                }

                _enabled = value;
            }
        }

        private async void Timer_Tick(object sender, EventArgs e)
        {

            // Pausing and then re-enabling the timer also restarts its interval count, so the next
            // tick comes a full Period after this one.
            _timer.IsEnabled = false;

            IsRunning = true;

            await SendToServer();

            IsRunning = false;

            _timer.IsEnabled = _enabled;

        }

        private async Task SendToServer()
        {

            try
            {
                if (_syncController.CountHaveAlreadyTriedToSyncTestDetails() > 0)
                {
                    var result = await _syncController.SendHaveAlreadyTriedToSendTests();

                    if (result.SynchronizedCount > 0)
                    {
                        _logger.Log(LogLevel.Info, Subsystem.Server, string.Format("Tests which has been already tried to sync is synced {0}.", result.SynchronizedCount));
                    }

                }
            }
            catch (Exception)
            {
                // Any exception from the count or the send is reported the same way, as a result
                // with zero synced tests, to every recipient registered for this message type.
                var result = new Interfaces.SyncResult(false, 0, false);

                GalaSoft.MvvmLight.Messaging.Messenger.Default.Send(
                    new GalaSoft.MvvmLight.Messaging.NotificationMessage<Interfaces.SyncResult>(result, "Error to sync tests has been already tried to sync."));
            }
        }
    }
}
