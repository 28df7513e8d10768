/*
 * Maps a log level to the path of a severity icon under the application's base directory, grouping
 * levels the same way as the view model: Info, Debug and Trace share one image, and Error and
 * Exception share another.
 */
namespace DorsaTra.Modules.Output.Presentation.Converters
{
    using System;
    using System.Globalization;
    using System.Windows.Data;
    using DorsaTra.Utilities.Logging;

    public class LogLevelImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The path stays empty for any level outside the three groups. ConvertBack is not
            // supported.
            var imgPath = "";
            var baseDir = AppDomain.CurrentDomain.BaseDirectory;
            if ((LogLevels)value == LogLevels.Info || (LogLevels)value == LogLevels.Debug || (LogLevels)value == LogLevels.Trace)
            {
                imgPath = baseDir + @"Styles\Themes\Windows8Touch\Images\info.png";
            }
            else if ((LogLevels)value == LogLevels.Warning)
            {
                imgPath = baseDir + @"Styles\Themes\Windows8Touch\Images\Warning.png";
            }
            else if ((LogLevels)value == LogLevels.Error || (LogLevels)value == LogLevels.Exception)
            {
                imgPath = baseDir + @"Styles\Themes\Windows8Touch\Images\Error.png";
            }

            return imgPath;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
