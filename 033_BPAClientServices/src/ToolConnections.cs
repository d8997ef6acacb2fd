namespace BPAClientServices
{
	using System;

	using BPAClientServices.Model;

  using FennoRen.Bpa.BpaApi.Common;
	using FennoRen.Bpa.BpaApi.CoreInfrastructure;

	/// <summary>
	/// Factory for tool license objects.
	/// </summary>
	/// <param name="globalClsid"></param>
	/// <returns></returns>
	public delegate ToolLicenseInfo ToolLicenseInfoFactory(Guid globalClsid);

	/// <summary>
	/// Builds the tool connections for one configuration, identified by its guid.
	/// </summary>
	public interface IToolConnectionsFactory
	{
		ToolConnections Create(Guid configGuid);
	}
}
