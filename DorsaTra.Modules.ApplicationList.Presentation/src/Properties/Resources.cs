// Texts of the application list screens; no designer file came with the part.
// Written like a Visual Studio resource designer class: each property reads the string of the same
// name from the embedded DorsaTra.Modules.ApplicationList.Presentation.Properties.Resources.resources.
namespace DorsaTra.Modules.ApplicationList.Presentation.Properties
{
    /// <summary>
    /// Static accessors only; each property looks up the resource key spelled exactly like its own
    /// name.
    /// </summary>
    public class Resources
    {
        /// <summary>
        /// Created on first use of ResourceManager and reused after that.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;

        public static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    // The base name must match the embedded resource's namespace and file name; if
                    // no such resource is embedded, lookups fail when a string is first read.
                    resourceMan = new global::System.Resources.ResourceManager("DorsaTra.Modules.ApplicationList.Presentation.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        /// <summary>
        /// While left null, ResourceManager uses the current UI culture; setting it switches every
        /// property below to that culture's strings.
        /// </summary>
        public static global::System.Globalization.CultureInfo Culture { get; set; }

        /// <summary>
        /// Each getter looks the key up again on every read; ResourceManager.GetString returns null
        /// when the key is absent, so renaming a property or its resource entry alone yields null
        /// text.
        /// </summary>
        public static string ApplicationDeletionConfirmationQuestion
        {
            get { return ResourceManager.GetString("ApplicationDeletionConfirmationQuestion", Culture); }
        }

        public static string ApplicationListTitle
        {
            get { return ResourceManager.GetString("ApplicationListTitle", Culture); }
        }

        /// <summary>
        /// The characters, length and required texts for application names are three separate keys,
        /// each read independently.
        /// </summary>
        public static string ApplicationNameCharactersValidationMessage
        {
            get { return ResourceManager.GetString("ApplicationNameCharactersValidationMessage", Culture); }
        }

        public static string ApplicationNameLengthValidationMessage
        {
            get { return ResourceManager.GetString("ApplicationNameLengthValidationMessage", Culture); }
        }

        public static string ApplicationNameRequiredValidationMessage
        {
            get { return ResourceManager.GetString("ApplicationNameRequiredValidationMessage", Culture); }
        }

        public static string Attachment
        {
            get { return ResourceManager.GetString("Attachment", Culture); }
        }

        public static string DateModified
        {
            get { return ResourceManager.GetString("DateModified", Culture); }
        }

        public static string DeletionConfirmation
        {
            get { return ResourceManager.GetString("DeletionConfirmation", Culture); }
        }

        public static string EditedBy
        {
            get { return ResourceManager.GetString("EditedBy", Culture); }
        }

        /// <summary>
        /// The failure and success texts for deleting applications and programs are separate keys,
        /// so changing one does not change its counterpart.
        /// </summary>
        public static string FailureApplicationDeletionMessage
        {
            get { return ResourceManager.GetString("FailureApplicationDeletionMessage", Culture); }
        }

        public static string FailureProgramDeletionMessage
        {
            get { return ResourceManager.GetString("FailureProgramDeletionMessage", Culture); }
        }

        /// <summary>
        /// Each program-move text is its own key, from error and success to the motor-type and name
        /// checks.
        /// </summary>
        public static string MoveProgramErrorMessage
        {
            get { return ResourceManager.GetString("MoveProgramErrorMessage", Culture); }
        }

        public static string MoveProgramSuccessMessage
        {
            get { return ResourceManager.GetString("MoveProgramSuccessMessage", Culture); }
        }

        public static string MoveProgramValidateMotorTypeMessage
        {
            get { return ResourceManager.GetString("MoveProgramValidateMotorTypeMessage", Culture); }
        }

        public static string MoveProgramValidateProgramName
        {
            get { return ResourceManager.GetString("MoveProgramValidateProgramName", Culture); }
        }

        /// <summary>
        /// Keys with the Msg_ prefix keep that prefix in the resource file, exactly as the property
        /// is named.
        /// </summary>
        public static string Msg_LoadingApplicationsListError
        {
            get { return ResourceManager.GetString("Msg_LoadingApplicationsListError", Culture); }
        }

        public static string Msg_MotorProgramNotSavedHeader
        {
            get { return ResourceManager.GetString("Msg_MotorProgramNotSavedHeader", Culture); }
        }

        public static string Msg_MotorProgramNotSavedPublishAttemptError
        {
            get { return ResourceManager.GetString("Msg_MotorProgramNotSavedPublishAttemptError", Culture); }
        }

        public static string Msg_MotorProgramPublishNotSavedBody
        {
            get { return ResourceManager.GetString("Msg_MotorProgramPublishNotSavedBody", Culture); }
        }

        public static string Msg_UpdatingApplicationsListError
        {
            get { return ResourceManager.GetString("Msg_UpdatingApplicationsListError", Culture); }
        }

        public static string Note
        {
            get { return ResourceManager.GetString("Note", Culture); }
        }

        public static string PartNumber
        {
            get { return ResourceManager.GetString("PartNumber", Culture); }
        }

        public static string ProgramDeletionConfirmationQuestion
        {
            get { return ResourceManager.GetString("ProgramDeletionConfirmationQuestion", Culture); }
        }

        /// <summary>
        /// Program names have characters and required texts but, unlike application names, no
        /// length key.
        /// </summary>
        public static string ProgramNameCharactersValidationMessage
        {
            get { return ResourceManager.GetString("ProgramNameCharactersValidationMessage", Culture); }
        }

        public static string ProgramNameRequiredValidationMessage
        {
            get { return ResourceManager.GetString("ProgramNameRequiredValidationMessage", Culture); }
        }

        public static string RenameApplicationSuccessMessage
        {
            get { return ResourceManager.GetString("RenameApplicationSuccessMessage", Culture); }
        }

        public static string RenameProgramSuccessMessage
        {
            get { return ResourceManager.GetString("RenameProgramSuccessMessage", Culture); }
        }

        /// <summary>
        /// Read like the rest: null if the key is missing for both the chosen culture and the
        /// neutral resources.
        /// </summary>
        public static string SeeAttachment
        {
            get { return ResourceManager.GetString("SeeAttachment", Culture); }
        }

        public static string SuccessfulApplicationDeletionMessage
        {
            get { return ResourceManager.GetString("SuccessfulApplicationDeletionMessage", Culture); }
        }

        /// <summary>
        /// The last lookup follows the same rule: the property name is the key.
        /// </summary>
        public static string SuccessfulProgramDeletionMessage
        {
            get { return ResourceManager.GetString("SuccessfulProgramDeletionMessage", Culture); }
        }
    }
}
