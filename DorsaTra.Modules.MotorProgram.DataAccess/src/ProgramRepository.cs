/*
 * Loads, edits and saves motor programs stored as motorProgram children of a single motorPrograms
 * element inside an application XML document. Each public operation reads the file through
 * Helper.ExtractApplication and finds programs with one shared case-insensitive name predicate. It
 * then changes the XElement tree in memory and writes it back with Helper.SaveDocument only after
 * its checks pass, so a failed check leaves the file as it was. Programs pass between XML and
 * objects through XmlSerializer, built for the runtime or generic type plus its nested types.
 * Edits stamp editedBy with a user name and lastEdited with a local time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using System.Xml.Serialization;
using DorsaTra.Common;
using DorsaTra.Common.Helpers;
using DorsaTra.Modules.MotorProgram.DataAccess.Properties;
using DorsaTra.Modules.MotorProgram.Infrastructure.Exceptions;
using DorsaTra.Modules.MotorProgram.Infrastructure.Helpers;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.DataAcccess;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.Models;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
using DorsaTra.Utilities.Logging;

namespace DorsaTra.Modules.MotorProgram.DataAccess
{
    /// <summary>
    /// Holds no state, so every call reopens its files and no two calls share an in-memory
    /// document.
    /// </summary>
    public class ProgramRepository : IProgramRepository
    {
        #region Implementation of IProgramRepository

        /// <summary>
        /// Saves by replacing: a program with the same name, in any letter case, is removed before
        /// the new one is appended. A name clash becomes a SaveProgramException with the clash
        /// message, and any other failure gets a generic message naming the program. In both cases
        /// the inner exception passed on is the caught exception's own InnerException; the generic
        /// case passes the caught exception itself when it has no InnerException.
        /// </summary>
        public void SaveProgram(string filePath, ProgramConfigurationModel programData)
        {
            try
            {
                AppendProgramToApplicationXml(filePath, programData);
            }
            catch (Exception e)
            {
                if (e.GetType() == typeof(UniqueProgramNameException))
                    throw new SaveProgramException(e.Message, e.InnerException);

                throw new SaveProgramException("Error While Saving Program " + programData.Name, e.InnerException ?? e);
            }
        }

        /// <summary>
        /// Unlike SaveProgram, this keeps an existing program, so adding a name already present
        /// fails with the duplicate-name message wrapped in SaveProgramException.
        /// </summary>
        public void AddProgram(string filePath, ProgramConfigurationModel programData)
        {
            try
            {
                AppendProgramToApplicationXml(filePath, programData, false);
            }
            catch (Exception e)
            {
                if (e.GetType() == typeof(UniqueProgramNameException))
                    throw new SaveProgramException(e.Message, e.InnerException);

                throw new SaveProgramException("Error While Saving Program " + programData.Name, e.InnerException ?? e);
            }
        }

        public void MoveProgram(string sourceFilePath, string destinationFilePath, string programName)
        {
            bool isEncrypted;
            var sourceApplicationXml = GetApplicationElement(sourceFilePath, out isEncrypted);
            var destinationApplicationXml = GetApplicationElement(destinationFilePath, out isEncrypted);

            if (sourceApplicationXml == null || destinationApplicationXml == null)
                throw new SaveProgramException("Error While Moving Program " + programName, null);

            // SingleOrDefault throws InvalidOperationException if two source programs share the
            // name in any letter case, and returns null when none does.
            var programDataElement = GetApplicationMotorProgramElements(sourceApplicationXml).SingleOrDefault(FindProgramByNameCriteria(programName));

            if (programDataElement == null)
                throw new SaveProgramException("Error While Moving Program " + programName, null);

            if (GetApplicationProgramsElement(destinationApplicationXml) != null && !IsUniqueProgramName(destinationApplicationXml, programName))
                throw new SaveProgramException($"Program name {programName} Already Exists!", null);

            // The removal helper always reports true, so the element detached from the source is
            // always appended to the destination, where it gets fresh editedBy and lastEdited
            // values.
            if (RemoveMotorProgramElements(sourceApplicationXml, programName))
            { //Actually move program
                AppendMotorProgramDataToApplication(destinationApplicationXml, programDataElement, programName);
            }

            // The destination is written before the source, so an exception while writing the
            // destination leaves the source file still holding the program.
            Helper.SaveDocument(destinationApplicationXml, destinationFilePath);
            Helper.SaveDocument(sourceApplicationXml, sourceFilePath);
        }

        /// <summary>
        /// Files are located from application names through Helper.GetFullApplicationFilePath
        /// rather than passed as paths. The lookup below compares names exactly and
        /// case-sensitively, and First throws InvalidOperationException when copiedProgram.Name is
        /// absent.
        /// </summary>
        public MotorProgramInformation CopyProgram(MotorProgramInformation copiedProgram, 
                                                   string copiedProgramApplicationName,
                                                   string pastApplicationName, 
                                                   string pastProgramName)
        {
            // Clone copied program
            var xmlProgram = GetApplicationXmlElement(copiedProgramApplicationName)
                .Element("motorPrograms")
                .Elements()
                .First(program => program.Attribute("name").Value ==
                                            copiedProgram.Name);

            // These edits change the element inside the source document in memory only; the source
            // file is never saved here.
            xmlProgram.SetAttributeValue("name", pastProgramName);
            xmlProgram.SetAttributeValue("ui_id", copiedProgram.Id);
            Helper.UpdateModifiedFields(xmlProgram, Environment.UserName, DateTime.Now);
            xmlProgram.SetElementValue("publicationStatus",
                EnumUtils<MotorProgramPublicationStatus>.GetDescription(copiedProgram.Status));

            var pastApplicationXml = GetApplicationXmlElement(pastApplicationName);
            // The element still has a parent in the source document, so LINQ to XML adds a copy
            // that carries the edits above.
            pastApplicationXml.Element("motorPrograms").Add(xmlProgram);

            var filepath = Helper.GetFullApplicationFilePath(pastApplicationName);

            Helper.SaveDocument(pastApplicationXml, filepath);

            var serializer = new XmlSerializer(typeof(MotorProgramInformation), typeof(MotorProgramInformation).GetNestedTypes());

            // The returned object is read from the edited element, so it carries pastProgramName,
            // copiedProgram.Id, the new status and the new edit stamp.
            return (MotorProgramInformation)serializer.Deserialize(xmlProgram.CreateReader());
        }

        /// <summary>
        /// Resolves an application name to its file path and loads its application element; the
        /// encryption flag is discarded.
        /// </summary>
        private XElement GetApplicationXmlElement(string applicationName)
        {
            bool isEncrypted;
            var applicationFilePath = Helper.GetFullApplicationFilePath(applicationName);
            return Helper.ExtractApplication(applicationFilePath, out isEncrypted);
        }

        /// <summary>
        /// Returns false without saving when the program is missing, has no publicationStatus
        /// element, or already holds the enum member name Deleted with exact case. Only a real
        /// change is written, stamped with the given user and time.
        /// </summary>
        public bool MarkProgramAsDeleted(string applicationfilePath, string programName, string userName, 
                                        DateTime editedDateTime)
        {
            bool isEncrypted;
            var applicationXml = GetApplicationElement(applicationfilePath, out isEncrypted);
            if (applicationXml == null)
                throw new SaveProgramException("Error While Deleting Program " + programName, null);
            var motorprogram = GetApplicationMotorProgramElements(applicationXml).SingleOrDefault(FindProgramByNameCriteria(programName));
            var publicationStatus = motorprogram?.Element("publicationStatus");
            if (publicationStatus == null)
                return false;

            if (publicationStatus.Value == MotorProgramPublicationStatus.Deleted.ToString())
                return false;

            motorprogram.SetElementValue("publicationStatus", MotorProgramPublicationStatus.Deleted.ToString());
            Helper.UpdateModifiedFields(motorprogram, userName, editedDateTime);
            Helper.SaveDocument(applicationXml, applicationfilePath);

            return true;
        }

        public void RenameProgram(string sourceFilePath, string programName, string applicationName, string newDesiredName, out string newProgramName)
        {
            newProgramName = newDesiredName;

            bool isEncrypted;
            var sourceApplicationXml = GetApplicationElement(sourceFilePath, out isEncrypted);

            // The duplicate check is skipped when only the letter case changes. For example,
            // renaming Pump to PUMP would otherwise be rejected, because the case-insensitive
            // lookup finds Pump itself.
            if (string.Compare(programName, newDesiredName, true) != 0)
            {
                if (!IsUniqueProgramName(sourceApplicationXml, newProgramName))
                    throw new UniqueProgramNameException($"Program name {newDesiredName} Already Exists!");
            }

            // If programName is not found, this changes nothing, but the document is still saved.
            RenameMotorProgramElements(sourceApplicationXml, programName, newProgramName);

            Helper.SaveDocument(sourceApplicationXml, sourceFilePath);
        }

        public void RenameApplication(string sourceFilePath, string newFilePath)
        {
            // File.Move throws IOException when newFilePath already exists, and it leaves the
            // program XML unchanged.
            File.Move(sourceFilePath, newFilePath);
        }

        /// <summary>
        /// Unlike the modifying methods, this uses FirstOrDefault, which returns the first of
        /// several same-named programs instead of throwing. A missing application element and a
        /// missing program raise OpenProgramException with different resource messages.
        /// </summary>
        public T GetProgram<T>(string filePath, string programName)
        {
            bool isEncrypted;
            var applicationXml = GetApplicationElement(filePath, out isEncrypted);

            if (applicationXml == null)
            {
                throw new OpenProgramException(string.Format(Resources.Msg_ErrorWhileOpeningProgram, programName));
            }

            var programsXml = GetApplicationProgramsElement(applicationXml);
            // programsXml is null when the application has no motorPrograms element, which leads
            // to the not-exists message.
            var programXml = programsXml?.Elements("motorProgram").FirstOrDefault(FindProgramByNameCriteria(programName));

            if (programXml == null)
            {
                throw new OpenProgramException(string.Format(Resources.Msg_ProgramNotExists, programName));
            }

            // Nested types of T are passed as extra types so XmlSerializer can handle members
            // declared inside T.
            var serializer = MemoryMapHelper.GetSerializer(typeof(T));

            return (T)serializer.Deserialize(programXml.CreateReader());
        }

        public T GetProgram<T>(string filePath, string programName, out string schemaVersion)
        {
            bool isEncrypted;
            var applicationXml = GetApplicationElement(filePath, out isEncrypted);

            if (applicationXml == null)
            {
                throw new OpenProgramException(string.Format(Resources.Msg_ErrorWhileOpeningProgram, programName));
            }

            var programsXml = GetApplicationProgramsElement(applicationXml);
            var programXml = programsXml?.Elements("motorProgram").FirstOrDefault(FindProgramByNameCriteria(programName));

            if (programXml == null)
            {
                throw new OpenProgramException(string.Format(Resources.Msg_ProgramNotExists, programName));
            }

            // SchemaVer is read only as a direct child of the application element; when it is
            // absent, the version is an empty string.
            schemaVersion = applicationXml.Element("SchemaVer") != null && applicationXml.Element("SchemaVer").Value != null ?
                applicationXml.Element("SchemaVer").Value : string.Empty;

             var serializer = MemoryMapHelper.GetSerializer(typeof(T));

            return (T)serializer.Deserialize(programXml.CreateReader());
        }

        /// <summary>
        /// Deserializes the whole application element as T before looking for the program, so a
        /// missing program throws only after applicationData has been read. Returns true whenever
        /// it returns at all, because every failure is an exception.
        /// </summary>
        public bool GetProgramWithApplicationData<T, P>(string filePath, string programName, out T applicationData, out P programData, out bool isEncrypted) where T : IApplicationDataModel
        {
            var applicationXml = GetApplicationElement(filePath, out isEncrypted);
            if (applicationXml == null)
            {
                throw new OpenProgramException(string.Format(Resources.Msg_ErrorWhileOpeningProgram, programName));
            }

            var serializer = MemoryMapHelper.GetSerializer(typeof(T));
            applicationData = (T)serializer.Deserialize(applicationXml.CreateReader());

            var programsXml = GetApplicationProgramsElement(applicationXml);
            var programXml = programsXml?.Elements("motorProgram").FirstOrDefault(FindProgramByNameCriteria(programName));

            if (programXml == null)
            {
                throw new OpenProgramException(string.Format(Resources.Msg_ProgramNotExists, programName));
            }

            serializer = MemoryMapHelper.GetSerializer(typeof(P));
            programData = (P)serializer.Deserialize(programXml.CreateReader());

            return true;
        }

        /// <summary>
        /// newStatus is stored verbatim, without checking it against MotorProgramPublicationStatus.
        /// The edit stamp uses Environment.UserName and the local time.
        /// </summary>
        public void UpdateProgramStatus(string filePath, string programName, string newStatus)
        {
            bool isEncrypted;
            var applicationXml = GetApplicationElement(filePath, out isEncrypted);

            if (applicationXml == null)
                throw new SaveProgramException("Error While Changing Program " + programName + " Status", null);

            var programDataElement = GetApplicationMotorProgramElements(applicationXml).SingleOrDefault(FindProgramByNameCriteria(programName));

            if (programDataElement == null)
                throw new SaveProgramException("Error While Changing Program " + programName + " Status", null);

            ChangeProgramStatus(programDataElement, newStatus);
            Helper.SaveDocument(applicationXml, filePath);
        }
        #endregion

        #region Helper functions

        /// <summary>
        /// True when no motorProgram carries programName under the current culture's
        /// case-insensitive comparison.
        /// </summary>
        static bool IsUniqueProgramName(XContainer applicationXml, string programName)
        {
            return !GetApplicationMotorProgramElements(applicationXml).Any(FindProgramByNameCriteria(programName));
        }

        static XElement GetApplicationElement(string filePath, out bool isEncrypted)
        {
            return Helper.ExtractApplication(filePath, out isEncrypted);
        }

        static XElement GetApplicationProgramsElement(XContainer applicationXml)
        {
            // Returns null when there is no motorPrograms child and throws
            // InvalidOperationException when there are several.
            return applicationXml.Elements("motorPrograms").SingleOrDefault();
        }

        static IEnumerable<XElement> GetApplicationMotorProgramElements(XContainer applicationXml)
        {
            var motorProgramsElement = GetApplicationProgramsElement(applicationXml);
            // Yields null, not an empty sequence, when the motorPrograms element is missing.
            return motorProgramsElement?.Elements("motorProgram");
        }

        /// <summary>
        /// Removing a name that is absent is a no-op, and the result is true in every case.
        /// </summary>
        static bool RemoveMotorProgramElements(XContainer applicationXml, string programName)
        {
            var programElement = GetApplicationMotorProgramElements(applicationXml).SingleOrDefault(FindProgramByNameCriteria(programName));
            programElement?.Remove();

            return true;
        }

        /// <summary>
        /// Leaves the tree unchanged when the name is absent and always returns true.
        /// </summary>
        static bool RenameMotorProgramElements(XContainer applicationXml, string programName, string newName)
        {
            var programElement = GetApplicationMotorProgramElements(applicationXml).SingleOrDefault(FindProgramByNameCriteria(programName));
            programElement?.SetAttributeValue("name", newName);

            return true;
        }

        static Func<XElement, bool> FindProgramByNameCriteria(string programName)
        {
            // An element without a name attribute gives null, so it never matches a non-null name.
            return p => string.Equals(p.Attribute("name")?.Value, programName, StringComparison.CurrentCultureIgnoreCase);
        }

        /// <summary>
        /// When removeIfExists is true, this gives replace semantics for SaveProgram; when false,
        /// it gives add-only semantics for AddProgram.
        /// </summary>
        private static void AppendProgramToApplicationXml(string filePath, ProgramConfigurationModel programData, bool removeIfExists = true)
        {
            bool isEncrypted;
            var applicationXml = GetApplicationElement(filePath, out isEncrypted);

            if (applicationXml == null)
                throw new SaveProgramException("Error While Saving Program " + programData.Name, null);

            // Removal must come before the uniqueness check, or saving an existing program would
            // always fail as a duplicate. Nothing is written if a later step throws, so the
            // removal never reaches the file on its own.
            if (removeIfExists)
            {
                var motorprogram = GetApplicationMotorProgramElements(applicationXml).SingleOrDefault(FindProgramByNameCriteria(programData.Name));
                motorprogram?.Remove();
            }

            var xMotorPrograms = GetApplicationProgramsElement(applicationXml);
            if (xMotorPrograms == null)
                throw new SaveProgramException("Error While Saving Program " + programData.Name, null);

            if (!IsUniqueProgramName(applicationXml, programData.Name))
            {
                throw new UniqueProgramNameException(@"Program name " + programData.Name + " Already Exists!");
            }

            AppendMotorProgramDataToApplication(xMotorPrograms, programData);
            Helper.SaveDocument(applicationXml, filePath);
        }

        static void AppendMotorProgramDataToApplication(XContainer motorProgramsElement, ProgramConfigurationModel programData)
        {
            using (StringWriter textWriter = new StringWriter())
            {
                // Uses the runtime type, so members of a class derived from
                // ProgramConfigurationModel are serialized too. Lookups elsewhere select children
                // named motorProgram, so the serialized root must carry that name for the program
                // to be found again.
                var type = programData.GetType();
                var serializer = new XmlSerializer(type, type.GetNestedTypes());
                // Serialize
                serializer.Serialize(textWriter, programData);
                var programDataElement = XElement.Parse(textWriter.ToString());

                // This null check runs only after serialization; AppendProgramToApplicationXml has
                // already rejected a missing motorPrograms element before calling here.
                if (motorProgramsElement == null)
                    throw new SaveProgramException("Error While Saving Program " + programData.Name + ". Corrupted Application File!");
                motorProgramsElement.Add(programDataElement);
            }
        }

        static void AppendMotorProgramDataToApplication(XContainer application, XElement programData, string programName)
        {
            XElement motorProgramsElement = GetApplicationProgramsElement(application);
            // Overwrites the moved program's edit stamp with the culture's short date, a space and
            // 24-hour HH:mm:ss, plus Environment.UserName. The stamp is set before the null check,
            // but the element is attached only afterwards.
            programData.Element("lastEdited").SetValue(DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToString("HH:mm:ss"));
            programData.Element("editedBy").SetValue(Environment.UserName);

            if (motorProgramsElement == null)
                throw new SaveProgramException("Error While Moving Program " + programName + ". Corrupted Application File!");
            motorProgramsElement.Add(programData);
        }

        /// <summary>
        /// For example, one existing Pump gives Pump-Copy, two matches give Pump-Copy(2), and no
        /// match leaves the name unchanged. Returns true only when the name was already free.
        /// </summary>
        static bool GenerateNewProgName(XContainer application, string programName, out string newProgramName)
        {
            newProgramName = programName;
            int matchCount = GetApplicationMotorProgramElements(application).Count(FindProgramByNameCriteria(programName));
            if (matchCount > 0)
            {
                newProgramName = programName + @"-Copy" + (matchCount == 1 ? "" : "(" + matchCount + ")");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Requires publicationStatus, lastEdited and editedBy children; Element returns null for a
        /// missing one, and SetValue on it then throws NullReferenceException. The method always
        /// returns true.
        /// </summary>
        static bool ChangeProgramStatus(XContainer program, string newStatus)
        {
            program.Element("publicationStatus").SetValue(newStatus);
            program.Element("lastEdited").SetValue(DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToString("HH:mm:ss"));
            program.Element("editedBy").SetValue(Environment.UserName);

            return true;
        }
        #endregion
    }
}
