/*
 * Program configuration of the EnduraProII460 motor: the EnsiteAir460 configuration over an
 * EnduraProII460 user memory image.
 */
using System;
using System.Xml.Serialization;
using DorsaTra.Motors.Ensite.Infrastructure.Models;
using DorsaTra.Motors.EnsiteAir460.Infrastructure.Models;
using DorsaTra.Motors.EnduraProII460.Infrastructure.Helpers;

namespace DorsaTra.Motors.EnduraProII460.Infrastructure.Models
{
    [Serializable]
    [XmlRoot("motorProgram")]
    public class EnduraProII460ConfigurationModel : EnsiteAir460ConfigurationModel
    {
        public EnduraProII460ConfigurationModel() : this(null, MaxDiscreteSpeeds.FiveSpeeds)
        {
        }

        public EnduraProII460ConfigurationModel(MaxDiscreteSpeeds maxDiscreteSpeeds) : this(null, maxDiscreteSpeeds)
        {
        }

        /// <summary>
        /// With no memory, a new EnduraProII460 image for the requested speed count takes the model's Guid.
        /// </summary>
        public EnduraProII460ConfigurationModel(UserMemoryEnduraProII460 userMemory, MaxDiscreteSpeeds maxDiscreteSpeeds = MaxDiscreteSpeeds.FiveSpeeds)
            : base(userMemory, maxDiscreteSpeeds)
        {
            if (userMemory == null)
            {
                UserMemory = MemoryMapHelper.CreateUserMemory(null, maxDiscreteSpeeds);
                UserMemory.GUID_EE = Guid;
            }
        }
    }
}
