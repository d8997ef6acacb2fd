using System.Collections.Generic;
using System.Xml.Linq;
using System;
using FennoRen.Bpa.BpaApi.TksxStorage;
using FennoRen.Bpa.SolutionAccelerator.Infrastructure.ConfigEntry.Models;

namespace FennoRen.Bpa.BpaApi
{
    internal interface IDynamicEntriesFromFile : IDynamicEntries
    {
    }
}
