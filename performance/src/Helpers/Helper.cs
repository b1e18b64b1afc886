using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace performance.Helpers
{
    public static partial class Helper
    {
        /// <summary>
        /// True for an absolute http or https address.
        /// </summary>
        public static bool IsUrlValid(string url)
        {
            return Uri.TryCreate(url, UriKind.Absolute, out Uri uri)
                && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps);
        }

        /// <summary>
        /// Each property's name with its value on the source object.
        /// </summary>
        public static IDictionary<string, object> AsDictionary(this IEnumerable<PropertyInfo> properties, object source)
        {
            return properties.Where(p => p.GetIndexParameters().Length == 0)
                .ToDictionary(p => p.Name, p => p.GetValue(source));
        }
    }
}
