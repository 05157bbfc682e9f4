/*
 * Holds the bytes to write, their target path and a completion callback.
 */
namespace Assets.Scripts.Platform.PS4.IO
{
    public class FileSaveTask
    {
        public byte[] Bytes;
        public string Path;
        public SaveComplete OnComplete;
    }
}
