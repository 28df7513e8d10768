/*
 * Builds EnduraProII user memory images on the Ensite memory maps; the nine-speed layout also gets
 * the licence-dependent feature-set defaults, as for Ensite.
 */
using DorsaTra.Motors.Ensite.Infrastructure.Models;
using DorsaTra.Motors.EnduraProII.Infrastructure.Models;
using EnsiteMemoryMapHelper = DorsaTra.Motors.Ensite.Infrastructure.Helpers.MemoryMapHelper;

namespace DorsaTra.Motors.EnduraProII.Infrastructure.Helpers
{
    public class MemoryMapHelper
    {
        public static UserMemoryEnduraProII CreateUserMemory()
        {
            return CreateUserMemory(null);
        }

        public static UserMemoryEnduraProII CreateUserMemory(byte[] memoryData)
        {
            return new UserMemoryEnduraProII(memoryData);
        }

        public static UserMemoryEnduraProII CreateUserMemory(byte[] memoryData, MaxDiscreteSpeeds maxDiscreteSpeeds)
        {
            var result = new UserMemoryEnduraProII(memoryData, maxDiscreteSpeeds == MaxDiscreteSpeeds.NineSpeeds);
            EnsiteMemoryMapHelper.UpdateAdditionalSpeedParameterByLicense(result, maxDiscreteSpeeds);
            return result;
        }
    }
}
