/*
 * Supplies the print preview's choices: the printers on the local print server and its
 * connections, the two page orientations, and the page sizes the chosen printer supports. The
 * constructor first loads the queues and selects the system default. Selecting a queue, through
 * the SelectedPrintQueue setter, rebuilds the page sizes and picks that queue's default size. The
 * constructor then lists the orientations and takes the default printer's current orientation.
 * Changes to orientation or page size raise PrintSettingsChanged, except while
 * _isInitializationInProgress is set during construction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Printing;
using System.Windows;
using DorsaTra.Shared.MVVM.ViewModels;

namespace DorsaTra.Modules.MotorProgram.ViewModels
{
    public class LabelPrintPreviewViewModel : ViewModelBase
    {
        #region Private Variables

        /// <summary>
        /// Readonly but assigned twice, which C# allows inside a constructor; while it is true,
        /// OnPrintSettingsChanged raises nothing.
        /// </summary>
        private readonly bool _isInitializationInProgress;
        private IEnumerable<PrintQueue> _printQueues;
        private IEnumerable<PageOrientation> _pageOrientations;
        private List<PageMediaSize> _pageSizes;
        private PrintQueue _selectedPrintQueue;
        private PageOrientation _selectedPageOrientation;
        private PageMediaSize _selectedPageSize;

        #endregion

        #region LifeCycle

        public LabelPrintPreviewViewModel()
        {
            _isInitializationInProgress = true;
            // Order matters: the queues must be loaded before a default can be matched, and
            // selecting the queue builds the page sizes as a side effect.
            PreparePrintQueues();
            SelectDefaultPrintQueue();
            PreparePageOrientations();
            SelectDefaultPageOrientation();
            _isInitializationInProgress = false;
            OnPrintSettingsChanged();
        }

        #endregion

        #region Private Methods

        private void PreparePrintQueues()
        {
            var localPrintServer = new LocalPrintServer();
            // Local covers printers installed on this machine; Connections covers shared printers
            // the user is connected to.
            var queueTypes = new[] { EnumeratedPrintQueueTypes.Local, EnumeratedPrintQueueTypes.Connections };
            PrintQueues = localPrintServer.GetPrintQueues(queueTypes).ToList();
        }

        private void SelectDefaultPrintQueue()
        {
            // With no default printer the name is empty, so nothing matches and SelectedPrintQueue
            // stays null, which leaves PageSizes empty. The match is an exact, case-sensitive
            // FullName comparison.
            var defaultQueueFullName = DorsaTra.Utilities.Miscellaneous.Helpers.SystemHelper.GetDefaultPrinter();
            SelectedPrintQueue = PrintQueues.FirstOrDefault((q) => q.FullName.Equals(defaultQueueFullName));
        }

        private void PreparePageOrientations()
        {
            PageOrientations = new List<PageOrientation>
            {
                PageOrientation.Landscape,
                PageOrientation.Portrait
            };
        }

        private void SelectDefaultPageOrientation()
        {
            var printServer = new LocalPrintServer();
            // Reads the orientation from the default printer's current job ticket, not from
            // SelectedPrintQueue; with no default printer, or no orientation in its ticket, the
            // orientation is left as it is.
            var defaultQueue = printServer.DefaultPrintQueue;
            var orientation = defaultQueue != null ? defaultQueue.CurrentJobSettings.CurrentPrintTicket.PageOrientation : null;
            if (orientation.HasValue)
            {
                SelectedPageOrientation = orientation.Value;
            }
        }

        private void PreparePageSizesForQ()
        {
            if (SelectedPrintQueue != null)
            {
                try
                {
                    var printCap = SelectedPrintQueue.GetPrintCapabilities();
                    var pageSizes = new List<PageMediaSize>();
                    var defaultSize = SelectedPrintQueue.DefaultPrintTicket != null ? SelectedPrintQueue.DefaultPrintTicket.PageMediaSize : null;
                    // If the queue's default media size, matched by exact width and height, is
                    // missing from the capability list, an Unknown entry is added first. It uses
                    // the capability's oriented page width and height, with 0 for either value
                    // when it is unset.
                    if (defaultSize != null && printCap.PageMediaSizeCapability
                        .OrderBy(c => c.PageMediaSizeName)
                        .ToList()
                        .Any(s => s.Width == defaultSize.Width && s.Height == defaultSize.Height) == false)
                    {
                        pageSizes.Add(new PageMediaSize(PageMediaSizeName.Unknown, printCap.OrientedPageMediaWidth.GetValueOrDefault(), printCap.OrientedPageMediaHeight.GetValueOrDefault()));
                    }

                    // Capability sizes are added sorted by PageMediaSizeName enum value. The new
                    // list replaces PageSizes, which raises PropertyChanged.
                    pageSizes.AddRange(printCap.PageMediaSizeCapability
                            .OrderBy(c => c.PageMediaSizeName)
                            .ToList());
                    PageSizes = pageSizes;
                }
                catch (PrintQueueException) // Thrown when the Start printer service is disabled and user can't connect to the printer
                {
                    PageSizes = new List<PageMediaSize>();
                }
            }
            else
            {
                PageSizes = new List<PageMediaSize>();
            }
        }

        private void SelectDefaultPageSizeForQ()
        {
            // Each link of the chain is checked because a queue may have no default ticket or no
            // default size; any gap clears the selection.
            if (SelectedPrintQueue != null && SelectedPrintQueue.DefaultPrintTicket != null && SelectedPrintQueue.DefaultPrintTicket.PageMediaSize != null)
            {
                var defaultName = SelectedPrintQueue.DefaultPrintTicket.PageMediaSize.PageMediaSizeName;
                // Matches by name only, so when several entries share a name the first one wins;
                // no match gives null.
                SelectedPageSize = PageSizes.FirstOrDefault((size) => size.PageMediaSizeName == defaultName);
            }
            else
            {
                SelectedPageSize = null;
            }
        }

        internal event EventHandler PrintSettingsChanged;

        private void OnPrintSettingsChanged()
        {
            // Raised only after construction and only when there is at least one subscriber.
            if (PrintSettingsChanged != null && !_isInitializationInProgress)
            {
                PrintSettingsChanged(this, EventArgs.Empty);
            }
        }

        #endregion

        #region Properties

        public IEnumerable<PrintQueue> PrintQueues
        {
            get
            {
                if (_printQueues == null)
                {
                    _printQueues = Enumerable.Empty<PrintQueue>();
                }

                // Sorted by Name on every read, so bindings always see alphabetical order while
                // the stored collection keeps the server's order.
                return _printQueues.OrderBy((c) => c.Name);
            }
            private set
            {
                // Compares references, so only a different collection instance raises
                // PropertyChanged.
                if (_printQueues != value)
                {
                    _printQueues = value;
                    OnPropertyChanged();
                }
            }
        }

        public PrintQueue SelectedPrintQueue
        {
            get { return _selectedPrintQueue; }
            set
            {
                // A different queue rebuilds the page sizes and reselects that queue's default
                // size, which can in turn raise PrintSettingsChanged through SelectedPageSize.
                if (_selectedPrintQueue != value)
                {
                    _selectedPrintQueue = value;
                    OnPropertyChanged();
                    PreparePageSizesForQ();
                    SelectDefaultPageSizeForQ();
                }
            }
        }

        public IEnumerable<PageOrientation> PageOrientations
        {
            get
            {
                if (_pageOrientations == null)
                {
                    _pageOrientations = Enumerable.Empty<PageOrientation>();
                }

                return _pageOrientations;
            }
            private set
            {
                if (_pageOrientations != value)
                {
                    _pageOrientations = value;
                    OnPropertyChanged();
                }
            }
        }

        public PageOrientation SelectedPageOrientation
        {
            get { return _selectedPageOrientation; }
            set
            {
                if (_selectedPageOrientation != value)
                {
                    _selectedPageOrientation = value;
                    OnPropertyChanged();
                    // Notifies listeners so the preview can react to the new orientation; nothing
                    // is raised during construction.
                    OnPrintSettingsChanged();
                }
            }
        }

        public double Dpi { get; set; }

        public List<PageMediaSize> PageSizes
        {
            get
            {
                if (_pageSizes == null)
                {
                    _pageSizes = new List<PageMediaSize>();
                }

                return _pageSizes;
            }
            private set
            {
                if (_pageSizes != value)
                {
                    _pageSizes = value;
                    OnPropertyChanged();
                }
            }
        }

        public PageMediaSize SelectedPageSize
        {
            get { return _selectedPageSize; }
            set
            {
                if (_selectedPageSize != value)
                {
                    _selectedPageSize = value;
                    OnPropertyChanged();
                    OnPrintSettingsChanged();
                }
            }
        }

        public Size ActualSelectedPageSize
        {
            get
            {
                // Returns Size.Empty when no page size is selected; otherwise it returns the
                // selected media size's width and height in PageMediaSize units.
                var result = Size.Empty;
                if (SelectedPageSize == null || !SelectedPageSize.Width.HasValue || !SelectedPageSize.Height.HasValue) return result;
                return new Size(SelectedPageSize.Width ?? Size.Empty.Width, SelectedPageSize.Height ?? Size.Empty.Height);
            }
        }

        #endregion
    }
}
