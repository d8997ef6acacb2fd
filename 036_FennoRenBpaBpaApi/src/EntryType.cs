using System;

namespace FennoRen.Bpa.BpaApi
{
    /// <summary>
    ///     Das <see cref="EntryType"/> repräsentiert einen bestimmten Typ eines 
    ///     <see cref="IEntry"/>. Dieser Typ ist frei und kann um eigene Typen 
    ///     erweitert werden. 
    ///     Die Liste enthält bereits definierte Typen die im Framework verwendet 
    ///     werden um sie von anderen Enties zu unterscheiden
    /// </summary>
    public class EntryType
    {
        /// <summary>
        ///     Der <see cref="EntryType"/> des Unbekannten <see cref="IEntry"/>
        /// </summary>
        public static readonly Guid ETGUID_UNKNOWN = Guid.Empty;
        /// <summary>
        ///     Der <see cref="EntryType"/> des Hoch-Level  <see cref="IEntry"/>.
        /// </summary>
        public static readonly Guid ETGUID_GLOBALROOT = new Guid("{CA8D3B58-1DC8-4f6b-B314-76C6DC4D56F4}");
        /// <summary>
        ///     Der <see cref="EntryType"/> für die globale Funktions Konfiguration
        /// </summary>
        public static readonly Guid ETGUID_GLOBALFUNCTIONCFG = new Guid("{BB36A296-FFD1-48d9-BAF5-70B063F0E248}");
        /// <summary>
        ///     Der <see cref="EntryType"/> für die globale Formel Konfiguration
        /// </summary>
        public static readonly Guid ETGUID_GLOBALFORMULACFG = new Guid("{FFF90D36-1022-44b0-BCFA-032F329BDFF3}");
        /// <summary>
        ///     Der <see cref="EntryType"/> für die globale Variable Konfiguration
        /// </summary>
        public static readonly Guid ETGUID_GLOBALVARCFG = new Guid("{DFE6B4AB-C40D-4e6f-8B06-E4C0A382F46E}");
        /// <summary>
        ///     Der <see cref="EntryType"/> für den Wert einer globalen Variable
        /// </summary>
        public static readonly Guid ETGUID_GLOBALVARVALUE = new Guid("{DFE6B4AB-C40D-4e6f-8B06-E4C0A382F470}");
        /// <summary>
        ///     Der <see cref="EntryType"/> für Berechtigungen
        /// </summary>
        public static readonly Guid ETGUID_PERMISSION = new Guid("BD919975-7F02-4b76-ACDB-E4EB6E6444D9");
        /// <summary>
        ///     Der <see cref="EntryType"/> für Benutzer von BPA
        /// </summary>
        public static readonly Guid ETGUID_USER = new Guid("DD5A3EE8-FACA-4de1-BDEB-4EBF6A638E26");
        /// <summary>
        ///     Eyeryone GUID - also allows anonymous https access
        /// </summary>
        public static readonly Guid ETGUID_EVERYONE_USER = new Guid("67ae7874-5243-49c0-8c62-60fa4a3b5961");
        /// <summary>
        ///     Der <see cref="EntryType"/> für Ordner
        /// </summary>
        public static readonly Guid ETGUID_FOLDER = new Guid("85EC12D5-96AF-435a-9D4F-334C9DF47CBB");
        /// <summary>
        ///     Der <see cref="EntryType"/> für eine <see cref="ITask"/>
        /// </summary>
        public static readonly Guid ETGUID_TASK = new Guid("929C76D6-F7DC-47af-9058-1C56CC77EB7E");
        /// <summary>
        ///     Der <see cref="EntryType"/> für die Laufzeit einer <see cref="ITask"/>
        /// </summary>
        public static readonly Guid ETGUID_RUNTIMES = new Guid("962CDA5C-24D5-4124-8946-92D7A8633B55");
        /// <summary>
        ///     Der <see cref="EntryType"/> für das deaktivieren einer <see cref="ITask"/>
        /// </summary>
        public static readonly Guid ETGUID_TASKDISABLE = new Guid("CA1FE0A0-0B3E-4e53-842B-1FD3942748FD");
        /// <summary>
        ///     Der <see cref="EntryType"/> für eine <see cref="ISolution"/>
        /// </summary>
        public static readonly Guid ETGUID_SOLUTION = new Guid("{B54590E4-7608-4537-9F4D-54B15B72AF24}");
        /// <summary>
        ///     Der <see cref="EntryType"/> für eine <see cref="ISolutionCache"/>
        /// </summary>
        public static readonly Guid ETGUID_SOLUTIONCACHE = new Guid("{84783E57-5C2A-4F7D-BA21-EC40064091D8}");
        /// <summary>
        ///     Der <see cref="EntryType"/> für Task Variable Mapping (<see cref="IApplicationData"/>)
        /// </summary>
        public static readonly Guid ETGUID_SOLUTIONCACHE_TASKVARMAP = new Guid("{82D0D4C4-593B-48E4-8C7F-E507E9F07B8B}");
        /// <summary>
        ///     Der <see cref="EntryType"/> für eine <see cref="ISolutionCache"/> history
        /// </summary>
        public static readonly Guid ETGUID_SOLUTIONCACHE_HISTORY = new Guid("{ED8FCB8C-FEE3-4014-91BF-45DEC3246A4F}");
        /// <summary>
        ///      Der <see cref="EntryType"/> für Repositories
        /// </summary>
        public static readonly Guid ETGUID_REPOSITORY = new Guid("{962CDA5C-24D5-4124-8946-92D7A8633B56}");
        /// <summary>
        ///     Der <see cref="EntryType"/> für Repository Berechtigungen
        /// </summary>
        public static readonly Guid ETGUID_REPOSITORY_PERMISSION = new Guid("{39787786-37DD-4d21-B9DD-FE62B239263B}");
        /// <summary>
        ///     Der <see cref="EntryType"/> für Repository Schlüssel Wert Eingaben
        /// </summary>
        public static readonly Guid ETGUID_REPOSITORY_KEYVALUE = new Guid("{2F3B9237-C98D-4b48-8775-8D73AD25E812}");
        /// <summary>
        ///     Der <see cref="EntryType"/> für einen <see cref="IRepositoryRowDescriptor"/> Eintrag
        /// </summary>
        public static readonly Guid ETGUID_ROWDESCRIPTOR_ENTRY = new Guid("{199688EF-5F66-4edd-8072-CEA89305DF19}");
        /// <summary>
        ///     Der <see cref="EntryType"/> für gelöschte <see cref="IEntry"/>s in den Papierkorb
        /// </summary>
        public static readonly Guid ETGUID_RECYCLED = new Guid("{D87D309D-D3A2-4265-BB96-608B810D5528}");
        /// <summary>
        ///     Der <see cref="EntryType"/> für den <see cref="IEntry"/> dem RecycleBin
        /// </summary>
        public static readonly Guid ETGUID_RECYCLEBIN = new Guid("{A5F47966-9EAC-43C4-97DE-A330CA661C46}");
    }
}
