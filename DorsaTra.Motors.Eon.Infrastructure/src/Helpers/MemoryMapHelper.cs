/*
 * Loads the Eon user and secondary memory map definitions once per process and hands out copies of
 * them. The static constructor runs before the first use of any member, reads both definition
 * files and stores the maps in two read-only static fields. The getters then return CloneJson
 * results rather than the stored objects. CreateUserMemory builds a UserMemoryEon, whose
 * constructor calls back into GetUserMemoryMap and GetSecondaryMemoryMap.
 */
using DorsaTra.Common.Helpers;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Motors.Eon.Infrastructure.Models.MotorMemory;

namespace DorsaTra.Motors.Eon.Infrastructure.Helpers
{
    /// <summary>
    /// Class handling memory map services.
    /// </summary>
    public class MemoryMapHelper
    {        
        /// <summary>
        /// The user memory map
        /// </summary>
        private static readonly UserMemoryMap<MemoryMapDefinitionBase<MemoryMapDefinitionEntryBase, MemoryMapMetaDataBase>,
            MemoryMapDefinitionEntryBase, MemoryMapMetaDataBase> UserMemoryMap;

        /// <summary>
        /// The secondary memory map
        /// </summary>
        private static readonly
            SecondaryMemoryMap<SecondaryMemoryMapDefinitionBase<SecondaryMemoryMapDefinitionEntryBase, SecondaryMemoryMapMetaDataBase>, SecondaryMemoryMapDefinitionEntryBase, SecondaryMemoryMapMetaDataBase>
            SecondaryMemoryMap;

        /// <summary>
        /// Initializes the <see cref="MemoryMapHelper"/> class.
        /// </summary>
        static MemoryMapHelper()
        {
            UserMemoryMap = new UserMemoryMap<MemoryMapDefinitionBase<MemoryMapDefinitionEntryBase, MemoryMapMetaDataBase>,
                MemoryMapDefinitionEntryBase, MemoryMapMetaDataBase>
            {
                MemoryMapDefinitions = new MemoryMapDefinitionBase<MemoryMapDefinitionEntryBase, MemoryMapMetaDataBase>
                {
                    Entries = new System.Collections.Generic.List<MemoryMapDefinitionEntryBase>()
                }
            };
            
            // The file is read into a map typed with the concrete Eon entry and metadata classes,
            // and its contents are then moved into the base-typed static map. Each entry keeps its
            // runtime type.
            var temporarlyUserMemoryMap = new UserMemoryMap<MemoryMapDefinition, MemoryMapDefinitionEntry, MemoryMapMetaData>();
            // If either Initialize call throws, the type initializer fails, and every later use of
            // this class throws TypeInitializationException.
            temporarlyUserMemoryMap.Initialize("vEE5P0Def.bin1");
            foreach (var item in temporarlyUserMemoryMap.MemoryMapDefinitions.Entries)
            {
                UserMemoryMap.MemoryMapDefinitions.Entries.Add(item);
            }
            // UserMemoryEon reads MemoryMapType and BlockVEEBegin from this metadata, so it must
            // be carried over along with the entries.
            UserMemoryMap.MemoryMapDefinitions.MetaData = temporarlyUserMemoryMap.MemoryMapDefinitions.MetaData;
            SecondaryMemoryMap = new SecondaryMemoryMap<SecondaryMemoryMapDefinitionBase<SecondaryMemoryMapDefinitionEntryBase, SecondaryMemoryMapMetaDataBase>,
                SecondaryMemoryMapDefinitionEntryBase, SecondaryMemoryMapMetaDataBase>();
            SecondaryMemoryMap.Initialize("sEE_Type1_Def.bin1");
        }

        /// <summary>
        /// Gets the user memory map.
        /// </summary>
        /// <returns></returns>
        public static UserMemoryMap<MemoryMapDefinitionBase<MemoryMapDefinitionEntryBase, MemoryMapMetaDataBase>,
            MemoryMapDefinitionEntryBase, MemoryMapMetaDataBase> GetUserMemoryMap()
        {
            // Returns the CloneJson result instead of the static field, so the stored map object
            // itself is never handed to a caller.
            return ObjectsCloning.CloneJson(UserMemoryMap);
        }        

        /// <summary>
        /// Gets the secondary memory map.
        /// </summary>
        /// <returns></returns>
        public static SecondaryMemoryMap<SecondaryMemoryMapDefinitionBase<SecondaryMemoryMapDefinitionEntryBase, SecondaryMemoryMapMetaDataBase>,
            SecondaryMemoryMapDefinitionEntryBase, SecondaryMemoryMapMetaDataBase> GetSecondaryMemoryMap()
        {
            return ObjectsCloning.CloneJson(SecondaryMemoryMap);
        }

        public static UserMemoryEon CreateUserMemory()
        {
            // A null image makes the UserMemoryEon constructor load defaults instead of copying
            // data.
            return CreateUserMemory(null);
        }
        /// <summary>
        /// Creates the user memory.
        /// </summary>
        /// <param name="memoryData">The memory data.</param>
        /// <returns></returns>
        public static UserMemoryEon CreateUserMemory(byte[] memoryData)
        {
            return new UserMemoryEon(memoryData);
        }
    }
}
