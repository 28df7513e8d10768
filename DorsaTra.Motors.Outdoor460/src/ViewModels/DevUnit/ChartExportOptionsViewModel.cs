/*
 * Backs a dialog whose fields write straight through to a ChartExportOptionsModel, while the view
 * model's own backing fields only feed SetProperty change notification. The caller passes in a
 * ChartExportOptionsNotification through Notification. OK validates the form, copies the model
 * into that notification and marks it confirmed, while Cancel clears it. Both paths then reset the
 * fields to defaults and call FinishInteraction, so each opening starts from the same state.
 */
using System;
using DorsaTra.Shared.MVVM.Commands;
using DorsaTra.Shared.MVVM.ViewModels;
using DorsaTra.Shared.MVVM.ViewModels.Interfaces;
using Prism.Interactivity.InteractionRequest;
using DorsaTra.Motors.Outdoor460.Notifications;

namespace DorsaTra.Motors.Outdoor460.ViewModels.DevUnit
{
  /// <summary>
  /// Properties and methods for chart export options
  /// </summary> 
  public class ChartExportOptionsViewModel : ViewModelBase, IDataForm, IInteractionRequestAware
  {
    #region Properties

    /// <summary>
    /// Replaced by a new instance on every reset, so a reference taken earlier stops reflecting the
    /// form.
    /// </summary>
    public ChartExportOptionsModel Model;

    private ChartExportOptionsNotification _notification;

    private bool _allowImageOutput;
    private string _printingNotes;
    private bool _showDateTime;
    private bool _showLegend;
    private bool _isEditMode;

    #endregion

    #region Constructors

    public ChartExportOptionsViewModel()
      : this(new ChartExportOptionsModel())
    {
    }

    public ChartExportOptionsViewModel(ChartExportOptionsModel model)
    {
      Model = model;

      OkCommand = new Command(AcceptInteraction);
      CancelCommand = new Command(CancelInteraction);

      // Set through the properties so that both the model and the notifying fields receive the
      // defaults; ShowLegend keeps whatever the model starts with.
      AllowImageOutput = true;
      ShowDateTime = true;
      ShowLegend = model.ShowLegend;
    }

    #endregion

    #region INotifyPropertyChanged

    public bool AllowImageOutput
    {
      // Getters read the model rather than the backing field, which exists only for SetProperty.
      get { return Model.AllowImageOutput; }
      set
      {
        Model.AllowImageOutput = value;
        SetProperty(ref _allowImageOutput, value, nameof(AllowImageOutput));
      }
    }

    public string PrintingNotes
    {
      get { return Model.PrintingNotes; }
      set
      {
        // Longer text is dropped and the previous notes stay: a 101-character paste leaves the old
        // value, while 100 characters are accepted.
        if (value.Length > 100) return;

        Model.PrintingNotes = value;
        SetProperty(ref _printingNotes, value, nameof(PrintingNotes));
      }
    }

    public bool ShowDateTime
    {
      get { return Model.ShowDateTime; }
      set
      {
        Model.ShowDateTime = value;
        SetProperty(ref _showDateTime, value, nameof(ShowDateTime));
      }
    }

    public bool ShowLegend
    {
      get { return Model.ShowLegend; }
      set
      {
        Model.ShowLegend = value;
        SetProperty(ref _showLegend, value, nameof(ShowLegend));
      }
    }

    public bool IsEditMode
    {
      // Kept only in the view model and never reset, unlike the model-backed options.
      get { return _isEditMode; }
      set { SetProperty(ref _isEditMode, value, nameof(IsEditMode)); }
    }
    
    public Command OkCommand { get; private set; }

    public Command CancelCommand { get; private set; }

    /// <summary>
    /// This method is called when the "Accept" button
    /// was clicked
    /// </summary>
    public void AcceptInteraction()
    {
      Validate();

      // An invalid form returns here without resetting or finishing, so the dialog stays open with
      // its input.
      if (!IsValid) return;

      if (_notification != null)
      {
        // A fresh copy is handed over because the reset below replaces Model; copying after the
        // reset would return the defaults instead.
        _notification.ChartExportOptions = new ChartExportOptionsModel
                                             {
                                               AllowImageOutput = Model.AllowImageOutput,
                                               PrintingNotes = Model.PrintingNotes,
                                               ShowDateTime = Model.ShowDateTime,
                                               ShowLegend = Model.ShowLegend
                                             };
        _notification.Confirmed = true;
      }

      ResetViewModel();

      FinishInteraction();
    }

    /// <summary>
    /// This method is called when the "Cancel" button
    /// was clicked
    /// </summary>
    public void CancelInteraction()
    {
      if (_notification != null)
      {
        // On cancel the caller sees no options and Confirmed set to false.
        _notification.ChartExportOptions = null;
        _notification.Confirmed = false;
      }

      ResetViewModel();

      FinishInteraction();
    }

    #region IInteractionRequestAware

    /// <summary>
    /// Gets or sets the callback to the InteractionRequest to either cancel or
    /// finish the interaction that was started by the InteractionRequest.
    /// </summary>
    public Action FinishInteraction { get; set; }

    /// <summary>
    /// Gets or sets the notification for the request. Only a
    /// <see cref="ChartExportOptionsNotification"/> is taken over.
    /// </summary>
    public INotification Notification
    {
      get { return _notification; }
      set
      {
        // The reset runs before the type check, so a notification of another type still clears the
        // form while the previous notification stays held.
        ResetViewModel();

        if (value is ChartExportOptionsNotification)
        {
          _notification = value as ChartExportOptionsNotification;

          // Notify the view that the Notification has changed.
          OnPropertyChanged(() => Notification);
        }
      }
    }

    #endregion

    private void ResetViewModel()
    {
      Model = new ChartExportOptionsModel();

      // Defaults are image output and date/time on, legend off and notes empty.
      AllowImageOutput = true;
      ShowDateTime = true;
      ShowLegend = false;
      PrintingNotes = string.Empty;
    }

    #endregion
  }
}
