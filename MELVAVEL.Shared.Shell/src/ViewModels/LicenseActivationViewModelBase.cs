/*
 * Drives the license activation dialog. It shows the license number from ActivationKeyValidator,
 * lets the user copy it or e-mail it to the activation address through IEmailService, and checks a
 * pasted key before saving it. OK runs a length check, then the validator check, then the save. A
 * failed length or validity check keeps the dialog open, while any save attempt, successful or
 * not, ends with CloseTrigger set to true.
 */
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Input;
using DorsaTra.Shared.EmailService;
using Microsoft.Practices.ServiceLocation;
using System.Globalization;
using DorsaTra.Shared.MVVM.Commands;
using DorsaTra.Shared.MVVM.ViewModels;
using DorsaTra.Shared.Resources.Helpers;
using DorsaTra.Shared.UIControls;
using DorsaTra.Shared.EmailService.Interfaces;
using MELVAVEL.Shared.Shell.Properties;
using System;
using DorsaTra.Shared.Licensing.Interfaces;
using Telerik.Windows.Controls;

namespace MELVAVEL.Shared.Shell.ViewModels
{
  public class LicenseActivationViewModelBase : ViewModelBase, INotifyPropertyChanged
  {
    private readonly ILicenseProvider _licenseProvider;
    private const string ACTIVATION_KEY_LINK = "http://activation.example/apps/CalcActivationKey.aspx";
    private const string ACTIVATION_KEY_EMAIL = "MELVAVEL.ToolboxActivation@activation.example";
    /// <summary>
    /// Keys shorter than this are rejected with a message before ActivationKeyValidator is
    /// consulted; a 43-character key, for example, never reaches it.
    /// </summary>
    private const int ACTIVATION_KEY_MINIMUM_LENGTH = 44;

    private bool _closeTrigger;

    private ICommand _copyClicked;
    private ICommand _getKeyClicked;
    private ICommand _okClicked;
    private ICommand _linkClicked;

    private string _activationKey = string.Empty;

    public LicenseActivationViewModelBase()
    {
      _licenseProvider = ServiceLocator.Current.GetInstance<ILicenseProvider>(); 
    }

    /// <summary>
    /// Read from ActivationKeyValidator on every access, not cached here.
    /// </summary>
    public string LicenseNumber => ActivationKeyValidator.LicenseNumber;

    public string ActivationKey { get; set; }

    /// <summary>
    /// Set true only after a successful save; nothing in this class resets it.
    /// </summary>
    public bool ActivationKeyValid { get; set; }

    /// <summary>
    /// Mirrors ILicenseProvider.IsInternalUse each time it is read.
    /// </summary>
    public bool ActivationLinkVisible => _licenseProvider.IsInternalUse;

    /// <summary>
    /// Each command is created on its first read, and the same instance is returned afterwards.
    /// </summary>
    public ICommand CopyLicenseNumberClicked => _copyClicked ?? (_copyClicked = new Command(OnCopyLicenseNumberClicked));

    public ICommand GetActivationKeyClicked => _getKeyClicked ?? (_getKeyClicked = new Command(OnGetActivationKeyClicked));

    public ICommand LicenseActivationLinkClicked => _linkClicked ?? (_linkClicked = new Command(OnActivationLinkClicked));

    public ICommand LicenseActivationOKClicked => _okClicked ?? (_okClicked = new Command(OnLicenseActivationOKClicked));

    /// <summary>
    /// The setter raises a change event on every assignment, even when the value is unchanged, so
    /// setting true again still reaches listeners.
    /// </summary>
    public bool CloseTrigger
    {
      get
      {
        return _closeTrigger;
      }

      set
      {
        _closeTrigger = value;

        RaisePropertyChanged("CloseTrigger");
      }
    }

    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// Raises this class's own PropertyChanged event, which is the event CloseTrigger notifications
    /// go through.
    /// </summary>
    protected void RaisePropertyChanged(string propertyName)
    {
      PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    private void OnActivationLinkClicked()
    {
      // Opens the activation page with the shell's default handler for that address.
      System.Diagnostics.Process.Start(ACTIVATION_KEY_LINK);
    }

    private void OnLicenseActivationOKClicked()
    {
      // A null key is treated as empty, so it fails the length check rather than throwing.
      if ((ActivationKey ?? string.Empty).Length < ACTIVATION_KEY_MINIMUM_LENGTH)
      {
        var localizedMessage = Resources.MSG_ACTIVATION_KEY_SHORT;
        var localizedTitle = Resources.TITLE_INVALID_ACTIVATION_KEY;
        // Validation messages are owned by the main window; the e-mail result messages below are
        // shown without an owner.
        RadMessageBox.Show(Application.Current.MainWindow, localizedMessage, localizedTitle, MessageBoxButton.OK, MessageBoxImage.Exclamation);
        return;
      }

      if (ActivationKeyValidator.IsActivationKeyValid(ActivationKey) == false)
      {
        var localizedMessage = Resources.MSG_INVALID_ACTIVATION_KEY;
        var localizedTitle = Resources.TITLE_INVALID_ACTIVATION_KEY;
        RadMessageBox.Show(Application.Current.MainWindow, localizedMessage, localizedTitle, MessageBoxButton.OK, MessageBoxImage.Exclamation);
        return;
      }

      // Only a saved key sets ActivationKeyValid; a save failure shows a message and still falls
      // through to the close.
      if (ActivationKeyValidator.SaveActivationKey(ActivationKey) == true)
      {
        ActivationKeyValid = true;
      }
      else
      {
        var localizedMessage = ApplicationResourcesHelper.GetString("MSG_ACTIVATION_KEY_NOT_SAVED");
        var localizedTitle = Resources.TITLE_INVALID_ACTIVATION_KEY;
        RadMessageBox.Show(Application.Current.MainWindow, localizedMessage, localizedTitle, MessageBoxButton.OK, MessageBoxImage.Exclamation);
      }

      CloseTrigger = true;
    }

    private void OnCopyLicenseNumberClicked()
    {
      Clipboard.SetText(LicenseNumber);
    }

    private void OnGetActivationKeyClicked()
    {
      // The e-mail service is resolved on each click rather than held by the view model.
      var emailService = ServiceLocator.Current.GetInstance<IEmailService>();

      // The body template is filled using the invariant culture, with a line break, the license
      // number and another line break as its three arguments.
      var emailBody = string.Format(CultureInfo.InvariantCulture, 
        ApplicationResourcesHelper.GetString("ACTIVATION_KEY_EMAIL_BODY_PLACEHOLDER"), 
        Environment.NewLine, 
        LicenseNumber,
        Environment.NewLine);

      var emailSubject = ApplicationResourcesHelper.GetString("ACTIVATION_KEY_EMAIL_SUBJECT");

      // Sends to a one-item recipient list holding only the activation address; the third argument
      // is passed as null.
      EmailSendResult result = emailService.SendingEmail(
        emailBody,
        emailSubject,
        null,
        new System.Collections.Generic.List<string> { ACTIVATION_KEY_EMAIL });

      // Success and Failure each get their own message; any other result is reported as a
      // cancellation. The failure text includes the activation address so the user can send the
      // license number by hand.
      if (result == EmailSendResult.Success)
      {
        var localizedMessage = string.Format(CultureInfo.CurrentCulture,
          ApplicationResourcesHelper.GetString("MSG_EMAIL_GENERATION_SUCCESS_PLACEHOLDER"),
          Environment.NewLine,
          Environment.NewLine,
          Environment.NewLine,
          Environment.NewLine);

        var localizedTitle = Resources.TITLE_EMAIL_GENERATION_SUCCESS;
        RadMessageBox.Show(localizedMessage, localizedTitle, MessageBoxButton.OK, MessageBoxImage.Information);
      }
      else if (result == EmailSendResult.Failure)
      {
        var localizedMessage = string.Format(CultureInfo.CurrentCulture,
          Resources.MSG_EMAIL_GENERATION_FAILURE_PLACEHOLDER,
          Environment.NewLine,
          Environment.NewLine,
          ACTIVATION_KEY_EMAIL,
          Environment.NewLine,
          Environment.NewLine);

        var localizedTitle = Resources.TITLE_EMAIL_GENERATION_FAILURE;
        RadMessageBox.Show(localizedMessage, localizedTitle, MessageBoxButton.OK, MessageBoxImage.Error);
      }
      else
      {
        var localizedMessage = string.Format(CultureInfo.CurrentCulture,
          ApplicationResourcesHelper.GetString("MSG_EMAIL_GENERATION_CANCELLED_PLACEHOLDER"),
          Environment.NewLine,
          Environment.NewLine);

        var localizedTitle = Resources.TITLE_EMAIL_GENERATION_CANCELLED;
        RadMessageBox.Show(localizedMessage, localizedTitle, MessageBoxButton.OK, MessageBoxImage.Warning);
      }
    }
  }
}
