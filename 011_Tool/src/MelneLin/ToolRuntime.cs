/*
 * Adapts a template-based document generator to a host's document formatter and recordset
 * interfaces, and supplies helpers for marker resolution and per-step settings storage.
 * ToolDocumentFormatter wraps a DocumentFormatter. The host calls AppendDocumentPartFromRow for
 * each row and EndDocumentFormat at the end. Each finished document flows back through
 * DocumentDelegate into the host's events as HTML, together with its attachments. When the
 * generator's data source is a recordset, ToolDocumentRecordset re-exposes it and reads values
 * from the wrapped formatter's current row. Resolver turns looked-up marker values into plain
 * values, and StoreStepStorage keys a registry store by a project GUID and the step's sequence
 * number.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using DalraRa;
using System.Runtime.InteropServices;
using MelneLin;
using MelvitoData;
using MinoFen;
using Microsoft.Win32;
using System.Runtime.InteropServices.ComTypes;
using System.Reflection;
using System.Runtime.CompilerServices;
using RALVANO.StrongTypes;

namespace MelneLin
{
	/// <summary>
	/// Collects the attachments produced while one document is rendered, and converts each into an
	/// Attachment with an int size.
	/// </summary>
	public class Attachments : IEnumerable<Attachment>
	{
		readonly List<Attachment> items = new List<Attachment>();

		public void Add(AttachmentData attachment)
		{
			var size = attachment.Data.Length;

			// Attachment takes its size as an int, so larger data is rejected here rather than
			// truncated by the cast below.
			if (size > int.MaxValue)
			{
				throw new Exception($"attachment data size too large - got: {size}, max: {int.MaxValue}");
			}

			items.Add(new Attachment(attachment.Name, attachment.Data, (int)size, mimeContentType: attachment.MimeContentType));
		}

		public IEnumerator<Attachment> GetEnumerator()
		{
			return items.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}

	public class ToolDocumentFormatter : IDocumentFormatter
	{
		/// <summary>
		/// The recordset handed back to the host does not read source rows itself. It takes values
		/// from whatever row the wrapped DocumentFormatter is on, so moving this recordset moves
		/// that formatter.
		/// </summary>
		class ToolDocumentRecordset : IRecordset, IRecordsetAdv
		{
			class Column : IColumn
			{
				private readonly ToolDocumentRecordset owner;
				private readonly IColumn column;

				public Column(ToolDocumentRecordset owner, IColumn column)
				{
					this.owner = owner;
					this.column = column;
				}

				public int Index => column.Index;

				public ColumnType DataType => column.DataType;

				public object Value
				{
					get
					{
						// owner.owner is the ToolDocumentFormatter, and its formatter's Current is
						// the row last reached by MoveFirst or MoveNext. A null row means the
						// cursor is past the end.
						var current = (IOriginalDataRow)owner.owner.formatter.Current;

						if (current == null)
						{
							throw new EndOfRecordsetException();
						}

						return current[Name];
					}
				}

				public string Name => column.Name;

				public int Size => column.Size;
			}

			private readonly ToolDocumentFormatter owner;
			private readonly IColumn[] columns;
			private readonly IReadOnlyDictionary<string, IColumn> map;

			public ToolDocumentRecordset(ToolDocumentFormatter formatter)
			{
				owner = formatter;

				// Columns are only built for recordset sources. The enclosing formatter constructs
				// this class only in that case, because columns would stay null otherwise and the
				// dictionary below would throw.
				if (formatter.kind == DataSourceKind.Recordset)
				{
					columns = formatter.sourceRecordset.Columns
						.Select(e => new Column(this, e))
						.ToArray();
				}

				// Name lookup for GetColumn; duplicate column names make ToDictionary throw.
				map = columns.ToDictionary(e => e.Name, e => e);
			}

			/// <summary>
			/// The row count comes from the source, which must also implement IRecordsetAdv or the
			/// cast throws.
			/// </summary>
			public int RowCount => ((IRecordsetAdv)owner.sourceRecordset).RowCount;

			public IList<IColumn> Columns => columns;

			/// <summary>
			/// Rewinds the wrapped formatter and steps onto the first row, so an empty source
			/// throws EndOfRecordsetException here.
			/// </summary>
			public void MoveFirst()
			{
				owner.formatter.Reset();
				MoveNext();
			}

			public void MoveNext()
			{
				if (!owner.formatter.MoveNext())
				{
					throw new EndOfRecordsetException();
				}
			}

			public IColumn GetColumn(string columnName)
			{
				// Unknown column names throw KeyNotFoundException.
				return map[columnName];
			}
		}

		public Action RowDelegate;
		public Action<Exception> ErrorDelegate;
		public Action<Exception> WarningDelegate;
		public Action DocumentDispatchedDelegate;
		public Action<Action<Stream, IEnumerable<Attachment>>> DocumentDelegate;
		public Action EndDelegate;

		/// <summary>
		/// Set by InitialiseDocumentFormatter, which must run before the first document is
		/// dispatched because the dispatch callback below uses it.
		/// </summary>
		private IDocumentFormatterEvents events;
		private DocumentFormatter formatter;
		private DataSourceKind kind;
		private IRecordset sourceRecordset;
		private IRecordset exposedRecordset;

		public ToolDocumentFormatter(DataModel data, object source)
		{
			// Only a recordset data source gets an exposed recordset. For any other kind,
			// GetRecordset returns null and source is ignored.
			if (data.Model.Generator?.DataSource?.Data.Kind == DataSourceKind.Recordset)
			{
				kind = DataSourceKind.Recordset;
				sourceRecordset = (IRecordset)source;
				exposedRecordset = new ToolDocumentRecordset(this);
			}

			formatter = new DocumentFormatter(data)
			{
				DocumentDelegate = () =>
				{
					// The outer DocumentDelegate renders the document and calls this callback with
					// the stream and attachments, which reach the host as HTML. Any failure during
					// the hand-off is wrapped in DocumentDispatchException.
					DocumentDelegate?.Invoke((stream, attachments) =>
					{
						try
						{
							events.NotifyDocumentFinished("text/html", ".html", stream, attachments.ToList());
						}
						catch (Exception ex)
						{
							throw new DocumentDispatchException(ex);
						}
					});

					// Runs only after the outer delegate returns without throwing, so it marks
					// documents actually handed to the host.
					DocumentDispatchedDelegate?.Invoke();
				},
				ErrorDelegate = (ex) =>
				{
					// With the fail option, an error is reported and rethrown so processing stops.
					// Otherwise it is downgraded to a warning and processing continues.
					if (data.Model.Model.Tool.TaskFail == FailOptions.Fail)
					{
						ErrorDelegate?.Invoke(ex);

						throw ex;
					}
					else
					{
						WarningDelegate?.Invoke(ex);
					}
				}
			};
		}

		public void AppendDocumentPartFromRow()
		{
			// With no current row there is nothing to include, so the row callback is not fired
			// either.
			if (formatter.Current == null)
			{
				return;
			}

			// The row callback runs before the row is included, so progress names the row about to
			// be processed.
			RowDelegate?.Invoke();
			formatter.IncludeRow();
		}

		public void EndDocumentFormat()
		{
			formatter.EndDocument();

			// Fires only after EndDocument returns without throwing.
			EndDelegate?.Invoke();
		}

		public string GetContentType(int paramInstanceID)
		{
			return "text/html";
		}

		public IRecordset GetRecordset()
		{
			return exposedRecordset;
		}

		public void InitialiseDocumentFormatter(IDocumentFormatterEvents documentFormatterEvents)
		{
			events = documentFormatterEvents;
		}
	}

	public class Resolver
	{
		public Func<string, object> ResolveMarkerDelegate;
		public Func<string, bool, string> ExpandTextDelegate;

		/// <summary>
		/// A null result is returned as is. An ITCVariable yields its Value, any other COM object
		/// is replaced by the marker's expanded text (flag true), and anything else passes through
		/// unchanged.
		/// </summary>
		public object ResolveMarker(string marker)
		{
			var value = ResolveMarkerDelegate(marker);

			if (value == null)
			{
				return value;
			}

			var variable = value as ITCVariable;

			if (variable != null)
			{
				value = variable.Value;
			}
			else
			{
				if (value.GetType().IsCOMObject)
				{
					value = ExpandTextDelegate(marker, true);
				}
			}

			return value;
		}
	}

	public static class StepId
	{
		/// <summary>
		/// This layout must match the native entry id that the pointer addresses. With Pack 4, the
		/// Guid sits at offset 4 and dwSeqID at offset 20.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 4)]
		private struct IWENTRYID
		{
			public uint etEntryType;
			public Guid guidEntryType;
			public uint dwSeqID;
		}

		public unsafe static uint? Read(IStoreEntry stepEntry)
		{
			// Reads the entry's non-public m_peidEntry field by reflection; it holds a boxed
			// pointer to the native entry id.
			var p = stepEntry.GetType().InvokeMember("m_peidEntry", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.GetField, null, stepEntry, null);
			// Copies the struct out of unmanaged memory at that pointer; only the sequence number
			// is returned.
			var entryStruct = (IWENTRYID)Marshal.PtrToStructure(new IntPtr(Pointer.Unbox(p)), typeof(IWENTRYID));

			return entryStruct.dwSeqID;
		}
	}

	public static class StoreStepStorage
	{
		private sealed class RegistryStorage : IDisposable, ISimpleStorage
		{
			private RegistryKey key;

			public RegistryStorage(string storeId, string stepId)
			{
				// One key per project and step under the current user's hive, created if missing
				// and opened writable.
				key = Registry.CurrentUser.CreateSubKey(@"Software\Allador Software\TaskCentre\FAHPro\" + storeId + @"\" + stepId, true);
			}

			public string Get(string key)
			{
				// A missing value returns null, and a non-string value makes the cast throw.
				return (string)this.key.GetValue(key);
			}

			public void Set(string key, string value)
			{
				this.key.SetValue(key, value);
			}

			public void Dispose()
			{
				// Clearing the field makes repeated Dispose calls do nothing.
				if (key != null)
				{
					key.Dispose();
					key = null;
				}
			}
		}

		public static ISimpleStorage Create(IStoreEntry stepEntry, IStoreEntry globalEntry)
		{
			Guid projectId;

			// Any failure to read the project GUID is treated as no id yet. A new GUID is
			// generated and saved on the global entry so later calls reuse it.
			try
			{
				projectId = (Guid)globalEntry.GetField("GUID");
			}
			catch (Exception)
			{
				projectId = Guid.NewGuid();
				globalEntry.SetField("GUID", projectId);
				globalEntry.SaveEntry();
			}

			var stepId = StepId.Read(stepEntry);

			// The "B" format writes the GUID hyphenated inside braces.
			return new RegistryStorage(projectId.ToString("B"), stepId.ToString());
		}
	}

	/// <summary>
	/// COM interface for a host variable. The DispIds must match the component's dispatch ids, and
	/// DefaultMember makes Value the default property.
	/// </summary>
	[ComImport]
	[Guid("51207CE0-FDDF-4F6C-8A0E-D19557A9A32E")]
	[TypeLibType(4160)]
	[DefaultMember("Value")]
	public interface ITCVariable
	{
		[DispId(0)]
		object Value
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(0)]
			[return: MarshalAs(UnmanagedType.Struct)]
			get;

			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(0)]
			[param: In]
			[param: MarshalAs(UnmanagedType.Struct)]
			set;
		}

		[DispId(2)]
		string Name
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(2)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
		}

		[DispId(3)]
		string type
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(3)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
		}

		[DispId(4)]
		bool IsParameter
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(4)]
			get;
		}

		[DispId(20)]
		int ArraySize
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(20)]
			get;
		}

		[DispId(21)]
		object Element
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(21)]
			[return: MarshalAs(UnmanagedType.Struct)]
			get;

			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(21)]
			[param: In]
			[param: MarshalAs(UnmanagedType.Struct)]
			set;
		}
	}
}

namespace Tool
{
	[Guid("CC66C0F0-1E03-48F8-902E-404A1E09916C")]
	public class ToolRuntime : ToolRuntimeInner
	{
	}
}
