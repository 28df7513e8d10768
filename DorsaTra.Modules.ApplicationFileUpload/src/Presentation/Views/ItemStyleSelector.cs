/*
 * Chooses the style for a tree item: MotorTreeItemModel nodes get MotorStyle and every other item
 * gets ApplicationStyle. A style property that was never set yields null.
 */
using System.Windows;
using System.Windows.Controls;
using DorsaTra.Modules.ApplicationFileUpload.Presentation.Models;

namespace DorsaTra.Modules.ApplicationFileUpload.Presentation.Views
{
    public class ItemStyleSelector : StyleSelector
    {
        public Style MotorStyle { get; set; }

        public Style ApplicationStyle { get; set; }

        public override Style SelectStyle(object item, DependencyObject container)
        {
            if (item is MotorTreeItemModel)
            {
                return MotorStyle;
            }
            return ApplicationStyle;
        }
    }
}
