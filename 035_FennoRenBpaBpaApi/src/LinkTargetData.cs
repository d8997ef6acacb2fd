/*
 * Mutable holder for one link's target step, else flag, condition script, label and description.
 * The steps graph keeps one per link and changes its fields in place.
 */
namespace FennoRen.Bpa.BpaApi {
	internal class LinkTargetData : ILinkTargetData {

		public LinkTargetData(IStepEditor stepEditor, bool isElse, string conditionString, string label, string description) {
			this.StepEditor = stepEditor;
			this.IsElse = isElse;
			this.ConditionScript = conditionString;
			this.Label = label;
			this.Description = description;
		}

		public IStepEditor StepEditor {
			get;
			set;
		}

		public bool IsElse {
			get;
			set;
		}

		public string ConditionScript {
			get;
			set;
		}

		public string Label {
			get;
			set;
		}

		public string Description {
			get;
			set;
		}

	}

}
