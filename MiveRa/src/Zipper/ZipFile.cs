using System.IO;
using System.IO.Compression;

namespace MiveRa.Zipper
{
    /// <summary>
    /// Compresses attachment data before it is stored and expands it after it is read (gzip).
    /// </summary>
    public class ZipFile
    {
        public void Zip(Stream input, out byte[] zipped)
        {
            MemoryStream output = new MemoryStream();
            using (GZipStream gz = new GZipStream(output, CompressionMode.Compress))
                input.CopyTo(gz);
            zipped = output.ToArray();
        }

        public void Unzip(byte[] zipped, out byte[] data)
        {
            MemoryStream output = new MemoryStream();
            using (GZipStream gz = new GZipStream(new MemoryStream(zipped), CompressionMode.Decompress))
                gz.CopyTo(output);
            data = output.ToArray();
        }
    }
}
