/*
 * Implements low-level helpers that COM-facing wrappers use over raw 32-bit memory layouts: byte
 * blobs, BSTR holders, a char buffer with a 128-byte inline area, GCHandle slots that hold managed
 * objects, a pointer vector, VARIANT comparison, and a VARIANT enumerator. Column and
 * column-collection wrappers keep their managed IColumn objects in GCHandle slots at fixed offsets
 * such as 8220 and 8224 and read them on every property call. Managed exceptions become an HRESULT
 * through reflection, with the message copied into a buffer at offset 4. Each GCHandle slot must
 * be allocated by its bkh/bkm/blk function before it is read or written, and freed exactly once.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using IEnumerator = System.Collections.IEnumerator;
using System.Reflection;
using System.Security;
using System.Security.Permissions;
using ATL;

internal partial class Module1
{
	/// <summary>
	/// Fills the three 32-bit fields of a CData: data pointer at offset 0, length at 4, and at 8 a
	/// flag that tells bid whether to free the pointer.
	/// </summary>
	internal static unsafe CData* bic(CData* e, byte* i_lpbData, uint i_dwLen, int bEnableAutoDelete)
	{
		*( int* )(( nint )e + ( nint )4 ) = ( int )i_dwLen;
		*( int* )e = ( int )i_lpbData;
		*( int* )(( nint )e + ( nint )8 ) = bEnableAutoDelete;
		return e;
	}
	
	/// <summary>
	/// Default form of the same layout: null pointer, zero length, auto-delete on, so bid on a
	/// fresh instance frees nothing.
	/// </summary>
	internal static unsafe CData* bic( CData* e )
	{
		*( int* )e = 0;
		*( int* )(( nint )e + ( nint )4 ) = 0;
		*( int* )(( nint )e + ( nint )8 ) = 1;
		return e;
	}
	
	/// <summary>
	/// Releases the data with CoTaskMemFree only when the flag at offset 8 is set and the pointer
	/// is non-null, so the buffer must have come from the COM task allocator.
	/// </summary>
	internal static unsafe void bid( CData* e )
	{
		uint pBuffer;

		if (*( int* )(( nint )e + ( nint )8 ) != 0)
		{
			pBuffer = ( uint )*( int* )e;
			if (pBuffer != 0)
			{
				CoTaskMemFree( pBuffer );
			}
		}
	}
	
	/// <summary>
	/// Clears pointer and length without freeing, leaving the flag unchanged; whatever the pointer
	/// held is no longer tracked by this instance.
	/// </summary>
	internal static unsafe int bie( CData* e )
	{
		*( int* )e = 0;
		*( int* )(( nint )e + ( nint )4 ) = 0;
		return 0;
	}
	
	/// <summary>
	/// Returns the address of the pointer field so a callee can store a new buffer into it.
	/// </summary>
	internal static unsafe byte** bif( CData* e )
	{
		return ( byte** )e;
	}
	
	/// <summary>
	/// Returns the address of the length field at offset 4.
	/// </summary>
	internal static unsafe uint* big( CData* e )
	{
		return ( uint* )(( nint )e + ( nint )4 );
	}
	
	/// <summary>
	/// Writes o_dw into four bytes most significant first, e.g. 0x12345678 becomes 12 34 56 78; the
	/// CData argument is not used.
	/// </summary>
	internal static unsafe int bik( CData* e, uint o_dw, byte* i_lpbData )
	{
		*( sbyte* )i_lpbData = ( sbyte )(o_dw >> 24);
		i_lpbData = ( byte* )(( nint )i_lpbData + ( nint )1);
		*( sbyte* )i_lpbData = ( sbyte )(o_dw >> 16);
		i_lpbData = ( byte* )(( nint )i_lpbData + ( nint )1);
		*( sbyte* )i_lpbData = ( sbyte )(o_dw >> 8);
		*( sbyte* )(( nint )i_lpbData + ( nint )1) = ( sbyte )o_dw;
		return 0;
	}
	
	/// <summary>
	/// Address of the stored BSTR, for out-parameter use; any existing string there is not freed.
	/// </summary>
	internal static unsafe char** biu( CComBSTR* e )
	{
		return ( char** )e;
	}
	
	/// <summary>
	/// Detaches: returns the BSTR and zeroes the holder, so the caller now owns the string and a
	/// later bix frees nothing.
	/// </summary>
	internal static unsafe char* biv( CComBSTR* e )
	{
		int Value;

		Value = *( int* )e;
		*( int* )e = 0;
		return ( char* )Value;
	}
	
	/// <summary>
	/// Returns the held BSTR without giving up ownership.
	/// </summary>
	internal static unsafe char* biw( CComBSTR* e )
	{
		return ( char* )*( int* )e;
	}
	
	/// <summary>
	/// Frees the held BSTR but leaves the pointer in place, so the holder must not be used again
	/// without reassignment.
	/// </summary>
	internal static unsafe void bix( CComBSTR* e )
	{
		SysFreeString( *( int* )e );
	}
	
	internal static unsafe CComBSTR* biy( CComBSTR* e )
	{
		*( int* )e = 0;
		return e;
	}
	
	internal static unsafe CAtlException* biz( CAtlException* e, int hr )
	{
		*( int* )e = hr;
		return e;
	}
	
	/// <summary>
	/// Assigns a copy of pSrc. Assigning the pointer already held does nothing, which avoids
	/// freeing the source before copying it. Otherwise the old string is freed first; a null pSrc
	/// leaves null, and a failed SysAllocString reports E_OUTOFMEMORY through bja and then stores
	/// null.
	/// </summary>
	internal static unsafe CComBSTR* bjb( CComBSTR* e, char* pSrc )
	{
		char* bstr;
		uint pBSTR;

		pBSTR = ( uint )*( int* )e;
		if ((nint)pSrc != (int)pBSTR)
		{
			SysFreeString( pBSTR );
			if (pSrc != null)
			{
				bstr = SysAllocString( pSrc );
				*( int* )e = ( int )bstr;
				if ((nint)bstr != 0)
				{
					return e;
				}
				bja( -2147024882 );
			}
			*( int* )e = 0;
		}
		return e;
	}
	
	internal static uint bjc()
	{
		return 3;
	}
	
	internal static unsafe CCLRWrapperImpl* bjd( CCLRWrapperImpl* e )
	{
		return e;
	}
	
	/// <summary>
	/// Maps the native icon enum to the managed one by numeric value 0 to 3; any other value falls
	/// back to itTeamIcon.
	/// </summary>
	internal static unsafe RALVANO.StrongTypes.IconType bjg( CCLRWrapperImpl* e, _ICONTYPE itIconType )
	{
		switch (itIconType)
		{
			case ( _ICONTYPE )0:
				return RALVANO.StrongTypes.IconType.itTeamIcon;
			case ( _ICONTYPE )1:
				return RALVANO.StrongTypes.IconType.itCratesIcon;
			case ( _ICONTYPE )2:
				return RALVANO.StrongTypes.IconType.itDividerIcon;
			case ( _ICONTYPE )3:
				return RALVANO.StrongTypes.IconType.itUserIcon;
		}
		return RALVANO.StrongTypes.IconType.itTeamIcon;
	}
	
	/// <summary>
	/// Reads the exception's non-public HResult property through reflection so the real code
	/// reaches the COM caller; if reflection fails, E_FAIL is returned.
	/// </summary>
	internal static unsafe int bjh( CCLRWrapperImpl* p, Exception e )
	{
		int functionReturnValue;

		functionReturnValue = -2147467259;
		try
		{
			functionReturnValue = (int)e.GetType().InvokeMember("HResult", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.GetProperty, null, e, null);
		}
		catch (Exception)
		{
			functionReturnValue = -2147467259;
		}
		return functionReturnValue;
	}
	
	/// <summary>
	/// Frees the buffer of an av only when it points somewhere other than the inline area at offset
	/// 4, which is never heap-allocated.
	/// </summary>
	internal static unsafe void bji( av* e )
	{
		sbyte* Value;

		Value = ( sbyte* )*( int* )e;
		if ((nint)Value != (nint)e + 4)
		{
			free( Value );
		}
	}
	
	/// <summary>
	/// Sizes *ppBuff to nLength bytes, preferring the fixed buffer when it is big enough. From a
	/// heap buffer, it grows with _recalloc or frees back to the fixed one; from the fixed buffer,
	/// it switches to calloc only when nLength exceeds nFixedBufferLength. Null arguments or a
	/// negative length report E_INVALIDARG.
	/// </summary>
	internal static unsafe void bjj( sbyte** ppBuff, int nLength, sbyte* pszFixedBuffer, int nFixedBufferLength )
	{
		sbyte* pBuff;
		uint pOldBuff;

		if (ppBuff == null)
		{
			bja( -2147024809 );
		}
		if (nLength < 0)
		{
			bja( -2147024809 );
		}
		if (pszFixedBuffer == null)
		{
			bja( -2147024809 );
		}
		pOldBuff = ( uint )*( int* )ppBuff;
		if ((int)pOldBuff != (nint)pszFixedBuffer)
		{
			if (nLength > nFixedBufferLength)
			{
				// Reallocating keeps the old heap block if _recalloc fails, since *ppBuff is only
				// overwritten on success.
				pBuff = ( sbyte* )_recalloc( pOldBuff, ( uint )nLength, 1 );
				if (pBuff == null)
				{
					bja( -2147024882 );
				}
				*( int* )ppBuff = ( int )pBuff;
			}
			else
			{
				free( pOldBuff );
				*( int* )ppBuff = ( int )pszFixedBuffer;
			}
		}
		else if (nLength > nFixedBufferLength)
		{
			*( int* )ppBuff = ( int )calloc( ( uint )nLength, 1 );
		}
		else
		{
			*( int* )ppBuff = ( int )pszFixedBuffer;
		}
		// Final check for every branch, so a failed calloc also reports E_OUTOFMEMORY.
		if (*( int* )ppBuff == 0)
		{
			bja( -2147024882 );
		}
	}
	
	/// <summary>
	/// Counterpart of bjj: frees only a heap buffer, never the caller's fixed buffer.
	/// </summary>
	internal static unsafe void bjk( sbyte* pBuff, sbyte* pszFixedBuffer, int nFixedBufferLength )
	{
		if ((nint)pBuff != (nint)pszFixedBuffer)
		{
			free( pBuff );
		}
	}
	
	/// <summary>
	/// Turns the thread's last Win32 error into an HRESULT and passes it to bja. Zero, or a value
	/// already negative as an int, passes through; otherwise the low 16 bits get the Win32
	/// facility, e.g. 122 becomes 0x8007007A.
	/// </summary>
	internal static void bjl()
	{
		uint uRet;
		uint bRet;

		uRet = GetLastError();
		if ((int)uRet <= 0)
		{
			bRet = uRet;
		}
		else
		{
			bRet = (uRet & 65535U | 0x80070000U);
		}
		bja( ( int )bRet );
	}
	
	/// <summary>
	/// Converts a UTF-16 string to the code page given, into the av buffer with its 128-byte inline
	/// area at offset 4. A null input stores a null pointer and returns.
	/// </summary>
	internal static unsafe void bjm( av* e, char* psz, uint nConvertCodePage )
	{
		int nBufferLength;
		int nSrcLen;
		char* p;

		if (psz == null)
		{
			*( int* )e = 0;
			return;
		}
		p = psz;
		if (*( short* )psz != 0)
		{
			do
			{
				p++;
			} while (*( short* )p != 0);
		}
		// Length in UTF-16 units including the terminator, e.g. "abc" spans 6 bytes, so 3 + 1 = 4;
		// the terminator is converted too, so the output is null-terminated.
		nSrcLen = ( int )(( ( uint )p - ( uint )psz >> 1 ) + 1);
		// Four output bytes per input unit is a first guess; if a code page needs more, the retry
		// below asks for the exact size.
		nBufferLength = nSrcLen << 2;
		bjj( ( sbyte** )e, nBufferLength, ( sbyte* )(( nint )e + ( nint )4 ), 128 );
		if (0 == WideCharToMultiByte( nConvertCodePage, 0, psz, nSrcLen, *( int* )e, nBufferLength, 0, 0 ))
		{
			// Only ERROR_INSUFFICIENT_BUFFER (122) earns a retry with the size WideCharToMultiByte
			// reports; any other failure releases the buffer and reports the last error.
			if (GetLastError() == 122)
			{
				nBufferLength = WideCharToMultiByte( nConvertCodePage, 0, psz, nSrcLen, 0, 0, 0, 0 );
				bjj( ( sbyte** )e, nBufferLength, ( sbyte* )(( nint )e + ( nint )4 ), 128 );
				if (0 != WideCharToMultiByte( nConvertCodePage, 0, psz, nSrcLen, *( int* )e, nBufferLength, 0, 0 ))
				{
					return;
				}
			}
			bjk( *( sbyte** )e, ( sbyte* )(( nint )e + ( nint )4 ), 128 );
			bjl();
		}
	}
	
	/// <summary>
	/// Converts a managed string to a new BSTR and stores it in the holder, freeing the previous
	/// one unless it is the same pointer. A null string returns E_INVALIDARG and leaves the holder
	/// untouched.
	/// </summary>
	internal static unsafe int bjr( string @string, CComBSTR* str )
	{
		int functionReturnValue;
		char* pBSTR;
		uint pOldBSTR;

		if (@string == null)
		{
			functionReturnValue = -2147024809;
		}
		else
		{
			pBSTR = ( char* )Marshal.StringToBSTR( @string ).ToPointer();
			functionReturnValue = 0;
			pOldBSTR = ( uint )*( int* )str;
			if ((int)pOldBSTR != (nint)pBSTR)
			{
				SysFreeString( pOldBSTR );
				*( int* )str = ( int )pBSTR;
			}
		}
		return functionReturnValue;
	}
	
	/// <summary>
	/// Initializes a column wrapper: stores the managed column in the handle slot at 8220 and the
	/// advancing-mode flag at 8228, then returns bkw's result. The slot must already be allocated
	/// by bkm.
	/// </summary>
	internal static unsafe int bju( CColumn_WrapCom2Net* e, RALVANO.StrongTypes.IColumn column, int bAdvancingMode )
	{
		bkk( ( bb* )(( nint )e + ( nint )8220 ), column );
		*( int* )(( nint )e + ( nint )8228 ) = bAdvancingMode;
		return bkw( ( bc* )e, column );
	}
	
	/// <summary>
	/// Returns the column's DataType as an int; a null out pointer gives E_POINTER.
	/// </summary>
	internal static unsafe int bjv( CColumn_WrapCom2Net* e, int* pVal )
	{
		int functionReturnValue;

		functionReturnValue = 0;
		if (pVal == null)
		{
			functionReturnValue = -2147467261;
		}
		else
		{
			*( int* )pVal = ( int )bki( ( bb* )(( nint )e + ( nint )8220 ) ).DataType;
		}
		return functionReturnValue;
	}
	
	/// <summary>
	/// Reports the column's Index minus one, so a managed Index of 1 is returned as 0.
	/// </summary>
	internal static unsafe int bjw( CColumn_WrapCom2Net* e, int* pVal )
	{
		int functionReturnValue;

		functionReturnValue = 0;
		if (pVal == null)
		{
			functionReturnValue = -2147467261;
		}
		else
		{
			*( int* )pVal = bki( ( bb* )(( nint )e + ( nint )8220 ) ).Index - 1;
		}
		return functionReturnValue;
	}
	
	/// <summary>
	/// Copies the column's current value into the VARIANT. In advancing mode the value comes from
	/// the object slot at 8224 filled by bkb, otherwise from IColumn.Value. A thrown exception has
	/// its message copied, up to 8192, into the area at offset 4 and its HResult returned.
	/// </summary>
	internal static unsafe int bjx( CColumn_WrapCom2Net* e, tagVARIANT* pVal )
	{
		int functionReturnValue;
		nint value;
		nint handle;
		CColumn_WrapCom2Net* w;

		functionReturnValue = 0;
		if (pVal == null)
		{
			functionReturnValue = -2147467261;
		}
		else
		{
			try
			{
				if (*( int* )(( nint )e + ( nint )8228) != 0)
				{
					handle = ( nint )pVal;
					Marshal.GetNativeVariantForObject( bke( ( ba* )(( nint )e + ( nint )8224) ), handle );
				}
				else
				{
					value = ( nint )pVal;
					Marshal.GetNativeVariantForObject( bki( ( bb* )(( nint )e + ( nint )8220) ).Value, value );
				}
			}
			catch (Exception ex)
			{
				w = ( CColumn_WrapCom2Net* )(( nint )e + ( nint )4);
				bjq( ex.Message, 8192, ( sbyte* )w );
				functionReturnValue = bjh( ( CCLRWrapperImpl* )w, ex );
			}
		}
		return functionReturnValue;
	}
	
	internal static unsafe int bjz( CColumn_WrapCom2Net* e, int* pVal )
	{
		int functionReturnValue;

		functionReturnValue = 0;
		if (pVal == null)
		{
			functionReturnValue = -2147467261;
		}
		else
		{
			*( int* )pVal = bki( ( bb* )(( nint )e + ( nint )8220 ) ).Size;
		}
		return functionReturnValue;
	}
	
	/// <summary>
	/// Mirror of bjx for the next value. In advancing mode the live IColumn.Value is returned;
	/// otherwise IColumnAdv.NextValue is used, and a column without that interface leaves pVal
	/// untouched while still returning S_OK.
	/// </summary>
	internal static unsafe int bka( CColumn_WrapCom2Net* e, tagVARIANT* pVal )
	{
		int functionReturnValue;
		nint handle, handle2;
		RALVANO.StrongTypes.IColumnAdv col;
		CColumn_WrapCom2Net* w;

		functionReturnValue = 0;
		if (pVal == null)
		{
			functionReturnValue = -2147467261;
		}
		else
		{
			try
			{
				if (*( int* )(( nint )e + ( nint )8228) != 0)
				{
					handle2 = ( nint )pVal;
					Marshal.GetNativeVariantForObject( bki( ( bb* )(( nint )e + ( nint )8220) ).Value, handle2 );
				}
				else
				{
					col = bkj( ( bb* )(( nint )e + ( nint )8220) ) as RALVANO.StrongTypes.IColumnAdv;
					if (col != null)
					{
						handle = ( nint )pVal;
						Marshal.GetNativeVariantForObject( col.NextValue, handle );
					}
				}
			}
			catch (Exception ex)
			{
				w = ( CColumn_WrapCom2Net* )(( nint )e + ( nint )4);
				bjq( ex.Message, 8192, ( sbyte* )w );
				functionReturnValue = bjh( ( CCLRWrapperImpl* )w, ex );
			}
		}
		return functionReturnValue;
	}
	
	/// <summary>
	/// Saves the column's current Value (handle at offset 8 from e) into the object slot at offset
	/// 12 from e.
	/// </summary>
	internal static unsafe int bkb( CColumn_WrapCom2Net* e )
	{
		bkf( ( ba* )(( nint )e + ( nint )12 ), bki( ( bb* )(( nint )e + ( nint )8 ) ).Value );
		return 0;
	}
	
	/// <summary>
	/// Reads the object held by the GCHandle whose 32-bit value sits at e.
	/// </summary>
	[SecuritySafeCritical]
	internal static unsafe object bke( ba* e )
	{
		nint handle;
		GCHandle value = default( GCHandle );
		object target;

		handle = new IntPtr( *( int* )e );
		value = (GCHandle)handle;
		target = value.Target;
		return target;
	}
	
	/// <summary>
	/// Replaces the handle's target in place; the handle value stored at e does not change.
	/// </summary>
	[DebuggerStepThrough]
	[SecurityCritical]
	internal static unsafe ba* bkf( ba* e, object h )
	{
		nint handle;
		GCHandle value = default( GCHandle );

		handle = new IntPtr( *( int* )e );
		value = (GCHandle)handle;
		value.Target = h;
		return e;
	}
	
	/// <summary>
	/// Frees the handle and zeroes the slot; the handle must have come from bkh and must not be
	/// freed twice.
	/// </summary>
	[DebuggerStepThrough]
	[SecurityCritical]
	internal static unsafe void bkg( ba* e )
	{
		nint handle;
		GCHandle value = default( GCHandle );

		handle = new IntPtr( *( int* )e );
		value = (GCHandle)handle;
		value.Free();
		*( int* )e = 0;
	}
	
	/// <summary>
	/// Allocates a normal GCHandle to null and stores its value as 32 bits; this must precede any
	/// get or set on the slot.
	/// </summary>
	[SecuritySafeCritical]
	[DebuggerStepThrough]
	internal static unsafe ba* bkh( ba* e )
	{
		IntPtr p;

		p = ( IntPtr )GCHandle.Alloc( null );
		*( int* )e = ( int )p.ToPointer();
		return e;
	}
	
	/// <summary>
	/// Returns the slot's target cast to IColumn; a target of another type makes the cast throw.
	/// </summary>
	[SecuritySafeCritical]
	internal static unsafe RALVANO.StrongTypes.IColumn bki( bb* e )
	{
		nint handle;
		GCHandle value = default( GCHandle );

		handle = new IntPtr( *( int* )e );
		value = (GCHandle)handle;
		return (RALVANO.StrongTypes.IColumn)value.Target;
	}
	
	/// <summary>
	/// Same read as bki; both are used by the column methods above.
	/// </summary>
	[SecuritySafeCritical]
	internal static unsafe RALVANO.StrongTypes.IColumn bkj( bb* e )
	{
		nint handle;
		GCHandle value = default( GCHandle );

		handle = new IntPtr( *( int* )e );
		value = (GCHandle)handle;
		return (RALVANO.StrongTypes.IColumn)value.Target;
	}
	
	/// <summary>
	/// Stores an IColumn as the target of the existing handle at e.
	/// </summary>
	[DebuggerStepThrough]
	[SecurityCritical]
	internal static unsafe bb* bkk( bb* e, RALVANO.StrongTypes.IColumn h )
	{
		nint handle;
		GCHandle value = default( GCHandle );

		handle = new IntPtr( *( int* )e );
		value = (GCHandle)handle;
		value.Target = h;
		return e;
	}
	
	/// <summary>
	/// Frees the column handle and clears the slot so it is not reused.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	internal static unsafe void bkl( bb* e )
	{
		nint handle;
		GCHandle value = default( GCHandle );

		handle = new IntPtr( *( int* )e );
		value = (GCHandle)handle;
		value.Free();
		*( int* )e = 0;
	}
	
	/// <summary>
	/// Allocates the column slot with a null target; bju relies on it being allocated first.
	/// </summary>
	[DebuggerStepThrough]
	[SecuritySafeCritical]
	internal static unsafe bb* bkm( bb* e )
	{
		IntPtr p;

		p = ( IntPtr )GCHandle.Alloc( null );
		*( int* )e = ( int )p.ToPointer();
		return e;
	}
	
	/// <summary>
	/// No default property: returns E_NOTIMPL.
	/// </summary>
	internal static unsafe int bkq( bc* e, char** pbstrDefaultProperty )
	{
		return -2147467263;
	}
	
	/// <summary>
	/// Returns S_OK without writing lpbMethod.
	/// </summary>
	internal static unsafe int bkr( bc* e, char* szMemberName, int* lpbMethod )
	{
		return 0;
	}
	
	/// <summary>
	/// Returns S_OK without writing pptinfo.
	/// </summary>
	internal static unsafe int bku( bc* e, uint itinfo, uint lcid, ITypeInfo** pptinfo )
	{
		return 0;
	}
	
	/// <summary>
	/// Reports that no type information is available (count 0); a null pointer gives E_INVALIDARG.
	/// </summary>
	internal static unsafe int bkv( bc* e, uint* pctinfo )
	{
		int functionReturnValue;

		functionReturnValue = 0;
		if (pctinfo == null)
		{
			functionReturnValue = -2147024809;
		}
		else
		{
			*( int* )pctinfo = 0;
		}
		return functionReturnValue;
	}
	
	/// <summary>
	/// Address of element _Pos in a vector of 4-byte pointers whose begin pointer is at offset 0;
	/// no bounds check.
	/// </summary>
	internal static unsafe _MEMBERMAP_ENTRY** ble( std.bd* e, uint _Pos )
		=> ( _MEMBERMAP_ENTRY** )(*( int* )e + ( int )(_Pos * 4));
	
	/// <summary>
	/// Element count, computed as (end at offset 4 minus begin) divided by 4.
	/// </summary>
	internal static unsafe uint blf( std.bd* e )
		=> ( uint )((*( int* )(( nint )e + ( nint )4) - *( int* )e) >> 2);
	
	internal static unsafe void blg( std.bd* e )
	{
		bll( e );
	}
	
	/// <summary>
	/// Reads the WeakReference held by the slot's handle; a target of another type makes the cast
	/// throw.
	/// </summary>
	[SecuritySafeCritical]
	internal static unsafe WeakReference blh( be* e )
	{
		nint handle;
		GCHandle value = default( GCHandle );
		object target;

		handle = new IntPtr( *( int* )e );
		value = (GCHandle)handle;
		target = value.Target;
		return (WeakReference)target;
	}
	
	/// <summary>
	/// Stores a WeakReference as the handle's target, so the handle keeps the WeakReference object
	/// alive, not whatever it refers to.
	/// </summary>
	[DebuggerStepThrough]
	[SecurityCritical]
	internal static unsafe be* bli( be* e, WeakReference h )
	{
		nint handle;
		GCHandle value = default( GCHandle );

		handle = new IntPtr( *( int* )e );
		value = (GCHandle)handle;
		value.Target = h;
		return e;
	}
	
	/// <summary>
	/// Frees the WeakReference handle and zeroes the slot.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	internal static unsafe void blj( be* e )
	{
		nint handle;
		GCHandle value = default( GCHandle );

		handle = new IntPtr( *( int* )e );
		value = (GCHandle)handle;
		value.Free();
		*( int* )e = 0;
	}
	
	/// <summary>
	/// Allocates the WeakReference slot with a null target before first use.
	/// </summary>
	[DebuggerStepThrough]
	[SecuritySafeCritical]
	internal static unsafe be* blk( be* e )
	{
		IntPtr p;

		p = ( IntPtr )GCHandle.Alloc( null );
		*( int* )e = ( int )p.ToPointer();
		return e;
	}
	
	internal static unsafe void blm( std.bd* e, _MEMBERMAP_ENTRY** _First, _MEMBERMAP_ENTRY** _Last )
	{
	}
	
	internal static unsafe void bln( std.bd* e, _MEMBERMAP_ENTRY** _Val )
	{
		blo( e, _Val );
	}
	
	/// <summary>
	/// Appends one element: if end (offset 4) has not reached capacity (offset 8) it goes to blp,
	/// otherwise to blr with the old end pointer.
	/// </summary>
	internal static unsafe _MEMBERMAP_ENTRY** blo( std.bd* e, _MEMBERMAP_ENTRY** p )
	{
		uint oldSize;

		oldSize = ( uint )*( int* )(( nint )e + ( nint )4);
		if (*( int* )(( nint )e + ( nint )8) != ( int )oldSize)
		{
			return blp( e, p );
		}
		return blr( e, ( int )oldSize, p );
	}
	
	/// <summary>
	/// Growth policy: capacity plus half of it, unless that would pass 0x3FFFFFFF elements, in
	/// which case exactly the requested size. E.g. capacity 10 gives 15; a request for 20 wins with
	/// 20.
	/// </summary>
	internal static unsafe uint blu( std.bd* e, uint _Newsize )
	{
		uint oldvector;
		uint _Newcapacity;

		oldvector = ( uint )((*( int* )(( nint )e + ( nint )8) - *( int* )e) >> 2);
		_Newcapacity = oldvector >> 1;
		if (oldvector > 1073741823 - _Newcapacity)
		{
			return _Newsize;
		}
		_Newcapacity = _Newcapacity + oldvector;
		return _Newcapacity >= _Newsize ? _Newcapacity : _Newsize;
	}
	
	/// <summary>
	/// Allocates room for _Count pointers. Counts above 0x3FFFFFFF saturate to uint.MaxValue bytes
	/// so the request fails rather than wrapping; 4096 bytes or more go through the aligned
	/// allocator, and zero returns null.
	/// </summary>
	internal static unsafe _MEMBERMAP_ENTRY** blv( std.bf* e, uint _Count )
	{
		uint _Bytes;
		void* p;

		_Bytes = _Count << 2;
		if (1073741823 < _Count)
		{
			_Bytes = uint.MaxValue;
		}
		if (_Bytes >= 4096)
		{
			p = bly( _Bytes );
		}
		else if (_Bytes != 0)
		{
			p = ( void* )@new( _Bytes );
		}
		else
		{
			p = null;
		}
		return ( _MEMBERMAP_ENTRY** )p;
	}
	
	/// <summary>
	/// Aligned allocation: over-allocates by 35 bytes, rounds up to a 32-byte boundary, and keeps
	/// the raw pointer in the 4 bytes before the result. E.g. raw 0x1000 gives 0x1020 with 0x1000
	/// stored at 0x101C. The result is always at least 4 bytes past the raw block and ends inside
	/// it.
	/// </summary>
	internal static unsafe void* bly( uint _Bytes )
	{
		uint _Ptr;
		uint _Block;
		uint p;

		_Ptr = _Bytes + 35;
		// If adding 35 wraps around, uint.MaxValue is requested so the allocation fails.
		_Block = _Ptr > _Bytes ? _Ptr : uint.MaxValue;
		_Ptr = _Block;
		p = ( uint )@new( _Ptr );
		if (p != 0)
		{
			void* result = ( void* )(( p + 35 ) & 0xFFFFFFE0);
			*( int* )(( nint )result - 4) = ( int )p;
			return result;
		}
		// A failed allocation ends in _invalid_parameter_noinfo_noreturn.
		_invalid_parameter_noinfo_noreturn();
		return null;
	}
	
	/// <summary>
	/// Returns 1 only when all 16 bytes match. The loop continues only while the byte pair is
	/// equal, stops at the first difference, and sets the result when the 16th equal byte is
	/// reached with count at 1.
	/// </summary>
	internal static unsafe int IsEqualGUID( _GUID* rguid1, _GUID* rguid2 )
	{
		byte first, second;
		uint count;
		_GUID* guid1;
		int result;

		result = 0;
		count = 16;
		guid1 = rguid2;
		first = *( byte* )rguid1;
		second = *( byte* )rguid2;
		if ((uint)first >= (uint)second)
		{
			// Offset between the two GUIDs, so advancing one pointer reads the matching byte of
			// both.
			nint diff = ( nint )rguid1 - ( nint )rguid2;
			do
			{
				if ((uint)first > (uint)second)
				{
					break;
				}
				if (count == 1)
				{
					result = 1;
					break;
				}
				count--;
				guid1 = (_GUID*)(( nint )guid1 + 1);
				first = *( byte* )(diff + ( nint )guid1);
				second = *( byte* )guid1;
			} while ((uint)first >= (uint)second);
		}
		return result;
	}
	
	/// <summary>
	/// True when the GUIDs are equal.
	/// </summary>
	[return: MarshalAs( UnmanagedType.U1 )]
	internal static unsafe bool blz( _GUID* guidOne, _GUID* guidOther )
		=> IsEqualGUID( guidOne, guidOther ) != 0;
	
	/// <summary>
	/// True when the GUIDs differ.
	/// </summary>
	[return: MarshalAs( UnmanagedType.U1 )]
	internal static unsafe bool bma( _GUID* guidOne, _GUID* guidOther )
		=> IsEqualGUID( guidOne, guidOther ) == 0;
	
	internal static unsafe void bmb( cc* e )
	{
	}
	
	internal static unsafe void bmc( CComObjectRootBase* e )
	{
	}
	
	/// <summary>
	/// Compares two VARIANTs using the VarCmp results 0 (less), 1 (equal) and 2 (greater). The type
	/// is taken from e, not from the operands. VT_I1 (16), VT_UI2 (18), VT_UI4 (19) and VT_UI8 (21)
	/// are compared directly at data offset 8, and all other types go to VarCmp.
	/// </summary>
	internal static unsafe int bmd( CComVariant* e, tagVARIANT* pvarLeft, tagVARIANT* pvarRight, uint lcid, uint dwFlags )
	{
		ulong right;
		ulong left;
		uint right2;
		uint left2;
		ushort left3;
		ushort right3;

		switch (*( ushort* )e)
		{
			case 16:
			{
				sbyte left4 = *( sbyte* )(( nint )pvarLeft + ( nint )8);
				sbyte right4 = *( sbyte* )(( nint )pvarRight + ( nint )8);
				if (left4 == right4)
				{
					return 1;
				}
				if (left4 <= right4)
				{
					return 0;
				}
				return 2;
			}
			case 18:
			{
				left3 = *( ushort* )(( nint )pvarLeft + ( nint )8);
				right3 = *( ushort* )(( nint )pvarRight + ( nint )8);
				if (left3 == right3)
				{
					return 1;
				}
				if (left3 <= right3)
				{
					return 0;
				}
				return 2;
			}
			case 19:
			{
				left2 = ( uint )*( int* )(( nint )pvarLeft + ( nint )8);
				right2 = ( uint )*( int* )(( nint )pvarRight + ( nint )8);
				if (left2 == right2)
				{
					return 1;
				}
				if (left2 <= right2)
				{
					return 0;
				}
				return 2;
			}
			case 21:
			{
				left = ( ulong )*( long* )(( nint )pvarLeft + ( nint )8);
				right = ( ulong )*( long* )(( nint )pvarRight + ( nint )8);
				if (left == right)
				{
					return 1;
				}
				if (left > right)
				{
					return 2;
				}
				return 0;
			}
		}
		return VarCmp( pvarLeft, pvarRight, lcid, dwFlags );
	}
	
	/// <summary>
	/// Equality test: both VT_NULL counts as equal, different types are unequal, otherwise bmd must
	/// report equal, using LOCALE_USER_DEFAULT (1024) and no flags.
	/// </summary>
	[return: MarshalAs( UnmanagedType.U1 )]
	internal static unsafe bool bme( CComVariant* e, tagVARIANT* varSrc )
	{
		ushort num;

		num = *( ushort* )e;
		if (num != 1 || *( ushort* )varSrc != 1)
		{
			if (num != *( ushort* )varSrc)
			{
				return false;
			}
			return bmd( e, ( tagVARIANT* )e, varSrc, 1024, 0 ) == 1;
		}
		return true;
	}
	
	/// <summary>
	/// Releases whatever the VARIANT holds through VariantClear.
	/// </summary>
	internal static unsafe void bmf( CComVariant* e )
	{
		VariantClear( ( tagVARIANT* )e );
	}
	
	/// <summary>
	/// Returns the icon handle stored at offset 272; the out pointer is not checked for null.
	/// </summary>
	internal static unsafe int bmj( CColumnObjSelNode* e, uint* lpdwhIcon )
	{
		*( int* )lpdwhIcon = *( int* )(( nint )e + ( nint )272 );
		return 0;
	}
	
	/// <summary>
	/// Reports zero providers, which matches bmm refusing every index with E_NOTIMPL.
	/// </summary>
	internal static unsafe int bml( CColumnObjSelNode* e, uint* lpdwCount )
	{
		*( int* )lpdwCount = 0;
		return 0;
	}
	
	internal static unsafe int bmm( CColumnObjSelNode* e, uint dwIndex, IObjectSelectorProvider** ppProvider )
	{
		return -2147467263;
	}
	
	internal static unsafe int bmn( CColumnObjSelNode* e, uint* lpdwFlags )
	{
		*( int* )lpdwFlags = 5;
		return 0;
	}
	
	/// <summary>
	/// Hands the object selector to bmq for the member at offset 276.
	/// </summary>
	internal static unsafe int bmo( CColumnObjSelNode* e, IObjectSelector2* pObjSel )
	{
		bmq( ( cg* )(( nint )e + ( nint )276 ), pObjSel );
		return 0;
	}
	
	/// <summary>
	/// Accepts every node event without doing anything.
	/// </summary>
	internal static unsafe int bmp( CColumnObjSelNode* e, OSNODEEVENT osneEventID, uint dwhWndTreeViewCtrl, _UISTATEMASK uiStateMask, uint dwParam1, uint dwParam2 )
	{
		return 0;
	}
	
	/// <summary>
	/// ANSI overload: a length of -1 makes A2WBSTR treat pSrc as null-terminated. A null input
	/// stores null, and a failed conversion reports E_OUTOFMEMORY through bja before storing null.
	/// </summary>
	internal static unsafe CComBSTR* biy( CComBSTR* e, sbyte* pSrc )
	{
		if (pSrc != null)
		{
			int nInLen;
			char* value;

			nInLen = -1;
			value = A2WBSTR( pSrc, nInLen );
			*( int* )e = ( int )value;
			if ((nint)value != 0)
			{
				return e;
			}
			bja( -2147024882 );
		}
		*( int* )e = 0;
		return e;
	}
	
	/// <summary>
	/// Initializes the collection wrapper: records the column count (offset 8220) and advancing
	/// flag (8228), runs bnd, and calls bns only if bnd succeeded.
	/// </summary>
	internal static unsafe int bmv( CColumns_WrapCom2Net* e, IList<RALVANO.StrongTypes.IColumn> columns, int bAdvancingMode )
	{
		int result;

		*( int* )(( nint )e + ( nint )8220) = columns.Count;
		*( int* )(( nint )e + ( nint )8228) = bAdvancingMode;
		result = bnd( e, columns, bAdvancingMode );
		if (result >= 0)
		{
			result = bns( ( cp* )e, columns );
		}
		return result;
	}
	
	/// <summary>
	/// Returns the count recorded by bmv, not the live list's count.
	/// </summary>
	internal static unsafe int bmw( CColumns_WrapCom2Net* e, int* pVal )
	{
		int functionReturnValue;

		functionReturnValue = 0;
		if (pVal == null)
		{
			functionReturnValue = -2147467261;
		}
		else
		{
			*( int* )pVal = *( int* )(( nint )e + ( nint )8220 );
		}
		return functionReturnValue;
	}
	
	/// <summary>
	/// Reset: moves the current pointer (offset 16) back to the start (offset 8).
	/// </summary>
	internal static unsafe int bne( cn* e )
	{
		*( int* )(( nint )e + ( nint )16 ) = *( int* )(( nint )e + ( nint )8 );
		return 0;
	}
	
	/// <summary>
	/// Increments the counter at offset 24 and returns the new value.
	/// </summary>
	internal static unsafe uint bnh( co* e )
	{
		*( int* )(( nint )e + ( nint )24) = *( int* )(( nint )e + ( nint )24) + 1;
		return ( uint )*( int* )(( nint )e + ( nint )24);
	}
	
	internal static unsafe int bnm( cp* e, char** pbstrDefaultProperty )
	{
		return -2147467263;
	}
	
	internal static unsafe int bnn( cp* e, char* szMemberName, int* lpbMethod )
	{
		return 0;
	}
	
	internal static unsafe int bnq( cp* e, uint itinfo, uint lcid, ITypeInfo** pptinfo )
	{
		return 0;
	}
	
	internal static unsafe int bnr( cp* e, uint* pctinfo )
	{
		int functionReturnValue;

		functionReturnValue = 0;
		if (pctinfo == null)
		{
			functionReturnValue = -2147024809;
		}
		else
		{
			*( int* )pctinfo = 0;
		}
		return functionReturnValue;
	}
	
	/// <summary>
	/// Same increment for the counter at offset 8216.
	/// </summary>
	internal static unsafe uint bnx( cq* e )
	{
		*( int* )(( nint )e + ( nint )8216) = *( int* )(( nint )e + ( nint )8216) + 1;
		return ( uint )*( int* )(( nint )e + ( nint )8216);
	}
	
	internal static unsafe void boa( cr* e )
	{
		boj( ( cn* )e );
	}
	
	/// <summary>
	/// Copies up to celt VARIANTs from the current position into rgelt and advances past them.
	/// rgelt must be non-null, and asking for more than one requires pceltFetched (E_POINTER
	/// otherwise); null start, current or end pointers give E_FAIL.
	/// </summary>
	internal static unsafe int bok( cn* e, uint celt, tagVARIANT* rgelt, uint* pceltFetched )
	{
		uint itemDifference;
		tagVARIANT* targetVariants;
		uint uFetched;
		uint i;
		int hr;
		int copyResult;
		uint numItems;
		uint itemOffset;

		if (pceltFetched != null)
		{
			*( int* )pceltFetched = 0;
		}
		if (rgelt != null)
		{
			if (celt <= 1 || pceltFetched != null)
			{
				if (*( int* )(( nint )e + ( nint )8) != 0)
				{
					itemOffset = ( uint )*( int* )(( nint )e + ( nint )16);
					if (itemOffset != 0)
					{
						numItems = ( uint )*( int* )(( nint )e + ( nint )12);
						if (numItems != 0)
						{
							// Items left, 16 bytes per VARIANT: with 2 left and celt 3, two are
							// copied and S_FALSE (1) is returned; with 5 left, three are copied
							// and S_OK.
							itemDifference = ( uint )(( int )(numItems - itemOffset) >> 4);
							hr = ( ( itemDifference >= celt ) ? 0 : 1 );
							uFetched = celt >= itemDifference ? itemDifference : celt;
							i = uFetched;
							if (pceltFetched != null)
							{
								*( int* )pceltFetched = ( int )uFetched;
							}
							targetVariants = rgelt;
							while (i != 0)
							{
								i--;
								tagVARIANT* sourceVariant = ( tagVARIANT* )*( int* )(( nint )e + ( nint )16);
								*( short* )targetVariants = 0;
								copyResult = VariantCopy( targetVariants, sourceVariant );
								if (copyResult < 0)
								{
									// On a copy failure, every VARIANT already copied in this call
									// is cleared and the fetched count set back to 0.
									while ((nuint)( nint )rgelt < (nuint)( nint )targetVariants)
									{
										tagVARIANT* variant = rgelt;
										rgelt = (tagVARIANT*)(( nint )rgelt + 16);
										VariantClear( variant );
									}
									if (pceltFetched != null)
									{
										*( int* )pceltFetched = 0;
									}
									return copyResult;
								}
								targetVariants = (tagVARIANT*)(( nint )targetVariants + 16);
								*( int* )(( nint )e + ( nint )16) = *( int* )(( nint )e + ( nint )16) + 16;
							}
							return hr;
						}
					}
				}
				return -2147467259;
			}
		}
		return -2147467261;
	}
	
	/// <summary>
	/// Skip: advances by celt or by the number of items left, whichever is smaller, and returns
	/// S_FALSE (1) when fewer than celt remained, e.g. skipping 6 with 4 left moves 4 and returns
	/// 1.
	/// </summary>
	internal static unsafe int bol( cn* e, uint celt )
	{
		uint targetOffset;
		uint numVariantsToBeSkipped;
		uint itemOffset;

		itemOffset = ( uint )*( int* )(( nint )e + ( nint )16);
		numVariantsToBeSkipped = ( uint )((*( int* )(( nint )e + ( nint )12 ) - ( int )itemOffset) >> 4);
		targetOffset = celt <= numVariantsToBeSkipped ? celt : numVariantsToBeSkipped;
		*( int* )(( nint )e + ( nint )16 ) = (int)(targetOffset * 16 + itemOffset);
		int num = ( (celt != targetOffset) ? 1 : 0 );
		return num;
	}
	
	/// <summary>
	/// Zeroes the first 32-bit field and returns the same pointer.
	/// </summary>
	internal static unsafe dd* bot( dd* e )
	{
		*( int* )e = 0;
		return e;
	}
}
