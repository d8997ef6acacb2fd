/*
 * Holds a category's name and description and serialises them into an _ITEM_CATEGORY_DOMAIN
 * structure through the injected conversion service, which produces the final bytes.
 */
using System;
using System.Text;

namespace FennoRen.Bpa.BpaApi
{
    internal class ItemCategory : IItemCategory
    {
        private readonly IByteConvertionService _convertionService;
        public ItemCategory(IByteConvertionService convertionService, string name, string description)
        {
            Description = description;
            Name = name;
            _convertionService = convertionService;
        }

        #region IItemCategory implementation

        public string Description { get; set; }

        public string Name { get; set; }

        public byte[] ToByteArray()
        {
            var structure = new _ITEM_CATEGORY_DOMAIN();
            // Each string is encoded first and then null-padded to 256 bytes, because UTF-8 may
            // use several bytes per character.
            var name = Encoding.UTF8.GetBytes(Name);
            // Array.Resize pads a short encoding with zero bytes and cuts a longer one to 256
            // bytes, which can split a multi-byte character at the end.
            Array.Resize(ref name, 256);
            var description = Encoding.UTF8.GetBytes(Description);
            Array.Resize(ref description, 256);
            // The cast goes through object because the runtime accepts a byte[] as sbyte[] only by
            // that route; no bytes are copied or changed.
            structure.szName = (sbyte[])(object)name;
            structure.szDescription = (sbyte[])(object)description;
            return _convertionService.StructureToByteArray(structure);
        }

        #endregion

        public override string ToString()
        {
            // Only Description has its trailing nulls trimmed here; Name is printed as stored.
            return $"\nName: {Name} \nDescription: {Description.TrimEnd((char)0)}";
        }
    }
}
