/*
 * Defines an attribute that carries one read-only description string, which only its constructor
 * sets.
 */
using System;

#pragma warning disable CS1591 // Missing XML comment for publicly visible type or member

namespace FennoRen.Bpa.BpaApi
{
	internal class ErrorDisplayDescription : Attribute
	{
        public ErrorDisplayDescription(string description)
        {
            Description = description;
        }

        /// <summary>
        /// Getter-only, so the text stays fixed after construction; a null argument is stored as
        /// given.
        /// </summary>
        public string Description { get; }
    }
}
