namespace BPAClientServices.Model
{
	using System;
	using System.Collections.Concurrent;
	using System.Windows.Markup;

	using FennoRen.Bpa.BpaApi;

	using BavToolModuleData=System.String;

	/// <summary>
	/// ctor arg
	/// </summary>
	public delegate BPAToolModuleDescriptorDecision BPAToolModuleDescriptorDecisionFactory();
}

/// <summary>
/// global module stuff continued
/// </summary>
namespace BPAClientServices.Model
{
	using System;

  using FennoRen.Bpa.BpaApi.Common;

	/// <summary>
	/// Factory for the global tool module object.
	/// </summary>
	public delegate BpaToolModuleGlobal BpaToolModuleGlobalFactory();
}
