/*
 * Label editor settings pane that looks up controls inside the settings pane's template by name,
 * gives them starting values and wires their events. The resize checkbox drives
 * EnableWidthAndHeightInSizeTab, which walks the visual tree down to the size tab's width and
 * height up-downs and switches them on or off together. The browse button opens a file dialog,
 * decodes the chosen JPEG or PNG into a fully loaded bitmap and puts it on every selected image
 * shape of the diagram given through SetRelatedDiagram. SetRelatedDiagram therefore has to run
 * before the user browses for an image.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DorsaTra.Modules.MotorProgram.ViewModels;
using DorsaTra.Modules.MotorProgram.CustomControls.LabelEditorDiagram;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.Diagrams;
using Telerik.Windows.Controls.Diagrams.Extensions;
using DorsaTra.Shared.MVVM.Views;
using DorsaTra.Modules.MotorProgram.Properties;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.IO;
using Microsoft.Win32;
using Microsoft.Practices.ServiceLocation;
using DorsaTra.Utilities.Logging;
using DorsaTra.Utilities.Logging.Interfaces;


namespace DorsaTra.Modules.MotorProgram.Views.LabelEditor
{
    /// <summary>
    /// Interaction logic for LabelEditorSettingsView.xaml
    /// </summary>
    public partial class LabelEditorSettingsView : UserControlViewBase
    {
        #region local variables
        /// <summary>
        /// Rewind position for the in-memory image stream before BitmapImage reads it.
        /// </summary>
        private const int MEMORY_STREAM_POSITION = 0;

        /// <summary>
        /// Names of elements inside the settings pane template, resolved with Template.FindName in
        /// the constructor.
        /// </summary>
        private const string BUTTON_IMAGE_BROWSE_NAME = "btnImageBrowse";
        private const string TEXT_BARCODE_TEXT = "txtBarcodeText";
        private const string COMBO_BARCODE_SYMBOLOGIES = "comboBarcodeSymbologies";
        private const string CHECKBOX_CAN_RESIZE = "chkCanResize";
        private const string NUMERIC_UP_DOWN_PADDING_LEFT = "updownPaddingLeft";
        private const string NUMERIC_UP_DOWN_PADDING_RIGHT = "updownPaddingRight";
        private const string NUMERIC_UP_DOWN_PADDING_TOP = "updownPaddingTop";
        private const string NUMERIC_UP_DOWN_PADDING_BOTTOM = "updownPaddingBottom";

        /// <summary>
        /// Names used to locate the size tab and its up-downs by walking the pane's visual tree
        /// rather than through the template.
        /// </summary>
        private const string TAB_CONTROL = "TabControl";
        private const string SIZE_TAB_ITEM = "sizeTabItem";
        private const string NUMERIC_UP_DOWN_SIZE_WIDTH = "updownWidth";
        private const string NUMERIC_UP_DOWN_SIZE_Height = "updownHeight";
        #endregion

        /// <summary>
        /// Constructor.
        /// </summary>
        public LabelEditorSettingsView(LabelEditorViewModel viewModel) : base(viewModel)
        {
            InitializeComponent();

            DataContext = viewModel;
            // ApplyTemplate returns true only when it builds the template's visuals during this
            // call, so if the template was already applied none of the defaults or handlers below
            // are set.
            if(ActiveSettingsPaneView.ApplyTemplate())
            {
                var btnBrowseImage = ActiveSettingsPaneView.Template.FindName(BUTTON_IMAGE_BROWSE_NAME, ActiveSettingsPaneView) as Button;
                btnBrowseImage.Click += new RoutedEventHandler(btnImageBrowse_Click);

                var barcodeTextbox = ActiveSettingsPaneView.Template.FindName(TEXT_BARCODE_TEXT, ActiveSettingsPaneView) as TextBox;
                barcodeTextbox.Text = "ABC 123456789";

                var resizeCheckBox = ActiveSettingsPaneView.Template.FindName(CHECKBOX_CAN_RESIZE, ActiveSettingsPaneView) as CheckBox;
                // The box is checked before the handlers are attached, so this first value does
                // not call EnableWidthAndHeightInSizeTab.
                resizeCheckBox.IsChecked = true;
                resizeCheckBox.Unchecked += new RoutedEventHandler(this.ChkCanResize_CheckedOrUnchecked);
                resizeCheckBox.Checked += new RoutedEventHandler(this.ChkCanResize_CheckedOrUnchecked);

                var numUpPaddingLeft = ActiveSettingsPaneView.Template.FindName(NUMERIC_UP_DOWN_PADDING_LEFT, ActiveSettingsPaneView) as RadNumericUpDown;
                numUpPaddingLeft.Value = 0;

                var numUpPaddingRight = ActiveSettingsPaneView.Template.FindName(NUMERIC_UP_DOWN_PADDING_RIGHT, ActiveSettingsPaneView) as RadNumericUpDown;
                numUpPaddingRight.Value = 0;

                var numUpPaddingTop = ActiveSettingsPaneView.Template.FindName(NUMERIC_UP_DOWN_PADDING_TOP, ActiveSettingsPaneView) as RadNumericUpDown;
                numUpPaddingTop.Value = 0;

                var numUpPaddingBottom = ActiveSettingsPaneView.Template.FindName(NUMERIC_UP_DOWN_PADDING_BOTTOM, ActiveSettingsPaneView) as RadNumericUpDown;
                numUpPaddingBottom.Value = 0;
            }
        }

        /// <summary>
        /// Checked enables the size tab's width and height up-downs and unchecked disables them. An
        /// indeterminate state (null IsChecked) counts as unchecked, and a sender that is not a
        /// CheckBox is ignored.
        /// </summary>
        private void ChkCanResize_CheckedOrUnchecked(object sender, RoutedEventArgs e)
        {
            var chkBx = sender as CheckBox;

            if (chkBx == null)
            {
                return;
            }

             this.EnableWidthAndHeightInSizeTab(chkBx.IsChecked.GetValueOrDefault(false));
        }

        /// <summary>
        /// When a tab item becomes collapsed, selects the first other enabled tab in the same tab
        /// control, so the hidden tab is not left as the visible selection. Every item in the
        /// parent is cast to RadTabItem.
        /// </summary>
        private void TabImageSource_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (((RadTabItem)sender).Visibility == Visibility.Collapsed)
            {
                var parent = ((RadTabItem)sender).Parent as RadTabControl;
                foreach (var item in parent.Items)
                {
                    if (item != (RadTabItem)sender && ((RadTabItem)item).IsEnabled)
                    {
                        ((RadTabItem)item).IsSelected = true;
                        break;
                    }
                }
            }
        }

        public SettingsPaneView ActiveSettingsPaneView
        {
            get
            {
                return settingsPaneView;
            }
        }

        /// <summary>
        /// Switching IsActive off and then on makes anything that reacts to the pane becoming
        /// active run again, even when it was already active.
        /// </summary>
        public void RefreshSettingsPaneView()
        {
            settingsPaneView.IsActive = false;
            settingsPaneView.IsActive = true;
        }

        #region Size tab handling

        /// <summary>
        /// Finds the RadTabControl named TabControl among the pane's descendants, then the
        /// sizeTabItem tab, then the width and height up-downs inside its content panel. If any of
        /// these is missing, for example before the tree is built, the method returns without
        /// changing anything. Both up-downs always receive the same IsEnabled value.
        /// </summary>
        public void EnableWidthAndHeightInSizeTab(bool enable = true)
        {
            var tabControl = this.settingsPaneView.ChildrenOfType<RadTabControl>()?.FirstOrDefault(element => element.Name == TAB_CONTROL);

            if (tabControl == null)
            {
                return;
            }

            RadTabItem sizeTab = this.GetTabItemFromTabControl(SIZE_TAB_ITEM, tabControl);

            if (sizeTab == null)
            {
                return;
            }

            var updownWidth = (sizeTab.Content as Panel).ChildrenOfType<RadNumericUpDown>().FirstOrDefault(item => item.Name == NUMERIC_UP_DOWN_SIZE_WIDTH);
            var updownHeight = (sizeTab.Content as Panel).ChildrenOfType<RadNumericUpDown>().FirstOrDefault(item => item.Name == NUMERIC_UP_DOWN_SIZE_Height);

            if (updownWidth == null || updownHeight == null)
            {
                return;
            }

            updownWidth.IsEnabled = updownHeight.IsEnabled = enable;

        }

        /// <summary>
        /// Linear search by exact, case-sensitive Name that returns the first match, or null when
        /// no tab matches.
        /// </summary>
        private RadTabItem GetTabItemFromTabControl(string tabItemName, RadTabControl tabControl)
        {
            foreach (var item in tabControl.Items)
            {
                if ((item as RadTabItem).Name.Equals(tabItemName))
                {
                    return (RadTabItem)item;
                }
            }

            return null;
        }

        #endregion

        /// <summary>
        /// Stores the diagram on the pane; btnImageBrowse_Click reads its SelectedItems, so this
        /// must be set first.
        /// </summary>
        public void SetRelatedDiagram(RadDiagram radDiagram)
        {
            this.ActiveSettingsPaneView.Diagram = radDiagram;
        }

        private void btnImageBrowse_Click(object sender, RoutedEventArgs e)
        {
            // Null means the dialog was cancelled or the file could not be loaded, so the
            // selection is left untouched.
            var src = this.BrowseAndGetImage();

            if (src == null)
            {
                return;
            }

            // The same BitmapImage instance is shared by every selected image shape. Selected
            // items that are not CustomDiagramImageShape are skipped.
            foreach (var item in this.settingsPaneView.Diagram.SelectedItems)
            {
                var customShape = item as CustomDiagramImageShape;

                if (customShape == null)
                {
                    continue;
                }

                var image = (customShape.Content as Image);
                // An image shape whose content is not an Image ends the loop, so shapes after it
                // in the selection keep their old image.
                if (image == null)
                {
                    return;
                }

                image.Source = src;
            }
        }

        private BitmapImage BrowseAndGetImage()
        {
            var openFileDlg = new OpenFileDialog()
            {
                Title = Properties.Resources.BrowseImageDialogTitle,
                Filter = "All supported graphics|*.jpg;*.jpeg;*.png|" +
                            "JPEG (*.jpg;*.jpeg)|*.jpg;*.jpeg|" +
                            "Portable Network Graphic (*.png)|*.png"
            };

            // ShowDialog returns bool?, so both false and null count as cancel.
            if (openFileDlg.ShowDialog() != true)
            {
                return null;
            }

            // The whole file is read into memory first, so the bitmap is decoded from bytes and
            // not from the file path.
            try
            {
                byte[] imageData = System.IO.File.ReadAllBytes(openFileDlg.FileName);
                var bitmapImage = new BitmapImage();

                using (var ms = new MemoryStream(imageData))
                {
                    ms.Position = MEMORY_STREAM_POSITION;
                    bitmapImage.BeginInit();
                    // PreservePixelFormat keeps the file's own pixel format instead of letting WPF
                    // convert it.
                    bitmapImage.CreateOptions = BitmapCreateOptions.PreservePixelFormat;
                    // OnLoad decodes the full image during EndInit, which is what lets the stream
                    // be disposed when the using block ends while the bitmap stays usable.
                    bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                    bitmapImage.UriSource = null;
                    bitmapImage.StreamSource = ms;
                    bitmapImage.EndInit();
                }

                return bitmapImage;
            }
            catch (Exception ex)
            {
                // A file that cannot be read or decoded is reported and treated like a cancel.
                ServiceLocator.Current.GetInstance<IAppLogger>().Error(LogTypes.Notification, Properties.Resources.LOGGING_MODULE_NAME, "Cannot load the image '" + openFileDlg.FileName + "'.", ex, string.Empty);
                return null;
            }
        }
    }
}
