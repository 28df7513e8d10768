/*
 * Picks a tooltip string from the module's resources based on the runtime type of the selected
 * tree item. A motor type gets the new-application text, an application information item gets the
 * new-program text, and everything else gets the general add text. Conversion is one-way.
 */
using System;
using System.Globalization;

using DorsaTra.Common;
using DorsaTra.Modules.MotorProgram.Properties;

namespace DorsaTra.Modules.MotorProgram.Converters
{
    public class SelectedTreeItemToToolTipTextConverter : System.Windows.Data.IValueConverter
    {
        private const string TOP_MARGIN = "Top";
        private const string RIGHT_MARGIN = "Right";
        private const string LEFT_MARGIN = "Left";

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is MotorType)
            {
                return Resources.NewApplicationToolTip;
            }

            if (value is MotorApplicationInformation)
            {
                return Resources.NewProgramToolTip;
            }

            // Null, which is what an empty selection gives, and any unrelated type both end here.
            return Resources.AddNewToolTip;
        }

        public object ConvertBack(object value, Type targetType, object parameter,
                                  CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
