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
            // Each string is padded to 256 characters before encoding, so non-ASCII text gives
            // more than 256 bytes; the length expected by the structure is not shown here.
            structure.szName = (sbyte[])(object)Encoding.UTF8.GetBytes(Name.PadRight(256, '\0'));
            structure.szDescription = (sbyte[])(object)Encoding.UTF8.GetBytes(Description.PadRight(256, '\0'));
            return _convertionService.StructureToByteArray(structure);
        }

        #endregion

        public override string ToString()
        {
            return $"\nName: {Name} \nDescription: {Description.TrimEnd((char)0)}";
        }
    }
}
