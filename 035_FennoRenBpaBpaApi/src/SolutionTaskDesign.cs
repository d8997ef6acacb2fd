/*
 * Exposes an inner task design inside a solution: each step is wrapped through the solution step
 * factory together with the solution root, while step links pass through unchanged.
 */
using System.Collections.Generic;
using System.Linq;
using FennoRen.Bpa.BpaApi.Scopes.Steps;

namespace FennoRen.Bpa.BpaApi
{
	internal class SolutionTaskDesign : SolutionMember, ISolutionTaskDesign
	{
		private readonly ITaskDesign _inner;
		private readonly SolutionStepFactory _solutionStepFactory;

		public SolutionTaskDesign(ISolutionRootFolder solutionRoot, ITaskDesign inner, SolutionStepFactory solutionStepFactory) : base(solutionRoot)
		{
			_inner = inner;
			_solutionStepFactory = solutionStepFactory;
		}

		/// <summary>
		/// Select is deferred, so every enumeration of Steps or StartSteps calls the factory again
		/// and yields new wrapper objects.
		/// </summary>
		public IEnumerable<IStep> Steps => _inner.Steps.Select(s => _solutionStepFactory(s, SolutionRoot));

		public IEnumerable<IStepLink> StepLinks => _inner.StepLinks;

		public IEnumerable<IStep> StartSteps => _inner.StartSteps.Select(s => _solutionStepFactory(s, SolutionRoot));

		public void Load()
		{
			throw new System.NotImplementedException();
		}
	}
}
