/*
 * A constrained list of step editors whose check rejects a step named like any existing item,
 * ignoring case (for example Step1 and STEP1), by throwing the factory's exception.
 */
using System.Linq;

namespace FennoRen.Bpa.BpaApi {
	internal class UniqueNamesList : ConstrainedList<IInternalStepEditor>, IUniqueNamesList {

		public UniqueNamesList(NameNotUniqueExceptionFactory nameNotUniqueExceptionFactory)
			: base(
				(allItems, stepEditor) => {
					if (allItems.Any(i => string.Compare(i.Name, stepEditor.Name, true) == 0)) {
						throw nameNotUniqueExceptionFactory(stepEditor.Name, "step", NameNotUniqueExceptionObjectClass.Other);
					}
				}
			) {
		}

	}

}
