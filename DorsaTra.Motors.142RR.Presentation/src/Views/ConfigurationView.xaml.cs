/*
 * The 142RR configuration screen, which MotorProgramModuleBase creates with the program's
 * configuration view model (Activator, one argument). Like the other families' configuration views
 * it shows or hides the taps' chart; the flag is static, seeded from and written back to the
 * miscellaneous settings, and a static change event updates the XAML binding to the button text.
 */
using System;
using System.Windows;
using DorsaTra.Motors._142RR.Presentation.ViewModels;
using DorsaTra.Shared.MVVM.Views;
using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;
using Microsoft.Practices.ServiceLocation;

namespace DorsaTra.Motors._142RR.Presentation.Views
{
    public partial class ConfigurationView : UserControlViewBase
    {
        private const string SHOW_CHART_TEXT = "Show Chart";
        private const string HIDE_CHART_TEXT = "Hide Chart";

        public ConfigurationView(MELVAVEL142RRConfigurationViewModel viewModel)
            : base(viewModel)
        {
            InitializeComponent();
            IsChartVisible = ApplicationSettingsService.MiscellaneousSettings.ShowProgramConfigCharts;
        }

        private void ConfigurationGridChart_OnOnItemSourceChanged(object item, EventArgs args)
        {
            configurationDataGrid.Refresh();
        }

        public static event EventHandler ChartVisibilityTextChanged;
        private static string _chartVisibilityText;
        public static string ChartVisibilityText
        {
            get { return _chartVisibilityText; }
            set
            {
                _chartVisibilityText = value;
                ChartVisibilityTextChanged?.Invoke(null, EventArgs.Empty);
            }
        }

        private static bool _isChartVisible;
        public static bool IsChartVisible
        {
            get { return _isChartVisible; }
            set
            {
                _isChartVisible = value;
                ApplicationSettingsService.MiscellaneousSettings.ShowProgramConfigCharts = value;
                ChartVisibilityText = value ? HIDE_CHART_TEXT : SHOW_CHART_TEXT;
            }
        }

        private void ChartVisibility_Click(object sender, RoutedEventArgs e)
        {
            IsChartVisible = !IsChartVisible;
        }

        private static IApplicationSettingsServiceBase _applicationSettingsService;
        private static IApplicationSettingsServiceBase ApplicationSettingsService
        {
            get
            {
                return _applicationSettingsService
                       ?? (_applicationSettingsService = ServiceLocator.Current.GetInstance<IApplicationSettingsServiceBase>());
            }
        }
    }
}
