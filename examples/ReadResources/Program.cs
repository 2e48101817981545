/*
 * For each resource name given on the command line, prints the size of the embedded byte resource
 * and, when those bytes form an assembly, its full assembly name; Main looks each name up through
 * Resources.ResourceManager and passes the bytes to Describe.
 */
using System;
using System.IO;
using System.Reflection.Metadata;
using System.Reflection.PortableExecutable;
using HelloPresence.Properties;

namespace ReadResources {
    internal static class Program {

        private static int Main(string[] args) {
            // With no arguments it prints usage and returns 1; otherwise it returns 0, even when
            // some names are not found.
            if (args.Length == 0) {
                Console.WriteLine("usage: ReadResources <resource name>...");
                return 1;
            }
            foreach (string name in args) {
                // The explicit cast throws InvalidCastException if a resource of that name exists
                // but is not a byte array.
                byte[] bytes = (byte[])Resources.ResourceManager.GetObject(name, Resources.Culture);
                if (bytes == null) {
                    Console.WriteLine(name + ": no such resource");
                }
                else {
                    Console.WriteLine(name + ": " + bytes.Length + " bytes, " + Describe(bytes));
                }
            }
            return 0;
        }

        private static string Describe(byte[] bytes) {
            using (PEReader pe = new PEReader(new MemoryStream(bytes))) {
                try {
                    // Bytes that are not a valid PE image raise BadImageFormatException, which is
                    // swallowed; these, images without metadata and modules without an assembly
                    // definition all get the fallback text.
                    MetadataReader reader = pe.HasMetadata ? pe.GetMetadataReader() : null;
                    if (reader != null && reader.IsAssembly) {
                        return reader.GetAssemblyDefinition().GetAssemblyName().FullName;
                    }
                }
                catch (BadImageFormatException) {
                }
                return "holds no assembly";
            }
        }
    }
}
