/*
 * Keeps an editable list of item categories, filled from the server options chunk set and written
 * back to a new chunk set. The constructor reads a count chunk and a blob of fixed 516-byte
 * records, turns each record into a structure, and builds a category from its name and description
 * through the factory delegate. The list operations change only the in-memory list. ToChunkSet is
 * the only path back to storage, and it rebuilds both chunks from the current list order.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace FennoRen.Bpa.BpaApi.Scopes.ServerOptions
{
    internal class CategoriesSettings : ICategoriesSettingsInternal
    {
        readonly IEntryChunksSet _cdata;
        readonly List<IItemCategory> _categories;
        readonly IByteConvertionService _convertionService;
        readonly CreateItemCategoryDelegate _itemCategoryFactory;

        public CategoriesSettings(IByteConvertionService convertionService, ServerOptionsDataProvider data, CreateItemCategoryDelegate itemCategoryFactory)
        {
            _cdata = data.ServerOptionsData;
            _convertionService = convertionService;
            _itemCategoryFactory = itemCategoryFactory;

            _categories = new List<IItemCategory>();


            // The count defaults to 0 when the chunk is absent, so a store with no categories
            // leaves the list empty. A zero or negative count skips the ICTD read altogether.
            int itemCount = _cdata.GetDWORDChunk("ICTN",0);
            if (itemCount > 0)
            {
                var buffer = _cdata.GetChunk("ICTD");
                for (int i = 0; i < itemCount; i++)
                {
                    // Record i starts at i * 516. With a count of 3 the slices are bytes 0–515,
                    // 516–1031 and 1032–1547, so ICTD must hold at least count * 516 bytes or
                    // Array.Copy throws.
                    byte[] itemBytes = new byte[516];
                    Array.Copy(buffer, i * 516, itemBytes, 0, 516);

                    var itemCategory = _convertionService.ByteArrayToStructure<_ITEM_CATEGORY_DOMAIN>(itemBytes);
                    var  i_nameBuffer = new byte[itemCategory.szName.Length];
                    Buffer.BlockCopy(itemCategory.szName, 0, i_nameBuffer, 0, i_nameBuffer.Length);

                    var i_descBuffer = new byte[itemCategory.szDescription.Length];
                    Buffer.BlockCopy(itemCategory.szDescription, 0, i_descBuffer, 0, i_descBuffer.Length);
                    // Both byte fields are decoded with the process's default encoding, and
                    // trailing NUL padding is trimmed, so a fully zero field becomes an empty
                    // string.
                    _categories.Add(_itemCategoryFactory(_convertionService, 
                                                            Encoding.Default.GetString(i_nameBuffer).TrimEnd('\0'), 
                                                            Encoding.Default.GetString(i_descBuffer).TrimEnd('\0')));
                }
            }
        }

        public int Count => _categories.Count;

        public bool IsReadOnly => false;

        /// <summary>
        /// The setter replaces the entry in place, which changes what ToChunkSet writes at that
        /// slot.
        /// </summary>
        public IItemCategory this[int index] { get => _categories[index]; set => _categories[index] = value; }

        IEntryChunksSet ICategoriesSettingsInternal.ToChunkSet()
        {
            IEntryChunksSet cdata = new ManagedCData();
            // An empty list writes neither chunk. On reload the missing count then reads as 0,
            // which gives an empty list again.
            if (_categories.Count > 0)
            {
                cdata.AddDWORDChunk("ICTN", _categories.Count);
                // Each category's ToByteArray must return at least 516 bytes. Only the first 516
                // bytes are copied into its slot.
                byte[] buffer = new byte[_categories.Count * 516];
                for (int i = 0; i < _categories.Count; i++)
                {
                    // Each category is written to the slot at its list position, so a category
                    // added twice fills both slots.
                    Array.Copy(_categories[i].ToByteArray(), 0, buffer, i * 516, 516);
                }
                cdata.AddChunk("ICTD", buffer);
            }

            return cdata;
        }

        public IEnumerator<IItemCategory> GetEnumerator()
        {
            return _categories.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        public void Clear()
        {
            _categories.Clear();
        }

        public int IndexOf(IItemCategory item)
        {
            return _categories.IndexOf(item);
        }

        public void Insert(int index, IItemCategory item)
        {
            _categories.Insert(index,item);
        }

        public void RemoveAt(int index)
        {
            _categories.RemoveAt(index);
        }

        public bool Remove(IItemCategory item)
        {
            return _categories.Remove(item);
        }

        public void Add(IItemCategory item)
        {
            _categories.Add(item);
        }

        /// <summary>
        /// Builds the category through the same factory the constructor uses, so it serializes like
        /// one loaded from storage.
        /// </summary>
        public void Add(string name, string description)
        {
            _categories.Add(_itemCategoryFactory(_convertionService, name, description));
        }

        public bool Contains(IItemCategory item)
        {
            return _categories.Contains(item);
        }

        /// <inheritdoc />
        public void CopyTo(IItemCategory[] array, int arrayIndex)
        {
            _categories.CopyTo(array,arrayIndex);
        }

        /// <summary>
        /// Returns one line per category, ending with a newline each time. An empty list gives an
        /// empty string.
        /// </summary>
        public override string ToString()
        {
            string result = string.Empty;
            foreach (var category in _categories)
            {
                result += $"Category: {category.Name} - Description: {category.Description}\n";
            }
            return result;
        }
    }
}
