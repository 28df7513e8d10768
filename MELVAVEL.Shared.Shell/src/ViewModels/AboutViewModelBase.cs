using System;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using Microsoft.Practices.ServiceLocation;
using Prism.Interactivity.InteractionRequest;
using MELVAVEL.Shared.Shell.Notifications;
using MELVAVEL.Shared.Shell.Properties;
using DorsaTra.Common.Helpers;
using DorsaTra.Shared.MVVM.Commands;
using DorsaTra.Shared.MVVM.ViewModels;
using DorsaTra.Shared.MVVM.ViewModels.Interfaces;
using DorsaTra.Shared.Licensing.Interfaces;

namespace MELVAVEL.Shared.Shell.ViewModels
{
  /// <summary>
  /// Provides View Model for MELVAVEL.Shared.Shell.Views.AboutView
  /// </summary>
  public class AboutViewModelBase: ViewModelBase, IDataForm, IInteractionRequestAware
  {
    #region constants

    /// <summary>
    /// A signing date equal to this value, once parsed, is shown as the not-applicable text instead
    /// of a date.
    /// </summary>
    private const string DEFAUL_SIGNEDT_DATE = "1/1/1970";
    /// <summary>
    /// An expiry year equal to this is shown as the not-applicable text rather than as a number.
    /// </summary>
    private const int DEFAUL_EXPIRE_YEAR = 1970;

    #endregion constants

    #region Private Members

    /// <summary>
    /// Only an OpenAboutNotification is kept; any other INotification assigned to Notification
    /// leaves this null.
    /// </summary>
    private OpenAboutNotification _notification;
    /// <summary>
    /// Resolved from the service locator on the first population and reused afterwards.
    /// </summary>
    private ILicenseProvider _licenseProvider;
    private bool _isEditMode;
    private string _version;
    private string _NDA_Agreement_Signed_On;
    private string _NDA_Agreement_Signed_By;
    private string _NDA_Agreement_Duration_In_Years;
    private string _customerName;
    private string _customerID;
    private string _customerCode;
    private string _Year_NDA_Agreement_Expires;
    private string _RAM_EMail;
    private string _copyright;
    private string _product;

    #endregion //Private Members

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="AboutViewModelBase" /> class.
    /// </summary>
    public AboutViewModelBase()
    {
      // The command only forwards to AcceptInteraction, so the validation and closing logic lives
      // there.
      OkCommand = new Command(AcceptInteraction);

      // INFO: Get extra information from assembly attributes
      Version = $"Version {AssemblyHelper.GetVersionString(AssemblyHelper.AssemblyName.Version)}";
      var copyrightAttribute = GetAssemblyAttribute<AssemblyCopyrightAttribute>();
      if (copyrightAttribute != null) Copyright = copyrightAttribute.Copyright;
      var productAttribute = GetAssemblyAttribute<AssemblyProductAttribute>();
      if (productAttribute != null) Product = productAttribute.Product;
    }

    #endregion //Constructors

    #region Properties

    /// <summary>
    /// Holds reference to method that will be used to finish interaction with user
    /// </summary>
    /// <remarks>
    /// Action that will be invoked to mark the interaction as finished.
    /// The View will set the delegate that will be called by <see cref="AcceptInteraction" /> command.
    /// </remarks>
    public Action FinishInteraction { get; set; }

    /// <summary>
    /// Holds information whether this instance is in edit mode.
    /// </summary>
    public bool IsEditMode
    {
      get { return _isEditMode; }
      set { SetProperty(ref _isEditMode, value); }
    }

    /// <summary>
    /// Holds version.
    /// </summary>
    public string Version
    {
      get { return _version; }
      set { SetProperty(ref _version, value); }
    }

    /// <summary>
    /// Holds the NDA agreement signed on date.
    /// </summary>
    public string NDA_Agreement_Signed_On
    {
      get { return _NDA_Agreement_Signed_On; }
      set { SetProperty(ref _NDA_Agreement_Signed_On, value); }
    }

    /// <summary>
    /// Holds the NDA agreement signed by string.
    /// </summary>
    public string NDA_Agreement_Signed_By
    {
      get { return _NDA_Agreement_Signed_By; }
      set { SetProperty(ref _NDA_Agreement_Signed_By, value); }
    }

    /// <summary>
    /// Holds the NDA agreement duration in years string.
    /// </summary>
    public string NDA_Agreement_Duration_In_Years
    {
      get { return _NDA_Agreement_Duration_In_Years; }
      set { SetProperty(ref _NDA_Agreement_Duration_In_Years, value); }
    }

    /// <summary>
    /// Holds the customer name string.
    /// </summary>
    public string CustomerName
    {
      get { return _customerName; }
      set { SetProperty(ref _customerName, value); }
    }

    /// <summary>
    /// Holds the customerID string
    /// </summary>
    public string CustomerID
    {
      get { return _customerID; }
      set
      {
        // Keeps CustomerCode in step with the ID. A null or blank ID gives an empty code;
        // otherwise the UTF-8 bytes are Base64 encoded, so ID "AB" gives bytes 41 42 and code
        // "QUI=".
        if (string.IsNullOrWhiteSpace(value)) CustomerCode = string.Empty;
        else
        {
          var bytes = System.Text.Encoding.UTF8.GetBytes(value);
          CustomerCode = Convert.ToBase64String(bytes);
        }
        // CustomerCode is assigned before the ID itself, so its change notification is raised
        // first.
        SetProperty(ref _customerID, value);
      }
    }

    /// <summary>
    /// Customer Code &lt;= Base64 encode of the customerID
    /// </summary>
    public string CustomerCode
    {
      get { return _customerCode; }
      set { SetProperty(ref _customerCode, value); }
    }

    /// <summary>
    /// Holds the year that the NDA agreement expires
    /// </summary>
    public string Year_NDA_Agreement_Expires
    {
      get { return _Year_NDA_Agreement_Expires; }
      set { SetProperty(ref _Year_NDA_Agreement_Expires, value); }
    }

    /// <summary>
    /// Email address of RAM contact for product support issues.
    /// </summary>
    public string RAM_EMail
    {
      get { return _RAM_EMail; }
      set { SetProperty(ref _RAM_EMail, value); }
    }

    /// <summary>
    /// Holds the copyright string.
    /// </summary>
    public string Copyright
    {
      get { return _copyright; }
      set { SetProperty(ref _copyright, value); }
    }

    /// <summary>
    /// Holds the product string.
    /// </summary>
    public string Product
    {
      get { return _product; }
      set { SetProperty(ref _product, value); }
    }

    /// <summary>
    /// Handler for a notification object. This notification object is used to convey information between view model and view. The view model that is
    /// associated with a dialog can use the notification object to set main window properties, pass information, and to specify whether the user accepted or
    /// cancelled the dialog.
    /// </summary>
    public INotification Notification
    {
      get { return _notification; }
      set
      {
        // A notification of another type becomes null here, but the license fields are still
        // reloaded, so every assignment refreshes the displayed data from the provider.
        _notification = value as OpenAboutNotification;
        PopulateFromLicenseFields();
      }
    }

    #endregion //Properties

    #region Commands

    /// <summary>
    /// Holds an instance of <see cref="Command" /> that is executed when user accepts interaction.
    /// </summary>
    public Command OkCommand { get; private set; }

    #endregion //Commands

    #region Methods

    /// <summary>
    /// Notifies the external party that the interaction has been accepted.
    /// </summary>
    public void AcceptInteraction()
    {
      // Validate and IsValid come from the base view model; when invalid, the dialog stays open
      // and the notification is not confirmed.
      Validate();
      if (!IsValid) return;

      // Confirmed is set only when an OpenAboutNotification was supplied.
      if (_notification != null) _notification.Confirmed = true;

      // FinishInteraction is supplied by the view and is what actually ends the dialog.
      FinishInteraction.Invoke();
    }

    #endregion //Methods

    #region Private Methods

    private static T GetAssemblyAttribute<T>() where T : Attribute
    {
      // Inherited attributes are included; when several match, the first one returned is used.
      var attributes = Assembly.GetEntryAssembly().GetCustomAttributes(typeof(T), true);
      if (attributes.Length == 0) return null;
      return (T)attributes[0];
    }

    private void PopulateFromLicenseFields()
    {
      // The provider is resolved here rather than in the constructor, so it must be registered
      // with the service locator only by the time Notification is first set.
      if (_licenseProvider == null) _licenseProvider = ServiceLocator.Current.GetInstance<ILicenseProvider>();
      CustomerName = _licenseProvider.CustomerName;
      CustomerID = _licenseProvider.CustomerID;
      // Each NDA field is first formatted from the provider value and then overwritten with the
      // not-applicable text when it holds the placeholder: a duration of 0, an expiry year equal
      // to the default year, or a signing date equal to the parsed default date. A duration of 3
      // displays as "3".
      NDA_Agreement_Duration_In_Years = _licenseProvider.NDA_Agreement_Duration_In_Years.ToString();
      if (_licenseProvider.NDA_Agreement_Duration_In_Years == 0) NDA_Agreement_Duration_In_Years = Resources.NotApplicableAbbreviation;
      Year_NDA_Agreement_Expires = _licenseProvider.Year_NDA_Agreement_Expires.ToString();
      if (_licenseProvider.Year_NDA_Agreement_Expires == DEFAUL_EXPIRE_YEAR) Year_NDA_Agreement_Expires = Resources.NotApplicableAbbreviation;
      // ToShortDateString follows the current culture, so the same date can display differently on
      // other machines.
      NDA_Agreement_Signed_On = _licenseProvider.NDA_Agreement_Signed_On.ToShortDateString();
      if (_licenseProvider.NDA_Agreement_Signed_On == DateTime.Parse(DEFAUL_SIGNEDT_DATE)) NDA_Agreement_Signed_On = Resources.NotApplicableAbbreviation;
      NDA_Agreement_Signed_By = _licenseProvider.NDA_Agreement_Signed_By;
      RAM_EMail = _licenseProvider.RAM_EMail;
    }

    #endregion //Private Methods

  }
}
