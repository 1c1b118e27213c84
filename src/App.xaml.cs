/*
 * Defines the application class on SingleInstanceApp, passing it a fixed startup key.
 */
using Cvte.Windows;

namespace DesktopTimer
{
    public partial class App : SingleInstanceApp
    {
        public App() : base("DesktopTimer_App_Startup")
        {
        }
    }
}
