/*
 * Wraps one task variable and owns it, releasing it on Dispose. After that, the properties no
 * longer refer to a live object.
 */
using IWCLTCPLib;
using System;
using System.Runtime.InteropServices;

namespace Tool
{
    public class TaskParamWrapper : IDisposable
    {
        private ITCAPITaskVariable _taskParam;

        public TaskParamWrapper(  ITCAPITaskVariable taskParam) {
            _taskParam = taskParam;
        }
        ~TaskParamWrapper() {
            Dispose();
        }

        public  void Dispose() {
            if (_taskParam != null) {
                Marshal.ReleaseComObject(_taskParam);
            }
            _taskParam = null;
        }

        public string ParamName {
            get {
                return _taskParam.Name;
            }
        }
        /// <summary>
        /// Bit 1 of VarFlags marks an input and bit 2 an output, and the two are tested separately.
        /// For example, flags 3 makes both true, while 2 makes only Output true.
        /// </summary>
        public bool Input {
            get {
                return ((int)TaskParam.VarFlags & 1) == 1;
            }
        }
        public bool Output {
            get {
                return ((int)TaskParam.VarFlags & 2) == 2;
            }
        }
        public ITCAPITaskVariable TaskParam
        {
            get {
                return _taskParam;
            }
        }
    }
}
