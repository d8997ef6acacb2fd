/*
 * Presents a stored solution package as read-only data. SolutionProperties keeps no copy of
 * anything: every property calls the package delegate again, so values follow whatever package
 * that delegate returns at the moment of the read. History items, parameters and links are copied
 * into the small immutable entry classes above it, which only keep what their constructors
 * receive.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SolutionLib;
using SolutionLib.DataObjects;
using SolutionLib.DataObjects.Interfaces;

namespace FennoRen.Bpa.BpaApi.Scopes.Solutions
{
    internal class SolutionHistoryEntry : ISolutionHistoryEntry
    {
        public SolutionHistoryEntry(DateTime at, string description, string displayAt)
        {
            At = at;
            Description = description;
            DisplayAt = displayAt;
        }

        public DateTime At { get; }

        public string Description { get; }

        public string DisplayAt { get; }
    }

    public class SolutionLink : ISolutionLink
    {
        public SolutionLink(string name, string url)
        {
            Name = name;
            Url = url;
        }

        public string Name { get; }

        public string Url { get; }
    }

    internal class SolutionParameter : ISolutionParameter
    {
        public SolutionParameter(string importName, string importValue, bool importOverride)
        {
            ImportName = importName;
            ImportValue = importValue;
            ImportOverride = importOverride;
        }

        public string ImportName { get; }

        public string ImportValue { get; }

        public bool ImportOverride { get; }

        
    }
    internal class SolutionProperties : ISolutionProperties
    {
        /// <summary>
        /// Called on every property read and never cached, so two reads can see different packages
        /// if the delegate's result changes between them.
        /// </summary>
        private readonly Func<SolutionPackage> _getSolutionPackage;

        public SolutionProperties(Func<SolutionPackage> getSolutionPackage)
        {
            _getSolutionPackage = getSolutionPackage;
        }

        public string Name => _getSolutionPackage().Solution.Description;

        public string Description => _getSolutionPackage().Solution.Description;

        public string Version => _getSolutionPackage().Solution.Version;

        /// <summary>
        /// Select is lazy: each enumeration re-reads the package and builds new entry objects, so
        /// enumerating twice yields distinct instances holding the then-current values.
        /// </summary>
        public IEnumerable<ISolutionHistoryEntry> History => _getSolutionPackage().History.Items.Select(i => new SolutionHistoryEntry(i.At, i.Description, i.DisplayAt));

        public IEnumerable<ISolutionParameter> Parameters => _getSolutionPackage().Parameters.All.Select(p => new SolutionParameter(p.ImportName, p.ImportValue, p.ImportOverride));

        /// <summary>
        /// The library's URL field is carried into Url here.
        /// </summary>
        public IEnumerable<ISolutionLink> Links => _getSolutionPackage().Solution.Links.Select(l => new SolutionLink(l.Name, l.URL));

        public DateTime CreatedAt => _getSolutionPackage().Solution.CreatedAt;

        public string CreatedAtDisplay => _getSolutionPackage().Solution.CreatedAtDisplay;
    }
}
