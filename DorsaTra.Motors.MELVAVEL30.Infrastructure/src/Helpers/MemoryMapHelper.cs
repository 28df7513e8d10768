/*
 * Loads this motor family's user and secondary memory map definitions once, from the file names in
 * Constants, and hands out independent copies of them. The two getters deep-copy the cached maps
 * through a JSON round trip, so a caller can change its copy without touching the shared template
 * or other callers. CreateUserMemory builds a UserMemoryMELVAVEL30, whose constructor calls back into
 * both getters.
 */
using DorsaTra.Common.Helpers;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Motors.MELVAVEL30.Infrastructure.Models.MotorMemory;
using ProgramMemoryMapHelper = DorsaTra.Modules.MotorProgram.Infrastructure.Helpers.MemoryMapHelper;

namespace DorsaTra.Motors.MELVAVEL30.Infrastructure.Helpers
{
  public class MemoryMapHelper
  {
    private static readonly UserMemoryMap<MemoryMapDefinitionBase<MemoryMapDefinitionEntryBase, MemoryMapMetaDataBase>, MemoryMapDefinitionEntryBase, MemoryMapMetaDataBase> UserMemoryMap;
    private static readonly SecondaryMemoryMap<SecondaryMemoryMapDefinitionBase<SecondaryMemoryMapDefinitionEntryBase, SecondaryMemoryMapMetaDataBase>, SecondaryMemoryMapDefinitionEntryBase, SecondaryMemoryMapMetaDataBase> SecondaryMemoryMap;

    /// <summary>
    /// Runs once, before the class is first used. If a definition file fails to load, the type
    /// initializer fails and every later call on this class throws.
    /// </summary>
    static MemoryMapHelper()
    {
      UserMemoryMap = ProgramMemoryMapHelper.GenerateUserMemoryMap(Constants.MOTOR_TYPE_DEFINITION_FILE);
      SecondaryMemoryMap = ProgramMemoryMapHelper.GenerateSecondaryMemoryMap(Constants.MOTOR_TYPE_SECONDARY_DEFINITION_FILE);
    }

    public static UserMemoryMap<MemoryMapDefinitionBase<MemoryMapDefinitionEntryBase, MemoryMapMetaDataBase>, MemoryMapDefinitionEntryBase, MemoryMapMetaDataBase> GetUserMemoryMap()
    {
      return ObjectsCloning.CloneJson(UserMemoryMap);
    }

    public static SecondaryMemoryMap<SecondaryMemoryMapDefinitionBase<SecondaryMemoryMapDefinitionEntryBase, SecondaryMemoryMapMetaDataBase>, SecondaryMemoryMapDefinitionEntryBase, SecondaryMemoryMapMetaDataBase> GetSecondaryMemoryMap()
    {
      return ObjectsCloning.CloneJson(SecondaryMemoryMap);
    }

    /// <summary>
    /// Passing null makes UserMemoryMELVAVEL30 fill in its defaults instead of copying an image.
    /// </summary>
    public static UserMemoryMELVAVEL30 CreateUserMemory()
    {
      return CreateUserMemory(null);
    }

    public static UserMemoryMELVAVEL30 CreateUserMemory(byte[] memoryData)
    {
      return new UserMemoryMELVAVEL30(memoryData);
    }

  }
}
