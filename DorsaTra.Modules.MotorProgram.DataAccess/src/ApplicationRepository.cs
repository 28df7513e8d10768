/*
 * Reads and writes application files kept under the configured application folder with the
 * .MELVAVEL_Application extension. Every read goes through Helper.ExtractApplication, which returns the
 * XML with the motorPrograms section as plain elements and decrypts that section when it holds
 * encrypted text. Writes go the other way: the motorProgram elements are taken out of
 * motorPrograms, turned into encrypted text and stored as that element's value, either in
 * SaveApplicationData or through Helper.SaveDocument. GetApplicationData caches one serializer per
 * type behind a lock, while the other methods build a new XmlSerializer on every call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;

using MELVAVEL.Shared.ApplicationSettings.Base;
using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;

using DorsaTra.Common;
using DorsaTra.Modules.MotorProgram.Infrastructure.Exceptions;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.DataAcccess;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
using DorsaTra.Utilities.Logging;
using DorsaTra.Utilities.Logging.Interfaces;

namespace DorsaTra.Modules.MotorProgram.DataAccess
{
  public class ApplicationRepository : IApplicationRepository
  {
    private readonly IApplicationSettingsServiceBase _applicationSettingService;
    private readonly ISharedVariablesService _sharedVariableService;
    private readonly IAppLogger _appLogger;
    /// <summary>
    /// Serializers keyed by the type requested in GetApplicationData, created on first use and
    /// added while holding _syncObject.
    /// </summary>
    private Dictionary<Type, XmlSerializer> _serializerCache = new Dictionary<Type, XmlSerializer>();
    private Object _syncObject = new Object();
    /// <summary>
    /// Each dependency is checked for null in turn, so the ArgumentNullException names the first
    /// missing one in the order settings service, shared variables service, logger.
    /// </summary>
    public ApplicationRepository(ISharedVariablesService sharedVariablesService, IApplicationSettingsServiceBase applicationSettingsService, IAppLogger appLogger)
    {
      if (applicationSettingsService == null)
      {
        throw new ArgumentNullException("applicationSettingsService");
      }
      this._applicationSettingService = applicationSettingsService;

      if (sharedVariablesService == null)
      {
        throw new ArgumentNullException("sharedVariablesService");
      }
      _sharedVariableService = sharedVariablesService;

      if (appLogger == null)
      {
        throw new ArgumentNullException("appLogger");
      }
      _appLogger = appLogger;
    }

    /// <summary>
    /// Resolves both names through GetFullApplicationFilePath and writes a copy in which every
    /// program gets a new lower-case GUID as ui_id and is stamped with the current time and the
    /// Windows user name, so the copy's programs do not share ids with the source. It returns true
    /// whenever it completes, and failures surface as exceptions.
    /// </summary>
    public bool CopyApplicationFile(string copiedApplicationName, string pastApplicationName)
    {
      string originalCompleteFilePath = GetFullApplicationFilePath(copiedApplicationName);
      string newCompleteFilePath = GetFullApplicationFilePath(pastApplicationName);

      bool outIsEncrypted;
      XElement applicationxml = Helper.ExtractApplication(originalCompleteFilePath, out outIsEncrypted);
      
      DateTime newDateTime = DateTime.Now;
      // ToList takes a snapshot of the program elements. The lambda only changes values, so the
      // tree's shape stays the same. A program that lacks ui_id, lastEdited or editedBy makes this
      // throw NullReferenceException.
      applicationxml.Element("motorPrograms").Elements().ToList().ForEach(motorProgramElement =>
      {
        motorProgramElement.Attribute("ui_id").Value = Guid.NewGuid().ToString().ToLower();        
        // The date follows the current culture's short date pattern and the time is fixed 24-hour,
        // e.g. 3 February 2021 at 14:05:09 becomes "2/3/2021 14:05:09" under en-US.
        motorProgramElement.Element("lastEdited").Value = newDateTime.ToShortDateString() + " " + newDateTime.ToString("HH:mm:ss");
        motorProgramElement.Element("editedBy").Value = Environment.UserName;
      });

      // The tree is saved through Helper.SaveDocument, which encrypts the programs section again,
      // and any existing file at the destination path is overwritten.
      Helper.SaveDocument(applicationxml, newCompleteFilePath);
      return true;
    }

    /// <summary>
    /// Appends the fixed extension and joins the result to the configured folder, e.g. "Pump" under
    /// C:\Apps gives C:\Apps\Pump.MELVAVEL_Application. Unlike Helper.GetFullApplicationFilePath, this
    /// method does not first turn the folder into an absolute path.
    /// </summary>
    public string GetFullApplicationFilePath(string applicationName)
    {
      return Path.Combine(this._applicationSettingService.FilePaths.ApplicationPath, applicationName + ".MELVAVEL_Application");
    }

    public MotorApplicationInformation CopyApplication(string copiedApplicationName, string newApplicationName)
    {
      return null;
    }

    /// <summary>
    /// Serializes the model in memory, then replaces the readable motorProgram children with one
    /// encrypted text value before writing the file, which gives the layout ExtractApplication
    /// decrypts. Each program is encrypted on its own and the ciphertexts are concatenated, while
    /// Helper.SaveDocument encrypts the joined markup once.
    /// </summary>
    public void SaveApplicationData(string filePath, ApplicationDataModel applicationData)
    {
      try
      {
        XmlSerializer serializer = new XmlSerializer(applicationData.GetType(), applicationData.GetType().GetNestedTypes());
        MemoryStream memoryStream = new MemoryStream();
        serializer.Serialize(memoryStream, applicationData);

        // Rewinds the stream so XElement.Load reads from the start of what Serialize just wrote.
        memoryStream.Position = 0;

        XElement root = XElement.Load(memoryStream);

        // If the serialized model has no motorPrograms element, the next line throws
        // NullReferenceException, which the general handler below catches.
        XElement motorPrograms = root.Descendants("motorPrograms").FirstOrDefault();

        // Descendants is lazy. It still finds the programs after motorPrograms is detached,
        // because they stay its children until the removal loop runs.
        IEnumerable<XElement> motorProgramsDescendants = motorPrograms.Descendants("motorProgram");

        motorPrograms.Remove();

        string programText = string.Empty;
        // Removal waits for a second loop because removing nodes while the lazy Descendants query
        // is being enumerated would disturb the iteration.
        List<XElement> programsToRemove = new List<XElement>();

        foreach (XElement descendants in motorProgramsDescendants)
        {
          programText += Encryption.EncryptString(descendants.ToString(SaveOptions.DisableFormatting));
          programsToRemove.Add(descendants);
        }

        foreach (XElement xElement in programsToRemove)
        {
          xElement.Remove();
        }

        // Setting Value replaces any remaining child nodes with the encrypted text, and the
        // section is then put back as the root's last child.
        motorPrograms.Value = programText;
        root.Add(motorPrograms);

        File.WriteAllText(filePath, root.ToString());          
      }
      catch (UnauthorizedAccessException ex)
      {
        // Access errors get a message that points the user to the File Paths setting. Both
        // handlers log the full exception first and then pass it as the inner exception to
        // SaveApplicationFileException.
        _appLogger.Error(LogTypes.Jobs, "Application Repository", "Ex msg: " + ex.Message + Environment.NewLine + " Stack:" + ex.StackTrace, ex);
        throw new SaveApplicationFileException("Error while saving application file '" + applicationData.Name + "'.  Either the folder you are trying to save to, or the file is write-protected.  Please verify that Applications / Programs in Settings -> File Paths points to a folder that a program can write to.", ex);
      }
      catch(Exception exception)
      {
        _appLogger.Error(LogTypes.Jobs, "Application Repository", "Ex msg: " + exception.Message + Environment.NewLine + "Stack:" + exception.StackTrace, exception);
        throw new SaveApplicationFileException(
          "Error While Saving Application File" + applicationData.Name,
          exception);
      }
    }

    /// <summary>
    /// Writes the object exactly as XmlSerializer produces it, with no encryption step, and returns
    /// true on success. StreamWriter creates the file or overwrites it.
    /// </summary>
    public bool SaveApplicationData<T>(string filePath, T applicationData)
    {
      try
      {
        var serializer = new XmlSerializer(typeof(T), typeof(T).GetNestedTypes());
        using (StreamWriter sw = new StreamWriter(filePath))
        {
          serializer.Serialize(sw, applicationData);
        }
        return true;
      }
      catch (UnauthorizedAccessException ex)
      {
        _appLogger.Error(LogTypes.Jobs, "Application Repository", "Ex msg: " + ex.Message + Environment.NewLine + " Stack:" + ex.StackTrace, ex);
        throw new SaveApplicationFileException("Error while saving application file '" + filePath + "'.  Either the folder you are trying to save to, or the file is write-protected.  Please verify that Applications / Programs in Settings -> File Paths points to a folder that a program can write to.", ex);
      }
      catch (Exception exception)
      {
        _appLogger.Error(LogTypes.Jobs, "Application Repository", "Ex msg: " + exception.Message + Environment.NewLine + " Stack:" + exception.StackTrace, exception);
        throw new SaveApplicationFileException(
          "Error while saving application file '" + filePath + "'.",
          exception);
      }
    }

    /// <summary>
    /// Changes only the appNotes text of an existing file. If there is no appNotes element, nothing
    /// is written, and more than one makes SingleOrDefault throw. The save goes through
    /// Helper.SaveDocument, which encrypts the programs section again.
    /// </summary>
    public void UpdateApplicationData(string filePath, ApplicationDataModel applicationData)
    {
      XElement applicationElement = GetApplicationElement(filePath);
      if (applicationElement == null)
        throw new SaveProgramException("Error while saving application '" + applicationData.Name + "'.", null);
      var tempApplicationNotesElements = applicationElement.Elements("appNotes").SingleOrDefault();
      if (tempApplicationNotesElements == null)
        return;
      tempApplicationNotesElements.SetValue(applicationData.Notes);
      Helper.SaveDocument(applicationElement, filePath);
    }

    /// <summary>
    /// Decrypts the file through ExtractApplication and deserializes the whole application as T.
    /// The lock keeps two threads from both adding a serializer under the same key.
    /// </summary>
    public T GetApplicationData<T>(string filePath) 
    {
      XmlSerializer serializer;
      lock (_syncObject)
      {
        if (!_serializerCache.ContainsKey(typeof(T)))
        {
          _serializerCache.Add(typeof(T), new XmlSerializer(typeof(T), typeof(T).GetNestedTypes()));
        }
        serializer = _serializerCache[typeof (T)];
      }

      bool outIsEncrypted;

      XElement xmlTree = Helper.ExtractApplication(filePath, out outIsEncrypted);

      using (XmlReader xmlTreeReader = xmlTree.CreateReader())
      {
        return (T)serializer.Deserialize(xmlTreeReader);
      }
    }

    private static XElement GetApplicationElement(string filePath)
    {
      bool outIsEncrypted;
      return Helper.ExtractApplication(filePath, out outIsEncrypted);
    }

    /// <summary>
    /// Sets every program in the file to Deleted and stamps it with the given user and time. It
    /// returns false without writing when the file has no programs, and otherwise saves through
    /// Helper.SaveDocument and returns true. A missing motorPrograms element makes SingleOrDefault
    /// return null, so the next call throws.
    /// </summary>
    public bool MarkApplicationProgramsAsDeleted(
      string applicationfilePath,
      string userName,
      DateTime editedDateTime,
      List<MotorProgramInformation> programs)
    {
      bool outIsEncrypted;
      var applicationElement = Helper.ExtractApplication(applicationfilePath, out outIsEncrypted);
      IEnumerable<XElement> elements = applicationElement.Elements("motorPrograms").SingleOrDefault().Elements("motorProgram");
      if (!elements.Any())
        return false;
      bool flag = false;
      foreach (XElement xcontainer in elements)
      {
        xcontainer.SetElementValue("publicationStatus", MotorProgramPublicationStatus.Deleted.ToString());
        xcontainer.SetElementValue("lastEdited", editedDateTime.ToShortDateString() + " " + editedDateTime.ToString("HH:mm:ss"));
        xcontainer.SetElementValue("editedBy", userName);
        flag = true;
      }
      if (flag)
        Helper.SaveDocument(applicationElement, applicationfilePath);
      return true;
    }

    /// <summary>
    /// Builds the information for one file. An unsupported motor type gives null, and any failure,
    /// including a parse error or a missing file, becomes CorruptedFileException wrapping the
    /// cause. The name is the file name without its extension, e.g. "Pump.MELVAVEL_Application" gives
    /// "Pump", and each program gets a reference back to its application.
    /// </summary>
    public MotorApplicationInformation ReadApplicationInformation(FileInfo applicationFile)
    {
      try
      {
        string applicationFilePath = applicationFile.FullName;
        if (!IsApplicationTypeSupported(applicationFilePath))
          return null;
        bool outIsEncrypted;
        XElement programsElements = Helper.ExtractApplication(applicationFilePath, out outIsEncrypted);
        XmlSerializer serializer = new XmlSerializer(typeof (MotorApplicationInformation),
          typeof (MotorApplicationInformation).GetNestedTypes());
        MotorApplicationInformation result = serializer.Deserialize(programsElements.CreateReader()) as MotorApplicationInformation;
        if (result == null)
          return null;
        result.FilePath = applicationFile.FullName;
        result.Name = applicationFile.Name.Replace(applicationFile.Extension, string.Empty);
        foreach (var program in result.Programs)
        {
          program.Application = result;
        }
        return result;
      }
      catch(Exception e)
      {
        throw new CorruptedFileException("File " + applicationFile.Name + " Corrupted", e);
      }
    }

    /// <summary>
    /// Reads the raw file with XmlDocument before any decryption, so MotorProductType must be a
    /// direct child of the application root on disk. A missing element gives false, even though
    /// ExtractApplication adds one for the readable layout. A non-numeric value makes int.Parse
    /// throw.
    /// </summary>
    private bool IsApplicationTypeSupported(string filename)
    {
      XmlDocument xml = new XmlDocument();
      xml.Load(filename);

      var xmlApplicationType = xml.DocumentElement.SelectSingleNode("/application/MotorProductType");
      if (xmlApplicationType == null) return false;

      // FirstChild is the element's text node. An empty element has no such node, so reading its
      // Value throws.
      string applicationType = xmlApplicationType.FirstChild.Value;
      return _sharedVariableService.RegisteredMotors
        .Select(x => x.TypeIdentifier)
        .ToList()
        .Contains(int.Parse(applicationType));
    }
  }
}
