/*
 * Reads an attribute (e.g. FriendlyName) of an enum member, and a member's Description text (its
 * name where it has none).
 */
using System;
using System.ComponentModel;
using System.Reflection;

namespace DorsaTra.Common
{
    public static class EnumExtensions
    {
        public static TAttribute GetAttribute<TAttribute>(this Enum value) where TAttribute : Attribute
        {
            foreach (var field in value.GetType().GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                if (Equals(field.GetValue(null), value))
                {
                    var attribute = field.GetCustomAttribute<TAttribute>();
                    if (attribute != null)
                    {
                        return attribute;
                    }
                }
            }

            return null;
        }

        public static string GetDescription(this Enum value)
        {
            return value.GetAttribute<DescriptionAttribute>()?.Description ?? value.ToString();
        }
    }
}
