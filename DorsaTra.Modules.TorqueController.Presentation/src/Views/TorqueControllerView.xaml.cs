/*
 * Code-behind for the torque screen. Every torque number box sends its value changes through one
 * handler, which turns a cleared box into 0 and then runs the view model's confirm command. The
 * slider's Left and Right keys move it in steps of 0.1.
 */
using System.Windows;
using System.Windows.Input;
using DorsaTra.Modules.TorqueController.Presentation.ViewModels;
using Telerik.Windows.Controls;

namespace DorsaTra.Modules.TorqueController.Presentation.Views
{
    using Shared.MVVM.Views;

    // ReSharper disable once RedundantExtendsListEntry
    public partial class TorqueControllerView : RadDocumentPaneViewBase
    {
        #region Variables

        /// <summary>
        /// Stays null when the parameterless constructor is used, which is why the handler calls
        /// the command through ?.
        /// </summary>
        private readonly TorqueControllerViewModel _viewModel;

        #endregion

        #region Constructors

        public TorqueControllerView()
        {
            InitializeComponent();
        }

        public TorqueControllerView(TorqueControllerViewModel viewModel)
            : base(viewModel)
        {
            // Stored before InitializeComponent, so any ValueChanged raised while the markup loads
            // finds the view model.
            _viewModel = viewModel;
            InitializeComponent();
        }

        #endregion

        private void TxtTorquePercentage_OnValueChanged(object sender, RadRangeBaseValueChangedEventArgs e)
        {
            var valueChangedSender = (RadNumericUpDown)sender;

            // An emptied box has no value, so it is set to 0 before the command runs.
            if (!valueChangedSender.Value.HasValue)
            {
                valueChangedSender.Value = 0;
            }

            _viewModel?.ConfirmTorqueValueCommand.Execute();
        }

        private void RadSliderPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (!(sender is RadSlider slider))
            {
                return;
            }

            // Handled is set only when the value moves, so at a limit the key goes on to the
            // slider's own handling.
            if (e.Key == Key.Left)
            {
                if (slider.Value > slider.Minimum)
                {
                    slider.Value -= 0.1;
                    e.Handled = true;
                }
            }
            else if (e.Key == Key.Right && slider.Value < slider.Maximum)
            {
                slider.Value += 0.1;
                e.Handled = true;
            }
        }
    }
}
