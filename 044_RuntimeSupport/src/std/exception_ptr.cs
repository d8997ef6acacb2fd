/*
 * Eight-byte value type with sequential layout whose assignment and destruction operators pass
 * their exception_ptr pointers on to Module1 helpers.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace std
{
	[StructLayout(LayoutKind.Sequential, Size = 8)]
	[NativeCppClass]
	internal struct exception_ptr
	{
		[SpecialName]
		public static unsafe void op_Assign(exception_ptr* A_0, exception_ptr* A_1)
		{
			Module1.__ExceptionPtrCopy(A_0, A_1);
		}

		[SpecialName]
		public static unsafe void op_Destruct(exception_ptr* A_0)
		{
			Module1.__ExceptionPtrDestroy(A_0);
		}
	}
}
