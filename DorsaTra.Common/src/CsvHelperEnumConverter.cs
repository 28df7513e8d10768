/*
 * Fixes enum type T into a parameterless CsvHelper converter for use by type.
 */
using CsvHelper.Configuration;
using CsvHelper.TypeConversion;

namespace DorsaTra.Common
{
    public class CsvHelperEnumConverter<T> : EnumConverter where T : struct
    {
        public CsvHelperEnumConverter()
            : base(typeof(T))
        {
        }
    }
}
