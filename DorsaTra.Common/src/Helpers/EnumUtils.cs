/*
 * Enum helpers for display and persistence: a member's [Description] (else its name), its
 * [Display] name and description, the member whose description (or name) matches a text, and the
 * member for a raw numeric value.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Reflection;

namespace DorsaTra.Common.Helpers
{
    public static class EnumUtils<T> where T : struct
    {
        public static string GetDescription(T value)
        {
            var attribute = GetAttribute<DescriptionAttribute>(value);
            return attribute != null ? attribute.Description : value.ToString();
        }

        public static string GetDisplayName(T value)
        {
            var attribute = GetAttribute<DisplayAttribute>(value);
            return attribute?.GetName() ?? value.ToString();
        }

        public static string GetDisplayDescription(T value)
        {
            var attribute = GetAttribute<DisplayAttribute>(value);
            return attribute?.GetDescription() ?? GetDescription(value);
        }

        /// <summary>
        /// The member whose description equals the text; failing that, the member of that name
        /// (ignoring case); failing both, default(T).
        /// </summary>
        public static T FromDescription(string description)
        {
            foreach (T value in GetAllEnumValueList())
            {
                if (GetDescription(value) == description)
                {
                    return value;
                }
            }

            T parsed;
            return Enum.TryParse(description, true, out parsed) ? parsed : default(T);
        }

        public static T GetEnumValue(object value)
        {
            return (T)Enum.ToObject(typeof(T), value);
        }

        public static List<T> GetAllEnumValueList()
        {
            return Enum.GetValues(typeof(T)).Cast<T>().Distinct().ToList();
        }

        public static List<string> GetAllEnumDescriptionList()
        {
            return GetAllEnumValueList().Select(GetDescription).ToList();
        }

        /// <summary>
        /// Several names may share one value; the first of them that carries the attribute
        /// answers for the value.
        /// </summary>
        private static TAttribute GetAttribute<TAttribute>(T value) where TAttribute : Attribute
        {
            foreach (var field in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                if (Equals(field.GetValue(null), value))
                {
                    var attribute = (TAttribute)Attribute.GetCustomAttribute(field, typeof(TAttribute));
                    if (attribute != null)
                    {
                        return attribute;
                    }
                }
            }

            return null;
        }
    }
}
