// Stand-in for SingleInstanceApp of the Cvte.Windows.cc assembly: one copy of the app runs per identifier.
using System.Threading;
using System.Windows;

namespace Cvte.Windows
{
    public class SingleInstanceApp : Application
    {
        public SingleInstanceApp(string identifier)
        {
            _mutex = new Mutex(true, identifier, out _isFirstInstance);
        }

        private readonly Mutex _mutex;
        private readonly bool _isFirstInstance;

        protected override void OnStartup(StartupEventArgs e)
        {
            if (!_isFirstInstance)
            {
                StartupUri = null;
                Shutdown();
                return;
            }

            base.OnStartup(e);
        }
    }
}
