using System.IO;
using System.Linq;
using DorsaTra.Motors.Ensite.Infrastructure.Models;
using Tests.Shared;
using Xunit;

namespace Core.Tests
{
    /// <summary>
    /// The lab editor's Save/Load hex file commands (UserMemory.SaveToMotorolaHexFile into the
    /// save dialog's stream, LoadFromMotorolaHexFile from the opened path): a program's memory saved
    /// as Motorola HEX and loaded into a new memory holds the same bytes.
    /// </summary>
    public class MotorolaHexTests
    {
        [Fact]
        public void MemorySavedAsHexLoadsIntoANewMemoryWithTheSameBytes()
        {
            var memory = new UserMemoryEnsite();
            var length = memory.Map.MemoryMapDefinitions.MetaData.BlockVEELength;
            for (short offset = 0; offset < length; offset++)
            {
                memory.UpdateByteValueAt(offset, (byte)(offset * 7 + 3));
            }
            var file = Path.Combine(Path.GetTempPath(), "core-tests-" + TestFolders.ShortId() + ".mot");

            memory.SaveToMotorolaHexFile(File.Create(file));
            var loaded = new UserMemoryEnsite();
            loaded.LoadFromMotorolaHexFile(file, out var isEmpty);

            Assert.False(isEmpty);
            Assert.Equal(memory.VEE.Take(length), loaded.VEE.Take(length));
        }
    }
}
