/*
 * Packs ParameterInfo structures into one contiguous unmanaged block and pads a parameter sequence
 * with default entries on either side.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace BPAClientServices.Model
{
	public static class ActionParametersExtensions
	{
		/// <summary>Allocates a memory location sufficient to hold an instance of every parameter in the array.</summary>
		public static IntPtr Allocate(this IReadOnlyCollection<ParameterInfo> parameters)
		{
			// The block size is the marshalled struct size times the count; for example, three
			// parameters of 16 bytes each need 48 bytes. The caller owns the block, which comes
			// from the COM task allocator.
			var ret = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(ParameterInfo)) * parameters.Count);

			try
			{
				var p = ret;
				void AddParam(ParameterInfo param)
				{
					// Passing false is correct here because the memory is fresh and holds no
					// earlier structure to release.
					Marshal.StructureToPtr(param, p, false);
					p += Marshal.SizeOf(typeof(ParameterInfo));
				}

				foreach (var param in parameters)
					AddParam(param);

				return ret;
			}
			catch
			{
				// The block is freed before rethrowing, so a failed copy leaks nothing.
				Marshal.FreeCoTaskMem(ret);
				throw;
			}
		}

		/// <summary>
		/// For example, before 2 and after 1 applied to [a, b] yields [default, default, a, b,
		/// default].
		/// </summary>
		public static IEnumerable<ParameterInfo> WithCustom(this IEnumerable<ParameterInfo> parameters, int before,
			int after) =>
			Enumerable.Range(0, before)
				.Select(e => default(ParameterInfo))
				.Concat(parameters)
				.Concat(Enumerable.Range(0, after).Select(e => default(ParameterInfo)));
	}
}
