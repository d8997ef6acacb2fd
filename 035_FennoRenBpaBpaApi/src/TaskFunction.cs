using FennoRen.Bpa.BpaApi.NativeStructures;
using FennoRen.Bpa.BpaApi.Scopes.Subroutines;

namespace FennoRen.Bpa.BpaApi
{
    /// <summary>
    /// Wraps functionality for manipulation with Function from provided native structure
    /// </summary>
    internal class TaskFunction : TaskSubroutine<TASKFUNCTION_DOMAIN>, ITaskFunction
    {
        /// <summary>
        /// Function whose Body is the inner code only; the stored text holds the full function with
        /// its header.
        /// </summary>
        public TaskFunction(TASKFUNCTION_DOMAIN nativeData,
            ITaskSubroutineEventAggregator eventAggregator,
            ITaskFunctionItemsRepository itemsRepository,
            CommonFunctionFactory commonFunctionFactory,
            FunctionParametersFactory functionParametersFactory,
            IVbsValidator vbsValidator,
            SubroutineNameValidator subroutineName)
          : base(nativeData, eventAggregator, itemsRepository, vbsValidator)
        {
            this._subroutineName = subroutineName;
            // The parameters work on _nativeData through closures, so they always see the current
            // record, also after Load replaces it.
            var functionParameters = functionParametersFactory(() => _nativeData, (v) => _nativeData = v);
            this._commonFunction = commonFunctionFactory(
                getName: () => this.Name,
                getFullBody: () => base.Body,
                setFullBody: (newFullBody) => base.Body = newFullBody,
                paramatersProvider: () => functionParameters);
        }

        /// <summary>
        /// Validates Function body
        /// </summary>
        /// <param name="error">An error message</param>
        /// <returns>True if Function body is valid, false otherwise</returns>
        public bool IsFullBodyValid(out string error)
        {
            // Validates the full text with its header, while IsBodyValid checks the inner body
            // only.
            return _vbsValidator.IsValid(this.FullBody, out error);
        }

        /// <summary>
        /// Function parameters
        /// </summary>
        public IFunctionParameterCollection Parameters
        {
            get { return _commonFunction.Parameters; }
        }

        /// <summary>
        /// The code from 'Function' and until the Body
        /// </summary>
        public override string Body
        {
            get
            {
                // Throws InvalidDataFormatException when the stored text does not match the
                // expected function layout.
                return _commonFunction.Body.InnerBody;
            }
            set
            {
                // Setting the body rebuilds the header from the current name and parameters.
                _commonFunction.Body.InnerBody = value;
            }
        }

        /// <summary>
        /// A whole function body - starts from 'First comment column
        /// and ends with 'End Function' keyword
        /// </summary>
        public string FullBody
        {
            get
            {
                return _commonFunction.Body.FullBody;
            }
        }

        readonly FennoRen.Bpa.BpaApi.Scopes.Subroutines.IFunctionCommon _commonFunction;
        readonly SubroutineNameValidator _subroutineName;
    }
}
