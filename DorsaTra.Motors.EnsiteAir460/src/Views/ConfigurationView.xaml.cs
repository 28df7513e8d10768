/*
 * Hosts the EnsiteAir460 program configuration grid chart (the configuration region of an
 * EnsiteAir460 or EnduraProII460 program tab). As on the Ensite screen, the grid's on-delay row is
 * dropped when the license does not allow on delays for the product.
 */
using System;
using DorsaTra.Common;
using DorsaTra.Motors.EnsiteAir460.ViewModels;
using DorsaTra.Shared.MVVM.Views;

namespace DorsaTra.Motors.EnsiteAir460.Views
{
    public partial class ConfigurationView : UserControlViewBase
    {
        public ConfigurationView(EnsiteAir460ConfigurationViewModel viewModel, ProductTypes product)
            : base(viewModel)
        {
            InitializeComponent();
            if (!viewModel.LicenseProvider.IsOnDelaysAllowed(product))
            {
                configurationDataGrid.Rows.Remove(configurationDataGrid.Rows[1]);
            }
        }

        private void ConfigurationGridChart_OnOnItemSourceChanged(object item, EventArgs args)
        {
            configurationDataGrid.Refresh();
        }
    }
}
