/*
 * Serializes objects to and from XML files, using the path as given or, by default, combined with
 * Application.persistentDataPath. The callback overloads also do their I/O on the calling thread
 * and invoke the callback before returning. They report the loaded object with a success flag, or
 * only the flag for saves. The out-parameter load returns the flag directly. Every exception is
 * caught and logged, never rethrown, so callers learn of failure only through these flags or the
 * log.
 */
using Assets.Scripts.Platform.Common.IO;

using log4net;

using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

using UnityEngine;

namespace Assets.Scripts.Platform.Common.IO
{
    public class FileUtilityHelper
    {
        protected static readonly ILog logger = LogManager.GetLogger(typeof(FileUtilityHelper));

        public FileUtilityHelper() { }

        /// <summary>
        /// Any failure, from a missing file to XML that does not fit T, hands the callback
        /// default(T) with false. With no callback the result is dropped.
        /// </summary>
        public static void LoadFile<T>(string path, bool usePersistentDataPath = true, LoadComplete<T> onComplete = null)
        {
            T loadedObject;
            bool success = false;

            string updatedPath = path;
            if (usePersistentDataPath)
            {
                updatedPath = Path.Combine(Application.persistentDataPath, path);
            }

            logger.InfoFormat("Attempting to load \"{0}\"...", updatedPath);

            try
            {
                using (StreamReader reader = new StreamReader(updatedPath, Encoding.UTF8))
                using (XmlReader xmlReader = XmlReader.Create(reader, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }))
                {
                    XmlSerializer xs = new XmlSerializer(typeof(T));
                    loadedObject = (T)xs.Deserialize(xmlReader);
                }

                success = true;

                logger.InfoFormat("Successfully loaded \"{0}\".",
                    updatedPath);
            }
            catch (Exception e)
            {
                logger.WarnFormat("Failed to load \"{0}\": {1}",
                    updatedPath, e.Message);
                loadedObject = default(T);
            }

            if (onComplete != null)
            {
                onComplete(loadedObject, success);
            }
        }

        public static void Save<T>(string path, T obj, bool usePersistentDataPath = true, SaveComplete onComplete = null)
        {
            string updatedPath = path;
            if (usePersistentDataPath)
            {
                updatedPath = Path.Combine(Application.persistentDataPath, path);
            }

            logger.InfoFormat("Attempting to save \"{0}\"...", updatedPath);

            bool success = false;
            try
            {
                // The file is overwritten, not appended, and written as UTF-8 with a 1024-byte
                // buffer.
                using (StreamWriter writer = new StreamWriter(updatedPath, false, Encoding.UTF8, 1024))
                {
                    // The serializer uses the runtime type of obj rather than T, so a derived
                    // object's own members are written. A null obj throws here inside the try and
                    // is reported as a failure.
                    XmlSerializer xs = new XmlSerializer(obj.GetType());
                    xs.Serialize(writer, obj);
                }

                success = true;

                logger.InfoFormat("Successfully saved \"{0}\".",
                    updatedPath);
            }
            catch (Exception e)
            {
                logger.ErrorFormat("Failed to save \"{0}\": {1}",
                    updatedPath, e.Message);
            }

            if (onComplete != null)
            {
                onComplete(success);
            }
        }


        // UTILITIES THAT PROVIDE SYNCHRONOUS FILE I/O - THIS IS RECOMMENDED FOR USE DURING APPLICATION EXIT


        public static bool LoadFile<T>(string path, out T result, bool usePersistentDataPath = true)
        {
            // Returns true with the deserialized object, or false with default(T) after a logged
            // failure, so result is always assigned.
            string updatedPath = path;
            if (usePersistentDataPath)
            {
                updatedPath = Path.Combine(Application.persistentDataPath, path);
            }

            logger.InfoFormat("Attempting to load \"{0}\"...", updatedPath);

            try
            {
                using (StreamReader reader = new StreamReader(updatedPath, Encoding.UTF8))
                using (XmlReader xmlReader = XmlReader.Create(reader, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }))
                {
                    XmlSerializer xs = new XmlSerializer(typeof(T));
                    result = (T)xs.Deserialize(xmlReader);
                }

                logger.InfoFormat("Successfully loaded \"{0}\".",
                    updatedPath);
                return true;
            }
            catch (Exception e)
            {
                logger.WarnFormat("Failed to load \"{0}\": {1}",
                    updatedPath, e.Message);
            }

            // Reached only after the catch, since a successful load returns inside the try.
            result = default(T);
            return false;
        }

        public static void Save<T>(string path, T obj, bool waitForComplete = true, bool usePersistentDataPath = true)
        {
            string updatedPath = path;

            if (usePersistentDataPath)
            {
                updatedPath = Path.Combine(Application.persistentDataPath, path);
            }

            logger.InfoFormat("Attempting to save \"{0}\"...", updatedPath);

            // Unlike the callback overload, failure here is only logged, and nothing tells the
            // caller whether the write succeeded.
            try
            {
                using (StreamWriter writer = new StreamWriter(updatedPath, false, Encoding.UTF8, 1024))
                {
                    XmlSerializer xs = new XmlSerializer(obj.GetType());
                    xs.Serialize(writer, obj);
                }

                logger.InfoFormat("Successfully saved \"{0}\".",
                    updatedPath);
            }
            catch (Exception e)
            {
                logger.ErrorFormat("Failed to save \"{0}\": {1}",
                    updatedPath, e.Message);
            }
        }
    }
}
