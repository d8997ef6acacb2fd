/*
 * Event argument types: one carries no data, the other carries a property name and its mapped data
 * source, both fixed at construction.
 */
using MelvitoData;
using System;
using System.Resources;

namespace DrasaFen
{
    public class DataSourceUnMappedEventArgs : EventArgs
    { 

        public DataSourceUnMappedEventArgs() { }
    }

    public class DataSourceMappedEventArgs : EventArgs
    {
        public readonly string Property;
        public readonly string DataSource;

        public DataSourceMappedEventArgs(string property, string node)

        {
            Property = property;
            DataSource = node;
        }
    }
}
