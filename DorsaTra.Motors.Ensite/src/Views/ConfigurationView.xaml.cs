/*
 * Hosts the program configuration grid chart under a button that shows or hides the chart.
 * Visibility is static state, seeded from the miscellaneous settings when the view is built. Every
 * change is written back to those settings and turned into button text, and the text raises a
 * static change event so the XAML binding to the static property updates. The view-model
 * constructor also drops the grid's second row when the license does not allow on delays for the
 * product. Settings come through a lazily resolved service cached for all instances.
 */
using DorsaTra.Motors.Ensite.ViewModels;
using DorsaTra.Shared.MVVM.Views;
using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;
using static DorsaTra.Common.Extensions;
using DorsaTra.Shared.UIControls.ConfigurationGridChart;
using Microsoft.Practices.ServiceLocation;
using System;
using System.Windows;

namespace DorsaTra.Motors.Ensite.Views
{
    /// <summary>
    /// Interaction logic for Configuration
    /// </summary>
    public partial class ConfigurationView : UserControlViewBase
    {
        #region Fields
        private const string SHOW_CHART_TEXT = "Show Chart";
        private const string HIDE_CHART_TEXT = "Hide Chart";
        ConfigurationViewModel VM;
        #endregion

        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        public ConfigurationView()
        {
            InitializeComponent();
            // Assigning through the setter rather than the field also writes the value back to
            // settings and sets the button text before first display.
            IsChartVisible = ApplicationSettingsService.MiscellaneousSettings.ShowProgramConfigCharts;
        }

        public ConfigurationView(ConfigurationViewModel viewModel, Common.ProductTypes product)
            : base(viewModel)
        {
            this.InitializeComponent();
            IsChartVisible = ApplicationSettingsService.MiscellaneousSettings.ShowProgramConfigCharts;
            this.VM = viewModel;
            // Must follow InitializeComponent, because the grid and its rows exist only after the
            // XAML has loaded.
            if(!VM.LicenseProvider.IsOnDelaysAllowed(product))
            {
                this.configurationDataGrid.Rows.Remove(this.configurationDataGrid.Rows[1]);
            }
        }
        #endregion

        #region event handlers
        private void ConfigurationGridChart_OnOnItemSourceChanged(object item, EventArgs args)
        {
            this.configurationDataGrid.Refresh();
        }
        #endregion

        private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
        {
            this.configurationDataGrid.Refresh();
        }

        #region Properties
        /// <summary>
        /// WPF refreshes bindings to a static property when a static event named after it plus
        /// Changed is raised; the sender is null as there is no instance.
        /// </summary>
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

        /// <summary>
        /// Static, so toggling in one view changes the state and saved setting for every instance.
        /// </summary>
        private static bool _isChartVisible;
        public static bool IsChartVisible
        {
            get { return _isChartVisible; }
            set
            {
                _isChartVisible = value;
                ApplicationSettingsService.MiscellaneousSettings.ShowProgramConfigCharts = value;
                ChartVisibilityText = value
                    ? HIDE_CHART_TEXT
                    : SHOW_CHART_TEXT;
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
                // Resolved on first use and then cached, so ServiceLocator.Current must be set up
                // before any view is built.
                var applicationSettingsService = _applicationSettingsService ??
                                                 ServiceLocator.Current.GetInstance<
                                                     IApplicationSettingsServiceBase>();
                _applicationSettingsService = applicationSettingsService;
                return applicationSettingsService;
            }
        }


        #endregion
    }
}
