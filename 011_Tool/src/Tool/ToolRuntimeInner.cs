/*
 * Runs the step for its host. Initialise loads the configuration and builds the model, template
 * and data objects, and PostInitialise installs the marker resolver. SetProperty feeds data
 * sources, and Run builds the document formatter that the host then drives through DocumentOutput.
 * Order matters: marker resolution needs the resolver from PostInitialise, and the generator's
 * data source must be set before Run captures it. Counters track documents started and dispatched,
 * errors and warnings, while status updates report each stage.
 */
using MelvitoData;
using MinoFen;
using DalraRa;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using RALVANO.StrongTypes;
using static Tool.ToolRuntimeInner;

namespace Tool
{
	public class ToolRuntimeInner : IRuntimeInitialise, IResolveDynamicProperty
	{
		/// <summary>
		/// Pairs a mapped property with its data source id and the last value set for it.
		/// </summary>
		private class DataSourceObject
		{
			public string DataSource;
			public object Value;
		}

		private MelneLin.ToolDocumentFormatter documentFormatter;
		private object generatorDataSource;

		private ToolModel tool;
		private RuntimeModel runtime;
		private DataModel data;
		private TemplateRuntime template;

		public Action AfterInitialised;
		public Action OnDocument;

		/// <summary>
		/// Always reports false, and writes are ignored.
		/// </summary>
		public bool ActiveMode { get { return false; } set { } }

		public IDocumentFormatter DocumentOutput => documentFormatter;

		private IStatusUpdater status;
		private ILogger logger;
		private MelneLin.Resolver resolver;

		public void Initialise(
			IStoreEntry stepData,
			IStoreEntry globalData,
			IStatusUpdater status,
			ILogger logger,
			IIterationCounter counter,
			IToolDebugger toolDebugger)
		{
			this.status = status;
			this.logger = logger;

			try
			{
				status.UpdateStepStatusProgress(StepStatus.OK, "Loading Configuration...");

				var config = ConfigSerializer<ToolData>.Deserialize(stepData);
				tool = new ToolModel(config);

				status.UpdateStepStatusProgress(StepStatus.OK, "Preparing Template...");

				runtime = new RuntimeModel(tool)
				{
					LoggerDelegate = LogWarning,
					ResolveDelegate = (marker) => resolver.ResolveMarker(marker)
				};

				data = new DataModel(runtime);

				template = new TemplateRuntime(
					runtime,
					data)
				{
					FileResolver = path => File.OpenRead(path)
				};

				// One entry per mapped property; duplicate property names make ToDictionary throw
				// and fail initialisation.
				propertyToDataSource = runtime.Model.Tool
					.Map.Items
					.ToDictionary(
						e => e.Property,
						e => new DataSourceObject { DataSource = e.DataSource });

				status.UpdateStepStatusProgress(StepStatus.OK, "Step Initialised");

				AfterInitialised?.Invoke();
			}
			catch (Exception ex)
			{
				// Reports the failure on the step and logs it with context, then rethrows so the
				// host sees the original exception.
				status.UpdateStepStatusProgress(StepStatus.Error, ex.Message);

				LogError(new Exception("Initialisation error: " + ex.Message, ex));

				throw;
			}
		}

		/// <summary>
		/// ToString adds the exception type, stack trace and inner exceptions to the message.
		/// </summary>
		private static string MakeErrorMessage(Exception ex) => ex.Message + " - Details:" + ex.ToString();

		void LogError(Exception ex)
		{
			logger.LogEvent(LogEventType.Error, MakeErrorMessage(ex), ex.HResult);
		}

		void LogWarning(Exception ex)
		{
			// Counts every warning, including those routed from the runtime model's logger.
			WarnCount++;
			logger.LogEvent(LogEventType.Warning, MakeErrorMessage(ex), ex.HResult);
		}

		public void PostInitialise(INamespaceResolver namespaceResolver, IToolMemoryRuntime toolMemoryRuntime)
		{
			resolver = new MelneLin.Resolver
			{
				ResolveMarkerDelegate = namespaceResolver.ResolveMarker,
				ExpandTextDelegate = namespaceResolver.ExpandText
			};
		}

		/// <summary>
		/// Renders nothing itself; it only builds the formatter the host drives, passing the
		/// generator data source captured by SetProperty.
		/// </summary>
		public void Run()
		{
			logger.LogEvent(LogEventType.Info, "Step Started", 0);

			// The record counter is local, so it restarts each time Run builds a new formatter.
			var recordCount = 0;

			documentFormatter = new MelneLin.ToolDocumentFormatter(
				data,
				generatorDataSource)
			{
				DocumentDelegate = (cb) =>
				{
					// Count rises when rendering starts and SuccessCount only after dispatch. For
					// example, 5 started and 4 dispatched means one document failed on the way.
					status.UpdateStepStatusProgress(StepStatus.Running, string.Format("Processing Document(s): {0}", ++Count));

					OnDocument?.Invoke();

					using (var stream = FileUtils.CreateTemp())
					{
						var attachments = new MelneLin.Attachments();

						template.Run(
							stream,
							(attachment) =>
							{
								attachments.Add(attachment);
							});

						// Rewinds so the host reads the rendered HTML from its start.
						stream.Position = 0;

						// The callback must finish with the stream before returning, because the
						// using block then disposes the temp stream.
						cb(stream, attachments);
					}
				},
				DocumentDispatchedDelegate = () =>
				{
					status.UpdateStepStatusProgress(StepStatus.Running, string.Format("Processed Document(s): {0}", ++SuccessCount));
				},
				EndDelegate = () =>
				{
					status.UpdateStepStatusProgress(StepStatus.Final, "Processing Complete");
					logger.LogEvent(LogEventType.Info, "Complete", 0);
				},
				RowDelegate = () =>
				{
					status.UpdateStepStatusProgress(StepStatus.Running, string.Format("Processing Record: {0}", ++recordCount));
				},
				ErrorDelegate = (ex) =>
				{
					// Reached only under the fail option; the formatter rethrows the exception
					// after this returns.
					ErrorCount++;
					LogError(ex);
					status.UpdateStepStatusProgress(StepStatus.Failed, "Error: " + ex.Message);
				},
				WarningDelegate = (ex) =>
				{
					LogWarning(ex);
				}
			};
		}

		public int Count { get; private set; }
		public int SuccessCount { get; private set; }
		public int ErrorCount { get; private set; }
		public int WarnCount { get; private set; }

		public bool IsPropertySupported(string propertyName)
		{
			return propertyToDataSource.ContainsKey(propertyName);
		}

		public object GetProperty(string propertyName)
		{
			if (!IsPropertySupported(propertyName))
			{
				throw new PropertyNotFoundException();
			}

			return propertyToDataSource[propertyName].Value;
		}

		public void SetProperty(string propertyName, object value)
		{
			if (!IsPropertySupported(propertyName))
			{
				throw new PropertyNotFoundException();
			}

			var map = propertyToDataSource[propertyName];

			// The value is stored before the data source is prepared, so GetProperty returns it
			// even if SetDataSource then throws.
			map.Value = value;

			try
			{
				status.UpdateStepStatusProgress(StepStatus.Running, "Preparing Data Source: '" + map.DataSource + "'");
				runtime.SetDataSource(map.DataSource, value);
			}
			catch (Exception ex)
			{
				LogError(new Exception($"Failed to initialise Data Source - ID: {map.DataSource}, Error: {ex.Message}", ex));
				throw;
			}

			// The generator's own data source is kept and handed to the formatter by the next Run.
			if (map.DataSource == runtime.Generator?.Model.Data.DataSourceId)
			{
				generatorDataSource = value;
			}
		}

		/// <summary>
		/// Filled by Initialise, which must run before any property is queried or set.
		/// </summary>
		IDictionary<string, DataSourceObject> propertyToDataSource;
	}
}
