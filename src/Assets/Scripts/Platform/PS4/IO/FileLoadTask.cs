/*
 * Pairs a file path with the step that finishes a read: ExecuteOnComplete takes the bytes and
 * success flag from the reader, XML-deserializes the bytes into T and reports the value and flag
 * through OnComplete. A deserialization exception is logged and becomes default(T) with success
 * false; a failed read skips deserialization.
 */
using System.Xml.Serialization;
using log4net;

namespace Assets.Scripts.Platform.PS4.IO
{
    public abstract class AbstractFileLoadTask
    {
        public string Path;

        public abstract void ExecuteOnComplete(byte[] bytes, bool success);
    }

    public class FileLoadTask<T> : AbstractFileLoadTask
    {
        /// <summary>
        /// Keyed to the abstract base type, so loads of every T share one logger name.
        /// </summary>
        protected readonly ILog logger = LogManager.GetLogger(typeof(AbstractFileLoadTask));

        public LoadComplete<T> OnComplete;

        public override void ExecuteOnComplete(byte[] bytes, bool success)
        {
            if (success)
            {
                T value;
                try
                {
                    logger.Info("Deserializing...");
                    // A null byte array makes the MemoryStream constructor throw inside the try,
                    // so it is reported as a failure.
                    using (System.IO.StreamReader reader = new System.IO.StreamReader(new System.IO.MemoryStream(bytes)))
                    {
                        XmlSerializer deserializer = new XmlSerializer(typeof(T));
                        value = (T)deserializer.Deserialize(reader);
                        logger.Info("Deserialization successful!");
                    }
                }
                catch (System.Exception e)
                {
                    logger.InfoFormat("Failed to deserialize! {0}", e.Message);
                    value = default(T);
                    success = false;
                }
                // OnComplete is optional; when null the result is dropped.
                if (OnComplete != null)
                    OnComplete(value, success);
            }
            else
            {
                if (OnComplete != null)
                    OnComplete(default(T), false);
            }
        }
    }
}
