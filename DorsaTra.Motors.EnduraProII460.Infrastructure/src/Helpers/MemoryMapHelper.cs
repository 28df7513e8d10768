/*
 * Builds EnduraProII460 user memory images on the EnsiteAir460 memory maps.
 */
using DorsaTra.Motors.Ensite.Infrastructure.Models;
using DorsaTra.Motors.EnduraProII460.Infrastructure.Models;

namespace DorsaTra.Motors.EnduraProII460.Infrastructure.Helpers
{
    public class MemoryMapHelper
    {
        public static UserMemoryEnduraProII460 CreateUserMemory()
        {
            // Passes null memory data and leaves the image's content to the constructor.
            return CreateUserMemory(null);
        }

        public static UserMemoryEnduraProII460 CreateUserMemory(byte[] memoryData)
        {
            // Always builds the layout without additional speeds.
            return new UserMemoryEnduraProII460(memoryData);
        }

        public static UserMemoryEnduraProII460 CreateUserMemory(byte[] memoryData, MaxDiscreteSpeeds maxDiscreteSpeeds)
        {
            // Only NineSpeeds turns on the additional speeds, and any other value gives the
            // standard layout. No licence-based defaults are applied here, so the image keeps what
            // its constructor sets.
            return new UserMemoryEnduraProII460(memoryData, maxDiscreteSpeeds == MaxDiscreteSpeeds.NineSpeeds);
        }
    }
}
