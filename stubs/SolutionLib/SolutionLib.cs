// Stand-in for the product's solution package library (SolutionLib), which is not in this
// repository: the members the BPA API calls. A solution package is a zip archive holding
// solution.xml (the solution: description, version, creation time, links), parameters.xml (the
// import parameters) and, for a password-protected solution, password.sha256 (the hex SHA-256 of
// the UTF-8 password). History is kept apart from the package and stored with ObjectSerializer.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Serialization;
using SolutionLib.DataObjects;
using SolutionLib.Packages;

namespace SolutionLib.Packages
{
    public abstract class PackageReader : IDisposable
    {
        public abstract bool Contains(string entryName);

        public abstract Stream OpenEntry(string entryName);

        public abstract void Dispose();
    }

    public class ZipFilePackageReader : PackageReader
    {
        private readonly ZipArchive _archive;

        private ZipFilePackageReader(ZipArchive archive)
        {
            _archive = archive;
        }

        public static PackageReader Create(Stream stream)
        {
            return new ZipFilePackageReader(new ZipArchive(stream, ZipArchiveMode.Read, true));
        }

        public override bool Contains(string entryName) => _archive.GetEntry(entryName) != null;

        public override Stream OpenEntry(string entryName)
        {
            var entry = _archive.GetEntry(entryName) ?? throw new FileNotFoundException($"The solution package has no '{entryName}'", entryName);
            return entry.Open();
        }

        public override void Dispose() => _archive.Dispose();
    }
}

namespace SolutionLib.DataObjects
{
    public class SolutionLink
    {
        public string Name { get; set; }
        public string URL { get; set; }
    }

    public class Solution
    {
        public string Description { get; set; }
        public string Version { get; set; }
        public DateTime CreatedAt { get; set; }
        public string CreatedAtDisplay => CreatedAt.ToString("g");
        public List<SolutionLink> Links { get; set; } = new List<SolutionLink>();
    }

    public class SolutionParameter
    {
        public string ImportName { get; set; }
        public string ImportValue { get; set; }
        public bool ImportOverride { get; set; }
    }

    public class SolutionParameters
    {
        public List<SolutionParameter> All { get; set; } = new List<SolutionParameter>();
    }

    public class SolutionHistoryItem
    {
        public DateTime At { get; set; }
        public string Description { get; set; }
        public string DisplayAt => At.ToString("g");
    }

    public class SolutionHistory
    {
        public List<SolutionHistoryItem> Items { get; set; } = new List<SolutionHistoryItem>();

        public void Add(string description)
        {
            Items.Add(new SolutionHistoryItem { At = DateTime.Now, Description = description });
        }
    }

    public class SolutionPackage
    {
        public Solution Solution { get; set; } = new Solution();
        public SolutionParameters Parameters { get; set; } = new SolutionParameters();
        public SolutionHistory History { get; set; } = new SolutionHistory();

        public void Read(PackageReader reader)
        {
            using (var stream = reader.OpenEntry("solution.xml"))
            {
                Solution = (Solution)new XmlSerializer(typeof(Solution)).Deserialize(stream);
            }
            if (reader.Contains("parameters.xml"))
            {
                using (var stream = reader.OpenEntry("parameters.xml"))
                {
                    Parameters = (SolutionParameters)new XmlSerializer(typeof(SolutionParameters)).Deserialize(stream);
                }
            }
        }
    }
}

namespace SolutionLib
{
    public class SolutionReader
    {
        private readonly PackageReader _reader;

        public SolutionReader(PackageReader reader)
        {
            _reader = reader;
        }

        /// <summary>
        /// Throws UnauthorizedAccessException when the package is protected by another password.
        /// </summary>
        public void CheckPassword(string password)
        {
            if (!_reader.Contains("password.sha256"))
            {
                return;
            }

            string expected;
            using (var stream = _reader.OpenEntry("password.sha256"))
            using (var text = new StreamReader(stream))
            {
                expected = text.ReadToEnd().Trim();
            }

            using (var sha = SHA256.Create())
            {
                var actual = string.Concat(sha.ComputeHash(Encoding.UTF8.GetBytes(password ?? "")).Select(b => b.ToString("x2")));
                if (!string.Equals(actual, expected, StringComparison.OrdinalIgnoreCase))
                {
                    throw new UnauthorizedAccessException("The solution password is wrong");
                }
            }
        }
    }
}

namespace SolutionLib.Helpers
{
    public static class ObjectSerializer
    {
        public static void Serialize<T>(T value, Stream stream)
        {
            new XmlSerializer(typeof(T)).Serialize(stream, value);
        }

        public static T Deserialize<T>(Stream stream)
        {
            return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
        }
    }
}
