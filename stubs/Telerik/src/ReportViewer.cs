// Stands in for the Telerik Reporting WPF report viewer (Telerik.ReportViewer.Wpf.ReportViewer): a plain
// WPF control holding the report source it is given; it renders nothing.
using System.Windows;
using System.Windows.Controls;

namespace Telerik.ReportViewer.Wpf
{
    public class ReportViewer : Control
    {
        public static readonly DependencyProperty ReportSourceProperty =
            DependencyProperty.Register("ReportSource", typeof(object), typeof(ReportViewer), new PropertyMetadata(null));
        public object ReportSource { get => GetValue(ReportSourceProperty); set => SetValue(ReportSourceProperty, value); }
    }
}
