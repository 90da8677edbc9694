/*
 * Reads and writes objects as XML through XmlSerializer or as binary through BinaryFormatter,
 * using either files or in-memory byte arrays. Overloads without extraTypes forward null, and the
 * Type-based overloads mirror the generic ones for types known only at run time. File loaders
 * return early with a default result when the path does not exist, instead of throwing. All XML
 * loads share the reader settings built by CreateReaderSettings.
 */
using System;
using System.IO;
using System.Text;

using System.Runtime.Serialization.Formatters.Binary;
using System.Xml;
using System.Xml.Serialization;

namespace Helper.Utilities
{
	public static class DataManager
	{
        #region XML
        public static void SaveXmlData<T>(string path, T obj)
        {
            SaveXmlData<T>(path, obj, null);
        }

        public static void SaveXmlData<T>(string path, T obj, Type[] extraTypes)
        {
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(T), extraTypes);

                // false leaves out the UTF-8 byte order mark. FileMode.Create truncates an
                // existing file, so no bytes from a longer earlier file remain after the new XML.
                UTF8Encoding encoding = new UTF8Encoding(false);
                using (var fs = new FileStream(path, FileMode.Create))
                using (var sw = new StreamWriter(fs, encoding))
                {
                    // Objects whose runtime type derives from the declared type must have that
                    // type listed in extraTypes for the serializer to write them.
                    serializer.Serialize(sw, obj);
                }
            }
            catch (IOException e)
            {
                throw;
            }
        }

        public static void SaveXmlData(string path, Type type, object obj)
        {
            SaveXmlData(path, type, obj, null);
        }

        public static void SaveXmlData(string path, Type type, object obj, Type[] extraTypes)
        {
            try
            {
                XmlSerializer serializer = new XmlSerializer(type, extraTypes);

                UTF8Encoding encoding = new UTF8Encoding(false);
                using (var fs = new FileStream(path, FileMode.Create))
                using (var sw = new StreamWriter(fs, encoding))
                {
                    serializer.Serialize(sw, obj);
                }
            }
            catch (IOException e)
            {
                throw;
            }
        }

        public static void LoadXmlData<T>(string path, out T result)
        {
            LoadXmlData<T>(path, out result, null);
        }

        public static void LoadXmlData<T>(string path, out T result, Type[] extraTypes)
        {
            // A missing file leaves result as default(T), which is null for reference types, and
            // the method returns without an exception.
            result = default(T);

            if (!File.Exists(path))
                return;

            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(T), extraTypes);
                using (FileStream fs = new FileStream(path, FileMode.Open))
                using (XmlReader reader = XmlReader.Create(fs, CreateReaderSettings()))
                {
                    result = (T)serializer.Deserialize(reader);
                }
            }
            catch (IOException e)
            {
                throw;
            }
        }

        public static void LoadXmlData(string path, Type type, out object result)
        {
            LoadXmlData(path, type, out result, null);
        }

        public static void LoadXmlData(string path, Type type, out object result, Type[] extraTypes)
        {
            // Unlike the generic overload, a missing file yields a freshly constructed instance
            // rather than null. Because of this, type needs a parameterless constructor even when
            // the file exists.
            result = Activator.CreateInstance(type);

            if (!File.Exists(path))
                return;

            try
            {
                XmlSerializer serializer = new XmlSerializer(type, extraTypes);
                using (FileStream fs = new FileStream(path, FileMode.Open))
                using (XmlReader reader = XmlReader.Create(fs, CreateReaderSettings()))
                {
                    result = serializer.Deserialize(reader);
                }
            }
            catch (IOException e)
            {
                throw;
            }
        }

        public static void LoadXmlData<T>(byte[] buffer, out T result)
        {
            LoadXmlData<T>(buffer, out result, null);
        }

        public static void LoadXmlData<T>(byte[] buffer, out T result, Type[] extraTypes)
        {
            result = default(T);

            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(T), extraTypes);
                // The buffer is wrapped read-only. A malformed document surfaces as the
                // serializer's InvalidOperationException, which this method does not catch.
                using (MemoryStream stream = new MemoryStream(buffer, false))
                using (XmlReader reader = XmlReader.Create(stream, CreateReaderSettings()))
                {
                    result = (T)serializer.Deserialize(reader);
                }
            }
            catch (IOException e)
            {
                throw;
            }
        }

        private static XmlReaderSettings CreateReaderSettings()
        {
            XmlReaderSettings settings = new XmlReaderSettings();
            // DTDs are skipped, and with no resolver set, no external entities or schemas are
            // fetched while reading.
            settings.DtdProcessing = DtdProcessing.Ignore;
            settings.XmlResolver = null;
            return settings;
        }
        #endregion

        #region Binary
        /// <summary>
        /// The whole object graph reachable from obj is serialized, so every type in it must be
        /// marked Serializable or Serialize throws.
        /// </summary>
        public static byte[] ToBinaryData<T>(T obj)
        {
            using (MemoryStream memoryStream = new MemoryStream())
            {
                BinaryFormatter formatter = new BinaryFormatter();
                formatter.Serialize(memoryStream, obj);

                memoryStream.Close();

                return memoryStream.GetBuffer();
            }
        }

        public static void SaveBinaryData<T>(string path, T obj)
        {
            UnityEngine.Debug.Log("SaveBinaryData at '" + path + "'");
            try
            {
                BinaryFormatter serializer = new BinaryFormatter();
                using (FileStream fs = File.Create(path))
                {
                    serializer.Serialize(fs, obj);
                    fs.Dispose();
                    fs.Close();
                }
            }
            catch (IOException e)
            {
                throw;
            }
        }

        public static void LoadBinaryData<T>(string path, out T result)
        {
            UnityEngine.Debug.Log("LoadBinaryData");
            result = default(T);

            // As with the XML file loaders, a missing file leaves result at default(T).
            if (!File.Exists(path))
                return;

            try
            {
                BinaryFormatter serializer = new BinaryFormatter();
                using (FileStream fs = File.Open(path, FileMode.Open))
                {
                    result = (T)serializer.Deserialize(fs);
                    fs.Dispose();
                    fs.Close();
                }
            }
            catch (IOException e)
            {
                throw;
            }
        }

        public static void LoadBinaryData<T>(byte[] buffer, out T result)
        {
            result = default(T);

            try
            {
                // A SerializationException from unreadable or incompatible data is swallowed and
                // leaves result at default(T). Other exception types still propagate to the
                // caller.
                BinaryFormatter serializer = new BinaryFormatter();
                using (MemoryStream memoryStream = new MemoryStream(buffer, false))
                {
                    result = (T)serializer.Deserialize(memoryStream);
                }
            }
            catch (System.Runtime.Serialization.SerializationException e)
            {
            }
        }
        #endregion
    }
}
