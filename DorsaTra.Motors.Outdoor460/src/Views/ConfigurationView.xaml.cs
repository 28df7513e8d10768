/*
 * Code-behind for the configuration screen. It keeps the view model, removes table rows that the
 * user's licence does not cover, refreshes the grid when its items change, and toggles the chart.
 * The chart flag and the button text are static, so all instances share them. Setting the flag
 * saves it to application settings and swaps the text, and a static event lets the XAML binding to
 * the static text property pick up the change. The settings service comes from the service locator
 * on first use, so the locator must be ready before any view is built.
 */
namespace DorsaTra.Motors.Outdoor460.Views
{
    using System.Collections.ObjectModel;
    using System.Windows;
    using DorsaTra.Common;

    using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;
    using DorsaTra.Motors.Outdoor460.ViewModels;
    using DorsaTra.Shared.MVVM.ViewModels.Interfaces;
    using Microsoft.Practices.ServiceLocation;
    using DorsaTra.Shared.MVVM.Views;

    /// <summary>
    /// Interaction logic for ConfigurationView.xaml
    /// </summary>
    public partial class ConfigurationView : UserControlViewBase
    {
        #region ChartVisibility - show/hide configuration chart support members

        private const string SHOW_CHART_TEXT = "Show Chart";
        private const string HIDE_CHART_TEXT = "Hide Chart";
        #endregion

        /// <summary>
        /// Set only by the view-model constructor; it stays null with the parameterless one.
        /// </summary>
        private Outdoor460ConfigurationViewModel VM;
        public ConfigurationView()
        {
            this.InitializeComponent();
            // Assigning through the setter also writes the value back to settings and sets the
            // button text, so the text is correct from the start.
            IsChartVisible = ApplicationSettingsService.MiscellaneousSettings.ShowProgramConfigCharts;

        }
        public ConfigurationView(Outdoor460ConfigurationViewModel viewModel, ProductTypes product)
            : base(viewModel)
        {
            this.InitializeComponent();
            IsChartVisible = ApplicationSettingsService.MiscellaneousSettings.ShowProgramConfigCharts;
            VM = viewModel;
            // Order matters, because each removal shifts later rows up: with rows A, B, C, D, E,
            // the licence check removes C and D (index 2 twice), then the on-delay check removes A
            // and B, leaving E. Swapping the two blocks would remove other rows.
            if (!VM.LicenseProvider.IsInternalUse)
            {
                configurationDataGrid.Rows.Remove(configurationDataGrid.Rows[2]);
                configurationDataGrid.Rows.Remove(configurationDataGrid.Rows[2]);
            }
            if (!VM.LicenseProvider.IsOnDelaysAllowed(product))
            {
                configurationDataGrid.Rows.Remove(configurationDataGrid.Rows[0]);
                configurationDataGrid.Rows.Remove(configurationDataGrid.Rows[0]);
            }
            
            
        }
        public ObservableCollection<IdValueText> AuxOutputs
        {
            get { return GetValue(AuxOutputsProperty) as ObservableCollection<IdValueText>; }
            set { SetValue(AuxOutputsProperty, value); }
        }
        #region Dependency Propertiy

        public static readonly DependencyProperty AuxOutputsProperty = DependencyProperty.Register("AuxOutputs", typeof(ObservableCollection<IdValueText>), typeof(ConfigurationView));

        #endregion

        private void ConfigurationGridChart_OnOnItemSourceChanged(object item, System.EventArgs args)
        {
            configurationDataGrid.Refresh();
        }

        private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
        {
            configurationDataGrid.Refresh();
        }

        #region ChartVisibility - show/hide configuration chart support

        /// <summary>
        /// WPF bindings to a static property listen for a static event named after the property
        /// plus Changed; the sender is null because no instance owns the value.
        /// </summary>
        public static event System.EventHandler ChartVisibilityTextChanged;

        private static string _chartVisibilityText;
        public static string ChartVisibilityText
        {
            get { return (_chartVisibilityText); }
            set
            {
                _chartVisibilityText = value;
                if (ChartVisibilityTextChanged != null)
                {
                    ChartVisibilityTextChanged(null, System.EventArgs.Empty);
                }
            }
        }



        private static bool _isChartVisible;
        public static bool IsChartVisible
        {
            get
            {
                return _isChartVisible;
            }
            set
            {
                _isChartVisible = value;
                ApplicationSettingsService.MiscellaneousSettings.ShowProgramConfigCharts = value;
                ChartVisibilityText = (value) ? HIDE_CHART_TEXT : SHOW_CHART_TEXT;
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
                return (_applicationSettingsService
                        ?? (_applicationSettingsService = ServiceLocator.Current.GetInstance<IApplicationSettingsServiceBase>()));
            }
        }

        #endregion
    }
}
