/*
 * Tests AppLogger against a log folder that each test points to a fresh temporary directory
 * through the DORSATRA_DOCUMENTS environment variable. The constructor sets the variable, and
 * Dispose clears it and deletes the directory. The tests check three things: an error entry lands
 * in a single log file under FilePaths.LogsFolder inside that directory, entries logged before a
 * callback is attached are delivered once ReplaySavedLogs runs, and an entry logged through
 * IAppLogger reaches the callback set through ICallbackLogger when both are registered with
 * container-controlled lifetime.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DorsaTra.Common;
using DorsaTra.Utilities.Logging;
using DorsaTra.Utilities.Logging.Interfaces;
using Microsoft.Practices.Unity;
using Xunit;

namespace Foundation.Tests
{
    public class AppLoggerTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance of the class for every test, so the Guid gives every test its
        /// own folder.
        /// </summary>
        private readonly string _documents = Path.Combine(Path.GetTempPath(), "foundation-tests-" + Guid.NewGuid());

        public AppLoggerTests()
        {
            Environment.SetEnvironmentVariable("DORSATRA_DOCUMENTS", _documents);
        }

        public void Dispose()
        {
            // Setting the variable to null removes it, so later tests in the process do not write
            // into the deleted folder.
            Environment.SetEnvironmentVariable("DORSATRA_DOCUMENTS", null);
            // Guarded because Directory.Delete throws when the directory does not exist, which is
            // the case when a test wrote nothing.
            if (Directory.Exists(_documents))
            {
                Directory.Delete(_documents, true);
            }
        }

        [Fact]
        public void WritesTheEntryIntoTheDaysLogFileInTheLogsFolder()
        {
            new AppLogger().Error(LogTypes.File, "Serial Box", "Cable test failed", new InvalidOperationException("no reply"));

            // Assert.Single on the next line fails on zero files or on more than one match for the
            // day-stamped name pattern.
            var files = Directory.GetFiles(FilePaths.LogsFolder, "ENR-G-RITER.*.log");
            var text = File.ReadAllText(Assert.Single(files));
            Assert.StartsWith(_documents, FilePaths.LogsFolder);
            // The expected text has the source and the message separated by two tab characters.
            Assert.Contains("Serial Box\t\tCable test failed", text);
            Assert.Contains("no reply", text);
        }

        [Fact]
        public void EntriesMadeBeforeTheOutputPanelConnectsAreReplayedToIt()
        {
            var logger = new AppLogger();
            // Logged while no Callback is set, so only the replay can deliver it to the list.
            logger.Warn(LogTypes.Communication, "Serial Box", "Old firmware");
            var received = new List<LogEntity>();

            logger.Callback = received.Add;
            // The callback must be attached before the replay, or the saved warning has nowhere to
            // go. "Old firmware" must come first and "Ready" second in the list.
            logger.ReplaySavedLogs();
            logger.Info(LogTypes.Trace, "Shell", "Ready");

            Assert.Equal(new[] { "Old firmware", "Ready" }, received.ConvertAll(e => e.Message));
            Assert.Equal(LogLevels.Warning, received[0].Level);
        }
    
        [Fact]
        public void RegisteredAsTheBootstrapperDoesOneLoggerFeedsTheOutputPanel()
        {
            var container = new UnityContainer();
            container.RegisterType(typeof(ICallbackLogger), typeof(AppLogger), new ContainerControlledLifetimeManager());
            container.RegisterType(typeof(IAppLogger), typeof(AppLogger), new ContainerControlledLifetimeManager());
            var received = new List<LogEntity>();
            container.Resolve<ICallbackLogger>().Callback = received.Add;

            // Logged through the other interface than the one whose Callback was set.
            container.Resolve<IAppLogger>().Info(LogTypes.Trace, "ENERRGY-RITER", "Version 1.0.0");

            Assert.Equal("Version 1.0.0", Assert.Single(received).Message);
        }
    }
}
