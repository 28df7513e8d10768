/*
 * Added (missing): the program's WPF application; on start-up it runs the bootstrapper, which
 * builds the container, checks the licence and activation, and loads the modules and the shell.
 */
using System.Windows;

namespace DorsaTra
{
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            new Bootstrapper().Run();
        }
    }
}
