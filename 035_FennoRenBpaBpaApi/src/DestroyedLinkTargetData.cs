/*
 * Stands in for the data of a deleted link: every getter throws InvalidOperationException, so a
 * read through a stale link object fails at once instead of returning old values.
 */
using System;

namespace FennoRen.Bpa.BpaApi {

	internal class DestroyedLinkTargetData : IDestroyedLinkTargetData {

		public IStepEditor StepEditor {
			get {
				throw new InvalidOperationException();
			}
		}

		public bool IsElse {
			get {
				throw new InvalidOperationException();
			}
		}

		public string ConditionScript {
			get {
				throw new InvalidOperationException();
			}
		}

		public string Label {
			get {
				throw new InvalidOperationException();
			}
		}

		public string Description {
			get {
				throw new InvalidOperationException();
			}
		}

	}

}
