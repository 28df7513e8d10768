using System;
using System.IO;
using System.Reflection;
using Xunit;

namespace Services.Tests
{
    /// <summary>
    /// The BelriMex console program starts install_PN7462AU_vcom.bat from beside the program; a
    /// recorder script of that name stands in for the driver installer while the test runs.
    /// </summary>
    public class BelriMexTests
    {
        [Fact]
        public void MainStartsTheDriverInstallerBesideTheProgram()
        {
            var folder = AppDomain.CurrentDomain.BaseDirectory;
            var shipped = File.ReadAllBytes(Path.Combine(folder, "install_PN7462AU_vcom.bat"));
            var record = Path.Combine(TestFolder.Create(), "installer-ran.txt");
            try
            {
                TestFolder.Script(folder, "install_PN7462AU_vcom.bat", "echo ran > '" + record + "'");

                Assembly.Load("BelriMex").EntryPoint.Invoke(null, new object[] { new string[0] });

                Assert.Equal("ran", TestFolder.WaitForText(record));
            }
            finally
            {
                File.WriteAllBytes(Path.Combine(folder, "install_PN7462AU_vcom.bat"), shipped);
            }
        }
    }
}
