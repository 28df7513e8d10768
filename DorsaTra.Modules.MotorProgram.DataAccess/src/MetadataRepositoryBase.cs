/*
 * Loads a metadata configuration from an encrypted XML file kept next to the running assembly.
 * Subclasses set MetaDataFileName and override InitiateMetadataConfigurationObject to supply an
 * instance, and the runtime type of that instance decides which type the serializer reads.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Xml.Serialization;

using DorsaTra.Common;
using DorsaTra.Modules.MotorProgram.Infrastructure.Exceptions;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.DataAcccess;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.Models;

namespace DorsaTra.Modules.MotorProgram.DataAccess
{
  public class MetadataRepositoryBase : IMetadataRepository
  {
    protected string MetaDataFileName { get; set; }

    private static readonly ConcurrentDictionary<Type, XmlSerializer> Serializers = new ConcurrentDictionary<Type, XmlSerializer>();

    /// <summary>
    /// The base method returns null, so GetMetadata fails and reports CorruptedMetadataException
    /// unless a subclass overrides it.
    /// </summary>
    protected virtual IMetadataConfiguration InitiateMetadataConfigurationObject()
    {
      return null;
    }

    public IMetadataConfiguration GetMetadata()
    {
      try
      {
        // An unset file name and a missing file both end up as MotorProgramException. Any other
        // failure, including a decryption or parse error, becomes CorruptedMetadataException.
        if (string.IsNullOrEmpty(MetaDataFileName))throw new FileNotFoundException("File Name not assigned");

        string filePath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), MetaDataFileName);
        var objMetadataInstance = InitiateMetadataConfigurationObject();
        var serializer = Serializers.GetOrAdd(objMetadataInstance.GetType(), t => new XmlSerializer(t, t.GetNestedTypes()));

        // The file is opened read-only with shared read access, so other readers are not blocked,
        // and PKCS7 padding is requested for decryption.
        using (var fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read))
        using (Stream decryptedStream = Encryption.DecryptStream(fileStream, PaddingMode.PKCS7))
        {
          objMetadataInstance = (IMetadataConfiguration) serializer.Deserialize(decryptedStream);
        }

        return objMetadataInstance;

      }
      catch (FileNotFoundException ex)
      {
        throw new MotorProgramException("File Not Found", ex);
      }
      catch (Exception ex)
      {
        throw new CorruptedMetadataException("Can't load metadata", ex);
      }
    }
  }
}
