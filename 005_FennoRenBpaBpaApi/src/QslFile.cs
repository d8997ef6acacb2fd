/*
 * Imports a QSL license file by reading all its bytes through the file system abstraction,
 * splitting them into keys with the QSL format parser, and entering each key in order through the
 * single-key importer. A failing key stops the import, and the keys entered before it stay
 * entered.
 */
using System.Collections.Generic;
using System.IO;

namespace FennoRen.Bpa.BpaApi
{
	internal class QslFile : IQslFile
	{
		private readonly IQslFormat _qslFormat;
		private readonly IFileSystem _fileSystem;
		private readonly ISingleKeyImporter _singleKeyImporter;

		public QslFile(IQslFormat qslFormat, IFileSystem fileSystem, ISingleKeyImporter singleKeyImporter)
		{
			_fileSystem = fileSystem;
			_qslFormat = qslFormat;
			_singleKeyImporter = singleKeyImporter;
		}

		public void Import(string path)
		{
			var content = ReadBytes(path);
			var licenseKeys = _qslFormat.ParseContent(content);
			foreach (var licenseKey in licenseKeys)
			{
				_singleKeyImporter.Enter(licenseKey);
			}
		}

		private byte[] ReadBytes(string path)
		{
			using (var stream = _fileSystem.OpenRead(path))
			using (var memoryStream = new MemoryStream())
			{
				stream.CopyTo(memoryStream);
				return memoryStream.ToArray();
			}
		}
	}
}
