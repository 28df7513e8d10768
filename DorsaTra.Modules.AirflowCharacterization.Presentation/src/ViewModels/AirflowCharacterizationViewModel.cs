/*
 * Backs the airflow characterization screen by wrapping a shared airflow data repository and
 * exposing it to the view as bindable properties. The repository holds the measured points,
 * verification points, maximum airflow, algorithm version and fitted constants. Run commands start
 * the connected motor on a background task at a torque percentage or an airflow demand, and later
 * edits to those values are sent straight to the running motor. Record copies the live torque and
 * last speed into the selected point. Repository change events drive tab switching and heat map
 * redraws, and sessions are written to and read from .MELVAVEL_AFSession files. Closing stops any
 * running test, removes the constant calculation view and clears the repository.
 */
using System;
using System.Linq;
using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Text;
using Prism.Mvvm;
using Prism.Commands;
using Microsoft.Win32;
using DorsaTra.Common;
using DorsaTra.Common.Models;
using DorsaTra.Shared.MVVM.ViewModels;
using DorsaTra.Shared.MVVM.Commands;
using DorsaTra.Utilities.Logging;
using DorsaTra.Utilities.Logging.Interfaces;
using DorsaTra.Shared.ModulesCommunication;
using DorsaTra.Shared.ModulesCommunication.Events;
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using DorsaTra.Shared.ModulesCommunication.Interfaces;
using DorsaTra.Shared.ApplicationSettings;
using DorsaTra.Shared.Communication.SerialBox.Interfaces;
using DorsaTra.Modules.AirflowCharacterization.Presentation.Interfaces;
using DorsaTra.Modules.AirflowCharacterization.Presentation.Models;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using OxyPlot;
using OxyPlot.Series;
using OxyPlot.Axes;
using MELVAVEL.Shared.ApplicationSettings.Base;
using MELVAVEL.Shared.ApplicationSettings.Base.Enums;
using DorsaTra.Shared.Licensing.Interfaces;
using DorsaTra.Shared.Navigation.Interfaces;
using Microsoft.Practices.ServiceLocation;
using DorsaTra.Modules.AirflowCharacterization.Presentation.Views;
using Telerik.Windows.Controls;
using Point = DorsaTra.Common.Point;

namespace DorsaTra.Modules.AirflowCharacterization.Presentation.ViewModels
{
    public partial class AirflowCharacterizationViewModel : DockableContentPaneViewModelBase
    {
        /// <summary>
        /// The repository owns the point collections, maximum airflow, algorithm version and
        /// constants; most properties below read and write it directly, so this view model keeps no
        /// copy of them and the repository's change events come back through
        /// AirflowDataRepository_PropertyChanged.
        /// </summary>
        private readonly IAirflowDataRepository _airflowDataRepository;
        private readonly ICommunicationService _communicationService;
        private readonly IApplicationSettingsService _applicationSettingsService;
        private readonly ICommManager _commManager;
        private readonly DorsaTra.Utilities.Logging.Interfaces.IAppLogger _logger;
        private readonly ISharedVariablesService _sharedVariableService;
        private readonly ILicenseProvider _licenseProvider;
        /// <summary>
        /// Always false, so the pane reports that it cannot be floated.
        /// </summary>
        public bool CanFloat
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Largest recorded speed among the characterization points; UpdateHeatPlot sets it and
        /// uses it as the upper bound of both the speed axis and the heat map grid.
        /// </summary>
        private double speedMax;

        /// <summary>
        /// Passes through to the repository's characterization points; the setter raises a change
        /// only when a different collection instance is assigned, so code that edits points in
        /// place raises this property's name itself to refresh bindings.
        /// </summary>
        public ObservableCollection<Point> AirflowDataPointCollection
        {
            get
            {
                return _airflowDataRepository.CharacterizationData;
            }
            set
            {
                if (_airflowDataRepository.CharacterizationData != value)
                {
                    _airflowDataRepository.CharacterizationData = value;
                    OnPropertyChanged("AirflowDataPointCollection");
                }
            }
        }

        /// <summary>
        /// Passes through to the repository's verification points; when the repository replaces the
        /// collection, its VerificationData notice is relayed under this property's name.
        /// </summary>
        public ObservableCollection<Point> VerificationPointCollection
        {
            get
            {
                return _airflowDataRepository.VerificationData;
            }
            set
            {
                if (_airflowDataRepository.VerificationData != value)
                {
                    _airflowDataRepository.VerificationData = value;
                    OnPropertyChanged("VerificationPointCollection");
                }
            }
        }

        public Command OpenCommand { get; private set; }
        public Command SaveCommand { get; private set; }
        public Command AddNewItemCommand { get; private set; }
        protected const string FILE_EXTENSION_START = ".";
        /// <summary>
        /// Reads session info and writes session files; its static Convert is what loads points and
        /// constants into the repository when a file is opened.
        /// </summary>
        public AFSessionFileManager afSessionFileManager = new AFSessionFileManager();
        /// <summary>
        /// Rebuilt from its own Info on every save before steps are added.
        /// </summary>
        private Session session = new Session();
        /// <summary>
        /// A single step reused across saves; its point list is replaced with a fresh collection
        /// each time it is filled.
        /// </summary>
        private readonly SessionStep afSessionStep = new SessionStep();

        /// <summary>
        /// Window title until a session is opened, when OpenCommandExecute replaces it with the
        /// file name.
        /// </summary>
        private string title = "Airflow Characterization - New";

        /// <summary>
        /// Backing list for ProductList, which clears and refills this same instance on every read.
        /// </summary>
        private readonly List<string> productsList = new List<string>();
        private int _selectedTabIndex;
        /// <summary>
        /// Re-entry guard for HandleCellEditEnded, so a nested call made while points are being
        /// added returns immediately.
        /// </summary>
        private bool isProcessing = false;
        private bool _explainLinkVisibility;
        private bool _explainIsChecked;
        private bool _isAdvancedModeActive;
        private bool _isTestRunning;
        private float _torquePercentage;
        private int _airflowDemand;
        private bool _isTestCompleted;
        private string _name;
        private ProductTypes _motorProductType;
        private RotationDirection _rotation;
        /// <summary>
        /// Defaults sent with a torque run; the slope default already lies on the 0.05 grid that
        /// the CutbackSlope setter rounds to.
        /// </summary>
        private int _cutbackSpeed = 1300;
        private double _cutbackSlope = 0.2;
        /// <summary>
        /// The slope of each session option, indexed by Info.CutbackSlopeOptions: a session stores
        /// the option nearest to CutbackSlope and loads the slope of its option.
        /// </summary>
        private static readonly double[] CutbackSlopeOptionValues = { 0.05, 0.1, 0.15, 0.2, 0.25, 0.3, 0.35, 0.4, 0.45, 0.5, 0.55, 0.6, 0.8, 1, 1.2, 1.4, 1.6, 1.8, 2, 2.2, 2.4, 2.6, 2.8, 100 };

        /// <summary>
        /// Path of the last session file chosen in the open dialog, used to read that file's
        /// session info.
        /// </summary>
        private string _csvFilePath = string.Empty;
        private string _resultsText = string.Empty;
        private Point selectedItem;
        private PlotModel _heatMapModel;
        private string _analyzeButtonText = "Analyze Points";
        private ICommand _openSettingsViewCommand;
        private Command _runTorqueCommand;
        private Command _runAirflowCommand;
        private Command _stopCommand;
        private Command _recordCommand;
        private ICommand _helpCommand;

        /// <summary>
        /// Every dependency is required, and a null one throws ArgumentNullException before any
        /// event is wired. The view model then subscribes to the connected motor and the
        /// repository, sets the header and help link, and creates the commands whose enable tests
        /// read motor state.
        /// </summary>
        public AirflowCharacterizationViewModel(IAirflowDataRepository airflowDataRepository, DorsaTra.Utilities.Logging.Interfaces.IAppLogger logger,
            ICommunicationService communicationService, IApplicationSettingsService applicationSettingsService, ISharedVariablesService sharedVariableService,
            DorsaTra.Shared.Communication.SerialBox.Interfaces.ICommManager commManager, ILicenseProvider licenseProvider)
        {
            _airflowDataRepository = airflowDataRepository ?? throw new ArgumentNullException(nameof(airflowDataRepository));
            _logger = logger ?? throw new ArgumentNullException(nameof(logger));
            _communicationService = communicationService ?? throw new ArgumentNullException(nameof(communicationService));
            _applicationSettingsService = applicationSettingsService ?? throw new ArgumentNullException(nameof(applicationSettingsService));
            _sharedVariableService = sharedVariableService ?? throw new ArgumentNullException(nameof(sharedVariableService));
            _commManager = commManager ?? throw new ArgumentNullException(nameof(commManager));
            _licenseProvider = licenseProvider ?? throw new ArgumentNullException(nameof(licenseProvider));

            Header = "AirflowCharacterization";

            _sharedVariableService.ConnectedMotor.PropertyChanged += ConnectedMotor_PropertyChanged;
            _airflowDataRepository.PropertyChanged += AirflowDataRepository_PropertyChanged;
            
            // Registered so the application's global close command also reaches this pane's
            // CloseCommand; HandleClosing unregisters it.
            GlobalCommands.CloseApplicationCommand.RegisterCommand(CloseCommand);

            // The help link follows the on-screen help setting as it reads at construction time.
            ExplainLinkVisibility = _applicationSettingsService.Appearance.ShowOnScreenHelpMessage;

            // A new empty collection is written through to the repository, so any verification
            // points it held before this view model was built are dropped.
            VerificationPointCollection = new ObservableCollection<Point>();
            // Each add or removal on this collection redraws the heat map while at least one
            // verification point remains.
            VerificationPointCollection.CollectionChanged += VerificationPointCollection_CollectionChanged;

            OpenCommand = new Command(OpenCommandExecute, CanExecute);
            SaveCommand = new Command(() => SaveCommandExecute(), CanExecute);
            AddNewItemCommand = new Command(AddNewItem, CanExecute);

        }
        /// <summary>
        /// Reacts to repository changes by property name. Accepting the constants shows the
        /// verification area and moves to tab 2, and withdrawing acceptance returns to tab 1. A
        /// replaced verification collection is relayed to the view, and any property whose name
        /// starts with CCFM1_ or CCFM2_ redraws the heat map, so coefficient edits made anywhere
        /// update the plot.
        /// </summary>
        private void AirflowDataRepository_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsConstantsAccepted")
            {
                OnPropertyChanged("VerificationVisibility");

                if (_airflowDataRepository.IsConstantsAccepted)
                {
                    SelectedTabIndex = 2;
                }
                else
                {
                    SelectedTabIndex = 1;
                }               
            }

            if (e.PropertyName == "VerificationData")
            {
                OnPropertyChanged("VerificationPointCollection");
            }

            if(e.PropertyName.StartsWith("CCFM1_") || e.PropertyName.StartsWith("CCFM2_"))
            {
                UpdateHeatPlot();
            }
        }
        public int SelectedTabIndex
        {
            get { return _selectedTabIndex; }
            set
            {
                if (_selectedTabIndex != value)
                {
                    _selectedTabIndex = value;
                    OnPropertyChanged("SelectedTabIndex");
                }
            }
        }

        /// <summary>
        /// Called by the view when a grid cell edit ends. It walks the grid's items source and adds
        /// every enabled point that the characterization collection does not already contain, as
        /// judged by its Contains; disabled points and points already present are left alone. An
        /// items source that is not a sequence of points is skipped. Any exception, such as a
        /// sender that is not a RadGridView, ends the method quietly, and the finally block still
        /// clears the guard.
        /// </summary>
        public void HandleCellEditEnded(GridViewCellEditEndedEventArgs e)
        {
            if (isProcessing)
                return;

            try
            {
                isProcessing = true;

                var gridView = (RadGridView)e.OriginalSource;
                var shellData = gridView.ItemsSource as IEnumerable<Point>;

                if (shellData != null)
                {
                    var itemsToAdd = new List<Point>();
                    var itemsToRemove = new List<Point>();

                    foreach (var shellItem in shellData)
                    {
                        if (shellItem.Enabled && !AirflowDataPointCollection.Contains(shellItem))
                        {
                            itemsToAdd.Add(shellItem);
                        }
                    }


                    // Dispatcher.Invoke waits for the delegate to finish, so the isProcessing
                    // guard is still set while the items are added on the UI thread.
                    gridView.Dispatcher.Invoke(() =>
                    {
                        foreach (var item in itemsToAdd)
                        {
                            AirflowDataPointCollection.Add(item);
                        }

                        foreach (var item in itemsToRemove)
                        {
                            AirflowDataPointCollection.Remove(item);
                        }
                    });
                }
            }
            catch (Exception)
            {
                return;
            }
            finally
            {
                isProcessing = false;
            }
        }
        /// <summary>
        /// Redraws only while verification points exist, so removing the last one leaves the
        /// previous plot on screen.
        /// </summary>
        private void VerificationPointCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if(VerificationPointCollection.Count > 0)
                UpdateHeatPlot();
        }
        /// <summary>
        /// Any property change on the connected motor, such as its connection or busy state,
        /// re-evaluates whether the run, stop and record commands may execute.
        /// </summary>
        private void ConnectedMotor_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RunTorqueCommand.RaiseCanExecuteChanged();
            RunAirflowCommand.RaiseCanExecuteChanged();
            StopCommand.RaiseCanExecuteChanged();
            RecordCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Publishes a request to open the settings view at its motor section rather than opening
        /// the view here.
        /// </summary>
        private void OpenSettingsView()
        {
            this._communicationService.PublishEvent<OpenSettingsViewEvent, OpenSettingsViewEventArgs>(
                new OpenSettingsViewEventArgs(SettingSection.Motor));
        }

        public override string Header { get; set; }
        public override string SerializationTag => "AirflowCharacterization";

        public ObservableCollection<LogEntity> LogEntities { get; set; }

        /// <summary>
        /// Read-only mirror of the repository's IsConstantsAccepted flag; its change notice is
        /// raised from AirflowDataRepository_PropertyChanged.
        /// </summary>
        public bool VerificationVisibility
        {
            get { return _airflowDataRepository.IsConstantsAccepted; }
        }
        public bool ExplainLinkVisibility
        {
            get
            {
                return _explainLinkVisibility;
            }
            set
            {
                SetProperty(ref _explainLinkVisibility, value);
            }
        }

        public bool ExplainIsChecked
        {
            get
            {
                return _explainIsChecked;
            }
            set
            {
                SetProperty(ref _explainIsChecked, value);
            }
        }

        public bool IsAdvancedModeActive
        {
            get
            {
                return _isAdvancedModeActive;
            }
            set
            {
                SetProperty(ref _isAdvancedModeActive, value);
            }
        }

        public bool IsTestRunning
        {
            get { return _isTestRunning; }
            set
            {
                SetProperty(ref _isTestRunning, value);
            }
        }

        /// <summary>
        /// While a test runs, a new value is sent to the motor at once, before the field is stored,
        /// so the motor follows live edits. This call carries no cutback values, unlike the run
        /// started by RunTorqueCommandExecute. The value is stored and announced even when the
        /// motor call returns false, and setting the same value again does nothing, not even a
        /// resend.
        /// </summary>
        public float TorquePercentage
        {
            get
            {
                return _torquePercentage;
            }
            set
            {
                if (_torquePercentage == value)
                {
                    return;
                }

                if (IsTestRunning)
                {
                    if (_commManager.RunTorqueTest(Rotation, value, TestFailureAction))
                    {
                        _logger.Info(LogTypes.Diagnostic, "AirflowCharacterization", string.Format("Motor running at {0:0.##}% torque", value));
                    }
                }

                SetProperty(ref _torquePercentage, value);
            }
        }

        /// <summary>
        /// Works like TorquePercentage for airflow. While a test runs, a new demand is sent to the
        /// motor with the current maximum airflow and the fitted constants cast to float, and the
        /// algorithm version picks the overload. CCFM2 sends seven constants plus the product type,
        /// and any other version sends the four CCFM1 constants.
        /// </summary>
        public int AirflowDemand
        {
            get
            {
                return _airflowDemand;
            }
            set
            {
                if (_airflowDemand == value)
                {
                    return;
                }

                if (IsTestRunning)
                {
                    if(_airflowDataRepository.AlgorithmVersion == AlgorithmVersionEnum.CCFM2)
                    {
                        if (_commManager.RunAirflowTest(Rotation, value, MaxAirflow, (float)CCFM2_A0, (float)CCFM2_A1, (float)CCFM2_A2, (float)CCFM2_A3, (float)CCFM2_A4, (float)CCFM2_A5, (float)CCFM2_A6, MotorProductType, TestFailureAction))
                        {
                            _logger.Info(LogTypes.Diagnostic, "AirflowCharacterization", $"Motor running at {value} CFM");
                        }
                    }
                    else if (_commManager.RunAirflowTest(Rotation, value, MaxAirflow, (float)CCFM1_A1, (float)CCFM1_A2, (float)CCFM1_A3, (float)CCFM1_A4, TestFailureAction))
                    {
                        _logger.Info(LogTypes.Diagnostic, "AirflowCharacterization", $"Motor running at {value} CFM");
                    }
                }
                
                SetProperty(ref _airflowDemand, value);
            }
        }

        public bool IsTestCompleted
        {
            get { return _isTestCompleted; }
            set
            {
                SetProperty(ref _isTestCompleted, value);
            }
        }
        public string Title
        {
            get { return title; }
            set
            {
                title = value;
                OnPropertyChanged("Title");
            }
        }

        /// <summary>
        /// Session name; SaveCommandExecute refuses to save while it is empty or whitespace.
        /// </summary>
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                if (_name == value)
                {
                    return;
                }

                _name = value;
                OnPropertyChanged("Name");
            }
        }

        /// <summary>
        /// Built on every read from a fixed set of four product types. Only types whose licence
        /// allows CCFM or app and program functions are kept, and they are returned as display
        /// names. With no licensed type the list is empty.
        /// </summary>
        public virtual List<string> ProductList
        {
            get
            {
                List<ProductTypes> productTypes = new List<ProductTypes>
                {
                    ProductTypes.Eon,
                    ProductTypes.EonPlus,
                    ProductTypes.EonC,
                    ProductTypes.EonPace
                };

                productsList.Clear();

                foreach (var productType in productTypes)
                {
                    if (_licenseProvider.IsCCFMSupported(productType) || _licenseProvider.IsAppAndProgramFunctionsSupported(productType))
                    {
                        productsList.Add(GetFriendlyName(productType));
                    }
                }

                return productsList;
            }

        }



        /// <summary>
        /// Reads the FriendlyNameAttribute on the enum member by reflection and falls back to the
        /// member name when the attribute is absent. A value that is not a named member makes
        /// GetField return null, which GetCustomAttribute rejects with an exception.
        /// </summary>
        public string GetFriendlyName(ProductTypes enumValue)
        {
            var attribute = Attribute.GetCustomAttribute(enumValue.GetType().GetField(enumValue.ToString()), typeof(FriendlyNameAttribute)) as FriendlyNameAttribute;
            return attribute?.Name ?? enumValue.ToString();
        }

        /// <summary>
        /// Raises the change for GetMotorProduct rather than for itself, so the bound display name
        /// refreshes when a session load sets the type.
        /// </summary>
        public ProductTypes MotorProductType
        {
            get
            {
                return _motorProductType;
            }
            set
            {
                if (_motorProductType == value)
                {
                    return;
                }

                _motorProductType = value;
                OnPropertyChanged("GetMotorProduct");
            }
        }

        /// <summary>
        /// Display-name view of MotorProductType for the product selector. The setter maps the
        /// chosen name back through MapToProductType and stores the result without raising any
        /// change notice.
        /// </summary>
        public string GetMotorProduct
        {
            get { return GetFriendlyName(_motorProductType); } // Convert internal value to display value
            set {
                if (GetFriendlyName(_motorProductType) == value)
                {
                    return;
                }

                _motorProductType = MapToProductType(value); // Convert display value to internal value
            }
        }

        /// <summary>
        /// Reverses GetFriendlyName for the four selectable types by exact, case-sensitive string
        /// matches. An empty string, or one that matches no case, throws ArgumentException out of
        /// the GetMotorProduct setter.
        /// </summary>
        private ProductTypes MapToProductType(string product)
        {
            if (string.IsNullOrEmpty(product))
            {
                throw new ArgumentException("Product cannot be null or empty.");
            }

            switch (product)
            {
                case "Eon":
                    return ProductTypes.Eon;
                case "Eon +":
                    return ProductTypes.EonPlus;
                case "EonC":
                    return ProductTypes.EonC;
                case "EON Pace":
                    return ProductTypes.EonPace;
                default:
                    throw new ArgumentException("Unknown product type: " + product);
            }
        }

        /// <summary>
        /// Returns a new list on each read, offering both rotation directions.
        /// </summary>
        public virtual List<RotationDirection> RotationList
        {
            get
            {
                return new List<RotationDirection>
                {
                    RotationDirection.CW,
                    RotationDirection.CCW
                };
            }
        }
        public RotationDirection Rotation
        {
            get
            {
                return _rotation;
            }
            set
            {
                SetProperty(ref _rotation, value);
            }
        }

        /// <summary>
        /// Sent with each torque run and saved as text in the session info; a session load parses
        /// it back with Convert.ToInt32.
        /// </summary>
        public int CutbackSpeed
        {
            get
            {
                return _cutbackSpeed;
            }
            set
            {
                if(_cutbackSpeed == value)
                {
                    return;
                }

                _cutbackSpeed = value;
                OnPropertyChanged("CutbackSpeed");
            }
        }

        public double CutbackSlope
        {
            get
            {
                return _cutbackSlope;
            }
            set
            {
                if(_cutbackSlope == value)
                {
                    return;
                }

                // Rounds to the nearest 0.05: for example 0.23 gives round(4.6) / 20 = 0.25.
                // Math.Round uses banker's rounding, so 0.125 gives 2.5, which rounds to 2 and
                // stores 0.10. The equality test above compares the unrounded input, so a notice
                // can be raised even when the stored value ends up unchanged.
                _cutbackSlope = Math.Round(value * 20) / 20;
                OnPropertyChanged("CutbackSlope");
            }
        }

        /// <summary>
        /// A null value is ignored, so the selection cannot be cleared through this setter.
        /// Selecting a point unmarks the previous one, loads its torque and desired airflow into
        /// the run fields, and re-evaluates Record. Because those setters talk to the motor while a
        /// test runs, picking a row during a run drives the motor to that row's values.
        /// </summary>
        public Point SelectedItem
        {
            get { return selectedItem; }
            set
            {
                if (value != null)
                {
                    // Deselect the previously selected item
                    if (selectedItem != null)
                    {
                        selectedItem.IsSelected = false;
                    }

                    // Select the new item
                    value.IsSelected = true;
                    selectedItem = value;
                    TorquePercentage = value.Torque;
                    // The cast truncates, so a desired airflow of 412.9 sets a demand of 412.
                    AirflowDemand = (int)value.DesiredAirflow;
                    RecordCommand.RaiseCanExecuteChanged();
                    OnPropertyChanged("SelectedItem");
                }
            }
        }
        /// <summary>
        /// UpdateHeatPlot always assigns a whole new model, so this notice is what makes the bound
        /// plot show each redraw.
        /// </summary>
        public PlotModel HeatMapModel
        {
            get { return _heatMapModel; }
            set
            {
                _heatMapModel = value;
                OnPropertyChanged("HeatMapModel");
            }
        }
        public string CsvFilePath
        {
            get { return _csvFilePath; }
            set
            {
                _csvFilePath = value;
                OnPropertyChanged("CsvFilePath");
            }
        }
        /// <summary>
        /// Status text for the last open: either a success message or the error text returned by
        /// the import.
        /// </summary>
        public string ResultsText
        {
            get { return _resultsText; }
            set
            {
                _resultsText = value;
                OnPropertyChanged("ResultsText");
            }
        }
        public string AnalyzeButtonText
        {
            get { return _analyzeButtonText; }
            set
            {
                _analyzeButtonText = value;
                OnPropertyChanged("AnalyzeButtonText");
            }
        }

        /// <summary>
        /// Stored in the repository as a short. It bounds the airflow axis of the heat map, is sent
        /// with every airflow run, and is saved with each session step.
        /// </summary>
        public short MaxAirflow
        {
            get
            {
                return _airflowDataRepository.MaxAirflow;
            }
            set
            {
                if (_airflowDataRepository.MaxAirflow != value)
                {
                    _airflowDataRepository.MaxAirflow = value;
                    OnPropertyChanged("MaxAirflow");
                }
            }
        }

        /// <summary>
        /// Int view of the repository's algorithm version enum for binding; any int is cast and
        /// stored, and open and save treat 2 as the CCFM2 set and anything else as CCFM1.
        /// </summary>
        public int AlgorithmVersion
        {
            get
            {
                return (int)_airflowDataRepository.AlgorithmVersion;
            }
            set
            {
                if ((int)_airflowDataRepository.AlgorithmVersion != value)
                {
                    _airflowDataRepository.AlgorithmVersion = (AlgorithmVersionEnum)value;
                    OnPropertyChanged("AlgorithmVersion");
                }
            }
        }

        /// <summary>
        /// Each coefficient property passes through to the repository and raises a change only when
        /// the value differs; a repository notice whose name starts with CCFM1_ or CCFM2_ is what
        /// redraws the heat map.
        /// </summary>
        public double CCFM1_A1
        {
            get
            {
                return _airflowDataRepository.CCFM1_A1;
            }
            set
            {
                if (_airflowDataRepository.CCFM1_A1 != value)
                {
                    _airflowDataRepository.CCFM1_A1 = value;
                    OnPropertyChanged("CCFM1_A1");
                }
            }
        }
        public double CCFM1_A2
        {
            get
            {
                return _airflowDataRepository.CCFM1_A2;
            }
            set
            {
                if (_airflowDataRepository.CCFM1_A2 != value)
                {
                    _airflowDataRepository.CCFM1_A2 = value;
                    OnPropertyChanged("CCFM1_A2");
                }
            }
        }
        public double CCFM1_A3
        {
            get
            {
                return _airflowDataRepository.CCFM1_A3;
            }
            set
            {
                if (_airflowDataRepository.CCFM1_A3 != value)
                {
                    _airflowDataRepository.CCFM1_A3 = value;
                    OnPropertyChanged("CCFM1_A3");
                }
            }
        }
        public double CCFM1_A4
        {
            get
            {
                return _airflowDataRepository.CCFM1_A4;
            }
            set
            {
                if (_airflowDataRepository.CCFM1_A4 != value)
                {
                    _airflowDataRepository.CCFM1_A4 = value;
                    OnPropertyChanged("CCFM1_A4");
                }
            }
        }

        /// <summary>
        /// The seven CCFM2 coefficients are used in place of the four CCFM1 ones when the algorithm
        /// version is CCFM2, both in airflow runs and in saved sessions.
        /// </summary>
        public double CCFM2_A0
        {
            get
            {
                return _airflowDataRepository.CCFM2_A0;
            }
            set
            {
                if (_airflowDataRepository.CCFM2_A0 != value)
                {
                    _airflowDataRepository.CCFM2_A0 = value;
                    OnPropertyChanged("CCFM2_A0");
                }
            }
        }

        public double CCFM2_A1
        {
            get
            {
                return _airflowDataRepository.CCFM2_A1;
            }
            set
            {
                if (_airflowDataRepository.CCFM2_A1 != value)
                {
                    _airflowDataRepository.CCFM2_A1 = value;
                    OnPropertyChanged("CCFM2_A1");
                }
            }
        }

        public double CCFM2_A2
        {
            get
            {
                return _airflowDataRepository.CCFM2_A2;
            }
            set
            {
                if (_airflowDataRepository.CCFM2_A2 != value)
                {
                    _airflowDataRepository.CCFM2_A2 = value;
                    OnPropertyChanged("CCFM2_A2");
                }
            }
        }

        public double CCFM2_A3
        {
            get
            {
                return _airflowDataRepository.CCFM2_A3;
            }
            set
            {
                if (_airflowDataRepository.CCFM2_A3 != value)
                {
                    _airflowDataRepository.CCFM2_A3 = value;
                    OnPropertyChanged("CCFM2_A3");
                }
            }
        }

        public double CCFM2_A4
        {
            get
            {
                return _airflowDataRepository.CCFM2_A4;
            }
            set
            {
                if (_airflowDataRepository.CCFM2_A4 != value)
                {
                    _airflowDataRepository.CCFM2_A4 = value;
                    OnPropertyChanged("CCFM2_A4");
                }
            }
        }

        public double CCFM2_A5
        {
            get
            {
                return _airflowDataRepository.CCFM2_A5;
            }
            set
            {
                if (_airflowDataRepository.CCFM2_A5 != value)
                {
                    _airflowDataRepository.CCFM2_A5 = value;
                    OnPropertyChanged("CCFM2_A5");
                }
            }
        }

        public double CCFM2_A6
        {
            get
            {
                return _airflowDataRepository.CCFM2_A6;
            }
            set
            {
                if (_airflowDataRepository.CCFM2_A6 != value)
                {
                    _airflowDataRepository.CCFM2_A6 = value;
                    OnPropertyChanged("CCFM2_A6");
                }
            }
        }


        /// <summary>
        /// Shared enable test for Open, Save and AddNewItem; it always returns true, so those
        /// commands stay available whether or not a motor is connected.
        /// </summary>
        public bool CanExecute()
        {
            return true;
        }

        /// <summary>
        /// Loads a session in stages. The info entries fill name, product, rotation, cutback values
        /// and algorithm version, and each entry overwrites the previous one, so the last entry
        /// wins. Convert then loads points and constants into the repository. A failed Convert
        /// shows its error and returns, leaving the info values already applied. On success the
        /// collections are re-announced, and the repository's update calls for the active version
        /// run before the redraw. Cancelling the dialog does nothing.
        /// </summary>
        public void OpenCommandExecute()
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.DefaultExt = ".MELVAVEL_AFSession";
            openFileDialog.Filter = "Airflow Session Files|*.MELVAVEL_AFSession";
            string dialogError;

            if (openFileDialog.ShowDialog() == true)
            {
                CsvFilePath = openFileDialog.FileName;

                // Return the loaded data to the UI
                ArrayList airFlowDataSessionInfos = afSessionFileManager.GetSessionInfos(CsvFilePath);

                for (int i = 0; i < airFlowDataSessionInfos.Count; i++)
                {
                    Info info = (Info)airFlowDataSessionInfos[i];
                    Name = info.Name;
                    MotorProductType = info.MotorProductType;
                    Rotation = info.DirectionOfRotation;
                    CutbackSlope = CutbackSlopeOptionValues[(int)info.CutbackSlope];
                    CutbackSpeed = Convert.ToInt32(info.CutbackSpeed);
                    AlgorithmVersion = info.AlgorithmVersion;
                }

                if (AFSessionFileManager.Convert(openFileDialog.FileName, _airflowDataRepository, out dialogError) == true)
                {
                    ResultsText = "File imported successfully";
                    Title = "Airflow Session - " + Path.GetFileNameWithoutExtension(openFileDialog.FileName);
                }
                else
                {
                    ResultsText = dialogError;
                    return;
                }

                // Convert fills the repository passed to it, so these notices make the grids
                // rebind to its collections.
                OnPropertyChanged("AirflowDataPointCollection");
                OnPropertyChanged("VerificationPointCollection");

                if(AlgorithmVersion == 2)
                {
                    CCFM2_A0 = _airflowDataRepository.CCFM2_A0;
                    CCFM2_A1 = _airflowDataRepository.CCFM2_A1;
                    CCFM2_A2 = _airflowDataRepository.CCFM2_A2;
                    CCFM2_A3 = _airflowDataRepository.CCFM2_A3;
                    CCFM2_A4 = _airflowDataRepository.CCFM2_A4;
                    CCFM2_A5 = _airflowDataRepository.CCFM2_A5;
                    CCFM2_A6 = _airflowDataRepository.CCFM2_A6;


                    // The repository's update calls run before the redraw so the plot is drawn
                    // from their results.
                    _airflowDataRepository.UpdateCCFM2Constants();
                    _airflowDataRepository.UpdateTorqueEstimatesCCFM2();
                    UpdateHeatPlot();
                }
                else
                {
                    CCFM1_A1 = _airflowDataRepository.CCFM1_A1;
                    CCFM1_A2 = _airflowDataRepository.CCFM1_A2;
                    CCFM1_A3 = _airflowDataRepository.CCFM1_A3;
                    CCFM1_A4 = _airflowDataRepository.CCFM1_A4;

                    _airflowDataRepository.UpdateCCFM1Constants();
                    _airflowDataRepository.UpdateTorqueEstimatesCCFM1();
                    UpdateHeatPlot();
                }
            }
        }

        /// <summary>
        /// Builds a session from the current screen and repository and writes it to the configured
        /// sessions folder. The first step holds the characterization points, the maximum airflow,
        /// the version and the constants of the active version: seven for version 2, four
        /// otherwise. A second step in speed-control mode, holding the verification points, is
        /// added only when there are any. An empty name logs a warning and saves nothing, and any
        /// other failure is logged without being rethrown.
        /// </summary>
        public void SaveCommandExecute(bool isBackup = false)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(Name))
                {
                    _logger.Warn(LogTypes.Diagnostic, "Error: Session name is required", "AirflowCharacterization");
                    return;
                }

                session.Info.Name = Name;
                session.Info.CutbackSpeed = CutbackSpeed.ToString();
                session.Info.CutbackSlope = (Info.CutbackSlopeOptions)Array.IndexOf(CutbackSlopeOptionValues, CutbackSlopeOptionValues.OrderBy(v => Math.Abs(v - CutbackSlope)).First());
                session.Info.DirectionOfRotation = Rotation;
                session.Info.MotorProductType = MotorProductType;
                session.Info.Horsepower = HorsePower.OneExtraSpecial; // Defaulting to 70.
                // A new session is built from the filled Info before steps are added, rather than
                // appending to the session used by an earlier save.
                session = new Session(session.Info);

                // A fresh collection is needed on each save because afSessionStep itself is
                // reused.
                afSessionStep.OriginalPoints = new AFPointCollection();
                foreach (Point point in AirflowDataPointCollection)
                {
                    afSessionStep.OriginalPoints.Add(point);
                }
                afSessionStep.MaxAirFlow = _airflowDataRepository.MaxAirflow;
                afSessionStep.AlgorithmVersion = (int)_airflowDataRepository.AlgorithmVersion;

                if (afSessionStep.AlgorithmVersion == 2)
                {
                    afSessionStep.CalculatedConstants = new AirflowConstants(_airflowDataRepository.CCFM2_A0, _airflowDataRepository.CCFM2_A1,
                    _airflowDataRepository.CCFM2_A2, _airflowDataRepository.CCFM2_A3, _airflowDataRepository.CCFM2_A4,
                    _airflowDataRepository.CCFM2_A5, _airflowDataRepository.CCFM2_A6);
                }
                else
                {
                    afSessionStep.CalculatedConstants = new AirflowConstants(_airflowDataRepository.CCFM1_A1, _airflowDataRepository.CCFM1_A2,
                    _airflowDataRepository.CCFM1_A3, _airflowDataRepository.CCFM1_A4);
                }

                session.SessionSteps.Add(afSessionStep);

                // Verification points
                if (VerificationPointCollection.Count > 0)
                {
                    SessionStep verificationSessionStep = new SessionStep(RegulationMode.SpeedControlMode, _airflowDataRepository.MaxAirflow);
                    foreach (Point point in VerificationPointCollection)
                    {
                        verificationSessionStep.OriginalPoints.Add(point);
                    }

                    session.SessionSteps.Add(verificationSessionStep);
                }

                // The folder comes from application settings and is created when it is missing.
                DirectoryInfo airflowDataSessionFolderDirectory = new DirectoryInfo(_applicationSettingsService.FilePaths.AFSessionsFilePath);

                if (!Directory.Exists(airflowDataSessionFolderDirectory.ToString()))
                {
                    Directory.CreateDirectory(airflowDataSessionFolderDirectory.ToString());
                }

                // Handle the backup file naming
                if (isBackup)
                {
                    // Backups strip any existing _Archive suffix and take the first free index.
                    // For the name Fan_Archive1, with Fan_Archive0 and Fan_Archive1 files present,
                    // the loop tries 0 and 1, finds 2 free and leaves fileNumber at 3, so the
                    // session is renamed Fan_Archive2. Only files with the .MELVAVEL_AFSession
                    // extension in the sessions folder are checked.
                    string baseFileName = session.Info.Name;
                    if (baseFileName.Contains("_Archive"))
                    {
                        baseFileName = baseFileName.Substring(0, baseFileName.IndexOf("_Archive"));
                    }

                    int fileNumber = 0;
                    string backupFileName;
                    do
                    {
                        backupFileName = Path.Combine(
                            airflowDataSessionFolderDirectory.ToString(),
                            $"{baseFileName}_Archive{fileNumber}.MELVAVEL_AFSession");
                        fileNumber++;
                    }
                    while (File.Exists(backupFileName));

                    // The loop increments fileNumber once past the free index, so one is
                    // subtracted here.
                    session.Info.Name = $"{baseFileName}_Archive{fileNumber - 1}";
                }

                afSessionFileManager.Save(session, airflowDataSessionFolderDirectory.ToString());
                _logger.Info(LogTypes.Diagnostic, "AirflowCharacterization", $"Airflow session saved successfully.", "");
            }
            catch (Exception ex)
            {
                _logger.Error(LogTypes.Diagnostic, "AirflowCharacterization", ex.ToString(), "");
            }
        }

        /// <summary>
        /// Appends a point built from fixed default arguments whose numeric values are zero, then
        /// re-announces the collection.
        /// </summary>
        public void AddNewItem()
        {
            AirflowDataPointCollection.Add(new Point("Black", 0, 0, 0, 0, 0, "Normal", "", true, 0));
            OnPropertyChanged("AirflowDataPointCollection");       
        }

        /// <summary>
        /// Redraws the heat map from scratch. A surface function is chosen by algorithm version,
        /// evaluated on a 100 by 100 grid from zero to the largest recorded speed and from zero to
        /// the maximum airflow, and shown as an interpolated bitmap against a colour axis fixed at
        /// 0 to 100. The new model replaces the old one as a whole.
        /// </summary>
        private void UpdateHeatPlot()
        {
            Func<double, double, double> TestFunction;

            if (AlgorithmVersion == 2)
            {
                // n is speed and q is airflow, matching the order in which Evaluate passes the
                // speed and airflow vectors.
                TestFunction = (n, q) => CCFM2.A0 + CCFM2.A1 * q + CCFM2.A2 * n + CCFM2.A3 * Math.Pow(n, CCFM2.A6) + CCFM2.A4 * Math.Pow(q, 1.95) + CCFM2.A5 * q * n;
            }
            else
            {
                TestFunction = (n, q) => (Models.CCFM.A2 * Scaling.Speed(n) + Models.CCFM.A3 * Math.Pow(Scaling.Airflow(q, MaxAirflow), Models.CCFM.A1) * Math.Pow(Scaling.Speed(n), Models.CCFM.A4)) / 655.35;
            }

            // Create the plot model
            var heatMapModel = new PlotModel();

            // Max below would throw on an empty sequence, so the empty case assigns a blank model
            // and returns first, which also clears the old plot.
            if (AirflowDataPointCollection.Count == 0)
            {
                HeatMapModel = heatMapModel;
                return;
            }

            // Calculate the max bounds of the plot - hardcoding 1 and max_airflow may cause strange results
            speedMax = AirflowDataPointCollection.Max(dp => dp.Speed);
            TestFunction(speedMax, MaxAirflow);

            // Create grid data for the heat map
            var speed = OxyPlot.ArrayBuilder.CreateVector(0, speedMax, 100);
            // CreateVector(0, max, 100) gives 100 evenly spaced values including both ends; with
            // speedMax 1000 the step is 1000 / 99, about 10.1, and the airflow vector is built the
            // same way.
            var airflow = OxyPlot.ArrayBuilder.CreateVector(0, MaxAirflow, 100);
            // Evaluate fills data[i, j] with the function at speed[i] and airflow[j].
            var data = OxyPlot.ArrayBuilder.Evaluate(TestFunction, speed, airflow);

            // Define axes with fixed scales
            heatMapModel.Axes.Add(new LinearAxis { Key = "Speed", Title = "Speed", Position = AxisPosition.Bottom, Minimum = 0, Maximum = speedMax });
            // Both axes are pinned to the same ranges as the grid, so the bitmap spans the plot
            // area exactly.
            heatMapModel.Axes.Add(new LinearAxis { Key = "Airflow", Title = "Airflow", Position = AxisPosition.Left, Minimum = 0, Maximum = MaxAirflow });

            // Define the color axis
            heatMapModel.Axes.Add(new LinearColorAxis
            {
                Key = "Torque",
                Title = "Torque",
                Position = AxisPosition.Right,
                Minimum = 0,
                Maximum = 100,
                Palette = OxyPlot.OxyPalettes.Jet(2000)
            });


            // Create the HeatMapSeries and set the multiplier and offset
            var heatMapSeries = new HeatMapSeries
            {
                Data = data,
                X0 = 0, // Start of the X range
                X1 = speedMax, // End of the X range
                Y0 = 0, // Start of the Y range
                Y1 = MaxAirflow, // End of the Y range
                XAxisKey = "Speed",
                YAxisKey = "Airflow",
                Interpolate = true,
                RenderMethod = HeatMapRenderMethod.Bitmap,
            };

            // Add the series to the plot
            heatMapModel.Series.Add(heatMapSeries);
            // Assigning through the property raises HeatMapModel's change notice for the bound
            // plot.
            HeatMapModel = heatMapModel;
        }
        public ICommand OpenSettingsViewCommand
        {
            get
            {
                return _openSettingsViewCommand ?? (_openSettingsViewCommand
                    = new Command(() => OpenSettingsView(), () => true));
            }
            set
            {
                _openSettingsViewCommand = value;
            }
        }
        /// <summary>
        /// Created on first read and kept in the field; a value assigned through the setter
        /// replaces it.
        /// </summary>
        public Command RunTorqueCommand
        {
            get
            {
                return _runTorqueCommand ?? (_runTorqueCommand
                    = new Command(() => RunTorqueCommandExecute(), () => CanRunTorqueCommandExecute()));
            }
            set
            {
                _runTorqueCommand = value;
            }
        }

        /// <summary>
        /// Runs are blocked while the motor is busy, and the run methods set busy themselves, so a
        /// second run cannot start until Stop or a failure clears it.
        /// </summary>
        private bool CanRunTorqueCommandExecute()
        {
            return _sharedVariableService.ConnectedMotor.IsConnected
                && !_sharedVariableService.ConnectedMotor.IsBusy;
        }

        /// <summary>
        /// Starts the torque test on a background task so the UI thread does not wait on the motor.
        /// Running and busy are set before the call so the enable tests flip at once. A false
        /// result only skips the log line and leaves both flags set until Stop, TestFailureAction
        /// or an exception clears them. The finally block re-evaluates all four motor commands
        /// whatever happened.
        /// </summary>
        private void RunTorqueCommandExecute()
        {
            Task.Factory.StartNew(() =>
            {
                try
                {
                    IsTestCompleted = false;

                    IsTestRunning = true;
                    _sharedVariableService.ConnectedMotor.IsBusy = true;

                    // Unlike a live torque edit, this call also sends the cutback speed and slope.
                    if (_commManager.RunTorqueTest(Rotation, TorquePercentage, CutbackSpeed, CutbackSlope, TestFailureAction))
                    {
                        _logger.Info(LogTypes.Diagnostic, "AirflowCharacterization", string.Format("Motor running at {0:0.##}% torque", TorquePercentage));
                    }
                }
                catch (Exception ex)
                {
                    _logger.Error(LogTypes.Diagnostic, "AirflowCharacterization", ex.Message, ex);
                    IsTestRunning = false;
                    _sharedVariableService.ConnectedMotor.IsBusy = false;
                }
                finally
                {
                    RunTorqueCommand.RaiseCanExecuteChanged();
                    RunAirflowCommand.RaiseCanExecuteChanged();
                    StopCommand.RaiseCanExecuteChanged();
                    RecordCommand.RaiseCanExecuteChanged();
                }
            });
        }

        public Command RunAirflowCommand
        {
            get
            {
                return _runAirflowCommand ?? (_runAirflowCommand
                    = new Command(() => RunAirflowCommandExecute(), () => CanRunAirflowCommandExecute()));
            }
            set
            {
                _runAirflowCommand = value;
            }
        }

        /// <summary>
        /// Same rule as the torque run: the motor must be connected and not busy.
        /// </summary>
        private bool CanRunAirflowCommandExecute()
        {
            return _sharedVariableService.ConnectedMotor.IsConnected
                && !_sharedVariableService.ConnectedMotor.IsBusy;
        }

        /// <summary>
        /// Follows the same flow as RunTorqueCommandExecute, but drives the motor to AirflowDemand
        /// using the maximum airflow and the constants of the active version. That means seven
        /// CCFM2 constants plus the product type, or the four CCFM1 constants.
        /// </summary>
        private void RunAirflowCommandExecute()
        {
            Task.Factory.StartNew(() =>
            {
                try
                {
                    IsTestCompleted = false;

                    IsTestRunning = true;
                    _sharedVariableService.ConnectedMotor.IsBusy = true;

                    if (_airflowDataRepository.AlgorithmVersion == AlgorithmVersionEnum.CCFM2)
                    {
                        if (_commManager.RunAirflowTest(Rotation, AirflowDemand, MaxAirflow, (float)CCFM2_A0, (float)CCFM2_A1, (float)CCFM2_A2, (float)CCFM2_A3, (float)CCFM2_A4, (float)CCFM2_A5, (float)CCFM2_A6, MotorProductType, TestFailureAction))
                        {
                            _logger.Info(LogTypes.Diagnostic, "AirflowCharacterization", $"Motor running at {AirflowDemand} CFM");
                        }
                    }
                    else
                        if (_commManager.RunAirflowTest(Rotation, AirflowDemand, MaxAirflow, (float)CCFM1_A1, (float)CCFM1_A2, (float)CCFM1_A3, (float)CCFM1_A4, TestFailureAction))
                    {
                        _logger.Info(LogTypes.Diagnostic, "AirflowCharacterization", $"Motor running at {AirflowDemand} CFM");
                    }
                }
                catch (Exception ex)
                {
                    _logger.Error(LogTypes.Diagnostic, "AirflowCharacterization", ex.Message, ex);
                    IsTestRunning = false;
                    _sharedVariableService.ConnectedMotor.IsBusy = false;
                }
                finally
                {
                    RunTorqueCommand.RaiseCanExecuteChanged();
                    RunAirflowCommand.RaiseCanExecuteChanged();
                    StopCommand.RaiseCanExecuteChanged();
                    RecordCommand.RaiseCanExecuteChanged();
                }
            });
        }

        /// <summary>
        /// Passed to every run call as the failure callback; it logs the message and clears the
        /// running and busy flags.
        /// </summary>
        private void TestFailureAction(string errorMessage)
        {
            _logger.Error(LogTypes.Diagnostic, "AirflowCharacterization", errorMessage, new Exception(string.Format("Motor failed to start: {0}", errorMessage)));
            IsTestRunning = false;
            _sharedVariableService.ConnectedMotor.IsBusy = false;
        }

        public Command StopCommand
        {
            get
            {
                return _stopCommand ?? (_stopCommand
                    = new Command(() => StopCommandExecute(), () => CanStopCommandExecute()));
            }
            set
            {
                _stopCommand = value;
            }
        }

        /// <summary>
        /// The inverse of the run tests: Stop is available only while a connected motor is busy.
        /// </summary>
        private bool CanStopCommandExecute()
        {
            return _sharedVariableService.ConnectedMotor.IsConnected
                && _sharedVariableService.ConnectedMotor.IsBusy;
        }

        /// <summary>
        /// IsTestRunning takes the negation of EndTorqueTest's result, so true from the motor ends
        /// the test and false leaves it marked running. Busy is cleared either way, so the run
        /// commands become available again even when the motor did not confirm the stop. An
        /// exception is logged and treated as stopped.
        /// </summary>
        private void StopCommandExecute()
        {
            try
            {
                IsTestRunning = !_commManager.EndTorqueTest();
            }
            catch (Exception ex)
            {
                IsTestRunning = false;
                _logger.Error(LogTypes.Diagnostic, "AirflowCharacterization", ex.Message, ex);
            }

            _sharedVariableService.ConnectedMotor.IsBusy = false;
            RunAirflowCommand.RaiseCanExecuteChanged();
            RunTorqueCommand.RaiseCanExecuteChanged();
            StopCommand.RaiseCanExecuteChanged();
            RecordCommand.RaiseCanExecuteChanged();
        }

        public Command RecordCommand
        {
            get
            {
                return _recordCommand ?? (_recordCommand
                    = new Command(() => RecordCommandExecute(), () => CanRecordCommandExecute()));
            }
            set
            {
                _recordCommand = value;
            }
        }

        /// <summary>
        /// Recording needs a busy connected motor and a selected row; the SelectedItem setter
        /// re-runs this test when the selection changes.
        /// </summary>
        private bool CanRecordCommandExecute()
        {
            return _sharedVariableService.ConnectedMotor.IsConnected
                && _sharedVariableService.ConnectedMotor.IsBusy
                && selectedItem != null;
        }

        /// <summary>
        /// Copies the current torque setting and the comm manager's last reported speed into the
        /// selected point, then re-announces the collection so the grid shows them. The null check
        /// repeats the enable test for direct calls.
        /// </summary>
        private void RecordCommandExecute()
        {
            if (selectedItem is null)
            {
                _logger.Error(LogTypes.Diagnostic, "AirflowCharacterization", "Must select a row in order to record speed/torque.");
                return;
            }

            selectedItem.Torque = TorquePercentage;
            selectedItem.Speed = _commManager.LastSpeed;
            OnPropertyChanged("AirflowDataPointCollection");
        }

        public ICommand HelpCommand
        {
            get
            {
                return _helpCommand ?? (_helpCommand
                    = new Command(() => HelpCommandExecute()));
            }
            set
            {
                _helpCommand = value;
            }
        }

        /// <summary>
        /// Runs the shared cleanup, then publishes a navigation state event marking this tool's
        /// menu entry inactive before the base removal.
        /// </summary>
        public override void OnRemoving()
        {
            HandleClosing();

            _communicationService.PublishEvent<ToolsNavigationStateEvent, ToolsNavigationStateEventArgs>(
                new ToolsNavigationStateEventArgs()
                {
                    ToolsMenu = ToolsMenu.AirflowCharacterization,
                    IsActive = false
                }
            );

            base.OnRemoving();
        }

        /// <summary>
        /// Shares the same cleanup as OnRemoving before the base close.
        /// </summary>
        public override void OnClose()
        {
            HandleClosing();

            base.OnClose();
        }

        /// <summary>
        /// Stops a running test first so the motor is not left running once the screen is gone. It
        /// then removes the constant calculation view from its parent and from ContentRegion,
        /// clears the shared repository, and unregisters the close command registered in the
        /// constructor.
        /// </summary>
        private void HandleClosing()
        {
            if (IsTestRunning)
            {
                StopCommandExecute();
            }

            // Both services are resolved through the service locator at close time rather than
            // injected through the constructor.
            INavigationService navigationService = ServiceLocator.Current.GetInstance<INavigationService>();
            var constantCalcView = ServiceLocator.Current.GetInstance<ConstantCalcView>();
            constantCalcView.RemoveFromParent();
            navigationService.RemoveViewFromRegion("ContentRegion", typeof(ConstantCalcView), true);

            _airflowDataRepository.Clear();

            _sharedVariableService.ConnectedMotor.PropertyChanged -= ConnectedMotor_PropertyChanged;
            _airflowDataRepository.PropertyChanged -= AirflowDataRepository_PropertyChanged;

            GlobalCommands.CloseApplicationCommand.UnregisterCommand(CloseCommand);
        }
    } 
}
