/*
 * Treats two ToolCategory objects as equal when their Name strings match, so Distinct collapses a
 * category that several tools each declare.
 */
using BPAClientControl.BPAViewModel;
using BPAClientServices.Interfaces;
using BPAClientServices.Model;
using BPAClientServices.Model.Containers;
using FennoRen.Bpa.BpaApi;
using Syncfusion.UI.Xaml.Diagram.Controls;using System;
using System.Collections.Generic;
using RALVANO.StrongTypes;

namespace BPAClientControl.Services.Converters
{
	class CategoryEqualityComparer : IEqualityComparer<ToolCategory>
	{
		
		public bool Equals(ToolCategory x, ToolCategory y)
		{
			return x.Name == y.Name;
		}

		public int GetHashCode(ToolCategory obj)
		{
			// A null Name hashes to 0, which agrees with Equals, since string == treats two null
			// names as equal.
			return obj.Name == null ? 0 : obj.Name.GetHashCode();
		}
	}
}
