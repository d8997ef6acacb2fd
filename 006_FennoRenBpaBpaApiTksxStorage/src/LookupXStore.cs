/*
 * Replaces the lookup attributes on an entry header element: any attribute whose local name starts
 * with "LKP" is removed, then each dictionary pair is added as an attribute holding the Base64
 * text of its value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using FennoRen.Bpa.BpaApi.Interfaces.ModularizedTksxFile;

namespace FennoRen.Bpa.BpaApi.TksxStorage
{
    internal class LookupXStore : ILookupXStore
    {
        private readonly ITksxValueEncodingService _tksxValueEncodingService;

        public LookupXStore(ITksxValueEncodingService tksxValueEncodingService)
        {
            _tksxValueEncodingService = tksxValueEncodingService;
        }

        public void InsertLookupData(XElement element, Dictionary<string, IBase64EncodedString> dataLookup)
        {
            if (element == null)
                return;

            // Removal runs before the null check, so a null dictionary clears old lookups without
            // adding new ones. ToArray materializes the list first, because removing attributes
            // while lazily enumerating them can skip some.
            var attributesToRemove = element.Attributes().Where(a => a.Name.LocalName.StartsWith("LKP")).ToArray();

            foreach (var attributeToRemove in attributesToRemove)
                attributeToRemove.Remove();

            if (dataLookup == null)
                return;

            foreach (var dataLookupElement in dataLookup)
                element.Add(new XAttribute(dataLookupElement.Key, dataLookupElement.Value.Base64EncodedValue));
        }
    }
}
