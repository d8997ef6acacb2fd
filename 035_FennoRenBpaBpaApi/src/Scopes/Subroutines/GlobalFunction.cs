/*
 * Models a stored global function whose full stored text contains the inner code. Body reads and
 * writes only the inner code through the common function object, which keeps the full text in the
 * base Body; renaming regenerates that full text, and validation checks the full text.
 */
using FennoRen.Bpa.BpaApi.NativeStructures;
using FennoRen.Bpa.BpaApi.Scopes.Logics.Models;

namespace FennoRen.Bpa.BpaApi.Scopes.Subroutines
{
    internal class GlobalFunction : GlobalSubroutine<IGlobalFunctionChunksSet>, IGlobalFunction
    {
        private readonly IFunctionCommon _commonFunction;

        public GlobalFunction(IStoreEdgeId storeEdgeId, IGlobalFunctionChunksSet chunksSet, 
            IFunctionsDataRepository repository, 
            CommonFunctionFactory commonFunctionFactory,
            IConfigStoreEntryOrigin entryOrigin, IVbsValidator vbsValidator
            ) 
                : base(storeEdgeId, chunksSet, repository, entryOrigin, vbsValidator)
        {
            // The delegates use base.Body, the full stored text; this class's own Body would route
            // back into the body object.
            _commonFunction = commonFunctionFactory(() => Name, () => base.Body, newFullBody => base.Body = newFullBody, () => Model);
        }

        public bool IsFullBodyValid(out string error)
        {
            return _vbsValidator.IsValid(FullBody, out error);
        }

        public IFunctionParameterCollection Parameters => _commonFunction.Parameters;

        public override string Body
        {
            get => _commonFunction.Body.InnerBody;
            set => _commonFunction.Body.InnerBody = value;
        }

        public override string Name
        {
            get => base.Name;
            set
            {
                // The name is stored before regenerating, so the full text is rebuilt with the new
                // name read through the Name delegate.
                base.Name = _vbsValidator.ValidateName(value);
                _commonFunction.Body.RegenerateFullBody();
            }
        }

        public string FullBody => _commonFunction.Body.FullBody;

        protected override string GetBodyForValidation() => FullBody;
    }
}
