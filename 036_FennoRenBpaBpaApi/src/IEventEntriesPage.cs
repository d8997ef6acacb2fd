using System.Collections.Generic;

namespace FennoRen.Bpa.BpaApi
{
    public interface IEventEntriesPage : IEnumerable<IEventLogEntry>
    {
        /// <summary>
        /// The start and size that were requested. The page may hold fewer entries than that.
        /// </summary>
        uint RequestedStart { get; }
        uint RequestedSize { get; }
        /// <summary>
        ///     Speichert das Event-Protokoll als XML auf einem Client.
        /// </summary>
        /// <param name= "targetFile">
        ///      Muss der Datenpfad muss angegeben werden.
        ///  </param>
        void SaveXml(string targetFile);
        /// <summary>
        ///     Speichert das Event-Protokoll als CSV auf einem Client.
        /// </summary>
        /// <param name= "targetFile">
        ///      Muss der Datenpfad muss angegeben werden.
        ///  </param>
        void SaveCsv(string targetFile);
    }

}
