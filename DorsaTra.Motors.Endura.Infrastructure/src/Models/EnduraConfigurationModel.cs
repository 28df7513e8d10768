/*
 * Builds the XML-serialized configuration for this motor type and ties it to a main-chip user
 * memory object. Construction either creates fresh default memory and stamps it with the model's
 * Guid, or adopts the given memory and takes its Guid, so model and memory share one identifier.
 * The low-speed flag is kept as text, and it reaches the memory only when the text parses as a
 * boolean.
 */
using DorsaTra.Common;
using DorsaTra.Modules.MotorProgram.Infrastructure.Helpers;
using DorsaTra.Motors.EnduraBase.Infrastructure.Models;
using DorsaTra.Motors.Endura.Infrastructure.Helpers;
using DorsaTra.Motors.Endura.Infrastructure.Models.MotorMemory;
using DorsaTra.Shared.Licensing;
using System;
using System.Text;
using System.Xml.Serialization;

namespace DorsaTra.Motors.Endura.Infrastructure.Models
{
    [Serializable]
    [XmlRoot("motorProgram")]
    public class EnduraConfigurationModel : EnduraConfigurationModelBase
    {
        public EnduraConfigurationModel()
            : this(null)
        {
        }

        /// <summary>
        /// Defaults to the Base64 of the UTF-8 text for true when the license allows internal use
        /// or lower speed, and to that of false otherwise.
        /// </summary>
        private string _lowSpeedLimit = LicenseProvider.IsInternalUse || LicenseProvider.IsLowerSpeedSupported(ProductTypes.Endura)
            ? Convert.ToBase64String(Encoding.UTF8.GetBytes(true.ToString()))
            : Convert.ToBase64String(Encoding.UTF8.GetBytes(false.ToString()));

        public EnduraConfigurationModel(UserMemoryEndura userMemory)
            :base()
        {
            Initialize();
            if (userMemory == null)
            {
                UserMemory = Helpers.MemoryMapHelper.CreateUserMemory();
                UserMemory.GUID_EE = Guid;
            }
            else
            {
                UserMemory = userMemory;
                Guid = userMemory.GUID_EE;
            }
        }

        [SecuredValue]
        [XmlElement(ElementName = "lsFlag")]
        public string LowSpeedLimit 
        { 
            get { return _lowSpeedLimit; }
            set 
            { 
                _lowSpeedLimit = value;
                // The value is always stored, but only text that bool.TryParse accepts is
                // forwarded to the memory.
                if (UserMemory != null && bool.TryParse(value, out bool flag))
                {
                    UserMemory.LowSpeedLimitFlag(flag);
                }
            }
        }

        [XmlIgnore]
        public new UserMemoryEndura UserMemory { get { return base.UserMemory as UserMemoryEndura; } set { base.UserMemory = value; } }
    }
}
