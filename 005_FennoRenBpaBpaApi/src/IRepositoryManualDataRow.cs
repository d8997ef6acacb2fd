using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System;
using FennoRen.Bpa.BpaApi.NativeStructures;
using FennoRen.Bpa.BpaApi;

namespace FennoRen.Bpa.BpaApi.Interfaces
{
    internal interface IRepositoryManualDataRow
    {
        void Save();
        IList<string> Keys { get; }
        string this[string key] { get; set; }
        IRepositorySchema Schema { get; }
    }
}
