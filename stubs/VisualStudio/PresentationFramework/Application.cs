// Stand-in for WPF's PresentationFramework, which Mono does not have: Application.Current,
// which Visual Studio's shell library (Microsoft.VisualStudio.Shell.Framework, ThreadHelper) reads
// to find the UI thread. The Visual Studio stand-in makes the application on its UI thread.
using System.Windows.Threading;

namespace System.Windows
{
    public class Application : DispatcherObject
    {
        public Application()
        {
            Current = this;
        }

        public static Application Current { get; private set; }
    }
}
