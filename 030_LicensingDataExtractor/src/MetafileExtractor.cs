/*
 * Writes a file carried in a license part into a DecCache folder under the storage's TempPath.
 * Process takes Data and Name from the part XML, decodes Data from Base64 and passes the bytes to
 * storeFile. storeFile turns Name into "<name>.dll" and refuses any path that resolves outside the
 * cache folder. It then clears blocking attributes on an existing file and overwrites it.
 */
using System;
using System.IO;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.Xml;

namespace LicensingDataExtractor
{
    public class MetafileExtractor : Extractor
    {
        public MetafileExtractor(string data, ILicenseStorage storage) : base(data, storage) { }

        /// <summary>
        /// Returns basePath unchanged, so each file goes directly into the cache folder.
        /// </summary>
        public static string MakeAssemblyDir(string basePath, AssemblyName asmName)
        {
            return basePath;
        }

        public static string MakeAssemblyFileName(AssemblyName asmName)
        {
            return asmName.Name + ".dll";
        }

        public override void Process()
        {
            XmlElement root = Xml.DocumentElement;
            var data = GetValue(root, "Data");
            // An empty or missing Data element leaves disk untouched.
            if (string.IsNullOrEmpty(data))
            {
                return;
            }

            var basePath = Path.Combine(storage.GetValue("TempPath"), "DecCache");

            var bytes = Convert.FromBase64String(data);

            var assembly = GetValue(root, "Name");

            storeFile(basePath, assembly, bytes);
        }

        void storeFile(string basePath, string name, byte[] fileBytes)
        {
            Directory.CreateDirectory(basePath);

            var nsmgr = XmlHelper.GetNamespaceManager(Xml);

            var asmName = new AssemblyName(name);

            var asmDir = MakeAssemblyDir(basePath, asmName);
            var asmFileName = MakeAssemblyFileName(asmName);
            string asmPath = Path.Combine(asmDir, asmFileName);

            // The containment check runs before the target file is touched, so a name that escapes
            // the folder writes nothing.
            if (!IsInsideFolder(basePath, asmPath))
            {
                throw new InvalidDataException("Assembly name does not resolve to a file inside the cache folder");
            }

            if (!Directory.Exists(asmDir))
                Directory.CreateDirectory(asmDir);

            // FileMode.Create fails on an existing read-only file, so its attributes are cleared
            // first.
            resetFileAttrs(asmPath);

            // FileMode.Create truncates any earlier file, and FileShare.Read lets other readers
            // open it during the write.
            using (FileStream fileStream = new FileStream(asmPath, FileMode.Create, FileAccess.ReadWrite, FileShare.Read))
            {
                fileStream.Write(fileBytes, 0, fileBytes.Length);
            }
        }

        /// <summary>
        /// Compares fully resolved paths, ignoring case. The added trailing separator stops a
        /// sibling such as C:\T\DecCacheX\a.dll matching folder C:\T\DecCache, and the length test
        /// rejects the folder itself.
        /// </summary>
        private static bool IsInsideFolder(string folder, string path)
        {
            string fullFolder = Path.GetFullPath(folder);
            if (!fullFolder.EndsWith(Path.DirectorySeparatorChar.ToString(), StringComparison.Ordinal))
            {
                fullFolder += Path.DirectorySeparatorChar;
            }
            string fullPath = Path.GetFullPath(path);
            return fullPath.StartsWith(fullFolder, StringComparison.OrdinalIgnoreCase)
                && fullPath.Length > fullFolder.Length;
        }

        static void resetFileAttrs(string asmPath)
        {
            if (File.Exists(asmPath))
            {
                var attrs = File.GetAttributes(asmPath);
                UnsetAttributes(ref attrs, new[] { FileAttributes.ReadOnly, FileAttributes.Hidden, FileAttributes.Compressed, FileAttributes.Encrypted });
                File.SetAttributes(asmPath, attrs);
            }
        }

        static void UnsetAttributes(ref FileAttributes attrs, FileAttributes[] fileAttributes)
        {
            foreach (var attr in fileAttributes)
            {
                UnsetAttribute(ref attrs, attr);
            }
        }

        /// <summary>
        /// Clears a flag only when all its bits are set; for example ReadOnly|Archive with ReadOnly
        /// removed gives Archive.
        /// </summary>
        static void UnsetAttribute(ref FileAttributes attrs, FileAttributes attr)
        {
            if ((attrs & attr) == attr)
            {
                attrs = attrs & ~attr;
            }
        }
    }
}
