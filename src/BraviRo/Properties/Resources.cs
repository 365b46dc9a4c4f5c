using System.IO;
using System.Reflection;

namespace BraviRo.Properties
{
    /// <summary>
    /// The default device bytes of mode 1 to 3 (Default.bin, Default2.bin, Default3.bin, shipped
    /// inside the program), in the index space of Memory's indexer.
    /// </summary>
    internal static class Resources
    {
        private static byte[] m_Default;
        private static byte[] m_Default2;
        private static byte[] m_Default3;

        internal static byte[] Default
        {
            get { return getData(ref m_Default, "Default.bin"); }
        }

        internal static byte[] Default2
        {
            get { return getData(ref m_Default2, "Default2.bin"); }
        }

        internal static byte[] Default3
        {
            get { return getData(ref m_Default3, "Default3.bin"); }
        }

        /// <summary>
        /// Reads the data once; each caller gets a copy of its own.
        /// </summary>
        private static byte[] getData(ref byte[] data, string name)
        {
            if (data == null)
            {
                using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("BraviRo.Properties." + name))
                using (MemoryStream memory = new MemoryStream())
                {
                    stream.CopyTo(memory);
                    data = memory.ToArray();
                }
            }
            return (byte[])data.Clone();
        }
    }
}
