/*
 * Holds the label editor's page size, margins, zoom and display toggles as bindable properties,
 * and exposes commands for zooming, toggling rulers and margin lines, importing, exporting,
 * serializing, and copying or pasting through the clipboard. Export, serialize and copy all hand
 * the label editor service the current DiagramShapes together with a DrawablePicture built from
 * the page size and margin properties. Import, paste and DeserializeShapes get a DrawablePicture
 * back from that service, but only DeserializeShapes copies its page settings back into Width,
 * Height and the margins. The size and margin setters and DiagramShapes always set IsDirty, and
 * setting DiagramInitialized to true calls ResetChangedTrackingState.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;
using DorsaTra.Modules.MotorProgram.Business.LabelEditor;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
using DorsaTra.Modules.MotorProgram.Interfaces;
using DorsaTra.Modules.MotorProgram.Properties;
using DorsaTra.Shared.Interactivity.Interfaces;
using DorsaTra.Shared.MVVM.Commands;
using DorsaTra.Shared.MVVM.ViewModels;
using DorsaTra.Shared.MVVM.ViewModels.Interfaces;
using DorsaTra.Utilities.Logging;
using DorsaTra.Utilities.Logging.Interfaces;
using Microsoft.Practices.ServiceLocation;
using Telerik.Windows.Diagrams.Core;

namespace DorsaTra.Modules.MotorProgram.ViewModels
{
    /// <summary>
    /// Page size and margins are plain doubles with no range checks here; they are narrowed to
    /// float only when they are packed into a DrawablePicture.
    /// </summary>
    public class LabelEditorViewModel : ViewModelBase, ITabPage, ILabelEditor
    {
        #region Private Variables

        /// <summary>
        /// Resolved through the service locator at the end of the constructor rather than injected,
        /// so it stays null until construction finishes.
        /// </summary>
        private readonly ILabelEditorService _labelEditorService;
        private readonly IAppLogger _logger;
        private readonly IApplicationSettingsServiceBase _settingsService;
        private readonly IInteractivityService _interactivityService;

        /// <summary>
        /// Zoom runs from ZOOM_MIN to ZOOM_MAX in steps of ZOOM_INCREMENTAL. Because ZOOM_MIN
        /// equals ZOOM_DEFAULT, the label can be enlarged up to about twice its size but is never
        /// shown below its default scale. For example, starting at 1.0, ten zoom-in steps reach
        /// about 2.0, where ZoomIn becomes disabled.
        /// </summary>
        private const double ZOOM_INCREMENTAL = 0.1;
        private const double ZOOM_MAX = 2.0;
        private const double ZOOM_MIN = 1;
        private const double ZOOM_DEFAULT = 1;
        /// <summary>
        /// The import file dialog uses this filter, and it is also passed to the service on export,
        /// so both directions offer the same label file type.
        /// </summary>
        private const string FILE_DIALOG_FILTER = "ENR∙G∙RITER™ Label File|*.MELVAVEL_Label";

        private bool _isSelected;
        private bool _isControlInAction;
        /// <summary>
        /// Set by import, paste and deserialization; it is always replaced as a whole, never
        /// changed member by member here.
        /// </summary>
        private DrawablePicture _drawablePicture;
        private bool _displayRulers;
        private double _zoom;
        private bool _displayMarginsLines;
        private double _width;
        private double _height;
        private double _topMargin;
        private double _leftMargin;
        private double _rightMargin;
        private double _bottomMargin;
        private bool _isDrawingAreaSelected;
        private bool _diagramInitialized;

        private bool _isSizeEditable;
        private bool _isBarCodeShapeEditable;
        private bool _isImageShapesEditable;
        private bool _isTextEditable;
        private bool _isStyleEditable;

        /// <summary>
        /// Shapes on the drawing surface; export, serialize and copy send them to the service
        /// together with the page settings.
        /// </summary>
        private DiagramItemCollection _diagramShapes;
        private DrawablePicture _drawables;
        #endregion

        #region LifeCycle

        public LabelEditorViewModel(IAppLogger logger, IApplicationSettingsServiceBase settingsService, IInteractivityService interactivityService)
        {
            if (logger == null) throw new ArgumentNullException("logger");
            _logger = logger;

            if (settingsService == null) throw new ArgumentNullException("settingsService");
            _settingsService = settingsService;

            if (interactivityService == null) throw new ArgumentNullException("interactivityService");
            _interactivityService = interactivityService;

            // Rulers and zoom are written straight to their fields, so no change notification runs
            // and the Zoom setter does not create or refresh the three zoom commands during
            // construction.
            _displayRulers = true;

            _zoom = ZOOM_DEFAULT;

            DisplayMarginsLines = false;

            // Filled once with every value of the enum, in the order Enum.GetValues returns them,
            // which is ascending underlying value.
            Symbologies = new ObservableCollection<ZALVOLORSymbologies>();
            foreach (var symbology in GetEnumList<ZALVOLORSymbologies>())
            {
                Symbologies.Add(symbology);
            }

            // The default label is 5.5 by 3 with no margins. Each of these setters also sets
            // IsDirty, so a new instance starts out dirty.
            Width = 5.5;
            Height = 3;
            IsDrawingAreaSelected = true;
            TopMargin = 0;
            LeftMargin = 0;
            RightMargin = 0;
            BottomMargin = 0;

            ContentType = new ObservableCollection<ZALVOLORContentType>();
            foreach (var contentType in GetEnumList<ZALVOLORContentType>())
            {
                ContentType.Add(contentType);
            }

            Width = 5.5;
            Height = 3;
            IsDrawingAreaSelected = true;
            TopMargin = 0;
            LeftMargin = 0;
            RightMargin = 0;
            BottomMargin = 0;

            _labelEditorService = ServiceLocator.Current.GetInstance<ILabelEditorService>();

            DisplayMarginsLines = true;
        }

        /// <summary>
        /// When T is an enum, Enum.GetValues returns an array whose runtime type is T[], which is
        /// why the cast works; a non-enum T makes it throw ArgumentException.
        /// </summary>
        private static List<T> GetEnumList<T>()
        {
            return new List<T>((T[])Enum.GetValues(typeof(T)));
        }

        #endregion

        #region Properties

        public bool IsSelected
        {
            get { return _isSelected; }
            set { SetProperty(ref _isSelected, value); }
        }

        /// <summary>
        /// Used to indicate that a drag or resize operation is currently in progress.
        /// </summary>
        public bool IsControlInAction
        {
            get { return _isControlInAction; }
            set { SetProperty(ref _isControlInAction, value); }
        }

        public DrawablePicture DrawablePicture
        {
            get { return _drawablePicture; }
            set { SetProperty(ref _drawablePicture, value); }
        }

        public ObservableCollection<ZALVOLORSymbologies> Symbologies { get; set; }

        public ObservableCollection<ZALVOLORContentType> ContentType { get; set; }

        public bool DisplayRulers
        {
            get { return _displayRulers; }
            set { SetProperty(ref _displayRulers, value); }
        }

        public double Zoom
        {
            get { return _zoom; }
            set
            {
                // After the value is stored, all three zoom commands re-query CanExecute so their
                // buttons enable or disable at the limits; for example, reaching 1.0 disables both
                // ZoomOut and AutoFit.
                SetProperty(ref _zoom, value);
                ZoomOutCommand.RaiseCanExecuteChanged();
                ZoomInCommand.RaiseCanExecuteChanged();
                AutoFitCommand.RaiseCanExecuteChanged();
            }
        }

        public bool DisplayMarginsLines
        {
            get { return _displayMarginsLines; }
            set { SetProperty(ref _displayMarginsLines, value); }
        }

        public double Width
        {
            get { return _width; }
            set
            {
                // IsDirty is set on every assignment, even when SetProperty finds the value
                // unchanged.
                SetProperty(ref _width, value);
                IsDirty = true;
            }
        }

        public double Height
        {
            get { return _height; }
            set
            {
                SetProperty(ref _height, value);
                IsDirty = true;
            }
        }

        public double TopMargin
        {
            get { return _topMargin; }
            set
            {
                SetProperty(ref _topMargin, value);
                IsDirty = true;
            }
        }

        public double LeftMargin
        {
            get { return _leftMargin; }
            set
            {
                SetProperty(ref _leftMargin, value);
                IsDirty = true;
            }
        }

        public double RightMargin
        {
            get { return _rightMargin; }
            set
            {
                SetProperty(ref _rightMargin, value);
                IsDirty = true;
            }
        }

        public double BottomMargin
        {
            get { return _bottomMargin; }
            set
            {
                SetProperty(ref _bottomMargin, value);
                IsDirty = true;
            }
        }

        public bool IsDrawingAreaSelected
        {
            get { return _isDrawingAreaSelected; }
            set { SetProperty(ref _isDrawingAreaSelected, value); }
        }

        public bool DiagramInitialized
        {
            get { return _diagramInitialized; }
            set
            {
                SetProperty(ref _diagramInitialized, value);
                // Only the change to true calls ResetChangedTrackingState; setting the property to
                // false leaves change tracking alone.
                if (value)
                {
                    ResetChangedTrackingState();
                }
            }
        }

        public bool IsSizeEditable
        {
            get { return _isSizeEditable; }
            set { SetProperty(ref _isSizeEditable, value); }
        }

        public bool IsBarCodeShapeEditable
        {
            get { return _isBarCodeShapeEditable; }
            set { SetProperty(ref _isBarCodeShapeEditable, value); }
        }

        public bool IsImageShapesEditable
        {
            get { return _isImageShapesEditable; }
            set { SetProperty(ref _isImageShapesEditable, value); }
        }

        public bool IsTextEditable
        {
            get { return _isTextEditable; }
            set { SetProperty(ref _isTextEditable, value); }
        }

        public bool IsStyleEditable
        {
            get { return _isStyleEditable; }
            set { SetProperty(ref _isStyleEditable, value); }
        }

        public DiagramItemCollection DiagramShapes
        {
            get { return _diagramShapes; }
            set
            {
                // Replacing the shape collection always sets IsDirty, including when
                // DeserializeShapes loads a label.
                SetProperty(ref _diagramShapes, value);
                IsDirty = true;
            }
        }

        public DrawablePicture Drawables
        {
            get { return _drawables; }
            set { SetProperty(ref _drawables, value); }
        }

        public string SerializedDiagramShapes { get; set; }

        #endregion

        #region ToggleRulersVisibilityCommand

        private ICommand _toggleRulersCommand;

        public ICommand ToggleRulersCommand
        {
            get { return _toggleRulersCommand ?? (_toggleRulersCommand = new Command(OnToggleRulersExecute)); }
            set { _toggleRulersCommand = value; }
        }

        private void OnToggleRulersExecute()
        {
            DisplayRulers = !DisplayRulers;
        }

        #endregion

        #region ZoomInCommand

        private Command _zoomInCommand;

        public Command ZoomInCommand
        {
            get { return _zoomInCommand ?? (_zoomInCommand = new Command(OnZoomInCommandExecute, ZoomInCommandCanExecute)); }
            set { _zoomInCommand = value; }
        }

        private bool ZoomInCommandCanExecute()
        {
            return Zoom < ZOOM_MAX;
        }

        private void OnZoomInCommandExecute()
        {
            // Repeats the CanExecute test, so a direct call at or above the limit does nothing.
            if (Zoom >= ZOOM_MAX) return;
            Zoom += ZOOM_INCREMENTAL;
        }

        #endregion

        #region ZoomOutCommand

        private Command _zoomOutCommand;

        public Command ZoomOutCommand
        {
            get { return _zoomOutCommand ?? (_zoomOutCommand = new Command(OnZoomOutCommandExecute, ZoomOutCommandCanExecute)); }
            set { _zoomOutCommand = value; }
        }

        private bool ZoomOutCommandCanExecute()
        {
            return Zoom > ZOOM_MIN;
        }

        private void OnZoomOutCommandExecute()
        {
            if (Zoom <= ZOOM_MIN) return;
            Zoom = Math.Max(ZOOM_MIN, Zoom - ZOOM_INCREMENTAL);
        }

        #endregion

        #region AutoFitCommand

        private Command _autoFitCommand;

        public Command AutoFitCommand
        {
            get { return _autoFitCommand ?? (_autoFitCommand = new Command(OnAutoFitCommandExecute, AutoFitCommandCanExecute)); }
            set { _autoFitCommand = value; }
        }

        private bool AutoFitCommandCanExecute()
        {
            // Enabled whenever zoom differs from the default. Since zoom cannot go below the
            // default, this means any zoomed-in state.
            return Zoom != ZOOM_DEFAULT;
        }

        private void OnAutoFitCommandExecute()
        {
            if (Zoom == ZOOM_DEFAULT) return;
            Zoom = ZOOM_DEFAULT;
        }

        #endregion

        #region ExportLabelCommand

        private ICommand _exportLabelCommand;

        public ICommand ExportLabelCommand
        {
            get { return _exportLabelCommand ?? (_exportLabelCommand = new Command(OnExportLabelCommandExecute)); }
            set { _exportLabelCommand = value; }
        }

        private void OnExportLabelCommandExecute()
        {
            // Only success is logged; a false result produces no log entry or message here.
            var isSuccess = _labelEditorService.Export(FILE_DIALOG_FILTER, DiagramShapes, GetInitialDrawablePicture());
            if(isSuccess)
            {
                _logger.Log(LogTypes.File, LogLevels.Info, Resources.LOGGING_MODULE_NAME, Resources.ExportLabelSuccess);
            }
        }

        #endregion

        #region ImportLabelCommand

        private ICommand _importLabelCommand;

        public ICommand ImportLabelCommand
        {
            get { return _importLabelCommand ?? (_importLabelCommand = new Command(OnImportLabelCommandExecute)); }
            set { _importLabelCommand = value; }
        }

        private void OnImportLabelCommandExecute()
        {
            string[] fileNames;
            // If the dialog returns false, for example when the user cancels, the current label is
            // left untouched. The label data path from settings is passed along with the filter.
            if (!_interactivityService.OpenFileDialog(out fileNames, false, null, null, null, FILE_DIALOG_FILTER, _settingsService.FilePaths.LabelDataFilePath)) return;

            // Only the first file name is used. The result is assigned before the null check, so a
            // failed import sets DrawablePicture to null before the error is logged. Unlike
            // DeserializeShapes, this does not update the size and margin properties from the
            // imported picture.
            DrawablePicture = _labelEditorService.Import(fileNames[0]);
            if (DrawablePicture == null)
            {
                _logger.Log(LogTypes.File, LogLevels.Error, Resources.LOGGING_MODULE_NAME, Resources.LabelEditorImportLabelException);
                return;
            }

            _logger.Log(LogTypes.File, LogLevels.Info, Resources.LOGGING_MODULE_NAME, Resources.ImportLabelSuccess);
        }

        #endregion

        #region ToggleMarginsLinesCommand

        private ICommand _toggleMarginsLinesCommand;

        public ICommand ToggleMarginsLinesCommand
        {
            get { return _toggleMarginsLinesCommand ?? (_toggleMarginsLinesCommand = new Command(OnToggleMarginsLinesExecute)); }
            set { _toggleMarginsLinesCommand = value; }
        }

        private void OnToggleMarginsLinesExecute()
        {
            DisplayMarginsLines = !DisplayMarginsLines;
        }

        #endregion

        #region SerializeLabelCommand

        private ICommand _serializeLabelCommand;

        public ICommand SerializeLabelCommand
        {
            get { return _serializeLabelCommand ?? (_serializeLabelCommand = new Command(OnSerializeLabelCommandExecute, OnSerializeLabelCommandCanExecute)); }
            set { _serializeLabelCommand = value; }
        }

        private void OnSerializeLabelCommandExecute()
        {
            // Stores the text in SerializedDiagramShapes for the caller to read; the command is
            // always enabled.
            SerializedDiagramShapes = _labelEditorService.Serialize(DiagramShapes, GetInitialDrawablePicture());
        }

        private bool OnSerializeLabelCommandCanExecute()
        {
            return true;
        }

        #endregion
        
        #region CopyLabelCommand

        private ICommand _copyLabelCommand;

        public ICommand CopyLabelCommand
        {
            get { return _copyLabelCommand ?? (_copyLabelCommand = new Command(OnCopyLabelExecute)); }
            set { _copyLabelCommand = value; }
        }

        private void OnCopyLabelExecute()
        {
            try
            {
                // Serializes the same shapes and page settings as export, encodes the text with
                // Utility.Encode and puts it on the clipboard. A blank result leaves the clipboard
                // unchanged. Any exception, such as one thrown when another process holds the
                // clipboard, is logged rather than passed up.
                var serializedDiagramShapes = _labelEditorService.Serialize(DiagramShapes, GetInitialDrawablePicture());
                if (string.IsNullOrWhiteSpace(serializedDiagramShapes)) return;

                Clipboard.SetText(Utility.Encode(serializedDiagramShapes));
            }
            catch (Exception exception)
            {
                _logger.Log(LogTypes.File, LogLevels.Error, Resources.LOGGING_MODULE_NAME, Resources.CopyLabelException, exception);
            }
        }

        /// <summary>
        /// Builds a picture that holds only the page settings, narrowing each double to float; for
        /// example, a Width of 5.5 becomes 5.5f. A new picture is built on every call, so it always
        /// matches the current properties.
        /// </summary>
        private DrawablePicture GetInitialDrawablePicture()
        {
            return new DrawablePicture
            {
                PageSettings_Width = (float)Width,
                PageSettings_Height = (float)Height,
                PageSettings_MarginBottom = (float)BottomMargin,
                PageSettings_MarginRight = (float)RightMargin,
                PageSettings_MarginLeft = (float)LeftMargin,
                PageSettings_MarginTop = (float)TopMargin,
            };
        }


        #endregion

        #region PasteLabelCommand

        private ICommand _pasteLabelCommand;

        public ICommand PasteLabelCommand
        {
            get { return _pasteLabelCommand ?? (_pasteLabelCommand = new Command(OnPasteLabelExecute)); }
            set { _pasteLabelCommand = value; }
        }

        private void OnPasteLabelExecute()
        {
            try
            { 
                // Expects clipboard text produced by the copy command's Utility.Encode. The
                // service then builds a picture from the decoded text. A null result leaves the
                // current picture in place, and page size and margins are never changed by a
                // paste. Any exception is logged with PasteLabelException.
                var serializedDiagramShapes = Utility.Decode(Clipboard.GetText());
                var pageDrawablePicture = _labelEditorService.GetDrawablePicture(serializedDiagramShapes);

                if (pageDrawablePicture == null) return;
                DrawablePicture = pageDrawablePicture;
                _logger.Log(LogTypes.File, LogLevels.Info, Resources.LOGGING_MODULE_NAME, Resources.PasteLabelSuccess);
            }
            catch (Exception exception)
            {
                _logger.Log(LogTypes.File, LogLevels.Error, Resources.LOGGING_MODULE_NAME, Resources.PasteLabelException, exception);
            }
        }

        #endregion

        #region OnLabelPrintedCommand

        private ICommand _onLabelPrintedCommand;

        public ICommand OnLabelPrintedCommand
        {
            get { return _onLabelPrintedCommand ?? (_onLabelPrintedCommand = new Command(OnLabelPrintedCommandExecute)); }
            set { _onLabelPrintedCommand = value; }
        }

        private void OnLabelPrintedCommandExecute()
        {
            // Only writes an info log entry; no state in the view model changes.
            _logger.Info(LogTypes.File, Resources.LOGGING_MODULE_NAME, "Label Printed Successfully");
        }

        #endregion
        
        #region Load Label Methods

        /// <summary>
        /// Expects SerializedDiagramShapes to be set beforehand. The same text is parsed twice,
        /// once for the shapes and once for the page settings.
        /// </summary>
        public void DeserializeShapes()
        {
            DiagramShapes = _labelEditorService.Deserialize(SerializedDiagramShapes);
            DrawablePicture = _labelEditorService.GetDrawablePicture(SerializedDiagramShapes);
            // With no picture, page size and margins keep their previous values and change
            // tracking is reset.
            if (DrawablePicture == null)
            {
                ResetChangedTrackingState();
                return;
            }

            // Copies each float page setting back into its double property through the setter, and
            // each of those setters sets IsDirty.
            Width = DrawablePicture.PageSettings_Width;
            Height = DrawablePicture.PageSettings_Height;
            TopMargin = DrawablePicture.PageSettings_MarginTop;
            LeftMargin = DrawablePicture.PageSettings_MarginLeft;
            RightMargin = DrawablePicture.PageSettings_MarginRight;
            BottomMargin = DrawablePicture.PageSettings_MarginBottom;
        }

        #endregion
    }
}
