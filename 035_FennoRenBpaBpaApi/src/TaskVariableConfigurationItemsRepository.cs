/*
 * Offers name-keyed operations over a task's variable configuration list. Each operation reads the
 * whole list from the data repository and, for changes, writes the whole list back.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using FennoRen.Bpa.BpaApi.NativeStructures.Variables;

[assembly: InternalsVisibleTo("FennoRen.Bpa.BpaApi.Domain.Tests")]
namespace FennoRen.Bpa.BpaApi
{
    internal class TaskVariableConfigurationItemsRepository : ITaskVariableConfigurationItemsRepository
    {
        private readonly ITaskVariableConfigurationDataRepository _dataRepository;

        public TaskVariableConfigurationItemsRepository(ITaskVariableConfigurationDataRepository dataRepository)
        {
            _dataRepository = dataRepository;
        }

        public void Delete(string name)
        {
            // Drops every item with that name and keeps the rest in order; an unknown name
            // rewrites the list unchanged.
            var items = _dataRepository.ListItems().Where(i => i.Name != name);
            _dataRepository.Save(items);
        }

        public TASKVARIABLE_DOMAIN Load(string name)
        {
            // First throws InvalidOperationException when no item has the name.
            var item = _dataRepository.ListItems().First(i => i.Name == name);
            return item;
        }

        public void Save(string name, TASKVARIABLE_DOMAIN data)
        {
            var arrItems = _dataRepository.ListItems().ToArray();
            var exists = false;
            // The loop does not stop at the first match, so every item with the name is replaced
            // by data.
            for (var i = 0; i < arrItems.Length; i++)
            {
                if (arrItems[i].Name != name) continue;
                arrItems[i] = data;
                exists = true;
            }

            if (!exists)
            {
                // An unknown name is appended after the existing items.
                arrItems = arrItems.Concat(new[] { data }).ToArray();
            }
            
            _dataRepository.Save(arrItems);
        }

        public IEnumerable<TASKVARIABLE_DOMAIN> All => _dataRepository.ListItems();
    }
}
