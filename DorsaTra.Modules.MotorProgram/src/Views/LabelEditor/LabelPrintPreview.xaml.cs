/*
 * Print preview window that works on a copy of the label diagram: CloneDiagram serialises the
 * source, rebuilds it in a new diagram with the same page size and margins, shifts its text shapes
 * and forces a layout pass. GeneratePage asks ILabelEditorService for the preview page items on
 * first use and afterwards only resizes them by ScaleDownFactor, which the zoom slider sets. A
 * change in the view model's print settings clears the items so that GeneratePage builds them
 * again. The print button raises a tunnelling event before and after handing the copied diagram
 * and the chosen page settings to the service.
 */
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.Diagrams.Extensions;
using System;
using System.Windows;
using System.Windows.Controls;
using DorsaTra.Modules.MotorProgram.CustomControls.LabelEditorDiagram;
using DorsaTra.Shared.MVVM.Views.Interfaces;
using Microsoft.Practices.ServiceLocation;
using Telerik.Windows.Controls.Diagrams;


using DorsaTra.Modules.MotorProgram.Interfaces;
using DorsaTra.Modules.MotorProgram.Business.LabelEditor;
using DorsaTra.Modules.MotorProgram.Helpers;
using System.Diagnostics;
using Telerik.Windows.Controls.Primitives;
using DorsaTra.Modules.MotorProgram.ViewModels;
using System.Windows.Threading;

namespace DorsaTra.Modules.MotorProgram.Views.LabelEditor
{
    /// <summary>
    /// Interaction logic for LabelPrintPreview.xaml
    /// </summary>
    public partial class LabelPrintPreview : RadWindow
    {
        /// <summary>
        /// Gets or sets the scale down factor...
        /// </summary>
        public double ScaleDownFactor { get; set; }

        /// <summary>
        /// Both events use tunnel routing, so handlers on ancestors of the window run before
        /// handlers on the window itself.
        /// </summary>
        public static readonly RoutedEvent PreviewPrintEvent = EventManager.RegisterRoutedEvent(
            "PreviewPrint", RoutingStrategy.Tunnel, typeof(EventHandler<RoutedEventArgs>), typeof(LabelPrintPreview));

        public static readonly RoutedEvent PrintedEvent = EventManager.RegisterRoutedEvent(
            "Printed", RoutingStrategy.Tunnel, typeof(EventHandler<RoutedEventArgs>), typeof(LabelPrintPreview));

        /// <summary>
        /// Gets or sets the content margin.
        /// </summary>
        public Thickness PrintContentMargin { get; set; }

        #region Preview Print

        /// <summary>
        /// Handles the event that is fired before printing of the diagram (the PreviewPrint event)
        /// </summary>
        public event EventHandler<RoutedEventArgs> PreviewPrint
        {
            add { AddHandler(PreviewPrintEvent, value); }
            remove { RemoveHandler(PreviewPrintEvent, value); }
        }

        /// <summary>
        /// Handles the event that is fired after diagram is printed (the Printed event)
        /// </summary>
        public event EventHandler<RoutedEventArgs> Printed
        {
            add { AddHandler(PrintedEvent, value); }
            remove { RemoveHandler(PrintedEvent, value); }
        }

        /// <summary>
        /// Rises the PreviewPrint event for the diagram
        /// </summary>
        /// <returns>Whether the event was handled</returns>
        private bool FirePreviewPrintEvent()
        {
            // Builds the args with the event registered on this window and this window
            // as source, raises them, and returns whether any handler set Handled.
            var args = new RoutedEventArgs(PreviewPrintEvent, this);
            this.RaiseEvent(args);
            return args.Handled;
        }

        /// <summary>
        /// Rises the Printed event for the diagram
        /// </summary>
        private void FirePrintedEvent()
        {
            var args = new RoutedEventArgs(PrintedEvent, this);
            this.RaiseEvent(args);
        }

        #endregion

        /// <summary>
        /// Gets or sets the Dpi
        /// </summary>
        public double Dpi { get; set; }

        /// <summary>
        /// Gets or sets pages info
        /// </summary>
        private RadDiagramPagesInfo PagesInfo { get; set; }

        /// <summary>
        /// Returns if there were errors in print.
        /// </summary>
        public bool HasPrintErrors { get; private set; }

        /// <summary>
        /// After construction this holds the copy made by CloneDiagram, not the diagram passed in;
        /// printing and page generation both use it.
        /// </summary>
        public LabelEditorDiagram PreviewDiagram
        {
            get { return _previewDiagram; }
            set
            {
                _previewDiagram = value;
            }
        }

        /// <summary>
        /// The default print title.
        /// </summary>
        private const string DefaultPrintTitle = "RadDiagram Print Document.";

        private readonly ILabelEditorService labelEditorService;
        private LabelEditorDiagram _previewDiagram;

		/// <summary>
		/// Construtor.
		/// </summary>
		/// <param name="diagram"></param>
		public LabelPrintPreview(LabelPrintPreviewViewModel viewModel, LabelEditorDiagram diagram, int horizontalShift, int verticalShift)
        {
            InitializeComponent();
            // CloneDiagram overwrites this right away with a copy of the diagram.
            PreviewDiagram = diagram;
            CloneDiagram(diagram, horizontalShift, verticalShift);

            // DataContext must be set before GeneratePage, which reads the view model from it.
            DataContext = viewModel;
            ScaleDownFactor = 1.0;
            // Margins come from the diagram passed in, not from the copy.
            PrintContentMargin = new Thickness(diagram.LeftMargin, diagram.TopMargin, diagram.RightMargin, diagram.BottomMargin);
            // The service is resolved before the first GeneratePage call below, which depends on
            // it.
            this.labelEditorService = ServiceLocator.Current.GetInstance<ILabelEditorService>();

            // Emptying Viewer first makes GeneratePage take its full rebuild path instead of only
            // resizing the existing items.
            viewModel.PrintSettingsChanged += (s, e) =>
            {
                // we have to rebuild the preview - remove old elements and add new.
                while (this.Viewer.Children.Count > 0)
                {
                    this.Viewer.Children.RemoveAt(0);
                }

                GeneratePage();
            };

            GeneratePage();
            CalculateZoomPercentage();
        }

        /// <summary>
        /// Size of the first page item produced by the service, taken back to a factor of 1, used
        /// later as the base for rescaling images when zoom changes.
        /// </summary>
        double initaialHeight = 0;
        double initialWidth = 0;

        /// <summary>
        /// Generates a page.
        /// </summary>
        private void GeneratePage()
        {
            // With existing items, only the sizes change: each item becomes the selected page size
            // divided by ScaleDownFactor, and its image becomes the first recorded size divided by
            // the same factor. A page height of 1100 with a factor of 0.5 gives an item 2200 high.
            // Without items, the service builds them for the current factor and the first one's
            // size is recorded multiplied by that factor, so the record holds the unzoomed size.
            var viewModel = DataContext as LabelPrintPreviewViewModel;

            if (this.Viewer.Children.Count > 0)
            {
                foreach (var item in this.Viewer.Children)
                {
                    var previewItem = item as RadDiagramPrintPreviewItem;
                    var image = previewItem.FindChildByType<Image>();

                    previewItem.Height = viewModel.ActualSelectedPageSize.Height / ScaleDownFactor;
                    previewItem.Width = viewModel.ActualSelectedPageSize.Width / ScaleDownFactor;
                    image.Height = initaialHeight / ScaleDownFactor;
                    image.Width = initialWidth / ScaleDownFactor;
                }

                return;
            }

            var childrenList = labelEditorService.GeneratePage(this.PreviewDiagram,
                viewModel.ActualSelectedPageSize, viewModel.PageSizes,this.ScaleDownFactor);

            foreach (var child in childrenList)
            {
                this.Viewer.Children.Add(child);
            }

            // With no printer or page size selected the service builds no page, and nothing
            // is recorded until a later settings change builds one.
            if (childrenList.Count == 0)
            {
                return;
            }

            initaialHeight = childrenList[0].Height * this.ScaleDownFactor;
            initialWidth = childrenList[0].Width * this.ScaleDownFactor;
        }

        /// <summary>
        /// Scales every side by the same ratio, so a left margin of 10 with a ratio of 1.5 becomes
        /// 15.
        /// </summary>
        private static Thickness InflateMargin(Thickness margin, double ratio)
        {
            return new Thickness(margin.Left * ratio, margin.Top * ratio,
                margin.Right * ratio, margin.Bottom * ratio);
        }

        private void CalculateZoomPercentage()
        {
            // Rounds the slider value to a whole number for display, so 87.6 is shown as "88%".
            lblZoomScale.Content = Math.Round(sliderZoom.Value, 0).ToString() + "%";
        }
        private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
        {
            var viewModel = DataContext as LabelPrintPreviewViewModel;
            if (FirePreviewPrintEvent())
            {
                return;
            }
            labelEditorService.PrintDiagram(string.Empty,
                viewModel.SelectedPageOrientation,
                viewModel.SelectedPrintQueue,
                PreviewDiagram,
                viewModel.PageSizes,
                viewModel.ActualSelectedPageSize,
                0,
                0);

            FirePrintedEvent();
        }

        private void RangeBase_OnValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Changes that arrive before DataContext is set are ignored, because GeneratePage
            // needs the view model.
            if (DataContext == null)
            {
                return;
            }

            this.CalculateZoomPercentage();

            // At the slider maximum the factor would be zero and the sizes in GeneratePage would
            // be divided by zero, so that value is skipped.
            if (Math.Abs(sliderZoom.Maximum - sliderZoom.Value) <= 0)
            {
                return;
            }


            // A higher slider value gives a smaller factor and a larger preview. With a maximum of
            // 200 and a value of 150 the factor is 0.5, which doubles the page sizes.
            this.ScaleDownFactor = ((sliderZoom.Maximum - sliderZoom.Value) / 100);
            Trace.WriteLine("ScaleDownFactor: " + this.ScaleDownFactor);
            GeneratePage();
        }

        /// <summary>
        /// Clones the diagram.
        /// </summary>
        /// <param name="diagram"></param>
        /// <param name="verticalShift"></param>
        /// <param name="horizontalShift"></param>
        private void CloneDiagram(LabelEditorDiagram diagram, int horizontalShift, int verticalShift)
        {
            // The diagram is serialised before anything else, and the text is loaded into the new
            // diagram once its size and margins are set.
            var diagramAsString = diagram.Save();
            var drawablePicture = new DrawablePicture();

            // Only page size and margins are read from the mapped picture.
            LabelEditorMapper.ToDrawablePicture(diagram, ref drawablePicture);

            this._previewDiagram = new LabelEditorDiagram();
            this._previewDiagram.Clear();
            this._previewDiagram.Width = drawablePicture.PageSettings_Width;
            this._previewDiagram.Height = drawablePicture.PageSettings_Height;
            this._previewDiagram.TopMargin = drawablePicture.PageSettings_MarginTop;
            this._previewDiagram.LeftMargin = drawablePicture.PageSettings_MarginLeft;
            this._previewDiagram.RightMargin = drawablePicture.PageSettings_MarginRight;
            this._previewDiagram.BottomMargin = drawablePicture.PageSettings_MarginBottom;

            this._previewDiagram.Load(diagramAsString);

            // The shifts are applied to the copy only, so the diagram passed in keeps its
            // positions.
            LabelEditorHelper.AdjustRadTextShapePositions(this._previewDiagram, horizontalShift, verticalShift);

            // The copy is never shown on screen, so a Viewbox gives it a parent and Measure,
            // Arrange and UpdateLayout force a layout pass at its page size. This gives the shapes
            // real sizes before GeneratePage and printing use it.
            var viewBox = new Viewbox() { Child = this._previewDiagram };
            viewBox.Measure(new Size(this._previewDiagram.Width, this._previewDiagram.Height));
            viewBox.Arrange(new Rect(new Size(this._previewDiagram.Width, this._previewDiagram.Height)));
            viewBox.UpdateLayout();

        }
    }
}
