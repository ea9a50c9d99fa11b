/*
 * Converts objects to and from data contract XML held in memory streams, and turns an assembly
 * into a byte array through binary serialization. ObjectToMemoryStream returns its stream
 * positioned at the end, and MemoryStreamToObject rewinds before reading, so the output of one can
 * be passed straight to the other.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Runtime.Serialization;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using System.Collections;

namespace WelroNex.WPF.Gui.BindingEditorComponent
{
    public static class BindingEditorUtils
    {
        #region Assembly serialization.

        // Used to pass additional parameter.
        // Modify the maximum buffer size..
        public static MemoryStream ObjectToMemoryStream<T>(T obj)
        {
            // Allows up to Int32.MaxValue objects in the graph and preserves object references, so
            // shared or cyclic references survive; the reader below uses the same settings.
            DataContractSerializer bf = new DataContractSerializer(typeof(T), null, Int32.MaxValue, false, true, null);
            MemoryStream ms = new MemoryStream();
            bf.WriteObject(ms, obj);
            return ms;
        }
        // Modify the maximum buffer size/
        public static T MemoryStreamToObject<T>(MemoryStream ms)
        {
            DataContractSerializer bf = new DataContractSerializer(typeof(T), null, Int32.MaxValue, false, true, null);
            // Rewinding lets a freshly written stream be read without the caller resetting its
            // position.
            ms.Seek(0, SeekOrigin.Begin);
            return (T)bf.ReadObject(ms);
        }

        public static byte[] AssemblyToByteArray(Assembly assembly)
        {
            MemoryStream fs = new MemoryStream();

            BinaryFormatter formatter = new BinaryFormatter();
            formatter.Serialize(fs, assembly);

            return fs.ToArray();
        }

        #endregion

        /// <summary>
        /// A image cache
        /// </summary>
        static Hashtable imageCache = new Hashtable();
    }

}
