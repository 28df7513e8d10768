// DorsaTra.Modules.MiscModules.Presentation: Link to Log opens the logs folder from the system settings; a folder that is not there is
// reported in the log instead (nothing is started).
using System.Collections.Generic;
using System.IO;
using DorsaTra.Modules.MiscModules.Presentation.ViewModels;
using DorsaTra.Utilities.Logging;
using DorsaTra.Utilities.Logging.Interfaces;
using Microsoft.Practices.Unity;
using Xunit;

namespace Tools.Tests
{
    [Collection("devices")]
    public class MiscModulesTests
    {
        [Fact]
        public void LinkToLog_WithoutTheLogsFolder_LogsTheMissingFolder()
        {
            var missing = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName(), "Logs");
            ToolsHarness.Settings.LogsFolder = missing;
            var logged = new List<LogEntity>();
            var logger = ToolsHarness.Container.Resolve<ICallbackLogger>();
            logger.Callback = logged.Add;
            try
            {
                ToolsHarness.Container.Resolve<LinkToLogNavigationMenuItemViewModel>().LinkToLogCommand.Execute(null);
            }
            finally
            {
                logger.Callback = null;
            }

            Assert.Contains(logged, entry => entry.Message.Contains(missing));
        }
    }
}
