/*
 * Program configuration of the EnduraProII motor: the Ensite configuration over an EnduraProII user
 * memory image.
 */
using System;
using System.Xml.Serialization;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
using DorsaTra.Motors.Ensite.Infrastructure.Models;
using DorsaTra.Motors.EnduraProII.Infrastructure.Helpers;

namespace DorsaTra.Motors.EnduraProII.Infrastructure.Models
{
    [Serializable]
    [XmlRoot("motorProgram")]
    public class EnduraProIIConfigurationModel : EnsiteConfigurationModel
    {
        public EnduraProIIConfigurationModel() : this(null, MaxDiscreteSpeeds.FiveSpeeds)
        {
        }

        public EnduraProIIConfigurationModel(MaxDiscreteSpeeds maxDiscreteSpeeds) : this(null, maxDiscreteSpeeds)
        {
        }

        /// <summary>
        /// With no memory, a new EnduraProII image for the requested speed count takes the model's Guid.
        /// </summary>
        public EnduraProIIConfigurationModel(UserMemoryEnduraProII userMemory, MaxDiscreteSpeeds maxDiscreteSpeeds = MaxDiscreteSpeeds.FiveSpeeds)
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
