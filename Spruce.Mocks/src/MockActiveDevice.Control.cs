using System.Threading;
using System.Threading.Tasks;
using Spruce.BusinessLayer.Interfaces;

namespace Spruce.Mocks
{
    public partial class MockActiveDevice
    {
        public void Disconnect()
        {
            _isConnected = false;
            OnConnectionStatusChanged?.Invoke(this, new ConnectionStatusEventArgs { Connected = false });
        }

        /// <summary>
        /// A mock monitor has room for any number of tests.
        /// </summary>
        public Task CheckCountOfTests(CancellationToken ct)
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// A mock monitor's QC counter has no limit.
        /// </summary>
        public bool CheckQCCounter()
        {
            return true;
        }
    }
}
