/*
 * Presents one link between steps as an object whose properties are read live from a data provider
 * and whose changes are all forwarded to the links manager. The manager owns the actual link data,
 * so each getter reflects its current state rather than a copy taken at construction.
 */
using System;
using System.Xml.Linq;

namespace FennoRen.Bpa.BpaApi {

	internal class LinkTarget : IStepLinkTargetInternal {

		public LinkTarget(IStepLinksManager stepsManager, Func<ILinkTargetDataReadOnly> currentDataProvider, XElement xCustomData) {
			_stepsManager = stepsManager;
			_currentDataProvider = currentDataProvider;

			_xCustomData = xCustomData;
			// The field is passed by ref, so a null custom-data element is replaced by a new
			// KeyedData element, which XCustomData then returns.
			KeyedCustomData = new KeyedDataXmlStorage(ref _xCustomData);
		}

		public XElement XCustomData {
			get {
				return _xCustomData;
			}
		}

		public IStepEditor TargetStep {
			get {
				return _currentDataProvider().StepEditor;
			}
		}

		public bool IsElse {
			get {
				return _currentDataProvider().IsElse;
			}
		}

		public string ConditionScript {
			get {
				return _currentDataProvider().ConditionScript;
			}
		}

		public string Name {
			get {
				return _currentDataProvider().Label;
			}
		}

		public string Description {
			get {
				return _currentDataProvider().Description;
			}
		}

		public IKeyedData KeyedCustomData {
			get;
		}

		public void Delete() {
			_stepsManager.Delete(this);
		}

		public void SetAsElse(bool isElse = true) {
			// IsElse is read through the provider, so this compares against the manager's current
			// flag, and no call is made when nothing would change.
			if (isElse == IsElse) {
				return;
			}

			_stepsManager.SetAsElse(this, isElse);
		}

		public void ChangeTarget(IStepEditor newTarget) {
			_stepsManager.ChangeTarget(this, newTarget);
		}

		public void ChangeLabel(string newLabel) {
			_stepsManager.ChangeLabel(this, newLabel);
		}

		public void ChangeDescription(string newDescription) {
			_stepsManager.ChangeDescription(this, newDescription);
		}

		public void ChangeIsElse(bool isElse) {
			_stepsManager.ChangeIsElse(this, isElse);
		}

		public void ChangeScript(string newScript) {
			_stepsManager.ChangeScript(this, newScript);
		}

		private readonly IStepLinksManager _stepsManager;
		private readonly Func<ILinkTargetDataReadOnly> _currentDataProvider;
		private readonly XElement _xCustomData;

	}

}
