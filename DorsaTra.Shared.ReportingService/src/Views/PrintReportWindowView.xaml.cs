/*
 * Modal window view that passes its report view model to the base class; the parameterless
 * constructor supplies null instead.
 */
using DorsaTra.Shared.MVVM.Views;
using DorsaTra.Shared.ReportingService.ViewModels;
using System.Windows;

namespace DorsaTra.Shared.ReportingService.Views
{
    public partial class PrintReportWindowView : RadWindowViewBase
    {
        public PrintReportWindowView() : this(null)
        {}

        public PrintReportWindowView(PrintReportWindowViewModel viewModel) : base(viewModel)
        {
            InitializeComponent();
        }
    }
}
