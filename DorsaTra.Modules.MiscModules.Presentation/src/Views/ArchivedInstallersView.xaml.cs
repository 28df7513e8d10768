/*
 * Hosts the archived-installer picker dialog. The parameterless constructor pulls
 * ArchivedInstallersModel from the service locator, and both constructors set that model as
 * DataContext so the XAML bindings reach its version list and its OK and Cancel commands.
 */
using System.Windows;
using DorsaTra.Modules.MiscModules.Presentation.ViewModels;
using DorsaTra.Shared.MVVM.Views;
using Microsoft.Practices.ServiceLocation;

namespace DorsaTra.Modules.MiscModules.Presentation.Views
{
    /// <annotation keyId="2.1.MIS.VAN.DIA"/>
    public partial class ArchivedInstallersView : UserControlViewBase
    {
        public ArchivedInstallersView()
            : this(ServiceLocator.Current.GetInstance<ArchivedInstallersModel>())
        {
        }

        public ArchivedInstallersView(ArchivedInstallersModel viewModel)
            : base(viewModel)
        {
            InitializeComponent();

            DataContext = viewModel;
        }
    }
}
