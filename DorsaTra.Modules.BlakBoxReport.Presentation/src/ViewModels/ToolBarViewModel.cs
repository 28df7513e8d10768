/*
 * Holds toolbar commands that only call actions the owning screen assigns; no motor, CSV, print or
 * e-mail work happens here. Each command is created on its first read and keeps the delegates it
 * receives at that moment. Refresh re-raises CanExecuteChanged on all six commands so bound
 * buttons query their state again.
 */
using System;
using DorsaTra.Shared.Licensing;
using DorsaTra.Shared.Licensing.Interfaces;
using DorsaTra.Shared.MVVM.Commands;
using DorsaTra.Shared.MVVM.ViewModels;
using DorsaTra.Shared.ReportingService.Interfaces;
using DorsaTra.Utilities.Logging.Interfaces;
namespace DorsaTra.Modules.BlakBoxReport.Presentation.ViewModels
{
    public class ToolBarViewModel : ViewModelBase
    {
        protected readonly IReportingService _reportingService;
        private readonly ILicenseProvider _licenseProvider;
        private readonly IAppLogger _logger;
        private bool _isReady;
        private bool _isResetAllowed;
        private Command _readFromMotorCommand;
        private Command _factoryResetCommand;
        private Command _exportCSVCommand;
        private Command _importCSVCommand;
        private Command _printCommand;
        private Command _emailCommand;
        public ToolBarViewModel(IAppLogger logger, ILicenseProvider licenseProvider)
        {
            _logger = logger;
            _licenseProvider = licenseProvider;
            // These defaults leave export, print and e-mail enabled. Replacing them only takes
            // effect if done before the matching command is first read, since the command keeps
            // the function it was built with.
            CanExecuteExportCSVCommand = () => true;
            CanPrintCommand = () => true;
        }
        public bool IsReady
        {
            get { return _isReady; }
            set { SetProperty(ref _isReady, value); }
        }
        /// <summary>
        /// Neither this flag nor IsReady is read by the commands here; both only notify bindings.
        /// </summary>
        public bool FactoryResetAllowed
        {
            get { return _isResetAllowed; }
            set { SetProperty(ref _isResetAllowed, value); }
        }
        public Func<bool> CanExecuteExportCSVCommand { get; set; }
        public Func<bool> CanPrintCommand { get; set; }
        public Action OnImportCSVCommand { get; set; }
        public Action OnExportCSVCommand { get; set; }
        public Action OnPrintCommand { get; set; }
        public Action OnEmailCommand { get; set; }
        public Action OnReadFromMotorCommand { get; set; }
        public Action OnFactoryResetCommand { get; set; }
        public Command ReadFromMotorCommand
        {
            get
            {
                // Read and factory reset wrap the action in a lambda that reads the property when
                // executed, so the action may be assigned after the command exists. No can-execute
                // function is passed.
                return _readFromMotorCommand ??
                       (_readFromMotorCommand =
                           new Command(() =>
                           {
                               OnReadFromMotorCommand?.Invoke();
                           }));
            }
            set { _readFromMotorCommand = value; }
        }
        public Command FactoryResetCommand
        {
            get
            {
                return _factoryResetCommand ??
                       (_factoryResetCommand =
                           new Command(() =>
                           {
                               OnFactoryResetCommand?.Invoke();
                           }));
            }
            set { _factoryResetCommand = value; }
        }
        public Command ExportCSVCommand
        {
            // Unlike read and reset, this passes the action's current value. If OnExportCSVCommand
            // is still null on the first read, the command keeps that null.
            get { return _exportCSVCommand ?? (_exportCSVCommand = new Command(OnExportCSVCommand, CanExecuteExportCSVCommand)); }
            set { _exportCSVCommand = value; }
        }
        public Command ImportCSVCommand
        {
            get { return _importCSVCommand ?? (_importCSVCommand = new Command(OnImportCSVCommand)); }
            set { _importCSVCommand = value; }
        }
        public Command PrintCommand
        {
            // Print and e-mail both use CanPrintCommand, so they enable and disable together.
            get { return _printCommand ?? (_printCommand = new Command(OnPrintCommand, CanPrintCommand)); }
            set { _printCommand = value; }
        }
        public Command EmailCommand
        {
            get { return _emailCommand ?? (_emailCommand = new Command(OnEmailCommand, CanPrintCommand)); }
            set { _emailCommand = value; }
        }
        public void Refresh()
        {
            // Each getter creates a missing command, so calling Refresh also fixes the delegates
            // of any command not yet read.
            ReadFromMotorCommand.RaiseCanExecuteChanged();
            FactoryResetCommand.RaiseCanExecuteChanged();
            ExportCSVCommand.RaiseCanExecuteChanged();
            ImportCSVCommand.RaiseCanExecuteChanged();
            PrintCommand.RaiseCanExecuteChanged();
            EmailCommand.RaiseCanExecuteChanged();
        }
    }
}
