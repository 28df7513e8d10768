/*
 * One enum member for lists and drop-downs: the value, its name and its description.
 */
using System.Collections.Generic;
using System.Linq;

namespace DorsaTra.Common.Helpers
{
    public class EnumItem<T> where T : struct
    {
        public T EnumValue { get; set; }
        public string Value { get; set; }
        public string Description { get; set; }

        public static List<EnumItem<T>> ToList()
        {
            return EnumUtils<T>.GetAllEnumValueList()
                .Select(value => new EnumItem<T>
                {
                    EnumValue = value,
                    Value = value.ToString(),
                    Description = EnumUtils<T>.GetDescription(value)
                })
                .ToList();
        }
    }
}
