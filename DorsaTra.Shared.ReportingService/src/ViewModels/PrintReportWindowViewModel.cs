/*
 * View model carrying the report source the viewer window shows; the setter stores it through the
 * base class's SetProperty.
 */
using DorsaTra.Shared.MVVM.ViewModels;
using Telerik.Reporting;

namespace DorsaTra.Shared.ReportingService.ViewModels
{
    public class PrintReportWindowViewModel : ViewModelBase
    {
        private ReportSource _reportSource;
        public ReportSource ReportSource
        {
            get
            {
                return _reportSource;
            }
            set
            {
                SetProperty(ref _reportSource, value);
            }
        }
    }
}
