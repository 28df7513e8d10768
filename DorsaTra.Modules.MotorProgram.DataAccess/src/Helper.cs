/*
 * Shared XML routines for the repositories, which get the settings service once from the service
 * locator. ExtractApplication reads a file in either of two layouts. In one, the motorProgram
 * elements are readable and are returned as they are, with MotorProductType added when it is
 * missing. In the other, motorPrograms holds encrypted text that is decrypted back into elements.
 * SaveDocument does the reverse, turning the programs into one encrypted string before writing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Linq;
using System.Xml.Linq;
using System.Xml.Serialization;

using MELVAVEL.Shared.ApplicationSettings.Base;
using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;

using DorsaTra.Common;
using Microsoft.Practices.ServiceLocation;

namespace DorsaTra.Modules.MotorProgram.DataAccess
{
  internal static class Helper
  {
    private static readonly IApplicationSettingsServiceBase _applicationSettingService;

    /// <summary>
    /// The static constructor runs on first use, so ServiceLocator.Current must be set up before
    /// any Helper member is touched, or a TypeInitializationException follows.
    /// </summary>
    static Helper()
    {
      _applicationSettingService = ServiceLocator.Current.GetInstance<IApplicationSettingsServiceBase>();
    }

    public static IEnumerable<XElement> GetApplicationMotorProgramElements(XContainer applicationXml)
    {
      XElement xelement = Helper.GetApplicationProgramsElement(applicationXml);
      // Returns null, not an empty sequence, when the root has no motorPrograms child. More than
      // one such child throws.
      return xelement?.Elements("motorProgram");
    }

    private static XElement GetApplicationProgramsElement(XContainer applicationXml)
    {
      return applicationXml.Elements("motorPrograms").SingleOrDefault();
    }

    public static void UpdateModifiedFields(XElement programXml, string userName, DateTime dateTime)
    {
      programXml.SetElementValue("lastEdited", dateTime.ToShortDateString() + " " + dateTime.ToString("HH:mm:ss"));
      programXml.SetElementValue("editedBy", userName);
    }

    public static string GetFullApplicationFilePath(string applicationName)
    {
      // DirectoryInfo turns a relative configured folder into an absolute path based on the
      // current working directory.
      return Path.Combine(new DirectoryInfo(_applicationSettingService.FilePaths.ApplicationPath).FullName, applicationName + ".MELVAVEL_Application");
    }

    public static XElement ExtractApplication(string filePath, out bool isEncrypted)
    {
      using (StreamReader sr = new StreamReader(filePath))
      {
        isEncrypted = false;
        string contents = sr.ReadToEnd();

        // The readable layout is detected by a substring test on the raw text: both an opening
        // motorProgram tag and a publicationStatus tag must appear.
        if (contents.Contains("<motorProgram") && contents.Contains("<publicationStatus>"))
        {
          var application = XElement.Parse(contents);
          XmlDocument applicationDocument = new XmlDocument();
          applicationDocument.LoadXml(application.ToString());
          if (applicationDocument.DocumentElement.SelectSingleNode("MotorProductType") == null)
          {
            XmlElement motorProductType = applicationDocument.CreateElement("MotorProductType");
            // MotorProductType is added with the value 7 in the returned tree only, and the file
            // on disk is left unchanged.
            motorProductType.InnerText = "7";
            applicationDocument.DocumentElement.AppendChild(motorProductType);
            application = XElement.Parse(applicationDocument.OuterXml);
          }
          return application;
        }

        XElement applicationxml = XElement.Parse(contents);

        var motorPrograms = applicationxml.Descendants("motorPrograms").FirstOrDefault();

        XmlDocument xmlDocumentApplication = new XmlDocument() {InnerXml = applicationxml.ToString()};

        // An empty motorPrograms value means there are no programs, so nothing is decrypted and
        // isEncrypted stays false. A file without motorPrograms throws here. Assigning InnerXml
        // parses the decrypted text into child elements.
        if (!string.IsNullOrEmpty(motorPrograms.Value))
        {
          xmlDocumentApplication.SelectSingleNode("application/motorPrograms").InnerXml =
            Encryption.DecryptString(motorPrograms.Value);

          isEncrypted = true;
        }

        var resultApplication = XElement.Parse(xmlDocumentApplication.InnerXml);

        return resultApplication;
      }
    }

    /// <summary>
    /// Moves the programs out, encrypts their joined markup once and stores the result as the
    /// motorPrograms text, which ExtractApplication later decrypts. With no programs the value
    /// stays empty, and ExtractApplication reads that as an empty section.
    /// </summary>
    public static void SaveDocument(XElement element, string fileName)
    {
      XElement motorPrograms = element.Descendants("motorPrograms").FirstOrDefault();

      IEnumerable<XElement> motorProgramsDescendants = motorPrograms.Descendants("motorProgram");

      motorPrograms.Remove();

      string programText = string.Empty;
      List<XElement> programsToRemove = new List<XElement>();

      foreach (XElement descendants in motorProgramsDescendants)
      {
        programText += descendants.ToString();
        programsToRemove.Add(descendants);
      }

      if (!String.IsNullOrEmpty(programText))
      {
        programText = Encryption.EncryptString(programText);
      }

      foreach (XElement xElement in programsToRemove)
      {
        xElement.Remove();
      }

      motorPrograms.Value = programText;
      element.Add(motorPrograms);

      File.WriteAllText(fileName, element.ToString());
    }
  }
}
