/*
 * Values and statistics settings page; without arguments it creates its own
 * ValuesAndStatisticsViewModel and chains to the constructor that gives it to the base and loads
 * the XAML.
 */
using DorsaTra.Shared.MVVM.Views;
using DorsaTra.ViewModels.SettingViewModelUserControls;

namespace DorsaTra.Views.SettingViewUserControls
{
    /// <summary>
    /// Interaction logic for ValuesAndStatistics.xaml
    /// </summary>
    public partial class ValuesAndStatistics : UserControlViewBase
    {
        public ValuesAndStatistics() : this(new ValuesAndStatisticsViewModel())
        {
        }

        public ValuesAndStatistics(ValuesAndStatisticsViewModel viewModel) : base(viewModel)
        {
            InitializeComponent();
        }
    }
}
