using DorsaTra.Common;
using System;
using System.Linq;
using System.Reflection;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace DorsaTra.Modules.MotorProgram.Infrastructure.Helpers
{
    public class Encryption
    {
        public static string Encode(string plainText)
        {
            return plainText == null ? null : Convert.ToBase64String(Encoding.UTF8.GetBytes(plainText));
        }

        public static string Decode(string encodedText)
        {
            try
            {
                //to avoid these boolen values converted in Base64 string
                if (encodedText.Equals("true", StringComparison.CurrentCultureIgnoreCase) ||
                    encodedText.Equals("false"))
                {
                    return encodedText;
                }
                return !encodedText.IsBase64String() ? encodedText : Encoding.UTF8.GetString(Convert.FromBase64String(encodedText));
            }
            catch (Exception)
            {
                return encodedText;
            }
        }

        public static void Encode<T>(T plainObject)
        {
            EncodeDecodeObject(plainObject);
        }

        public static void Decode<T>(T encodedObject)
        {
            EncodeDecodeObject(encodedObject, false);
        }

        public static void Decode<T>(T encodedObject,string schemaVer)
        {
            EncodeDecodeObject(encodedObject,schemaVer, false);
        }

        /// <summary>
        /// Recursively encryption/decryption of to ba marked with SecuredValue and NotSecuredValue attributes
        /// </summary>
        private static void EncodeDecodeObject(object typeObject, bool encode = true)
        {
            EncodeDecodeObject(typeObject, null,encode);
        }

        /// <summary>
        /// Recursively encryption/decryption of to ba marked with SecuredValue and NotSecuredValue attributes
        /// </summary>
        private static void EncodeDecodeObject(object typeObject,string schemaVer, bool encode = true)
        {
            if (typeObject == null)
            {
                return;
            }
            int.TryParse(schemaVer, out int schemaVerNum);
            // Get Properties of Type
            var properties = typeObject.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public);
            var securedProperties = properties.Where(x => x.GetCustomAttributes(typeof(SecuredValueAttribute), true).Length > 0).ToList();
            var notSecuredForHigherSchemaVerProperties = properties.Where(x => x.GetCustomAttributes(typeof(NotSecuredHigherSchemasAttribute), true).Length > 0).ToList();
            // Get properties marked as [SecuredValue]
            foreach (var property in securedProperties.Union(notSecuredForHigherSchemaVerProperties))
            {
                // if string => encode/decode
                if (property.PropertyType == typeof(String) || property.PropertyType == typeof(string))
                {
                   
                    // if property is marked as [SecuredValue]
                    if (property.GetCustomAttributes(typeof(SecuredValueAttribute), true).Length > 0)
                    {
                        // if property is publicly writable (used to also check if it is readonly)
                        if (property.CanWrite && property.GetSetMethod(true).IsPublic && property.GetSetMethod(true) != null)
                        {
                            // get current value
                            var oValue = property.GetValue(typeObject);
                            var currentValue = oValue == null ? string.Empty : Convert.ToString(oValue);
                            // encode or decode
                            if (encode)
                            {
                                property.SetValue(typeObject, Encode(currentValue));
                            }
                            else
                            {
                                if (property.GetCustomAttributes(typeof(NotSecuredHigherSchemasAttribute), true).Length > 0) //To avoid validate or license error while loading earlier files with hight schema version
                                {
                                    property.SetValue(typeObject, (schemaVerNum >= 30 ) ? currentValue : Decode(currentValue));
                                }
                                else
                                {
                                    property.SetValue(typeObject, (schemaVerNum >= 7 && schemaVerNum < 30) ? Decode(currentValue) : currentValue);
                                }
                                    
                            }
                        }
                    }
                }
                else
                {
                    // If it is not a primitive type
                    // if it is not primitive
                    if (property.PropertyType.IsPrimitive == false)
                    {
                        // if it is an enumeration then traverse through its members
                        if (property.PropertyType.GetInterfaces().Contains(typeof(IEnumerable)))
                        {
                            if (property.GetValue(typeObject, null) != null)
                            {
                                foreach (object iValue in (IEnumerable)property.GetValue(typeObject, null))
                                {
                                    EncodeDecodeObject(iValue, schemaVer,encode);
                                }
                            }
                        }
                        else if (!string.Equals(property.PropertyType.Module.ScopeName,
                            // if it is an object then encode/decode that object
                            "CommonLanguageRuntimeLibrary", StringComparison.CurrentCultureIgnoreCase)
                            && property.GetCustomAttributes(typeof(NotSecuredValueAttribute), true).Length <= 0)
                        {
                            EncodeDecodeObject(property.GetValue(typeObject),schemaVer, encode);
                        }
                    }
                }
            }
        }
    }
}
