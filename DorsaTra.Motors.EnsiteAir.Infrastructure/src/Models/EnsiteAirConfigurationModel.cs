/*
 * Program configuration of the EnsiteAir motor: the Ensite configuration over an EnsiteAir user
 * memory image.
 */
using System;
using System.Xml.Serialization;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
using DorsaTra.Motors.Ensite.Infrastructure.Models;
using DorsaTra.Motors.EnsiteAir.Infrastructure.Helpers;

namespace DorsaTra.Motors.EnsiteAir.Infrastructure.Models
{
    [Serializable]
    [XmlRoot("motorProgram")]
    public class EnsiteAirConfigurationModel : EnsiteConfigurationModel
    {
        public EnsiteAirConfigurationModel() : this(null, MaxDiscreteSpeeds.FiveSpeeds)
        {
        }

        public EnsiteAirConfigurationModel(MaxDiscreteSpeeds maxDiscreteSpeeds) : this(null, maxDiscreteSpeeds)
        {
        }

        /// <summary>
        /// With no memory, a new EnsiteAir image for the requested speed count takes the model's Guid.
        /// </summary>
        public EnsiteAirConfigurationModel(UserMemoryEnsiteAir userMemory, MaxDiscreteSpeeds maxDiscreteSpeeds = MaxDiscreteSpeeds.FiveSpeeds)
            : base(userMemory, maxDiscreteSpeeds)
        {
            if (userMemory == null)
            {
                UserMemory = MemoryMapHelper.CreateUserMemory(null, maxDiscreteSpeeds);
                UserMemory.GUID_EE = Guid;
                // As in the Ensite model, the taps the image pulled in go: XML adds a saved program's own.
                Taps = new MotorTapsModel();
            }
        }
    }
}
