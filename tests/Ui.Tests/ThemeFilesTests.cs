using System;
using System.IO;
using System.Linq;
using DorsaTra.Shared.Resources;
using Newtonsoft.Json;
using Xunit;

namespace Ui.Tests
{
    /// <summary>
    /// ResourceProvider.SetTheme reads &lt;base&gt;/Styles/Themes/&lt;theme&gt;/ThemeFilesOrder.json and merges
    /// each listed XAML file; the bootstrapper asks for "Windows8Touch" when no theme is preferred.
    /// (ResourceProvider itself holds WPF resource dictionaries, so the files are read here as it reads them.)
    /// </summary>
    public class ThemeFilesTests
    {
        private static readonly string ThemesFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Styles", "Themes");

        [Fact]
        public void DefaultTheme_IsListed_AndEveryFileItsOrderNamesIsShipped()
        {
            var themes = new DirectoryInfo(ThemesFolder).GetDirectories().Select(folder => folder.Name).ToList();
            Assert.Contains("Windows8Touch", themes);

            var themeFolder = Path.Combine(ThemesFolder, "Windows8Touch");
            var order = JsonConvert.DeserializeObject<ThemeFilesOrder>(File.ReadAllText(Path.Combine(themeFolder, "ThemeFilesOrder.json")));

            Assert.NotEmpty(order.DefaultFilesOrder);
            Assert.All(order.DefaultFilesOrder, file => Assert.True(File.Exists(Path.Combine(themeFolder, file)), file));
        }
    }
}
