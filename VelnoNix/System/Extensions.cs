/*
 * Makes a deep copy of an object by writing it with a DataContractSerializer into a memory stream
 * and reading a new instance back. Object references are preserved, so shared and cyclic
 * references survive the copy.
 */
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Runtime.Serialization.Formatters.Binary;

namespace System
{
    public static class Extensions
    {
        public static object IoClone(this object obj)
        {
            DataContractSerializer dcs = new DataContractSerializer(obj.GetType(), null, int.MaxValue, true, true, null);
            MemoryStream memoryStream = new MemoryStream();
            try
            {
                dcs.WriteObject(memoryStream, obj);
            }
            catch (Exception ex)
            {
                // The stream is incomplete, so the original error is passed on.
                Console.WriteLine(ex.Message);
                throw;
            }
            // Rewinds the stream, because writing leaves the position at the end and reading from
            // there would find no data.
            memoryStream.Seek(0, SeekOrigin.Begin);
            object newObject = dcs.ReadObject(memoryStream);
            memoryStream.Close();
            return newObject;
        }
    }
}
