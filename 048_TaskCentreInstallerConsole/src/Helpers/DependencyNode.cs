/*
 * Flattens a dependency tree into a list of names. DependencyRoot holds the top-level nodes, and
 * each DependencyNode carries a name and its child nodes. DependencyResolver walks depth-first
 * from every top-level node whose name is selected, adding each visited name to a set so that
 * duplicates collapse.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TaskCentre_Installer_Console.Helpers
{
    public class DependencyNode
    {
        public string Name;
        public List<DependencyNode> Dependencies;
        public DependencyNode()
        {
            Dependencies = new List<DependencyNode>();
        }
    }

    public class DependencyRoot
    {
        public List<DependencyNode> Dependencies;
        public DependencyRoot()
        {
            Dependencies = new List<DependencyNode>();
        }
    }

    public class DependencyResolver
    {
        /// <summary>
        /// Resolves given root and return flatten list of nodes with dependencies
        /// </summary>
        /// <param name="root"></param>
        /// <returns></returns>
        public static List<string> Resolve(DependencyRoot root, ICollection<string> selected)
        {
            //use hashset for similarity avoidance
            HashSet<string> result = new HashSet<string>();
            foreach (DependencyNode node in root.Dependencies)
            {
                if (selected.Contains(node.Name))
                {
                    Resolve(root, node, result, true);
                }
            }
            return result.ToList();
        }

        private static void Resolve(DependencyRoot root, DependencyNode dependency, HashSet<string> result, bool isRoot)
        {
            // A child whose name equals a top-level node's name throws NotImplementedException, so
            // child names must not repeat root names. Names already in result are still descended
            // into, so child links must not form a cycle.
            if (!isRoot && root.Dependencies.Find(e => e.Name == dependency.Name) != null)
            {
                throw new NotImplementedException("resolving root dependencies is not implemented");
            }
            
            result.Add(dependency.Name);
            foreach (DependencyNode childNode in dependency.Dependencies)
            {
                Resolve(root, childNode, result, false);
            }
        }
    }
}
