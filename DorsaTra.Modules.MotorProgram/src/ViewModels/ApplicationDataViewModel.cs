/*
 * Presents one application and one of its motor programs as an editable, validated form whose
 * properties read and write straight through to the two wrapped models. Each setter pushes the new
 * value into ApplicationModel or ProgramModel, raises change notification through a private shadow
 * field and marks the form dirty. The constructor subscribes to application-deleted,
 * program-renamed and application-renamed events. A matching rename updates the name through the
 * same setters, and deleting a program of the same name sends it back to draft status.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using DorsaTra.Common;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
using DorsaTra.Modules.MotorProgram.Properties;
using DorsaTra.Modules.MotorProgram.ValidationAttributes;
using DorsaTra.Shared.Interactivity;
using DorsaTra.Shared.ModulesCommunication.Events;
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using DorsaTra.Shared.MVVM.ViewModels;
using DorsaTra.Shared.MVVM.ViewModels.Interfaces;
using DorsaTra.Shared.Navigation.Interfaces;
using Microsoft.Practices.ServiceLocation;
using Prism.Events;
using DorsaTra.Shared.ModulesCommunication.Interfaces;

namespace DorsaTra.Modules.MotorProgram.ViewModels
{
    public class ApplicationDataViewModel : ViewModelBase, IOrder, IDataForm, ITabPage
    {
        // ----------------------------------------------------------------------------------------------------
        public ApplicationDataModel ApplicationModel;
        /// <summary>
        /// Both models are public fields, so replacing one raises no change notification; every
        /// getter and event handler reads whatever instance is assigned at that moment.
        /// </summary>
        public ProgramConfigurationModel ProgramModel;

        private bool _isSelected;
        /// <summary>
        /// These shadow fields never supply a getter's value. They hold only the last value passed
        /// through the matching setter, for SetProperty's change test and notification, so they can
        /// differ from what the model holds.
        /// </summary>
        private string _applicationName;
        private string _applicationNotes;
        private string _programName;
        private string _programNotes;
        private string _partNumber;
        private string _regalPartNumber;
        private bool _isEditMode;

        // ----------------------------------------------------------------------------------------------------
        public ApplicationDataViewModel()
            : this(null, null, ServiceLocator.Current.GetInstance<ICommunicationService>())
        {
        }

        // ----------------------------------------------------------------------------------------------------
        public ApplicationDataViewModel(ApplicationDataModel applicationModel)
            : this(applicationModel, null, ServiceLocator.Current.GetInstance<ICommunicationService>())
        {
        }

        // ----------------------------------------------------------------------------------------------------
        public ApplicationDataViewModel(ApplicationDataModel applicationModel, ProgramConfigurationModel programModel, ICommunicationService communicationService)
        {
            // All constructors end here; the two shorter ones pass null for the missing models and
            // resolve the communication service from the ServiceLocator.
            if (communicationService == null)
            {
                throw new ArgumentNullException("communicationService");
            }

            // Handlers run on the publishing thread and read ApplicationModel and ProgramModel
            // when the event arrives, not at subscription, so assigning the models after
            // subscribing still takes effect.
            communicationService.SubscribeToEvent<ApplicationListItemDeletedEvent, ApplicationListItemDeletedEventArgs>(
                args =>
                {
                    // All returns true when no deleted program shares ProgramName, including for
                    // an empty list, and the handler stops. For example, deleted names {"Fan",
                    // "Pump"} with ProgramName "Pump" make All false, so the program drops to
                    // Draft; only the program name is compared.
                    if (args.DeletedMotorPrograms.All(m => m.Name != ProgramName))
                    {
                        return;
                    }

                    ProgramModel.PublicationStatus = MotorProgramPublicationStatus.Draft;
                },
                ThreadOption.PublisherThread
            );

            communicationService.SubscribeToEvent<ProgramRenamedEvent, ProgramRenamedEventArgs>(
                a =>
                {
                    // Both the owning application name and the old program name must match, so a
                    // same-named program under another application is left alone; going through
                    // ProgramName brings notification and IsDirty with it.
                    if (a.SourceApplicationName == ApplicationModel.Name && a.OldProgramName == ProgramModel.Name)
                    {
                        ProgramName = a.NewProgramName;
                    }
                },
                ThreadOption.PublisherThread
            );

            communicationService.SubscribeToEvent<ApplicationRenamedEvent, ApplicationRenamedEventArgs>(
                a =>
                {
                    // The motor product type must match as well as the name, so renaming a
                    // same-named application of another motor type is ignored here.
                    if (a.SourceApplicationName == ApplicationModel.Name && a.MotorApplication.MotorType.TypeIdentifier == ApplicationModel.MotorProductType)
                    {
                        ApplicationName = a.NewApplicationName;
                    }
                },
                ThreadOption.PublisherThread
            );

            ApplicationModel = applicationModel;
            ProgramModel = programModel;
        }

        // ----------------------------------------------------------------------------------------------------
        public bool IsSelected
        {
            get { return _isSelected; }
            set { SetProperty(ref _isSelected, value); }
        }

        // ----------------------------------------------------------------------------------------------------
        [Required(ErrorMessageResourceType = typeof(Resources), ErrorMessageResourceName = "ApplicationNameRequiredValidationMessage")]
        [ApplicationNameLengthValidation(ErrorMessageResourceType = typeof(Resources), ErrorMessageResourceName = "ApplicationNameLengthValidationMessage")]
        [RegularExpression("^[a-zA-Z0-9'' '_-]+$", ErrorMessageResourceType = typeof(Resources), ErrorMessageResourceName = "ApplicationNameCharactersValidationMessage")]
        public String ApplicationName
        {
            // Required rejects null or empty, and the pattern accepts one or more letters, digits,
            // apostrophes, spaces, underscores or hyphens: "Fan Motor_2" passes while "Fan.Motor"
            // fails.
            get { return ApplicationModel.Name; }
            set
            {
                // Unlike the notes and part number setters, the model is written before and
                // regardless of SetProperty's result, and IsDirty is set even when the value is
                // unchanged.
                ApplicationModel.Name = value;

                SetProperty(ref _applicationName, value);

                IsDirty = true;
            }
        }

        // ----------------------------------------------------------------------------------------------------
        public String ApplicationNotes
        {
            get { return ApplicationModel.Notes; }
            set
            {
                // The model is updated only when the value differs from the shadow field, yet
                // IsDirty is set on every assignment.
                if (SetProperty(ref _applicationNotes, value))
                {
                    ApplicationModel.Notes = value;
                }

                IsDirty = true;
            }
        }
        
        // ----------------------------------------------------------------------------------------------------
        [Required(ErrorMessageResourceType = typeof(Resources), ErrorMessageResourceName = "ProgramNameRequiredValidationMessage")]
        [RegularExpression("^[a-zA-Z0-9'' '_-]+$", ErrorMessageResourceType = typeof(Resources), ErrorMessageResourceName = "ProgramNameCharactersValidationMessage")]
        public String ProgramName
        {
            get { return ProgramModel.Name; }
            set
            {
                // Same write-through order as ApplicationName; a matching ProgramRenamedEvent also
                // lands here.
                ProgramModel.Name = value;

                SetProperty(ref _programName, value);

                IsDirty = true;
            }
        }

        // ----------------------------------------------------------------------------------------------------
        public String ProgramNotes
        {
            get { return ProgramModel.Notes; }
            set
            {
                if (SetProperty(ref _programNotes, value))
                {
                    ProgramModel.Notes = value;
                }

                IsDirty = true;
            }
        }

        // ----------------------------------------------------------------------------------------------------
        [Required(ErrorMessageResourceType = typeof(Resources), ErrorMessageResourceName = "PartNumberRequiredValidationMessage")]
        [RegularExpression("^[a-zA-Z0-9'' '_-]+$", ErrorMessageResourceType = typeof(Resources), ErrorMessageResourceName = "PartNumbeNumbersOnlyValidationMessage")]
        public String PartNumber
        {
            get { return ProgramModel.PartNumber; }
            set
            {
                if (SetProperty(ref _partNumber, value))
                {
                    ProgramModel.PartNumber = value;
                }

                IsDirty = true;
            }
        }

        // ----------------------------------------------------------------------------------------------------
        [RegularExpression("^[a-zA-Z0-9'' '_-]+$", ErrorMessageResourceType = typeof(Resources), ErrorMessageResourceName = "RegalPartNumbeNumbersOnlyValidationMessage")]
        public String RegalPartNumber
        {
            // With no Required attribute and RegularExpressionAttribute treating null or empty as
            // valid, this may be left blank, while any text given must match the same character
            // pattern.
            get { return ProgramModel.RegalPartNumber; }
            set
            {
                if (SetProperty(ref _regalPartNumber, value))
                {
                    ProgramModel.RegalPartNumber = value;
                }

                IsDirty = true;
            }
        }

        // ----------------------------------------------------------------------------------------------------
        public float OrderIndex
        {
            // Fixed at -2 for every instance; nothing in the form's state changes it.
            get { return -2f; }
        }

        // ----------------------------------------------------------------------------------------------------
        public bool IsEditMode
        {
            get { return _isEditMode; }
            set { SetProperty(ref _isEditMode, value); }
        }
    }
}
