/*
 * Buffers input rows into a cache writer and decides when the buffered rows make a finished
 * document. The caller steps with MoveNext, adds the current row with IncludeRow and can close a
 * document with EndDocument; the generation option picks a handler that ends a document after each
 * row or when grouping columns change. Ending a document publishes the queried rows as
 * data.Document and calls DocumentDelegate.
 */
namespace DalraRa {
	using System.Collections.Generic;
	using MelvitoData;
	using System;
	using System.Linq;
	using ZennoRen;
	using System.Collections;
	using System.Diagnostics;

	public class DocumentFormatter {
		public Action DocumentDelegate;
		public Action<Exception> ErrorDelegate;

		private readonly DataModel data;
		private SqliteDataSource cache;
		private SqliteWriter writer;
		private readonly string[] columns;
		private Action RowHandler;

		private readonly IEnumerator<IDataRow> Rows;

		private ColumnsChangeDetection changes;

		#region Enumerator overrides

		public IDataRow Current { get; private set; }

		/// <summary>
		/// Also discards the peeked row, the change tracker and any open writer, so buffered rows
		/// that were not yet dispatched are lost.
		/// </summary>
		public void Reset() {
			Rows?.Reset();
			Current = null;
			alreadyHasNext = false;
			changes = null;
			if( writer != null) {
				writer.Dispose();
				writer = null;
			}
		}

		public bool MoveNext() {
			if( InternalMoveNext() ) {
				// Cache is required since generation may want to query the input
				// multiple times, and the input may be the ground truth - like
				// an OLE DB provider.
				Current = ((IDataRowWithCache)Rows.Current).Cache();
				return true;
			}
			return false;
		}

		#endregion


		#region Reading

		public DocumentFormatter(DataModel data) {
			this.data = data;
			if( data.Input != null ) {
				this.Rows = data.Input.GetEnumerator();
				this.columns = data.Input.Columns.Select(e => e.Name).ToArray();
			}
			this.cache = new SqliteDataSource();
			// With no generator, or with the None option, RowHandler stays null and included rows
			// are only buffered until EndDocument is called.
			switch( data.Model.Generator?.Model.Data.GenerationOption ) {
				case DocumentGenerationOption.PerRow: {
									this.RowHandler = PerRowHandler;
									break;
								}
				case DocumentGenerationOption.WhenColumnsChange: {
									this.RowHandler = WhenColumnsChangeRowHandler;
									break;
								}
				// DocumentGenerationOption.None: handler is never called in this case
			}
		}

		private bool alreadyHasNext;

		private bool InternalMoveNext() {
			if( alreadyHasNext ) {
				alreadyHasNext = false;
				return true;
			}
			if( Rows == null ) {
				return false;
			}
			return Rows.MoveNext();
		}


		private void IncludeRowImpl() {
			// The writer is created lazily because EndDocumentImpl disposes and clears it after
			// each document.
			if( writer == null ) {
				writer = cache.Create(columns);
			}
			writer.Write(Current);
			RowHandler?.Invoke();
		}

		private void WhenColumnsChangeRowHandler() {
			if( this.changes == null ) {
				changes = new ColumnsChangeDetection(data.Model.Generator?.Model.Data.GenerationColumns);
				changes.Update(Rows.Current);
			}
			// Peeks one row ahead so the document can end before the next row is included; the
			// flag makes the following MoveNext reuse that row instead of advancing.
			alreadyHasNext = Rows.MoveNext();
			if( alreadyHasNext ) {
				if( changes.IsChanged(Rows.Current) ) {
					EndDocumentImpl();
				}
				changes.Update(Rows.Current);
			}
		}

		private void PerRowHandler() {
			EndDocument();
		}

		#endregion

		public void IncludeRow() => HandleError(IncludeRowImpl);

		/// <summary>
		/// DocumentDispatchException passes through unwrapped and anything else becomes a
		/// FormatterException; either goes to ErrorDelegate, and is dropped if none is set.
		/// </summary>
		private void HandleError(Action cb)
		{
			try {
				try {
					cb();
				}
				catch (DocumentDispatchException) {
					throw;
				}
				catch (Exception ex) {
					throw new FormatterException(ex);
				}
			} catch( Exception ex ) {
				ErrorDelegate?.Invoke(ex);
			}
		}

		private IEnumerable<IDataRow> QueryDocumentRows(IQueryableDataRows rows) {
			using var r = data.Root.Model.Owner.Generator.Query(rows, null);
			while( r.MoveNext() ) {
				yield return r.Current;
			}
		}

		private void EndDocumentImpl() {

			IEnumerable<IDataRow> rows;

			// Without an input the document is dispatched empty; with an input but no rows written
			// since the last end, nothing is dispatched.
			if( Rows == null ) {
				rows = Enumerable.Empty<IDataRow>();				
			} else {
				if( writer == null ) {
					return;
				}
				var recordset = writer.GetRecordset();
				rows = QueryDocumentRows(recordset);
			}
			
			data.Document = rows;

			try {
				DocumentDelegate?.Invoke();
			}
			finally {
				// The writer is released even if DocumentDelegate throws, and a failure to dispose
				// it is only traced so that it cannot replace that exception.
				if( writer != null ) {
					try {
						writer.Dispose();
						writer = null;
					}
					catch( Exception ex) {
						Trace.TraceError("Failed to dispose writer - ex: {0}", ex);
					}
				}
			}
		}

		public void EndDocument() => HandleError(EndDocumentImpl);
	}
}
