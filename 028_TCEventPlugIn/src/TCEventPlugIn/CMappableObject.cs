/*
 * Wraps a 440-byte unmanaged parameter-info block, allocated in the constructor, and exposes its
 * source step name, parameter name, display name and instance ID as read-only properties. Equals
 * compares two wrappers by the block's leading 24 bytes, the parameter name and the instance ID,
 * and ignores the other two names. Dispose() disposes every IDisposable in the owned object list,
 * clears it and then releases unmanaged resources, while the finalizer releases only the unmanaged
 * side.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using System.Collections.Generic;
using System.Windows.Forms;
using RALVANO;
using RALVANO.Types;

namespace TCEventPlugIn
{
    /// <summary>
    /// Explicit layout of a 440-byte native record: the first 24 bytes have no named field, three
    /// 128-byte zero-terminated byte strings sit at offsets 24, 152 and 280, and the instance ID
    /// sits at 408.
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Size = 440)]
    public unsafe struct _APPARAMINFO
    {
        [FieldOffset(24)] public fixed sbyte m_sSourceStepName[128];
        [FieldOffset(152)] public fixed sbyte m_sParameterName[128];
        [FieldOffset(280)] public fixed sbyte m_sParameterDisplayName[128];
        [FieldOffset(408)] public int m_nInstanceID;
    }
	

	#region Class CMappableObject
	/// <summary>
	/// Summary description for CMappableObject.
	/// </summary>
    // ensuring managed resources defined in this class will be disposed of properly when GC.collect is called (managed thread)
    internal partial class CMappableObject : IMappableObject, IObjectInformationAccessor, IDisposable
    {
        /// <summary>
        /// Points to the block allocated in the constructor, and every property getter and Equals
        /// dereference it.
        /// </summary>
        protected unsafe _APPARAMINFO* m_pParamInfo;

		protected unsafe IAPConfigCallback* m_pConfigCallback;
		
		// Summary:
		//     Collection of objects that are referenced by this CMappableObject instance
		//     and that should be properly disposed when they are no longer required.
		protected readonly List<object> _objectList;
        #region Constructor/Destructor
        unsafe public CMappableObject()
        {
            _objectList = new List<object>();
            this.m_pParamInfo = (_APPARAMINFO*)CoreSystemPlugIn.@new(440u);
            this.m_pConfigCallback = null;
        }
        #endregion
			
        #region IDisposable implementation
        ~CMappableObject()
        {
            Dispose(false);
        }

        /// <summary>
        /// Disposes each list entry that implements IDisposable and skips the rest, then clears the
        /// list so a later call has nothing left to dispose.
        /// </summary>
        private void ReleaseManagedResources()
        {
            // cleanup code for managed resources here	
            IDisposable entry;
            foreach (var item in this._objectList)
            {
                entry = item as IDisposable;
                if (entry != null)
                {
                    entry.Dispose();
                    entry = null;
                }
            }
            this._objectList.Clear();
            this.ReleaseUnmanagedResources();
        }
        #endregion

        unsafe public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            // Needs an exact type match, so an instance of a derived class never equals one here.
            if (obj.GetType() != typeof(CMappableObject))
	        {
                return false;
	        }
            CMappableObject other = (CMappableObject)obj;
            byte* pOther = (byte*)other.m_pParamInfo;
            byte* pThis = (byte*)this.m_pParamInfo;
            // Bytes 0 to 23 are the unnamed header ahead of m_sSourceStepName, compared raw.
            for (int i = 0; i < 24; i++)
            {
                if (pThis[i] != pOther[i])
                {
                    return false;
                }
            }
            sbyte* thisName = this.m_pParamInfo->m_sParameterName;
            sbyte* otherName = other.m_pParamInfo->m_sParameterName;
            int n = 0;
            // Walks both names together until a mismatch or a shared terminator; for "Temp"
            // against "Temp1" the loop stops at n = 4 on 0 versus '1', and the check below returns
            // false.
            while (thisName[n] == otherName[n])
            {
                if (thisName[n] == 0)
                {
                    break;
                }
                n++;
            }
            if (thisName[n] != otherName[n])
            {
                return false;
            }
            return this.m_pParamInfo->m_nInstanceID == other.m_pParamInfo->m_nInstanceID;
        }

        #region IMappableObject Members

        public unsafe virtual string SourceStepName
        {
            get
            {
                // Builds a managed string from the fixed buffer, reading up to its first zero
                // byte.
                return new string(this.m_pParamInfo->m_sSourceStepName);
            }
        }

        public unsafe virtual string ParameterName
        {
            get
            {
                _APPARAMINFO* pparamInfo = this.m_pParamInfo;
                return new string(pparamInfo->m_sParameterName);
            }
        }

        public unsafe virtual string ParameterDisplayName
        {
            get
            {
                return new string(this.m_pParamInfo->m_sParameterDisplayName);
            }
        }

        public unsafe virtual int InstanceID
        {
            get
            {
                _APPARAMINFO* pparamInfo = this.m_pParamInfo;
                return pparamInfo->m_nInstanceID;
            }
        }
        #endregion

        #region Protected methods

        /// <summary>
        /// disposing is true only when called from Dispose(); the finalizer passes false, and then
        /// only unmanaged resources are released because other managed objects may already have
        /// been finalized.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        unsafe protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if ((disposing != false))
            {
                //  freeing managed objects here
                this.ReleaseManagedResources();
            }
            else
            {
                //  freeing unmanaged objects here
                this.ReleaseUnmanagedResources();
            }
        }
        #endregion
        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
            // Stops the finalizer from running Dispose(false) after an explicit dispose.
            GC.SuppressFinalize(this);
        }
        #endregion
    }
	#endregion
}
