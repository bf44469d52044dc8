// Stand-in for the TriPlus II utilities library: logging, the resource strings of the calling part,
// and reading method data (XML) from the bytes of a method blob.
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;

namespace Brimerel.TriPlusII.Utilities
{
    /// <summary>Writes to the trace listeners.</summary>
    public static partial class LogUtility
    {
        public static void LogMessage(string message)
        {
            Trace.WriteLine(DateTime.Now.ToString("HH:mm:ss.fff") + " " + message);
        }

        public static void LogError(Exception ex)
        {
            Trace.WriteLine(DateTime.Now.ToString("HH:mm:ss.fff") + " ERROR " + ex);
        }
    }

    /// <summary>Looks a string up in the calling assembly's Properties.Resources.</summary>
    public static partial class ResourceUtility
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetString(string name)
        {
            Assembly caller = Assembly.GetCallingAssembly();
            string text = null;
            try
            {
                text = new ResourceManager(caller.GetName().Name + ".Properties.Resources", caller).GetString(name);
            }
            catch (MissingManifestResourceException ex)
            {
                LogUtility.LogError(ex);
            }
            return text ?? name;
        }
    }

    /// <summary>Method data travels as XML in a method blob.</summary>
    public static partial class MethodUtility
    {
        /// <summary>The object the bytes hold, or null (logged) when they hold no such object.</summary>
        public static T Deserialize<T>(byte[] data) where T : class
        {
            if (data == null)
                return null;
            try
            {
                using (MemoryStream stream = new MemoryStream(data))
                    return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
            }
            catch (InvalidOperationException ex)
            {
                LogUtility.LogError(ex);
                return null;
            }
        }
    }
}
