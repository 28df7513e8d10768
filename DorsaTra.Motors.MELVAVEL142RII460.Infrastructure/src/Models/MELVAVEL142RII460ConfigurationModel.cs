/*
 * Serialized saved-program model for this motor that pairs a Guid with a user memory image and
 * records whether five or nine speeds apply. All constructors funnel into the memory-taking one,
 * which either builds fresh default memory through MemoryMapHelper or adopts loaded memory and
 * infers the speed limit from it.
 */
using System.Xml.Serialization;
using DorsaTra.Motors.Ensite.Infrastructure.Models;
using DorsaTra.Motors.MELVAVEL142RII460.Infrastructure.Helpers;
using DorsaTra.Motors.Outdoor460.Infrastructure.Models;

namespace DorsaTra.Motors.MELVAVEL142RII460.Infrastructure.Models
{
    [System.Serializable]
    [XmlRoot(ElementName = "motorProgram")]
    public class MELVAVEL142RII460ConfigurationModel : Outdoor460ConfigurationModel
    {
        public MELVAVEL142RII460ConfigurationModel()
            : this(null, MaxDiscreteSpeeds.Max5Speeds)
        {
        }

        public MELVAVEL142RII460ConfigurationModel(MaxDiscreteSpeeds maxDiscreteSpeeds)
            : this(null, maxDiscreteSpeeds)
        {
        }

        /// <summary>
        /// With no memory, the requested speed limit wins; with memory, the argument is ignored and
        /// the limit is read from the memory itself. Either way Guid and UserMemory.GUID_EE end up
        /// equal.
        /// </summary>
        public MELVAVEL142RII460ConfigurationModel(UserMemoryMELVAVEL142RII460 userMemory, MaxDiscreteSpeeds maxDiscreteSpeeds = MaxDiscreteSpeeds.Max5Speeds)
        {
            Initialize();

            if (userMemory == null)
            {
                MaxDiscreteSpeedsSupported = maxDiscreteSpeeds;
                UserMemory = MemoryMapHelper.CreateUserMemory(maxDiscreteSpeeds);
                UserMemory.GUID_EE = Guid;

                return;
            }

            // Nine speeds need both the flag and more taps than Max5Speeds' numeric value; a
            // flagged memory whose tap count equals that value still counts as five-speed.
            if (userMemory.SupportingAdditionalSpeeds && userMemory.NumOfTaps > (byte)MaxDiscreteSpeeds.Max5Speeds)
            {
                MaxDiscreteSpeedsSupported = MaxDiscreteSpeeds.Max9Speeds;
            }
            else
            {
                MaxDiscreteSpeedsSupported = MaxDiscreteSpeeds.Max5Speeds;
            }

            UserMemory = userMemory;
            Guid = userMemory.GUID_EE;
        }

        /// <summary>
        /// Hides the base property with the model-specific type; the getter yields null if the base
        /// holds some other memory type.
        /// </summary>
        [XmlIgnore]
        public new UserMemoryMELVAVEL142RII460 UserMemory  
        {
            get { return base.UserMemory as UserMemoryMELVAVEL142RII460; }
            set { base.UserMemory = value; }
        }
    }
}
