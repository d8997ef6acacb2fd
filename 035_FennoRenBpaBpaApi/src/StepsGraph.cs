/*
 * Keeps the directed links between steps and edits them. Two maps hold the state: each source step
 * maps to its outgoing link objects, and each link object maps to its mutable data. Link objects
 * read their data through a closure that looks them up in the data map, so edits made here show
 * through them. Decision steps may keep several outgoing links; any other step keeps only the most
 * recent one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace FennoRen.Bpa.BpaApi {

	internal class StepsGraph : IStepsGraph, IStepLinksManager {

		public StepsGraph(LinkTargetFactory linkTargetFactory, LinkTargetDataFactory linkTargetDataFactory, IDestroyedLinkTargetData destroyedLinkTargetDataInstance, IEntryIdComparer entryIdComparer) {
			_linkTargetFactory = linkTargetFactory;
			_linkTargetDataFactory = linkTargetDataFactory;
			_destroyedLinkTargetDataInstance = destroyedLinkTargetDataInstance;
			_entryIdComparer = entryIdComparer;
		}

		/// <summary>
		/// Returns the error rather than throwing it, so CanLinkTo can test a link and LinkTo can
		/// throw it. Only self-links and links into an event step are refused; the other arguments
		/// are not checked.
		/// </summary>
		public Exception ValidateLinkTo(IStepEditor sourceStep, IStepEditor targetStep, bool isElse, string conditionString, string label, string description, XElement xCustomData) {
			if (sourceStep.Equals(targetStep)) {
				return new SelfLinkingNowAllowedExceptionImpl(targetStep);
			}

			if (targetStep.EntryId.Scope == EntryScopeEnum.ESC_EVENT) {
				return new ToEventLinkingNowAllowedExceptionImpl(targetStep);
			}

			return null;
		}

		public IStepLinkTarget LinkTo(IStepEditor sourceStep, IStepEditor targetStep, bool isElse, string conditionString, string label, string description, XElement xCustomData) {
			var validationException = ValidateLinkTo(sourceStep, targetStep, isElse, conditionString, label, description, xCustomData);
			if (validationException != null) {
				throw validationException;
			}

			// Any earlier link from this source to the same target is removed first, so the pair
			// never has two links.
			UnlinkTo(sourceStep, targetStep);

			if (!_links.ContainsKey(sourceStep)) {
				_links[sourceStep] = new List<IStepLinkTarget>();
			}

			// Only one outgoing link may be the else branch. A previous else link becomes a normal
			// one and, if its script is empty, gets the script "True".
			if (isElse) {
				foreach (var link in _links[sourceStep]) {
					if (_linkDatas[link].IsElse) {
						_linkDatas[link].IsElse = false;
						if (string.IsNullOrEmpty(_linkDatas[link].ConditionScript)) {
							_linkDatas[link].ConditionScript = "True";
						}
					}
				}
			}

			// For a non-decision source, for example a step already linked to B, linking it to C
			// drops the B link.
			if (sourceStep.EntryId.Scope != EntryScopeEnum.ESC_DECISION) {
				_links[sourceStep].Clear();
			}

			var linkData = _linkTargetDataFactory(targetStep, isElse, conditionString, label, description);
			// The factory gets a lambda that calls this variable rather than its current value.
			// While the link object is being built, the variable returns the new data directly,
			// because the link is not yet in _linkDatas.
			Func<ILinkTargetDataReadOnly> linkTargetDataProvider = () => linkData;

			var linkTarget = _linkTargetFactory(this, () => linkTargetDataProvider(), xCustomData);

			_linkDatas[linkTarget] = linkData;
			// Reassigning the captured variable switches the link to a live lookup. After Delete
			// removes it from _linkDatas, its getters read the destroyed-link instance, which
			// throws.
			linkTargetDataProvider = () => {
				if (_linkDatas.TryGetValue(linkTarget, out var actualData)) {
					return actualData;
				}

				return _destroyedLinkTargetDataInstance;
			};

			_links[sourceStep].Add(linkTarget);
			return linkTarget;
		}

		public bool CanLinkTo(IStepEditor sourceStep, IStepEditor targetStep) {
			var validationException = ValidateLinkTo(sourceStep, targetStep, false, "True", string.Empty, string.Empty, null);
			return validationException == null;
		}

		public IStepLinkTarget LinkTo(IStepEditor sourceStep, IStepEditor targetStep) {
			return LinkTo(sourceStep, targetStep, false, "True", string.Empty, string.Empty, null);
		}

		public void UnlinkTo(IStepEditor sourceStep, IStepEditor targetStep) {
			if (_links.ContainsKey(sourceStep)) {
				var links = _links[sourceStep].Where(i => i.TargetStep.Equals(targetStep)).ToList();

				foreach (var link in links) {
					_links[sourceStep].Remove(link);
				}

				if (_links[sourceStep].Count == 0) {
					_links.Remove(sourceStep);
				}
			}
		}

		public void UnlinkAllFrom(IStepEditor sourceStep) {
			if (_links.ContainsKey(sourceStep)) {
				_links.Remove(sourceStep);
			}
		}

		public void UnlinkAllTo(IStepEditor sourceStep) {
			// Iterates a snapshot, because empty entries are removed from the dictionary inside
			// the loop.
			var l1 = _links.ToList();
			foreach (var link in l1) {
				link.Value.RemoveAll(l => l.TargetStep.Equals(sourceStep));

				if (link.Value.Count() == 0) {
					_links.Remove(link.Key);
				}
			}
		}

		public IEnumerable<KeyValuePair<IStepEditor, IStepLinkTarget>> ToEdges() {
			return _links.SelectMany(a => a.Value.Select(v => new KeyValuePair<IStepEditor, IStepLinkTarget>(a.Key, v)));
		}

		public IEnumerable<IStepLinkTarget> FromEdges(IStepEditor sourceStep) {
			// Matches keys by entry id through the comparer, so a different editor object for the
			// same entry finds the same links.
			var internalStepEditor = _links.Keys.FirstOrDefault(k => _entryIdComparer.Equals(k.EntryId, sourceStep.EntryId));
			if (internalStepEditor == null) {
				return Enumerable.Empty<IStepLinkTarget>();
			}

			return _links[internalStepEditor];
		}

		public void Delete(IStepLinkTarget stepLink) {
			foreach (var links in _links.ToList()) {
				links.Value.Remove(stepLink);

				if (links.Value.Count == 0) {
					_links.Remove(links.Key);
				}
			}

			_linkDatas.Remove(stepLink);
		}

		public bool SetAsElse(IStepLinkTarget stepLink, bool isElse = true) {
			// The given link gets isElse, and every sibling from the same source gets the opposite
			// value. Any link left non-else with a blank script gets "True". Returns isElse
			// whether or not the link was found.
			foreach (var links in _links) {
				if (links.Value.Contains(stepLink)) {
					foreach (var link in links.Value) {
						var linkData = _linkDatas[link];

						if (!ReferenceEquals(link, stepLink)) {
							linkData.IsElse = !isElse;
						} else {
							linkData.IsElse = isElse;
						}

						if (!linkData.IsElse && string.IsNullOrWhiteSpace(linkData.ConditionScript)) {
							linkData.ConditionScript = "True";
						}
					}

					break;
				}
			}

			return isElse;
		}

		public void ChangeLabel(IStepLinkTarget stepLink, string label) {
			// These indexers throw KeyNotFoundException for a link no longer in _linkDatas, for
			// example after Delete.
			_linkDatas[stepLink].Label = label;
		}

		public void ChangeDescription(IStepLinkTarget stepLink, string description) {
			_linkDatas[stepLink].Description = description;
		}

		public void ChangeIsElse(IStepLinkTarget stepLink, bool isElse) {
			_linkDatas[stepLink].IsElse = isElse;
		}

		public void ChangeScript(IStepLinkTarget stepLink, string script) {
			_linkDatas[stepLink].ConditionScript = script;
		}

		public void ChangeTarget(IStepLinkTarget stepLink, IStepEditor newTarget) {
			_linkDatas[stepLink].StepEditor = newTarget;
		}

		private readonly IDestroyedLinkTargetData _destroyedLinkTargetDataInstance;
		private readonly LinkTargetFactory _linkTargetFactory;
		private readonly LinkTargetDataFactory _linkTargetDataFactory;
		private readonly IEntryIdComparer _entryIdComparer;

		private readonly Dictionary<IStepEditor, List<IStepLinkTarget>> _links = new Dictionary<IStepEditor, List<IStepLinkTarget>>();
		private readonly Dictionary<IStepLinkTarget, ILinkTargetData> _linkDatas = new Dictionary<IStepLinkTarget, ILinkTargetData>();

	}

}
