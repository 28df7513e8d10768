/*
 * Fits the CCFM1 or CCFM2 constants to the repository's characterization points, writes them back
 * through the repository, and recomputes each point's estimated torque and error percentage.
 * Nearly all state lives in the injected repository. The properties here read and write through it
 * and re-raise its change notifications under their own names, so the view stays bound to a single
 * copy of the data. Fits and the point-removal analysis always run on fresh Point copies, so
 * switching points off during the search never touches the repository's collection. Accept and
 * Archive move the data into a verification step or a saved backup, while Copy and Paste pass
 * constants between screens through the shared variables service, where the number of stored
 * constants tells Paste which algorithm they belong to.
 */
using DorsaTra.Common;
using DorsaTra.Modules.AirflowCharacterization.Presentation.Interfaces;
using DorsaTra.Modules.AirflowCharacterization.Presentation.Models;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Shared.Interactivity.Interfaces;
using DorsaTra.Shared.MVVM.Commands;
using DorsaTra.Shared.MVVM.ViewModels;
using DorsaTra.Utilities.Logging;
using DorsaTra.Utilities.Logging.Interfaces;
using MELVAVEL.Shared.ApplicationSettings.Base;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Point = DorsaTra.Common.Point;

namespace DorsaTra.Modules.AirflowCharacterization.Presentation.ViewModels
{
    /// <summary>
    /// A dockable pane whose only state of its own is the analysis run, meaning the cancellation
    /// source, the button text and the progress values. Every constant, the maximum airflow, the
    /// algorithm version and the accepted flag are proxied straight to the repository.
    /// </summary>
    public class ConstantCalcViewModel : DockablePaneViewModelBase
    {
        /// <summary>
        /// The single store behind every constant, MaxAirflow, AlgorithmVersion,
        /// IsConstantsAccepted and the CharacterizationData and VerificationData collections. Its
        /// PropertyChanged event is the only way outside changes reach the bound properties of this
        /// pane.
        /// </summary>
        readonly IAirflowDataRepository _airflowDataRepository;
        /// <summary>
        /// Holds a keyed set of constants plus MaxAirflow and AlgorithmVersion that outlives this
        /// pane, so Copy on one screen can be followed by Paste on another.
        /// </summary>
        readonly ISharedVariablesService _sharedVariableService;
        readonly IAppLogger _logger;
        readonly IInteractivityService _interactivityService;
        /// <summary>
        /// Used only to run SaveCommandExecute(true) when accepted constants are archived.
        /// </summary>
        readonly AirflowCharacterizationViewModel _airflowCharacterizationViewModel;
        /// <summary>
        /// Doubles as the "analysis running" flag. It is non-null from the start of an analysis
        /// until that run finishes or notices cancellation. Both Analyze commands share it, so
        /// pressing either button during a run cancels whichever run is active.
        /// </summary>
        CancellationTokenSource cts;
        /// <summary>
        /// Flips to "Cancel" while an analysis runs, because the same button then stops the run.
        /// </summary>
        string _analyzeButtonText = "Analyze";
        /// <summary>
        /// While true, the constant setters only store and notify, skipping the repository
        /// recompute. The Calculate methods set it around their block of assignments so the
        /// recompute happens once, after all constants are consistent.
        /// </summary>
        private bool _isBulkUpdating;
        /// <summary>
        /// Guards the shared CCFM and CCFM2 fits and the reading of their coefficients.
        /// </summary>
        private static readonly object _ccfmLock = new object();

        /// <summary>
        /// The docking properties below return fixed values. The pane opens on the right, sits at
        /// the bottom of that dock group, can float, and cannot be closed or pinned by the user.
        /// </summary>
        public override DockingState Position
        {
            get
            {
                return DockingState.Right;
            }
        }

        public override DockingInnerState? InnerDockPosition
        {
            get
            {
                return DockingInnerState.Bottom;
            }
        }

        public override string Header
        {
            get
            {
                return "Airflow Constant Calculation";
            }
        }

        /// <summary>
        /// Same string as Header. The layout serializer uses it to match this pane when a saved
        /// layout is restored.
        /// </summary>
        public override string SerializationTag
        {
            get
            {
                return "Airflow Constant Calculation";
            }
        }

        public override bool CanFloat
        {
            get
            {
                return true;
            }
        }

        public override bool IsPinned
        {
            get
            {
                return false;
            }
        }

        public override bool CanUserClose
        {
            get { return false; }
        }

        public override bool CanUserPin
        {
            get { return false; }
        }

        #region Constructor

        /// <summary>
        /// Every dependency is mandatory and null fails fast with ArgumentNullException. The
        /// subscription at the end keeps the repository referencing this view model for as long as
        /// the repository lives, because nothing here unsubscribes.
        /// </summary>
        public ConstantCalcViewModel(
            IAirflowDataRepository airflowDataRepository,
            IAppLogger logger,
            ISharedVariablesService sharedVariableService,
            IInteractivityService interactivityService,
            AirflowCharacterizationViewModel airflowCharacterizationViewModel)
        {
            _airflowDataRepository = airflowDataRepository ?? throw new ArgumentNullException(nameof(airflowDataRepository));
            _logger = logger ?? throw new ArgumentNullException(nameof(logger));
            _sharedVariableService = sharedVariableService ?? throw new ArgumentNullException(nameof(sharedVariableService));
            _interactivityService = interactivityService ?? throw new ArgumentNullException(nameof(interactivityService));
            _airflowCharacterizationViewModel = airflowCharacterizationViewModel ?? throw new ArgumentNullException(nameof(airflowCharacterizationViewModel));
            // Subscribe to repository property changes
            _airflowDataRepository.PropertyChanged += AirflowDataRepository_PropertyChanged;
        }

        /// <summary>
        /// Translates repository property names into this pane's notifications. Names are matched
        /// as literal strings, so a renamed repository property silently stops updating the view.
        /// Names not listed are ignored.
        /// </summary>
        private void AirflowDataRepository_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // The recompute uses the estimator of the selected AlgorithmVersion.
                case "CharacterizationData":
                    // Recalculate torque estimates when characterization data changes
                    if (_airflowDataRepository.AlgorithmVersion == AlgorithmVersionEnum.CCFM2)
                        _airflowDataRepository.UpdateTorqueEstimatesCCFM2();
                    else
                        _airflowDataRepository.UpdateTorqueEstimatesCCFM1();
                    break;
                // Forwarded so that changes made elsewhere, such as a load or a paste on another
                // pane, refresh this pane's bindings.
                case "MaxAirflow":
                    OnPropertyChanged(nameof(MaxAirflow));
                    break;
                // Show7Constant depends on the version, so it must be re-raised too, or the extra
                // constant fields would keep their old visibility.
                case "AlgorithmVersion":
                    OnPropertyChanged(nameof(AlgorithmVersion));
                    OnPropertyChanged(nameof(Show7Constant));
                    break;
                // Each constant case only re-notifies. The recompute that a local edit triggers
                // lives in the setters, not here.
                case "CCFM1_A1":
                    OnPropertyChanged(nameof(CCFM1_A1));
                    break;
                case "CCFM1_A2":
                    OnPropertyChanged(nameof(CCFM1_A2));
                    break;
                case "CCFM1_A3":
                    OnPropertyChanged(nameof(CCFM1_A3));
                    break;
                case "CCFM1_A4":
                    OnPropertyChanged(nameof(CCFM1_A4));
                    break;
                case "CCFM2_A0":
                    OnPropertyChanged(nameof(CCFM2_A0));
                    break;
                case "CCFM2_A1":
                    OnPropertyChanged(nameof(CCFM2_A1));
                    break;
                case "CCFM2_A2":
                    OnPropertyChanged(nameof(CCFM2_A2));
                    break;
                case "CCFM2_A3":
                    OnPropertyChanged(nameof(CCFM2_A3));
                    break;
                case "CCFM2_A4":
                    OnPropertyChanged(nameof(CCFM2_A4));
                    break;
                case "CCFM2_A5":
                    OnPropertyChanged(nameof(CCFM2_A5));
                    break;
                case "CCFM2_A6":
                    OnPropertyChanged(nameof(CCFM2_A6));
                    break;
                // AcceptButtonText is derived from the flag, so its binding needs its own
                // notification.
                case "IsConstantsAccepted":
                    OnPropertyChanged(nameof(IsConstantsAccepted));
                    OnPropertyChanged(nameof(AcceptButtonText));
                    break;
            }
        }

        #endregion
        #region Commands

        /// <summary>
        /// Backing fields for the lazily built commands. Each stays null until its property is
        /// first read.
        /// </summary>
        ICommand _helpCommand;
        ICommand _acceptCCFM1Command;
        ICommand _acceptCCFM2Command;
        ICommand _calculateCCFM1Command;
        ICommand _calculateCCFM2Command;
        ICommand _analyzeCCFM1Command;
        ICommand _analyzeCCFM2Command;
        ICommand _copyCCFM1Command;
        ICommand _copyCCFM2Command;
        ICommand _pasteCommand;
        
        /// <summary>
        /// Each command getter builds its Command once and then returns the same instance. The
        /// setter lets a different ICommand replace it, and the getter only rebuilds when the field
        /// is null.
        /// </summary>
        public ICommand HelpCommand
        {
            get
            {
                return _helpCommand
                    ?? (_helpCommand = new Command(HelpCommandExecute));
            }
            set { _helpCommand = value; }
        }
        public ICommand AcceptCCFM1Command
        {
            get
            {
                return _acceptCCFM1Command
                    ?? (_acceptCCFM1Command = new Command(AcceptCCFM1CommandExecute));
            }
            set { _acceptCCFM1Command = value; }
        }
        public ICommand AcceptCCFM2Command
        {
            get
            {
                return _acceptCCFM2Command
                    ?? (_acceptCCFM2Command = new Command(AcceptCCFM2CommandExecute));
            }
            set { _acceptCCFM2Command = value; }
        }
        public ICommand CalculateCCFM1Command
        {
            get
            {
                return _calculateCCFM1Command
                    ?? (_calculateCCFM1Command = new Command(CalculateCCFM1CommandExecute));
            }
            set { _calculateCCFM1Command = value; }
        }
        public ICommand CalculateCCFM2Command
        {
            get
            {
                return _calculateCCFM2Command
                    ?? (_calculateCCFM2Command = new Command(CalculateCCFM2CommandExecute));
            }
            set { _calculateCCFM2Command = value; }
        }
        public ICommand AnalyzeCCFM1Command
        {
            get
            {
                return _analyzeCCFM1Command
                    ?? (_analyzeCCFM1Command = new Command(AnalyzeCCFM1CommandExecute));
            }
            set { _analyzeCCFM1Command = value; }
        }
        public ICommand AnalyzeCCFM2Command
        {
            get
            {
                return _analyzeCCFM2Command
                    ?? (_analyzeCCFM2Command = new Command(AnalyzeCCFM2CommandExecute));
            }
            set { _analyzeCCFM2Command = value; }
        }
        public ICommand CopyCCFM1Command
        {
            get
            {
                return _copyCCFM1Command
                    ?? (_copyCCFM1Command = new Command(CopyCCFM1CommandExecute));
            }
            set { _copyCCFM1Command = value; }
        }
        public ICommand CopyCCFM2Command
        {
            get
            {
                return _copyCCFM2Command
                    ?? (_copyCCFM2Command = new Command(CopyCCFM2CommandExecute));
            }
            set { _copyCCFM2Command = value; }
        }
        public ICommand PasteCommand
        {
            get
            {
                return _pasteCommand
                    ?? (_pasteCommand = new Command(PasteCommandExecute));
            }
            set { _pasteCommand = value; }
        }

        #endregion
        #region Properties
        /// <summary>
        /// A new list on every read. The items 1 and 2 are the same integers that AlgorithmVersion
        /// casts to and from the enum.
        /// </summary>
        public List<int> AlgorithmVersions { get { return new List<int> { 1, 2 }; } }
        /// <summary>
        /// True only for CCFM2, whose constants run A0 to A6 (seven), against the four of CCFM1.
        /// </summary>
        public bool Show7Constant { get { return _airflowDataRepository.AlgorithmVersion == AlgorithmVersionEnum.CCFM2; } }

        /// <summary>
        /// Stored as short, so values above 32767 cannot be held. The Calculate methods round a
        /// larger measured maximum into this type.
        /// </summary>
        public short MaxAirflow
        {
            get
            {
                return _airflowDataRepository.MaxAirflow;
            }
            set
            {
                // Assigning the current value is a no-op, so re-binding does not raise extra
                // notifications.
                if (_airflowDataRepository.MaxAirflow != value)
                {
                    _airflowDataRepository.MaxAirflow = value;
                    OnPropertyChanged(nameof(MaxAirflow));
                }
            }
        }

        /// <summary>
        /// Exposed as int for binding. The setter casts any int to AlgorithmVersionEnum without
        /// checking the range.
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
                    OnPropertyChanged(nameof(AlgorithmVersion));
                    OnPropertyChanged(nameof(Show7Constant));
                    // Value 2 recomputes torque with the CCFM2 estimator, and every other value, 1
                    // included, uses CCFM1. Pasting or selecting a version therefore refreshes
                    // estimates before any constants change.
                    if (value == 2)
                        _airflowDataRepository.UpdateTorqueEstimatesCCFM2();
                    else
                        _airflowDataRepository.UpdateTorqueEstimatesCCFM1();

                }
            }
        }

        /// <summary>
        /// Pattern shared by every constant setter: it skips equal values, writes to the
        /// repository, notifies, and then, unless a bulk update is running, has the repository
        /// rebuild its constant set and recompute torque estimates.
        /// </summary>
        public double CCFM1_A1
        {
            get
            {
                return _airflowDataRepository.CCFM1_A1;
            }
            set
            {
                // Exact double comparison, so any change at all, however small, counts as an edit
                // and triggers a recompute.
                if (_airflowDataRepository.CCFM1_A1 != value)
                {
                    _airflowDataRepository.CCFM1_A1 = value;
                    OnPropertyChanged(nameof(CCFM1_A1));
                    // Skipped during Calculate, where four separate recomputes would each see a
                    // mix of old and new constants.
                    if (!_isBulkUpdating)
                    {
                        _airflowDataRepository.UpdateCCFM1Constants();
                        _airflowDataRepository.UpdateTorqueEstimatesCCFM1();
                    }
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
                    OnPropertyChanged(nameof(CCFM1_A2));
                    if (!_isBulkUpdating)
                    {
                        _airflowDataRepository.UpdateCCFM1Constants();
                        _airflowDataRepository.UpdateTorqueEstimatesCCFM1();

                    }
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
                    OnPropertyChanged(nameof(CCFM1_A3));
                    if (!_isBulkUpdating)
                    {
                        _airflowDataRepository.UpdateCCFM1Constants();
                        _airflowDataRepository.UpdateTorqueEstimatesCCFM1();
                    }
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
                    OnPropertyChanged(nameof(CCFM1_A4));
                    if (!_isBulkUpdating)
                    {
                        _airflowDataRepository.UpdateCCFM1Constants();
                        _airflowDataRepository.UpdateTorqueEstimatesCCFM1();

                    }
                }
            }
        }

        // CCFM2 Constants properties
        public double CCFM2_A0
        {
            // Same setter pattern as CCFM1, but it rebuilds through UpdateCCFM2Constants and
            // recomputes torque with the CCFM2 estimator.
            get
            {
                return _airflowDataRepository.CCFM2_A0;
            }
            set
            {
                if (_airflowDataRepository.CCFM2_A0 != value)
                {
                    _airflowDataRepository.CCFM2_A0 = value;
                    OnPropertyChanged(nameof(CCFM2_A0));
                    if (!_isBulkUpdating)
                    {
                        _airflowDataRepository.UpdateCCFM2Constants();
                        _airflowDataRepository.UpdateTorqueEstimatesCCFM2();
                    }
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
                    OnPropertyChanged(nameof(CCFM2_A1));
                    if (!_isBulkUpdating)
                    {
                        _airflowDataRepository.UpdateCCFM2Constants();
                        _airflowDataRepository.UpdateTorqueEstimatesCCFM2();
                    }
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
                    OnPropertyChanged(nameof(CCFM2_A2));
                    if (!_isBulkUpdating)
                    {
                        _airflowDataRepository.UpdateCCFM2Constants();
                        _airflowDataRepository.UpdateTorqueEstimatesCCFM2();
                    }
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
                    OnPropertyChanged(nameof(CCFM2_A3));
                    if (!_isBulkUpdating)
                    {
                        _airflowDataRepository.UpdateCCFM2Constants();
                        _airflowDataRepository.UpdateTorqueEstimatesCCFM2();
                    }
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
                    OnPropertyChanged(nameof(CCFM2_A4));
                    if (!_isBulkUpdating)
                    {
                        _airflowDataRepository.UpdateCCFM2Constants();
                        _airflowDataRepository.UpdateTorqueEstimatesCCFM2();
                    }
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
                    OnPropertyChanged(nameof(CCFM2_A5));
                    if (!_isBulkUpdating)
                    {
                        _airflowDataRepository.UpdateCCFM2Constants();
                        _airflowDataRepository.UpdateTorqueEstimatesCCFM2();
                    }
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
                    OnPropertyChanged(nameof(CCFM2_A6));
                    if (!_isBulkUpdating)
                    {
                        _airflowDataRepository.UpdateCCFM2Constants();
                        _airflowDataRepository.UpdateTorqueEstimatesCCFM2();
                    }
                }
            }
        }

        // CCFM1 constants validation ranges
        private const double CCFM1_A0_AF_MIN = 1.0, CCFM1_A0_AF_MAX = 2.0;
        private const double CCFM1_A1_AF_MIN = 0.0, CCFM1_A1_AF_MAX = 1.0;
        private const double CCFM1_A2_AF_MIN = 2.34E-10, CCFM1_A2_AF_MAX = 0.001;
        private const double CCFM1_A3_AF_MIN = 0.0, CCFM1_A3_AF_MAX = 2.0;

        /// <summary>
        /// Written by both Analyze methods. "Cancel" means a run is in progress and the next press
        /// stops it.
        /// </summary>
        public string AnalyzeButtonText
        {
            get
            {
                return _analyzeButtonText;
            }
            set
            {
                _analyzeButtonText = value;
                OnPropertyChanged(nameof(AnalyzeButtonText));
            }
        }

        int _currentProgress;
        /// <summary>
        /// Percentage from 0 to 100 reported by the analysis loop through Progress&lt;int&gt;, so
        /// it is always set on the UI thread.
        /// </summary>
        public int CurrentProgress
        {
            get
            {
                return _currentProgress;
            }
            set
            {
                _currentProgress = value;
                OnPropertyChanged(nameof(CurrentProgress));
            }
        }

        bool _progressVisibility;
        /// <summary>
        /// Shown at the start of a run and hidden on completion or cancel.
        /// </summary>
        public bool ProgressVisibility
        {
            get
            {
                return _progressVisibility;
            }
            set
            {
                _progressVisibility = value;
                OnPropertyChanged(nameof(ProgressVisibility));
            }
        }

        /// <summary>
        /// Proxied to the repository. Setting it also refreshes AcceptButtonText, because the
        /// Accept button switches to Archive once constants are accepted.
        /// </summary>
        public bool IsConstantsAccepted
        {
            get
            {
                return _airflowDataRepository.IsConstantsAccepted;
            }
            set
            {
                if (_airflowDataRepository.IsConstantsAccepted != value)
                {
                    _airflowDataRepository.IsConstantsAccepted = value;
                    OnPropertyChanged(nameof(IsConstantsAccepted));
                    OnPropertyChanged(nameof(AcceptButtonText));
                }
            }
        }

        /// <summary>
        /// Follows IsConstantsAccepted, so one button runs both steps: "Accept" when false and
        /// "Archive" when true.
        /// </summary>
        public string AcceptButtonText
        {
            get
            {
                if (!IsConstantsAccepted)
                    return "Accept";
                else
                    return "Archive";
            }
        }

        #endregion

        #region Command Methods

        public void HelpCommandExecute()
        {
        }

        /// <summary>
        /// Builds the verification set from enabled points only, so disabled points do not carry
        /// into verification. An empty or all-disabled input gives an empty collection.
        /// </summary>
        ObservableCollection<DorsaTra.Common.Point> CopyToVerification(ObservableCollection<DorsaTra.Common.Point> original)
        {
            var data = new ObservableCollection<DorsaTra.Common.Point>();
            foreach (var pt in original)
            {
                if (pt.Enabled)
                {
                    // Keeps Color, StaticPressure, MeasuredAirflow and Weight. The remaining
                    // constructor arguments are fixed at 0, an empty string and true, so the
                    // measured torque and speed are not copied.
                    data.Add(new DorsaTra.Common.Point(pt.Color, pt.StaticPressure, pt.MeasuredAirflow, 0, 0, 0, pt.Weight, "", true, 0));
                }
            }
            return data;
        }
        /// <summary>
        /// A toggle keyed on IsConstantsAccepted. When false, it accepts the constants and builds
        /// verification data. When true, it saves a backup, clears the flag and empties
        /// verification data so new constants can be calculated.
        /// </summary>
        public virtual void AcceptCCFM1CommandExecute()
        {
            if (IsConstantsAccepted)//Archive
            {
                var message = "This will save a backup of your current data and allow you to calculate new constants. Would you like to continue?";
                var answer = _interactivityService?.ConfirmationDialog(message, "Archive?");
                // The dialog result is treated as a nullable bool. A dismissed dialog (null) is
                // handled the same as "No".
                if (answer == null || answer == false)
                    return;

                // The save runs before the flag is cleared and the verification points are
                // removed, so the backup still holds the accepted constants and verification data.
                _airflowCharacterizationViewModel.SaveCommandExecute(true);
                IsConstantsAccepted = false;
                _airflowDataRepository.VerificationData.Clear();
            }
            else//accept
            {
                var message = "This will apply the current constants and create a new validation step. Would you like to continue?";
                var answer = _interactivityService?.ConfirmationDialog(message, "Accept Constants?");
                if (answer == null || answer == false)
                    return;

                IsConstantsAccepted = true;
                // Replaces the VerificationData collection instead of filling it. Bindings to the
                // old collection instance see this only through the repository's own change
                // notification.
                _airflowDataRepository.VerificationData = CopyToVerification(_airflowDataRepository.CharacterizationData);
            }
        }
        /// <summary>
        /// Identical to AcceptCCFM1CommandExecute, including the archive and accept messages.
        /// Neither method depends on which constants are showing.
        /// </summary>
        public virtual void AcceptCCFM2CommandExecute()
        {
            if(IsConstantsAccepted)//Archive
            {
                var message = "This will save a backup of your current data and allow you to calculate new constants. Would you like to continue?";
                var answer = _interactivityService?.ConfirmationDialog(message, "Archive?");
                if (answer == null || answer == false)
                    return;

                _airflowCharacterizationViewModel.SaveCommandExecute(true);
                IsConstantsAccepted = false;
                _airflowDataRepository.VerificationData.Clear();
            }
            else//accept
            {
                var message = "This will apply the current constants and create a new validation step. Would you like to continue?";
                var answer = _interactivityService?.ConfirmationDialog(message, "Accept Constants?");
                if (answer == null || answer == false)
                    return;

                IsConstantsAccepted = true;
                _airflowDataRepository.VerificationData = CopyToVerification(_airflowDataRepository.CharacterizationData);
            }
        }
        /// <summary>
        /// Needs a positive MaxAirflow. It fits on a copy of the points, recomputes torque
        /// estimates and error percentages on the repository's points, may raise MaxAirflow to the
        /// largest measured airflow, and then stores the four constants in one bulk update.
        /// </summary>
        public virtual void CalculateCCFM1CommandExecute()
        {

            try
            {

                // Guards against a zero or negative MaxAirflow, which is the divisor of the flow
                // count below and is also passed to the fit.
                if (MaxAirflow <= 0)
                {
                    _logger.Error(LogTypes.AirflowConstantCalc, "Airflow Characterization", string.Format("Cannot run regression. Enter max airflow."));
                    return;
                }

                double rsquared;
                // The fit sees a copy, so the repository points are untouched if it fails. On
                // failure nothing is written and only an error is logged. The fitted values are
                // then read from CCFM's A1 to A4.
                bool fitted;
                double a1, a2, a3, a4;
                lock (_ccfmLock)
                {
                    fitted = CCFM.CalculateConstants(CreateDeepCopy(_airflowDataRepository.CharacterizationData), MaxAirflow, out rsquared);
                    a1 = CCFM.A1;
                    a2 = CCFM.A2;
                    a3 = CCFM.A3;
                    a4 = CCFM.A4;
                }
                if (!fitted)
                {
                    _logger.Error(LogTypes.AirflowConstantCalc, "Airflow Characterization", "No valid coefficients could be found.");
                    return;
                }
                //Update the airflow characterization
                double maxFlow = 0;
                double maxSpeed = 0;
                foreach(Point pt in _airflowDataRepository.CharacterizationData)
                {
                    //Torque Estimation
                    double measuredSpeedCount = pt.Speed * 22.0;
                    // Scales airflow against MaxAirflow onto 0 to 65535. For example, an airflow
                    // of 600 with a MaxAirflow of 1200 gives 600 * 65535 / 1200 = 32767.5.
                    double measuredFlowCount = pt.MeasuredAirflow * 65535 / MaxAirflow;
                    // The result is scaled by 100/65535, so a raw value of 65535 becomes 100. As in
                    // the fit, A2 is the speed coefficient, A4 the exponent on the speed count and
                    // A1 the exponent on the flow count.
                    double estimatedTorque = (a2 * measuredSpeedCount + a3 * Math.Pow(measuredSpeedCount, a4) * Math.Pow(measuredFlowCount, a1)) * 100.0 / 65535.0;
                    // Only the upper bound is clamped. An estimate of 130 is stored as 100, and
                    // negative estimates are kept as they are.
                    if (estimatedTorque > 100) estimatedTorque = 100;
                    pt.TorqueEstimated = estimatedTorque;
                    // Relative error in percent. A torque of 50 with an estimate of 45 gives 5 *
                    // 100 / 50 = 10. A measured Torque of 0 makes this divide by zero, giving
                    // infinity or NaN.
                    pt.ErrorPerc = Math.Abs(pt.Torque - pt.TorqueEstimated) * 100 / (pt.Torque);
                    //Max airflow and speed
                    if (maxFlow < pt.MeasuredAirflow) maxFlow = pt.MeasuredAirflow;
                    if (maxSpeed < pt.Speed) maxSpeed = pt.Speed;
                }
                // Runs after the estimates above, so those used the old MaxAirflow. A largest
                // airflow of 1234.6 against a MaxAirflow of 1200 sets 1235, and the repository
                // recompute that follows then uses the new value.
                if(maxFlow > MaxAirflow)
                {
                    MaxAirflow = (short)(Math.Round(maxFlow));
                }

                // Assigns all four constants without triggering a per-setter recompute, so the
                // repository never sees a half-updated set.
                _isBulkUpdating = true;

                CCFM1_A1 = a1;
                CCFM1_A2 = a2;
                CCFM1_A3 = a3;
                CCFM1_A4 = a4;
                // With the flag cleared, one rebuild and one torque recompute cover all four new
                // constants.
                _isBulkUpdating = false;

                // Update constants and torque estimates through repository
                _airflowDataRepository.UpdateCCFM1Constants();
                _airflowDataRepository.UpdateTorqueEstimatesCCFM1();

                // P4 formats the fraction as a percentage with four decimals, so 0.98765 is logged
                // as 98.7650 %.
                _logger.Info(LogTypes.AirflowConstantCalc, "Airflow Characterization", string.Format("Results found. Goodness-of-fit={0:P4}", rsquared));

            }
            catch (Exception ex)
            {
                // Logs the message and stack, then a general error, and throws again, so the
                // failure still reaches the command caller.
                _logger.Error(LogTypes.AirflowConstantCalc, "Airflow Characterization", "Ex msg: " + ex.Message + Environment.NewLine + " Stack:" + ex.StackTrace, ex, "");
                _logger.Error(LogTypes.AirflowConstantCalc, "Airflow Characterization", "Error occured when trying to calculate Airflow Constants.", "");
                throw new Exception("Error while caclulating Airflow Constants.", ex);
            }
        }

        /// <summary>
        /// Same flow as the CCFM1 calculation but with a seven-term estimator. Exceptions are not
        /// caught here and go straight to the caller.
        /// </summary>
        public virtual void CalculateCCFM2CommandExecute()
        {
            // Fixed exponent applied to airflow in the A4 term of the torque estimate below.
            double kappa = 1.95;
            if (MaxAirflow <= 0)
            {
                _logger.Error(LogTypes.AirflowConstantCalc, "Airflow Characterization", string.Format("Cannot run regression. Enter max airflow."));
                return;
            }
            double rsquared;
            // Fits on a copy, as CCFM1 does. On success the raw results are read from CCFM2's K0
            // to K6 for storage and from A0 to A6 for the estimate loop.
            bool fitted;
            double[] a, k;
            lock (_ccfmLock)
            {
                fitted = CCFM2.CalculateConstants(CreateDeepCopy(_airflowDataRepository.CharacterizationData), MaxAirflow, out rsquared);
                a = new[] { CCFM2.A0, CCFM2.A1, CCFM2.A2, CCFM2.A3, CCFM2.A4, CCFM2.A5, CCFM2.A6 };
                k = new[] { CCFM2.K0, CCFM2.K1, CCFM2.K2, CCFM2.K3, CCFM2.K4, CCFM2.K5, CCFM2.K6 };
            }
            if (!fitted)
            {
                _logger.Error(LogTypes.AirflowConstantCalc, "Airflow Characterization", "No valid coefficients could be found.");
                return;
            }

            //Update the airflow characterization
            double maxFlow = 0;
            double maxSpeed = 0;
            // Each estimate is A0 + A1*airflow + A2*speed + A3*speed^A6 + A4*airflow^1.95 +
            // A5*airflow*speed, using raw airflow and speed with no scaling to counts.
            foreach (Point pt in _airflowDataRepository.CharacterizationData)
            {
                //Torque Estimation 
                double estimatedTorque = a[0] + a[1] * pt.MeasuredAirflow + a[2] * pt.Speed + a[3] * Math.Pow(pt.Speed, a[6]) + a[4] * Math.Pow(pt.MeasuredAirflow, kappa) + a[5] * pt.MeasuredAirflow *  pt.Speed;
                // Capped at 100, like the CCFM1 path. Values below zero pass through.
                if (estimatedTorque > 100) estimatedTorque = 100;
                pt.TorqueEstimated = estimatedTorque;
                // Same relative error as CCFM1, so a measured Torque of 0 again yields infinity or
                // NaN.
                pt.ErrorPerc = Math.Abs(pt.Torque - pt.TorqueEstimated) * 100 / (pt.Torque);
                //Max airflow and speed
                if (maxFlow < pt.MeasuredAirflow) maxFlow = pt.MeasuredAirflow;
                if (maxSpeed < pt.Speed) maxSpeed = pt.Speed;
            }
            if (maxFlow > MaxAirflow)
            {
                MaxAirflow = (short)(Math.Round(maxFlow));
            }

            // Suppresses the per-setter recompute while all seven constants are replaced.
            _isBulkUpdating = true;

            // Each stored constant is K divided by 2^15 (32768), rounded by RoundToNearestHalf and
            // then passed through Half.GetWord. What is stored is that converted value, not the
            // raw fit result.
            CCFM2_A0 = Half.GetWord((k[0] / Math.Pow(2, 15)).RoundToNearestHalf());
            CCFM2_A1 = Half.GetWord((k[1] / Math.Pow(2, 15)).RoundToNearestHalf());
            CCFM2_A2 = Half.GetWord((k[2] / Math.Pow(2, 15)).RoundToNearestHalf());
            CCFM2_A3 = Half.GetWord((k[3] / Math.Pow(2, 15)).RoundToNearestHalf());
            CCFM2_A4 = Half.GetWord((k[4] / Math.Pow(2, 15)).RoundToNearestHalf());
            CCFM2_A5 = Half.GetWord((k[5] / Math.Pow(2, 15)).RoundToNearestHalf());
            CCFM2_A6 = Half.GetWord((k[6] / Math.Pow(2, 15)).RoundToNearestHalf());
            // One rebuild and recompute after all seven constants are in place.
            _isBulkUpdating = false;
            // Update constants and torque estimates through repository
            _airflowDataRepository.UpdateCCFM2Constants();
            _airflowDataRepository.UpdateTorqueEstimatesCCFM2();

            _logger.Info(LogTypes.AirflowConstantCalc, "Airflow Characterization", string.Format("Results found. Goodness-of-fit={0:P4}", rsquared));
        }

        /// <summary>
        /// A single button either starts or cancels a search. The search refits with each enabled
        /// point removed on its own and with each pair removed, then logs the best single and best
        /// pair whose R-squared beats the full-set fit by at least 0.000001. It works on a copy, so
        /// the repository data is never altered. The method is async void, so callers cannot await
        /// it.
        /// </summary>
        public virtual async void AnalyzeCCFM1CommandExecute()
        {
            //If Analysis is in process, the button should stop it
            if (cts != null)
            {
                // Cancel branch. The UI is reset at once, but cts stays set until the worker
                // notices the request and the continuation clears it, so another press in that
                // window only calls Cancel again.
                AnalyzeButtonText = "Analyze";
                ProgressVisibility = false;
                cts.Cancel();
            }
            else
            {
                // Start branch. The button turns into a cancel button for the length of the run.
                AnalyzeButtonText = "Cancel";
                ProgressVisibility = true;
                double originalRSquared = 0;

                List<double> rSquared_onePoint_list = new List<double>();
                List<double> rSquared_twoPoints_list = new List<double>();
                List<DorsaTra.Common.Point> removedDataPoint_onePoint_list = new List<DorsaTra.Common.Point>();
                List<DorsaTra.Common.Point[]> removedDataPoint_twoPoints_list = new List<DorsaTra.Common.Point[]>();

                // Assigned before the worker starts, so the cancel branch and the worker both see
                // this same source.
                cts = new CancellationTokenSource();
                // The single copy shared by the baseline fit and every trial refit. Enabled flags
                // are toggled on it in place and always restored before moving on.
                var dataCopy = CreateDeepCopy(_airflowDataRepository.CharacterizationData);
                // The boolean result is ignored, and a zero R-squared is read as "no usable fit".
                // Trials then only need a successful fit with a positive R-squared to be recorded.
                CCFM.CalculateConstants(dataCopy, MaxAirflow, out originalRSquared);
                if (originalRSquared == 0)
                {
                    _logger.Warn(LogTypes.AirflowConstantCalc, "Airflow Characterization", "Unable to derive coefficients to the current data set. Looking for data points to remove...");
                }
                else
                {
                    _logger.Info(LogTypes.AirflowConstantCalc, "Airflow Characterization", "Analyzing points...");
                }

                // Created on the UI thread, so Report calls from the worker are posted back there
                // to update CurrentProgress.
                var progress = new Progress<int>(value => { CurrentProgress = value; });
                // The nested search runs on a pool thread. The lists it fills are read only after
                // the await returns on the UI thread.
                await Task.Run(() =>
                {
                    double newRSquared;
                    int count = 1;
                    // Progress is reported once per outer index, including disabled points. With 4
                    // points it reports 25, 50, 75 and 100. With 3 points, integer division gives
                    // 33, 66 and 100. An empty set reports nothing.
                    for (int i = 0; i < dataCopy.Length; i++)
                    {
                        ((IProgress<int>)progress).Report((count * 100) / (dataCopy.Length));
                        // Blocks the worker until the UI dispatcher has run its queued work above
                        // ContextIdle priority, which paces the loop so the posted progress
                        // updates get painted.
                        Application.Current.Dispatcher.Invoke(new Action(() => { }), DispatcherPriority.ContextIdle);
                        count++;
                        var firstPoint = dataCopy[i];
                        // Disabled points are never candidates, so the search only considers
                        // removing points the user has kept.
                        if (firstPoint.Enabled)
                        {
                            // Starting j at i makes the first inner step remove point i alone.
                            // Later steps remove pairs. For n enabled points that is n + n(n-1)/2
                            // refits, so 4 points need 10 fits.
                            for (int j = i; j < dataCopy.Length; j++)
                            {
                                // Checked only here, so a cancel request is seen at the next
                                // enabled pair. The flags are never left cleared, because the
                                // check comes before any toggle.
                                if (cts.IsCancellationRequested)
                                    return;
                                var secondPoint = dataCopy[j];

                                if (secondPoint.Enabled)
                                {
                                    // When j equals i both variables hold the same object, so this
                                    // clears one point. Otherwise it clears two.
                                    firstPoint.Enabled = false;
                                    secondPoint.Enabled = false;
                                    //Only calculate if we don't have any fit yet, or the retest is an improvement
                                    bool fitted;
                                    lock (_ccfmLock)
                                    {
                                        fitted = CCFM.CalculateConstants(dataCopy, MaxAirflow, out newRSquared);
                                    }
                                    if (fitted && newRSquared > originalRSquared)
                                    {
                                        // Identity, not value equality, separates the
                                        // single-removal trial from a pair trial.
                                        if (ReferenceEquals(firstPoint, secondPoint))
                                        {
                                            rSquared_onePoint_list.Add(newRSquared);
                                            removedDataPoint_onePoint_list.Add(firstPoint);
                                        }
                                        else
                                        {
                                            rSquared_twoPoints_list.Add(newRSquared);
                                            removedDataPoint_twoPoints_list.Add(new DorsaTra.Common.Point[] { firstPoint, secondPoint });
                                        }
                                    }
                                    // Restores the copy so every trial starts from the original
                                    // set of enabled points.
                                    firstPoint.Enabled = true;
                                    secondPoint.Enabled = true;
                                }
                            }
                        }
                    }
                });

                // A cancelled run logs and leaves the results unreported. The button text and
                // visibility were already reset by the cancelling press, and CurrentProgress keeps
                // its last value.
                if (cts.IsCancellationRequested)
                {
                    _logger.Info(LogTypes.AirflowConstantCalc, "Airflow Characterization", "Analysis cancelled");
                    ProgressVisibility = false;
                    cts = null;
                    return;
                }

                double rSquaredOne = 0;
                double rSquaredTwo = 0;

                // Finds the best single-point trial. Only trials that beat the baseline were
                // recorded, so the list may be empty.
                if (rSquared_onePoint_list.Count > 0)
                {
                    double maximumRSquared = rSquared_onePoint_list.Max();
                    // IndexOf returns the first match, so when trials tie the earliest point in
                    // the data order is reported.
                    int indexMaximumRSquared = rSquared_onePoint_list.IndexOf(maximumRSquared);
                    DorsaTra.Common.Point removedDataPoint = removedDataPoint_onePoint_list[indexMaximumRSquared];
                    // The gain is a difference of R-squared fractions. A best of 0.95 against a
                    // baseline of 0.90 gives 0.05, logged as 5.0000 %.
                    rSquaredOne = maximumRSquared - originalRSquared;
                    // Gains below 0.000001 are treated as noise and not reported.
                    if (rSquaredOne >= 0.000001)
                    {
                        _logger.Info(LogTypes.AirflowConstantCalc, "Airflow Characterization", string.Format("Fit can be improved by {0:P4} by removing the data point with the values:\r\nTorque={1:0.##}, Airflow={2:N0}, Speed={3:N0}\r\n",
                            rSquaredOne,
                            removedDataPoint.Torque,
                            removedDataPoint.MeasuredAirflow,
                            removedDataPoint.Speed));
                    }
                }
                // Same selection for pairs. Each stored array holds the two removed points in loop
                // order.
                if (rSquared_twoPoints_list.Count > 0)
                {
                    double maximumRSquared = rSquared_twoPoints_list.Max();
                    int indexMaximumRSquared = rSquared_twoPoints_list.IndexOf(maximumRSquared);
                    DorsaTra.Common.Point removedDataPointOne = removedDataPoint_twoPoints_list[indexMaximumRSquared][0];
                    DorsaTra.Common.Point removedDataPointTwo = removedDataPoint_twoPoints_list[indexMaximumRSquared][1];
                    rSquaredTwo = maximumRSquared - originalRSquared;
                    if (rSquaredTwo >= 0.000001)
                    {
                        _logger.Info(LogTypes.AirflowConstantCalc, "Airflow Characterization", string.Format("Fit can be improved by {0:P4} by removing two data points with the values:\r\nTorque={1:0.##}, Airflow={2:N0}, Speed={3:N0}\r\nTorque={4:0.##}, Airflow={5:N0}, Speed={6:N0}\r\n",
                           rSquaredTwo,
                           removedDataPointOne.Torque,
                           removedDataPointOne.MeasuredAirflow,
                           removedDataPointOne.Speed,
                           removedDataPointTwo.Torque,
                           removedDataPointTwo.MeasuredAirflow,
                           removedDataPointTwo.Speed));
                    }
                }
                // This message appears only when neither the single nor the pair search found a
                // gain of at least 0.000001, which includes the case where both lists are empty.
                if (rSquaredOne < 0.000001 && rSquaredTwo < 0.000001)
                {
                    _logger.Info(LogTypes.AirflowConstantCalc, "Airflow Characterization", "No significant improvement can be made by removing data points.");
                }

                // Clearing cts lets the next press start a new run. The UI goes back to its idle
                // state.
                cts = null;
                AnalyzeButtonText = "Analyze";
                ProgressVisibility = false;
                CurrentProgress = 0;
                progress = new Progress<int>(value => { CurrentProgress = value; });
            }
        }

        /// <summary>
        /// Mirrors AnalyzeCCFM1CommandExecute but fits with CCFM2. It shares the cts field with the
        /// CCFM1 analysis, so the two cannot run side by side.
        /// </summary>
        public virtual async void AnalyzeCCFM2CommandExecute()
        {
            //If Analysis is in process, the button should stop it
            if (cts != null)
            {
                AnalyzeButtonText = "Analyze";
                ProgressVisibility = false;
                cts.Cancel();
            }
            else
            {
                AnalyzeButtonText = "Cancel";
                ProgressVisibility = true;
                double originalRSquared = 0;

                List<double> rSquared_onePoint_list = new List<double>();
                List<double> rSquared_twoPoints_list = new List<double>();
                List<DorsaTra.Common.Point> removedDataPoint_onePoint_list = new List<DorsaTra.Common.Point>();
                List<DorsaTra.Common.Point[]> removedDataPoint_twoPoints_list = new List<DorsaTra.Common.Point[]>();

                cts = new CancellationTokenSource();
                var dataCopy = CreateDeepCopy(_airflowDataRepository.CharacterizationData);
                // The baseline uses the same zero-means-no-fit reading as the CCFM1 analysis.
                CCFM2.CalculateConstants(dataCopy, MaxAirflow, out originalRSquared);
                if (originalRSquared == 0)
                {
                    _logger.Warn(LogTypes.AirflowConstantCalc, "Airflow Characterization", "Unable to derive coefficients to the current data set. Looking for data points to remove...");
                }
                else
                {
                    _logger.Info(LogTypes.AirflowConstantCalc, "Airflow Characterization", "Analyzing points...");
                }

                var progress = new Progress<int>(value => { CurrentProgress = value; });
                await Task.Run(() =>
                {
                    double newRSquared;
                    int count = 1;
                    for (int i = 0; i < dataCopy.Length; i++)
                    {
                        ((IProgress<int>)progress).Report((count * 100) / (dataCopy.Length));
                        Application.Current.Dispatcher.Invoke(new Action(() => { }), DispatcherPriority.ContextIdle);
                        count++;
                        var firstPoint = dataCopy[i];
                        if (firstPoint.Enabled)
                        {
                            for (int j = i; j < dataCopy.Length; j++)
                            {
                                // Cancellation is observed per enabled pair here too, and a press
                                // of either Analyze button cancels this run.
                                if (cts.IsCancellationRequested)
                                    return;
                                var secondPoint = dataCopy[j];

                                if (secondPoint.Enabled)
                                {
                                    firstPoint.Enabled = false;
                                    secondPoint.Enabled = false;
                                    //Only calculate if we don't have any fit yet, or the retest is an improvement
                                    bool fitted;
                                    lock (_ccfmLock)
                                    {
                                        fitted = CCFM2.CalculateConstants(dataCopy, MaxAirflow, out newRSquared);
                                    }
                                    if (fitted && newRSquared > originalRSquared)
                                    {
                                        if (ReferenceEquals(firstPoint, secondPoint))
                                        {
                                            rSquared_onePoint_list.Add(newRSquared);
                                            removedDataPoint_onePoint_list.Add(firstPoint);
                                        }
                                        else
                                        {
                                            rSquared_twoPoints_list.Add(newRSquared);
                                            removedDataPoint_twoPoints_list.Add(new DorsaTra.Common.Point[] { firstPoint, secondPoint });
                                        }
                                    }
                                    firstPoint.Enabled = true;
                                    secondPoint.Enabled = true;
                                }
                            }
                        }
                    }
                });

                if (cts.IsCancellationRequested)
                {
                    _logger.Info(LogTypes.AirflowConstantCalc, "Airflow Characterization", "Analysis cancelled");
                    ProgressVisibility = false;
                    cts = null;
                    return;
                }

                double rSquaredOne = 0;
                double rSquaredTwo = 0;

                if (rSquared_onePoint_list.Count > 0)
                {
                    double maximumRSquared = rSquared_onePoint_list.Max();
                    int indexMaximumRSquared = rSquared_onePoint_list.IndexOf(maximumRSquared);
                    DorsaTra.Common.Point removedDataPoint = removedDataPoint_onePoint_list[indexMaximumRSquared];
                    rSquaredOne = maximumRSquared - originalRSquared;
                    if (rSquaredOne >= 0.000001)
                    {
                        _logger.Info(LogTypes.AirflowConstantCalc, "Airflow Characterization", string.Format("Fit can be improved by {0:P4} by removing the data point with the values:\r\nTorque={1:0.##}, Airflow={2:N0}, Speed={3:N0}\r\n",
                            rSquaredOne,
                            removedDataPoint.Torque,
                            removedDataPoint.MeasuredAirflow,
                            removedDataPoint.Speed));
                    }
                }
                if (rSquared_twoPoints_list.Count > 0)
                {
                    double maximumRSquared = rSquared_twoPoints_list.Max();
                    int indexMaximumRSquared = rSquared_twoPoints_list.IndexOf(maximumRSquared);
                    DorsaTra.Common.Point removedDataPointOne = removedDataPoint_twoPoints_list[indexMaximumRSquared][0];
                    DorsaTra.Common.Point removedDataPointTwo = removedDataPoint_twoPoints_list[indexMaximumRSquared][1];
                    rSquaredTwo = maximumRSquared - originalRSquared;
                    if (rSquaredTwo >= 0.000001)
                    {
                        _logger.Info(LogTypes.AirflowConstantCalc, "Airflow Characterization", string.Format("Fit can be improved by {0:P4} by removing two data points with the values:\r\nTorque={1:0.##}, Airflow={2:N0}, Speed={3:N0}\r\nTorque={4:0.##}, Airflow={5:N0}, Speed={6:N0}\r\n",
                           rSquaredTwo,
                           removedDataPointOne.Torque,
                           removedDataPointOne.MeasuredAirflow,
                           removedDataPointOne.Speed,
                           removedDataPointTwo.Torque,
                           removedDataPointTwo.MeasuredAirflow,
                           removedDataPointTwo.Speed));
                    }
                }
                if (rSquaredOne < 0.000001 && rSquaredTwo < 0.000001)
                {
                    _logger.Info(LogTypes.AirflowConstantCalc, "Airflow Characterization", "No significant improvement can be made by removing data points.");
                }

                cts = null;
                AnalyzeButtonText = "Analyze";
                ProgressVisibility = false;
                CurrentProgress = 0;
                progress = new Progress<int>(value => { CurrentProgress = value; });
            }
        }

        /// <summary>
        /// Stores the four CCFM1 constants under the A1 to A4 letter names, along with MaxAirflow
        /// and the current AlgorithmVersion. Nothing goes to the system clipboard despite the log
        /// text.
        /// </summary>
        public virtual void CopyCCFM1CommandExecute()
        {
            // Clearing first keeps earlier entries out, so the entry count afterwards is exactly
            // four. Paste relies on that count to choose the CCFM1 branch.
            _sharedVariableService.AirflowConstants.Clear();
            _sharedVariableService.AlgorithmVersion = AlgorithmVersion;
            
            _sharedVariableService.MaxAirflow = MaxAirflow;
            // Keys are the ConstantLetter names as strings. Paste reads them back by the same
            // names, so the two methods must agree on the letters used.
            _sharedVariableService.AirflowConstants.Add(ConstantLetter.A1.ToString(), CCFM1_A1);
            _sharedVariableService.AirflowConstants.Add(ConstantLetter.A2.ToString(), CCFM1_A2);
            _sharedVariableService.AirflowConstants.Add(ConstantLetter.A3.ToString(), CCFM1_A3);
            _sharedVariableService.AirflowConstants.Add(ConstantLetter.A4.ToString(), CCFM1_A4);
            _logger.Info(LogTypes.AirflowConstantCalc, "Airflow Characterization", string.Format("Airflow constants copied to clipboard."));
        }

        /// <summary>
        /// Stores all seven CCFM2 constants, A0 to A6. A count above four is what makes Paste treat
        /// the set as CCFM2.
        /// </summary>
        public virtual void CopyCCFM2CommandExecute()
        {
            _sharedVariableService.AirflowConstants.Clear();
            _sharedVariableService.AlgorithmVersion = AlgorithmVersion;
            _sharedVariableService.MaxAirflow = MaxAirflow;
            _sharedVariableService.AirflowConstants.Add(ConstantLetter.A0.ToString(), CCFM2_A0);
            _sharedVariableService.AirflowConstants.Add(ConstantLetter.A1.ToString(), CCFM2_A1);
            _sharedVariableService.AirflowConstants.Add(ConstantLetter.A2.ToString(), CCFM2_A2);
            _sharedVariableService.AirflowConstants.Add(ConstantLetter.A3.ToString(), CCFM2_A3);
            _sharedVariableService.AirflowConstants.Add(ConstantLetter.A4.ToString(), CCFM2_A4);
            _sharedVariableService.AirflowConstants.Add(ConstantLetter.A5.ToString(), CCFM2_A5);
            _sharedVariableService.AirflowConstants.Add(ConstantLetter.A6.ToString(), CCFM2_A6);
            _logger.Info(LogTypes.AirflowConstantCalc, "Airflow Characterization", string.Format("Airflow constants copied to clipboard."));
        }

        /// <summary>
        /// Chooses the algorithm by how many constants are stored: more than four means CCFM2
        /// (seven from a CCFM2 copy), from one to four means CCFM1, and none logs a warning.
        /// MaxAirflow and the version are applied before the constants.
        /// </summary>
        public virtual void PasteCommandExecute()
        {
            // The count is the only test. The stored AlgorithmVersion is not read.
            if (_sharedVariableService.AirflowConstants.Count > 4)//suggests it has at least CCFM2
            {
                // Set before the constants so that the recomputes they trigger use the pasted
                // maximum airflow.
                MaxAirflow = _sharedVariableService.MaxAirflow;
                // Goes through the property setter, which recomputes torque with the CCFM2
                // estimator before any constant is pasted.
                AlgorithmVersion = 2;
                // The bulk flag is not set here, so each assignment that changes a value triggers
                // its own rebuild and torque recompute (up to seven).
                CCFM2_A0 = _sharedVariableService.AirflowConstants[ConstantLetter.A0.ToString()];
                CCFM2_A1 = _sharedVariableService.AirflowConstants[ConstantLetter.A1.ToString()];
                CCFM2_A2 = _sharedVariableService.AirflowConstants[ConstantLetter.A2.ToString()];
                CCFM2_A3 = _sharedVariableService.AirflowConstants[ConstantLetter.A3.ToString()];
                CCFM2_A4 = _sharedVariableService.AirflowConstants[ConstantLetter.A4.ToString()];
                CCFM2_A5 = _sharedVariableService.AirflowConstants[ConstantLetter.A5.ToString()];
                CCFM2_A6 = _sharedVariableService.AirflowConstants[ConstantLetter.A6.ToString()];
            }
            else if (_sharedVariableService.AirflowConstants.Count > 0)//suggests it has CCFM1
            {
                MaxAirflow = _sharedVariableService.MaxAirflow;
                AlgorithmVersion = 1;
                // Expects the A1 to A4 keys written by CopyCCFM1CommandExecute. Values equal to
                // the current ones are skipped by the setters.
                CCFM1_A1 = _sharedVariableService.AirflowConstants[ConstantLetter.A1.ToString()];
                CCFM1_A2 = _sharedVariableService.AirflowConstants[ConstantLetter.A2.ToString()];
                CCFM1_A3 = _sharedVariableService.AirflowConstants[ConstantLetter.A3.ToString()];
                CCFM1_A4 = _sharedVariableService.AirflowConstants[ConstantLetter.A4.ToString()];
            }
            else
            {
                // Reached only when nothing has been copied, or the shared set has been cleared.
                _logger.Warn(LogTypes.AirflowConstantCalc, "Airflow Characterization", string.Format("There are no airflow constants to paste."));
            }
        }

        #endregion
        #region Private Methods

        /// <summary>
        /// Builds an array of new Point instances made with Point's copy constructor, in collection
        /// order. The analysis can clear Enabled on these objects without changing the repository's
        /// points. An empty collection gives an empty array.
        /// </summary>
        private Point[] CreateDeepCopy(ObservableCollection<Point> original)
        {
            var result = new DorsaTra.Common.Point[original.Count];
            int counter = 0;
            foreach (Point pt in original)
            {
                // A fresh object per entry. Sharing the original Point references would make the
                // analysis toggle Enabled on the bound data.
                result[counter] = new DorsaTra.Common.Point(pt);
                counter++;
            }

            return result;
        }

        #endregion
    }
}
