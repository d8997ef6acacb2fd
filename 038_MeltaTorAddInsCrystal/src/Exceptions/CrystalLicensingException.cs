/*
 * An ApplicationException that carries a message and an inner exception, and reports false for
 * DefaultDecoration through IDisplayFormatExceptionController.
 */
using System;
using MeltaTor.Shared.Classes;
using MeltaTor.Shared.Helpers;
using MeltaTor.Shared.Interfaces;

namespace MeltaTor.AddIns.Crystal.Exceptions
{
	public class CrystalLicensingException : ApplicationException, IDisplayFormatExceptionController
	{
		public bool DefaultDecoration => false;

		/// <summary>
		/// The only constructor; it takes both arguments and passes them to ApplicationException as
		/// they are.
		/// </summary>
		public CrystalLicensingException(string message, global::System.Exception innerException)
			: base(message, innerException)
		{
		}
	}
}
