/*
 * Deep copy of an object through a JSON round trip (public members only).
 */
using Newtonsoft.Json;

namespace DorsaTra.Common.Helpers
{
    public static class ObjectsCloning
    {
        public static T CloneJson<T>(this T source)
        {
            if (ReferenceEquals(source, null))
            {
                return default(T);
            }

            return JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(source));
        }
    }
}
