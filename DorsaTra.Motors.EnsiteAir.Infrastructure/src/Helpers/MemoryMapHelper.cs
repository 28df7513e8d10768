/*
 * Builds EnsiteAir user memory images on the Ensite memory maps; the nine-speed layout also gets
 * the licence-dependent feature-set defaults, as for Ensite.
 */
using DorsaTra.Motors.Ensite.Infrastructure.Models;
using DorsaTra.Motors.EnsiteAir.Infrastructure.Models;
using EnsiteMemoryMapHelper = DorsaTra.Motors.Ensite.Infrastructure.Helpers.MemoryMapHelper;

namespace DorsaTra.Motors.EnsiteAir.Infrastructure.Helpers
{
    public class MemoryMapHelper
    {
        public static UserMemoryEnsiteAir CreateUserMemory()
        {
            return CreateUserMemory(null);
        }

        public static UserMemoryEnsiteAir CreateUserMemory(byte[] memoryData)
        {
            return new UserMemoryEnsiteAir(memoryData);
        }

        public static UserMemoryEnsiteAir CreateUserMemory(byte[] memoryData, MaxDiscreteSpeeds maxDiscreteSpeeds)
        {
            var result = new UserMemoryEnsiteAir(memoryData, maxDiscreteSpeeds == MaxDiscreteSpeeds.NineSpeeds);
            EnsiteMemoryMapHelper.UpdateAdditionalSpeedParameterByLicense(result, maxDiscreteSpeeds);
            return result;
        }
    }
}
