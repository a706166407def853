// Stand-in for the author's WUtilitiesV01 utility library: the helpers that the capture-card
// program calls.
using System;
using System.IO;
using System.Reflection;

namespace WUtilitiesV01.Helper
{
    public static class StringHelper
    {
        public static string ExtJoin(this string[] values, string separator) => string.Join(separator, values);

        public static string ExtToStr(this DateTime time) => time.ToString("yyyy-MM-dd HH:mm:ss");
    }

    public static class ReflectionHelper
    {
        /// <summary>
        /// The public instance properties of the type.
        /// </summary>
        public static PropertyInfo[] PropertyInfos(Type type) => type.GetProperties(BindingFlags.Public | BindingFlags.Instance);
    }

    public static class IOHelper
    {
        public static class FileHelper
        {
            /// <summary>
            /// True while another process holds the file open, so that it can't be opened alone.
            /// </summary>
            public static bool IsUsing(string path)
            {
                try
                {
                    using (new FileStream(path, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
                        return false;
                }
                catch (IOException)
                {
                    return true;
                }
            }
        }
    }
}
