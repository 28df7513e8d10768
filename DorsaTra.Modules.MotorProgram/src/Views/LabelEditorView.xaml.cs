/*
 * Hosts the label-design canvas and keeps the properties pane in step with it. A class-wide paste
 * binding, registered once for every LabelEditorDiagram, reads the clipboard and lets the diagram
 * paste only when it finds diagram data there. Once SetRelatedSettingsPaneView has linked the
 * settings view, each selection change sets the view model's editability flags (style, text, size,
 * barcode, image), reorders the tabs and selects one the pane can edit. The ribbon buttons switch
 * drawing tools by name through the diagram's tool service, and the print buttons read the printer
 * settings before handing the diagram to the preview dialog or the label service.
 */
using System.Collections.Generic;
using System.Linq;
using System.Printing;
using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;
using DorsaTra.Modules.MotorProgram.CustomControls.LabelEditorDiagram;
using DorsaTra.Modules.MotorProgram.Helpers;
using DorsaTra.Modules.MotorProgram.Interfaces;
using DorsaTra.Modules.MotorProgram.ViewModels;
using DorsaTra.Modules.MotorProgram.Views.LabelEditor;
using DorsaTra.Shared.ApplicationSettings;
using DorsaTra.Shared.MVVM.Views;
using DorsaTra.Shared.Navigation.Interfaces;
using Microsoft.Practices.ServiceLocation;
using Prism.Regions;
using Telerik.Reporting;
using Telerik.Reporting.Processing;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.Diagrams;
using Telerik.Windows.Controls.Diagrams.Extensions;
using Telerik.Windows.Diagrams.Core;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Telerik.Windows.Controls.Navigation;

namespace DorsaTra.Modules.MotorProgram.Views
{
    /// <summary>
    /// Interaction logic for LabelEditorView.xaml
    /// </summary>
    public partial class LabelEditorView
    {
        /// <summary>
        /// Tab and button names searched for in the active settings pane; they must match the
        /// x:Name values used there.
        /// </summary>
        private const string TAB_CONTROL = "TabControl";
        private const string BARCODE_TAB_ITEM = "barcodeTabItem";
        private const string SIZE_TAB_ITEM = "sizeTabItem";
        private const string IMAGE_TAB_ITEM = "imageTabItem";
        private const string TEXT_TAB_ITEM = "textTabItem";
        private const string STYLE_TAB_ITEM = "styleTabItem";
        private const string COLOR_TAB_BUTTON = "ColorTabButton";
        /// <summary>
        /// Offset from the end of the tab list: the tab at Count - 2 is the one moved to the end
        /// when the chosen tab is last.
        /// </summary>
        private const int COUNT_OF_VARIABLE_TABS = 2;
        /// <summary>
        /// Offset from the end that marks the last tab: ReoderTabsItems acts only when the chosen
        /// tab sits at Count - 1.
        /// </summary>
        private const int COUNT_OF_TABS_TO_SHOW = 1;
        /// <summary>
        /// Toggles between 0 and 1 so that diagramArea_ShapeClicked alternately adds and subtracts
        /// one unit of height.
        /// </summary>
        private int clickCount = 0;
        private LabelEditorSettingsView _labelEditorSettingsView;
        /// <summary>
        /// Null until the visibility setter first runs, so the first assignment is always applied,
        /// even if it matches the current visibility.
        /// </summary>
        private bool? _isVisible;
        
        /// <summary>
        /// Registers the paste handlers on the LabelEditorDiagram type rather than on one instance,
        /// so the Paste command on every such diagram runs through ExecutePaste and
        /// CanExecutePaste.
        /// </summary>
        static LabelEditorView()
        {
            var commandBinding = new CommandBinding(DiagramCommands.Paste, ExecutePaste, CanExecutePaste);
            CommandManager.RegisterClassCommandBinding(typeof(LabelEditorDiagram), commandBinding);
        }

        /// <summary>
        /// Refreshes the settings pane each time WPF asks whether paste can run, and reports true
        /// whenever the sender is a LabelEditorDiagram, whatever the clipboard holds.
        /// </summary>
        private static void CanExecutePaste(object sender, CanExecuteRoutedEventArgs e)
        {
            LabelEditorDiagram diagram = sender as LabelEditorDiagram;
            diagram.RefreshSettingsPaneView();
            if (diagram != null)
            {
                e.CanExecute = true;
            }
        }

        /// <summary>
        /// Looks for diagram data on the clipboard in three formats in turn: DiagramDropInfo first,
        /// then SerializationInfo, then a string the diagram's data transfer service tries to
        /// parse. It returns without pasting if none gives serialization info or if deserialising
        /// it gives null. The deserialised items are used only in this check, because the actual
        /// insertion is done by diagram.Paste().
        /// </summary>
        private static void ExecutePaste(object sender, ExecutedRoutedEventArgs e)
        {
            LabelEditorDiagram diagram = sender as LabelEditorDiagram;
            IDataObject dataObject = Clipboard.GetDataObject();
            if (diagram == null || dataObject == null)
            {
                return;
            }
            IEnumerable<IDiagramItem> items = null;
            SerializationInfo serializationInfo = null;
            object data = dataObject.GetData(typeof(DiagramDropInfo));
            if (data != null)
            {
                serializationInfo = ((DiagramDropInfo)data).Info;
            }
            else
            {
                SetSerializationInfo(diagram, dataObject, ref serializationInfo);
            }
            if (serializationInfo == null)
            {
                return;
            }
            items = (SerializationService.Default.DeserializeItems(serializationInfo, true));

            if (items == null)
            {
                return;
            }

            // True only when every deserialised item is a supported shape or a connection.
            var showPasteDialog = items.All(shape => IsValidShape((RadDiagramItem)shape));
            if (showPasteDialog)
            {
                diagram.Paste();
                // Refreshes the pane after pasting so its tabs reflect the shapes that were just
                // added.
                diagram.RefreshSettingsPaneView();
            }
        }

        /// <summary>
        /// Fills serializationInfo from the clipboard's SerializationInfo format when present;
        /// otherwise it passes the clipboard text to IDataTransferService, which sets the value
        /// through the ref parameter if it can read one.
        /// </summary>
        private static void SetSerializationInfo(LabelEditorDiagram diagram, IDataObject dataObject, ref SerializationInfo serializationInfo)
        {
            object data = dataObject.GetData(typeof(SerializationInfo));
            if (data != null)
            {
                serializationInfo = ((SerializationInfo)data);
                return;
            }

            string data2 = dataObject.GetData(typeof(string)) as string;
            diagram.ServiceLocator.GetService<IDataTransferService>().TryGetDiagramSerializationInfo(data2, ref serializationInfo);
        }

        /// <summary>
        /// True only for the five custom label shape types and for connections (lines); any other
        /// diagram item is rejected.
        /// </summary>
        private static bool IsValidShape(RadDiagramItem diagramItem)
        {
            if (diagramItem is CustomDiagramTextBlockShape
                || diagramItem is CustomDiagramBarcodeShape
                || diagramItem is CustomDiagramEllipseShape
                || diagramItem is CustomDiagramImageShape
                || diagramItem is CustomDiagramRectangleShape
                || diagramItem is RadDiagramConnection)
            {
                return true;
            }

            return false;
        }
        
        public LabelEditorView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Hands the view model to the base view and also stores it in ViewModel, which every
        /// handler below casts to LabelEditorViewModel.
        /// </summary>
        public LabelEditorView(LabelEditorViewModel viewModel) : base(viewModel)
        {
            InitializeComponent();
            ViewModel = viewModel;
        }

        public CustomControls.LabelEditorDiagram.LabelEditorDiagram Diagram => diagramArea;

        /// <summary>
        /// Must run before the diagram raises selection or resize events, because those handlers
        /// use _labelEditorSettingsView. Each call adds another subscription to both events.
        /// </summary>
        public void SetRelatedSettingsPaneView(LabelEditorSettingsView settingsView)
        {
            _labelEditorSettingsView = settingsView;
            this.Diagram.SetRelatedSettingsPaneView(settingsView.settingsPaneView);
            this.Diagram.SelectionChanged += DiagramOnSelectionChanged;
            this.Diagram.PreviewResize += DiagramOnPreviewResize;
        }

        /// <summary>
        /// Switches the pane to the size tab as soon as a resize begins, but only if the size tab
        /// exists and the view model allows size editing.
        /// </summary>
        private void DiagramOnPreviewResize(object sender, ResizeRoutedEventArgs e)
        {
            var labelEditorViewModel = (LabelEditorViewModel) ViewModel;
            var tabItem = _labelEditorSettingsView.ActiveSettingsPaneView.ChildrenOfType<RadTabItem>()
                ?.FirstOrDefault(element => element.Name == SIZE_TAB_ITEM);
            if (tabItem == null || !labelEditorViewModel.IsSizeEditable)
            {
                return;
            }
            tabItem.IsSelected = true;
        }

        /// <summary>
        /// With nothing selected it only marks the drawing area as selected and leaves the pane
        /// alone. Otherwise the order matters: the editability flags must all be set before
        /// SetSelectedTab, which reads them to choose a tab.
        /// </summary>
        private void DiagramOnSelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs selectionChangedEventArgs)
        {
            if (IsDrawingAreaSelected())
            {
                return;
            }
            this.Diagram.RefreshSettingsPaneView();
            LabelEditorViewModel viewModel = (LabelEditorViewModel)ViewModel;
            SetStyleEditable();
            SetTextEditable();
            SetSizeEditable();
            SetBarCodeEditable();
            SetImageEditable();
            SetSelectedTab();
            // Passes the sender on, so the diagram's first item has its height nudged by one unit
            // after every selection change.
            diagramArea_ShapeClicked(sender, null);
        }

        /// <summary>
        /// The getter reads the real visibility of the settings view; the setter skips only when
        /// the value equals the last one it applied.
        /// </summary>
        public bool RelatedSettingsPaneViewVisiblity
        {
            get => _labelEditorSettingsView.Visibility == Visibility.Visible;
            set
            {
                if (_isVisible.HasValue && _isVisible.Value == value)
                {
                    return;
                }
                _isVisible = value;
                _labelEditorSettingsView.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
                if (value)
                {
                    // Showing the pane reruns the selection logic so its tabs match the shapes
                    // already selected.
                    this.DiagramOnSelectionChanged(this, null);
                }
                else
                {
                    // Hiding the pane deselects every item on the diagram.
                    foreach (var diagramItem in this.diagramArea.Items)
                    {
                        var shape = diagramItem as RadDiagramItem;
                        shape.IsSelected = false;
                    }
                }
            }
        }

        /// <summary>
        /// Only points the diagram at the given settings pane; it neither subscribes to events nor
        /// changes any visibility.
        /// </summary>
        public void HideRelatedSettingsPaneView(LabelEditorSettingsView settingsView)
        {
            this.Diagram.SetRelatedSettingsPaneView(settingsView.settingsPaneView);
        }

        /// <summary>
        /// Removes the linked settings view from the region named PropertiesRegion through the
        /// navigation service.
        /// </summary>
        public void CloseRelatedSettingsPaneView()
        {
            var navService = Microsoft.Practices.ServiceLocation.ServiceLocator.Current.GetInstance<INavigationService>();
            navService.RemoveViewFromRegion("PropertiesRegion", _labelEditorSettingsView);
        }
        
        /// <summary>
        /// Each tool button turns connector manipulation on and then activates a tool by name; the
        /// name must match a tool registered with the diagram's tool service. If that service is
        /// not a ToolService, the null-conditional call does nothing.
        /// </summary>
        private void btnPointer_Click(object sender, RoutedEventArgs e)
        {
            this.diagramArea.IsConnectorsManipulationEnabled = true;
            // Also sets ActiveTool, as the line button does, while the custom shape buttons rely
            // on the tool name alone.
            this.diagramArea.ActiveTool = MouseTool.PointerTool;
            var ttool = this.diagramArea.ServiceLocator.GetService<IToolService>() as ToolService;
            ttool?.ActivateTool("Pointer Tool");
        }

        private void btnImage_Click(object sender, RoutedEventArgs e)
        {
            this.diagramArea.IsConnectorsManipulationEnabled = true;
            var ttool = this.diagramArea.ServiceLocator.GetService<IToolService>() as ToolService;
            ttool?.ActivateTool("Custom Image Tool");
        }

        private void btnText_Click(object sender, RoutedEventArgs e)
        {
            this.diagramArea.IsConnectorsManipulationEnabled = true;
            var ttool = this.diagramArea.ServiceLocator.GetService<IToolService>() as ToolService;
            ttool?.ActivateTool("Custom Text Tool");
        }

        private void btnRectangle_Click(object sender, RoutedEventArgs e)
        {
            this.diagramArea.IsConnectorsManipulationEnabled = true;
            var ttool = this.diagramArea.ServiceLocator.GetService<IToolService>() as ToolService;
            ttool?.ActivateTool("Custom Rectangle Tool");
        }

        private void btnLine_Click(object sender, RoutedEventArgs e)
        {
            this.diagramArea.IsConnectorsManipulationEnabled = true;
            this.diagramArea.ActiveTool = MouseTool.ConnectionTool;
            var ttool = this.diagramArea.ServiceLocator.GetService<IToolService>() as ToolService;
            ttool?.ActivateTool("Connection Tool");
        }

        private void btnBarcode_Click(object sender, RoutedEventArgs e)
        {
            this.diagramArea.IsConnectorsManipulationEnabled = true;
            var ttool = this.diagramArea.ServiceLocator.GetService<IToolService>() as ToolService;
            ttool?.ActivateTool("Custom Barcode Tool");
        }

        private void BtnEllipse_OnClick(object sender, RoutedEventArgs e)
        {
            this.diagramArea.IsConnectorsManipulationEnabled = true;
            var ttool = this.diagramArea.ServiceLocator.GetService<IToolService>() as ToolService;
            ttool?.ActivateTool("Custom Ellipse Tool");
        }

    /// <summary>
    /// Has a side effect as well as a result: it sets Diagram.IsDrawingAreaSelected to true when
    /// the selection is empty and false otherwise, and returns the same value.
    /// </summary>
    private bool IsDrawingAreaSelected()
        {
            if(!this.Diagram.SelectedItems.Any())
            {
                this.Diagram.IsDrawingAreaSelected = true;
                return true;
            }

            this.Diagram.IsDrawingAreaSelected = false;
            return false;
        }

        /// <summary>
        /// Turns off style editing whenever any barcode is selected. Otherwise it finds the style
        /// tab and re-checks its colour button.
        /// </summary>
        public void SetStyleEditable()
        {
            LabelEditorViewModel viewModel = (LabelEditorViewModel)ViewModel;

            if (this.Diagram.SelectedItems.Any(shape => shape is CustomDiagramBarcodeShape))
            {
                viewModel.IsStyleEditable = false;
                return;
            }

            viewModel.IsStyleEditable = true;
            var radTabControl = _labelEditorSettingsView.ActiveSettingsPaneView.ChildrenOfType<RadTabControl>()
                ?.FirstOrDefault(element => element.Name == TAB_CONTROL);
            if (radTabControl?.Items == null)
            {
                return;
            }

            RadTabItem radTabItem = null;
            // Looks only at the first item: if it is not the style tab the method returns without
            // touching the colour button.
            foreach (var item in radTabControl.Items)
            {
                if (!(item is RadTabItem tabItem) || !tabItem.Name.Equals(STYLE_TAB_ITEM))
                {
                    return;
                }

                radTabItem = tabItem;
                break;
            }

            var radTabItemContent = radTabItem.Content as SettingsPaneStyleControl;
            var radRadioButton = radTabItemContent.ChildrenOfType<RadRadioButton>()?.FirstOrDefault(element => element.Name == COLOR_TAB_BUTTON);

            if (radRadioButton == null)
            {
                return;
            }
            // Setting false then true makes WPF raise Checked even when the button was already
            // checked, since assigning an unchanged value raises no event.
            radRadioButton.IsChecked = false;
            radRadioButton.IsChecked = true;
        }

        /// <summary>
        /// Text editing is off if the selection holds any barcode or image, for example a text
        /// block plus an image.
        /// </summary>
        private void SetTextEditable()
        {
            LabelEditorViewModel viewModel = (LabelEditorViewModel)ViewModel;
            
            if (this.Diagram.SelectedItems.Any(shape => shape is CustomDiagramBarcodeShape || shape is CustomDiagramImageShape))
            {
                viewModel.IsTextEditable = false;
                return;
            }
            viewModel.IsTextEditable = true;
            
        }

        /// <summary>
        /// Any selected connection turns size editing off. Otherwise width and height stay enabled
        /// only if no selected barcode has CanResize false.
        /// </summary>
        private void SetSizeEditable()
        {
            LabelEditorViewModel viewModel = (LabelEditorViewModel)ViewModel;
            if (this.Diagram.SelectedItems.Any(shape => shape is IConnection))
            {
                viewModel.IsSizeEditable = false;
                return;
            }
            
            viewModel.IsSizeEditable = true;
            var resizable = !this.Diagram.SelectedItems.Any(shape => shape is CustomDiagramBarcodeShape barCodeShape && barCodeShape.CanResize == false);
            _labelEditorSettingsView.EnableWidthAndHeightInSizeTab(resizable);
        }

        /// <summary>
        /// Barcode editing is on only when every selected shape is a barcode: two barcodes give 2
        /// == 2, while a barcode and a rectangle give 2 vs 1. Only in the first case are the tabs
        /// reordered around the barcode tab.
        /// </summary>
        private void SetBarCodeEditable()
        {
            LabelEditorViewModel viewModel = (LabelEditorViewModel)ViewModel;
            int countOfSelectedShapes = this.Diagram.SelectedItems.Count();
            int countOfSelectedBarcodeShapes =
                this.Diagram.SelectedItems.Count(element =>
                    element is CustomDiagramBarcodeShape);

            if (countOfSelectedShapes == countOfSelectedBarcodeShapes)
            {
                viewModel.IsBarCodeShapeEditable = true;
                this.ReoderTabsItems(BARCODE_TAB_ITEM);
            }
            else
            {
                viewModel.IsBarCodeShapeEditable = false;
            }
        }

        /// <summary>
        /// Works like SetBarCodeEditable, but for image shapes and the image tab.
        /// </summary>
        private void SetImageEditable()
        {
            LabelEditorViewModel viewModel = (LabelEditorViewModel) ViewModel;
            int selectedShapesCount = this.Diagram.SelectedItems.Count();
            int countOfSelectedImageShapes = this.Diagram.SelectedItems.Count(element => element is CustomDiagramImageShape);
            if (selectedShapesCount == countOfSelectedImageShapes)
            {
                viewModel.IsImageShapesEditable = true;
                this.ReoderTabsItems(IMAGE_TAB_ITEM);
            }
            else
            {
                viewModel.IsImageShapesEditable = false;
            }
        }

        /// <summary>
        /// Acts only when the named tab is last. With tabs [style, text, size, barcode] and
        /// "barcodeTabItem", the barcode tab sits at index 3 == 4 - 1, so the item at index 2 is
        /// removed and appended, giving [style, text, barcode, size]. A tab that is missing gives
        /// IndexOf -1, so nothing moves.
        /// </summary>
        private void ReoderTabsItems(string tabName)
        {
            var radTabControl = _labelEditorSettingsView.ActiveSettingsPaneView.ChildrenOfType<RadTabControl>()
                ?.FirstOrDefault(element => element.Name == TAB_CONTROL);

            if (radTabControl?.Items == null)
            {
                return;
            }

            var barCodeTabItem = GetTabItemFromTabControl(tabName, radTabControl);
            int tabItemsCount = radTabControl.Items.Count;
            if (radTabControl.Items.IndexOf(barCodeTabItem) != tabItemsCount - COUNT_OF_TABS_TO_SHOW)
            {
                return;
            }

            var sizeTabItem = radTabControl.Items[tabItemsCount - COUNT_OF_VARIABLE_TABS];
            radTabControl.Items.RemoveAt(tabItemsCount - COUNT_OF_VARIABLE_TABS);
            radTabControl.Items.Add(sizeTabItem);
        }

        /// <summary>
        /// Keeps the current tab if it is editable for this selection. Otherwise it selects the
        /// first tab in list order whose name IsTabItemEditable accepts.
        /// </summary>
        private void SetSelectedTab()
        {
            LabelEditorViewModel viewModel = (LabelEditorViewModel)ViewModel;
            var radTabControl = _labelEditorSettingsView.ActiveSettingsPaneView.ChildrenOfType<RadTabControl>()
                ?.FirstOrDefault(element => element.Name == TAB_CONTROL);
            if (radTabControl?.Items == null)
            {
                return;
            }

            var selectedTabItem = radTabControl.SelectedItem as RadTabItem;
            if (selectedTabItem != null && IsTabItemEditable(selectedTabItem.Name))
            {
                return;
            }

            foreach (var item in radTabControl.Items)
            {
                if (!(item is RadTabItem tabItem) ||
                    !IsTabItemEditable(tabItem.Name))
                {
                    continue;
                }

                tabItem.IsSelected = true;
                break;
            }
        }

        /// <summary>
        /// Returns true only when the name is one of the five known tabs and that tab's view model
        /// flag is true; any other name yields false.
        /// </summary>
        private bool IsTabItemEditable(string tabName)
        {
            LabelEditorViewModel viewModel = (LabelEditorViewModel)ViewModel;
            if (tabName.Equals(SIZE_TAB_ITEM) && viewModel.IsSizeEditable)
            {
                return viewModel.IsSizeEditable;
            }

            if (tabName.Equals(TEXT_TAB_ITEM) && viewModel.IsTextEditable)
            {
                return viewModel.IsTextEditable;
            }

            if (tabName.Equals(STYLE_TAB_ITEM) && viewModel.IsStyleEditable)
            {
                return viewModel.IsStyleEditable;
            }

            if (tabName.Equals(BARCODE_TAB_ITEM) && viewModel.IsBarCodeShapeEditable)
            {
                return viewModel.IsBarCodeShapeEditable;
            }

            return tabName.Equals(IMAGE_TAB_ITEM) && viewModel.IsImageShapesEditable && viewModel.IsImageShapesEditable;
        }

        /// <summary>
        /// Returns the first tab whose Name matches, or null. Every item is cast to RadTabItem.
        /// </summary>
        private RadTabItem GetTabItemFromTabControl(string tabItemName, RadTabControl tabControl) =>
            tabControl.Items.Cast<object>().Where(tabItem =>
                    ((RadTabItem)tabItem).Name.Equals(tabItemName))
                .Select(tabItem => tabItem as RadTabItem).FirstOrDefault();

        /// <summary>
        /// Refreshes a ruler whenever its visibility changes, for instance when the rulers toggle
        /// shows it again.
        /// </summary>
        private void Ruler_OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var ruler = sender as RadDiagramRuler;
            ruler.Refresh();
        }

        /// <summary>
        /// Opens a modal 800 x 600 preview owned by the main window, passing the diagram and the
        /// configured horizontal and vertical print shifts.
        /// </summary>
        private void BtnPrintPreview_OnClick(object sender, RoutedEventArgs e)
        {
            var applicationSettings = Microsoft.Practices.ServiceLocation.ServiceLocator.Current.GetInstance<IApplicationSettingsService>();
            IPrinting printing = applicationSettings.Printing;
            LabelPrintPreview dialog = new LabelPrintPreview(new LabelPrintPreviewViewModel(), this.diagramArea, printing.PrintLabelHorizontalShift, printing.PrintLabelVerticalShift) { Width = 800, Height = 600 };
            dialog.Owner = (System.Windows.Application.Current.MainWindow as System.Windows.Controls.ContentControl);
            dialog.ShowDialog();
        }

        /// <summary>
        /// Does nothing if no label printer is configured. Otherwise it resolves the system print
        /// queue and builds a single page size from the printer's oriented media width and height.
        /// It then sends the diagram, landscape orientation and the print shifts to the label
        /// editor service.
        /// </summary>
        private void BtnPrint_OnClick(object sender, RoutedEventArgs e)
        {
            var applicationSettings = Microsoft.Practices.ServiceLocation.ServiceLocator.Current.GetInstance<IApplicationSettingsServiceBase>();
            IPrinting printing = applicationSettings.Printing;
            if (string.IsNullOrEmpty(printing.LabelPrinter))
            {
                return;
            }
            PrintQueue selectedPrinter = LabelEditorHelper.GetSystemPrinter(printing.LabelPrinter);
            PrintCapabilities capabilities = selectedPrinter.GetPrintCapabilities();
            List<PageMediaSize> mediaSizes = new List<PageMediaSize>()
                {
                    new PageMediaSize(PageMediaSizeName.Unknown, capabilities.OrientedPageMediaWidth.Value, capabilities.OrientedPageMediaHeight.Value)
                };
            Microsoft.Practices.ServiceLocation.ServiceLocator.Current.GetInstance<ILabelEditorService>().PrintDiagram(string.Empty, PageOrientation.Landscape, selectedPrinter, this.diagramArea,
                mediaSizes, new System.Windows.Size(capabilities.OrientedPageMediaWidth.Value, capabilities.OrientedPageMediaHeight.Value), printing.PrintLabelHorizontalShift, printing.PrintLabelVerticalShift);
        }

        /// <summary>
        /// Resets the view model's change tracking once the diagram has finished initialising.
        /// </summary>
        private void DiagramArea_OnInitializeComplete(object sender, System.EventArgs e)
        {
            (this.ViewModel as LabelEditorViewModel)?.ResetChangedTrackingState();
        }
        /// <summary>
        /// Clears the selection and returns to the pointer tool. Clearing the selection raises
        /// SelectionChanged, which, with nothing selected, only marks the drawing area as selected.
        /// </summary>
        public void SaveControlStatusBeforeSaving()
        {
            var ttool = this.diagramArea.ServiceLocator.GetService<IToolService>() as ToolService;
            if (clickCount != 0)
            {
                diagramArea_ShapeClicked(this.diagramArea, null);
            }
            this.diagramArea.SelectedItem = null;
            ttool.ActivateTool("Pointer Tool");
        }

        /// <summary>
        /// Alternately adds and subtracts one unit of height on the diagram's first item, so over
        /// two calls the height returns to its starting value. Any exception is swallowed,
        /// including the failed cast when the sender is the view rather than a RadDiagram, or an
        /// empty item list.
        /// </summary>
        public void diagramArea_ShapeClicked(object sender, ShapeRoutedEventArgs e)
        {
            try
            {
                if(sender!=null)
                {
                    if (clickCount == 0)
                    {
                        ((RadDiagram)sender).Items[0].Height = ((RadDiagram)sender).Items[0].Height + 1;
                        clickCount = clickCount + 1;
                    }
                    else
                    {
                        ((RadDiagram)sender).Items[0].Height = ((RadDiagram)sender).Items[0].Height - 1;
                        clickCount = clickCount - 1;
                    }
                }
            }
            catch
            {
                
            }
        }
    }
}
