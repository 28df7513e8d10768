/*
 * The applications panel: the tree of registered motor types, their applications and programs.
 * The tree's selection goes to ApplicationsViewModel.SelectedApplicationListItem (TreeView.SelectedItem
 * cannot be bound), a double click opens the clicked program through OpenProgramCommand, and a
 * program dragged onto an application is moved there through ProgramMoveCommand.
 */
using System;
using System.Windows;
using System.Windows.Input;
using DorsaTra.Modules.ApplicationList.Presentation.Models;
using DorsaTra.Modules.ApplicationList.Presentation.ViewModels;
using DorsaTra.Shared.MVVM.Views;

namespace DorsaTra.Modules.ApplicationList.Presentation.Views
{
    public partial class ApplicationsView : RadPaneViewBase
    {
        /// <summary>
        /// Receives the tree's selection and double-click, and is the target of drag and drop.
        /// </summary>
        private readonly ApplicationsViewModel _viewModel;
        /// <summary>
        /// Where the left button went down, in tree coordinates; a move is measured against this
        /// point.
        /// </summary>
        private Point _dragStart;

        public ApplicationsView(ApplicationsViewModel viewModel) : base(viewModel)
        {
            InitializeComponent();
            _viewModel = viewModel;
        }

        private void ApplicationsTree_OnSelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // A node that is not an ITreeViewItem clears the selection to null.
            _viewModel.SelectedApplicationListItem = e.NewValue as ITreeViewItem;
        }

        private void ApplicationsTree_OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Uses the tree's current selection, not the element under the pointer; CanExecute
            // decides whether that node can be opened.
            var selectedItem = applicationsTree.SelectedItem;
            if (selectedItem != null && _viewModel.OpenProgramCommand.CanExecute(selectedItem))
            {
                _viewModel.OpenProgramCommand.Execute(selectedItem);
            }
        }

        private void ApplicationsTree_OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Recorded in the preview phase, so the start point is known before the tree items
            // handle the press.
            _dragStart = e.GetPosition(applicationsTree);
        }

        private void ApplicationsTree_OnPreviewMouseMove(object sender, MouseEventArgs e)
        {
            // A drag can start only while the left button is held.
            if (e.LeftButton != MouseButtonState.Pressed)
            {
                return;
            }

            var offset = e.GetPosition(applicationsTree) - _dragStart;
            // Only a program node under the pointer can be dragged; motor type and application
            // nodes are ignored.
            var program = (e.OriginalSource as FrameworkElement)?.DataContext as MotorProgramInformationViewModel;
            // The move must exceed the system's minimum drag distance on at least one axis, so a
            // slight tremble during a click does not start a drag.
            if (program != null && (Math.Abs(offset.X) > SystemParameters.MinimumHorizontalDragDistance ||
                                    Math.Abs(offset.Y) > SystemParameters.MinimumVerticalDragDistance))
            {
                // The program view model itself is the drag data that ApplicationsTree_OnDrop
                // reads back by type.
                DragDrop.DoDragDrop(applicationsTree, program, DragDropEffects.Move);
            }
        }

        private void ApplicationsTree_OnDrop(object sender, DragEventArgs e)
        {
            // Data from any other drag source gives null, and the drop is ignored.
            var program = e.Data.GetData(typeof(MotorProgramInformationViewModel)) as MotorProgramInformationViewModel;
            // The drop must land on an application node; a drop on a program or motor type does
            // nothing.
            var application = (e.OriginalSource as FrameworkElement)?.DataContext as MotorApplicationInformationViewModel;
            if (program == null || application == null)
            {
                return;
            }

            // The command receives the underlying models, not their view models.
            var parameter = new DragDropParameter
            {
                DraggedProgramInformation = program.MotorProgram,
                DestinationApplicationInformation = application.MotorApplication
            };
            // ProgramMoveCommand's CanExecute may refuse the move; then nothing happens.
            if (_viewModel.ProgramMoveCommand.CanExecute(parameter))
            {
                _viewModel.ProgramMoveCommand.Execute(parameter);
            }
        }
    }
}
