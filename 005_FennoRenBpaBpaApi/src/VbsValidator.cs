/*
 * Checks whether a script text parses under a COM script engine, and passes subroutine names on to
 * a separate name validator. Each check creates a fresh engine with a new ScriptSite. Success
 * depends only on whether the site received an error; exceptions are swallowed. If the first parse
 * fails, a second try sets the engine to the started state first.
 */
using System;
using System.Runtime.InteropServices;
using ZetaActiveScript;
using System.Runtime.InteropServices.ComTypes;

namespace FennoRen.Bpa.BpaApi
{
    internal class VbsValidator : IVbsValidator
    {
        private readonly SubroutineNameValidator _subroutineName;
        public VbsValidator(SubroutineNameValidator subroutineName)
        {
            _subroutineName = subroutineName;
        }
        public string ValidateName(string name)
        {
            _subroutineName.ValidateName(name);
            return name;
        }

        public bool IsValid(string script, out string error)
        {
            var res = false;
            var errorLocal = "";

            DoScriptJob((activeScript, scriptSite, parser) =>
            {
                try
                {
                    parser.ParseScriptText(script, null, IntPtr.Zero, null, 0, 0, 0x20, IntPtr.Zero, out var excep);
                }
                catch (Exception)
                {
                }
                errorLocal = scriptSite.ErrorText;
                res = scriptSite.ErrorText == null;
            });

            if (res)
            {
                error = null;
                return true;
            }

            // The second pass runs on a new engine and site. errorLocal therefore ends up holding
            // this pass's error, and that is what the caller gets if both passes fail.
            DoScriptJob((activeScript, scriptSite, parser) =>
            {
                try
                {
                    activeScript.SetScriptState(ZetaActiveScript.SCRIPTSTATE.SCRIPTSTATE_STARTED);
                    parser.ParseScriptText(script, null, IntPtr.Zero, null, 0, 0, 0x20, IntPtr.Zero, out var excep);
                }
                catch (Exception)
                {
                }
                errorLocal = scriptSite.ErrorText;
                res = scriptSite.ErrorText == null;
            });

            if (res)
            {
                error = null;
                return true;
            }

            error = errorLocal;
            return false;
        }

        private void DoScriptJob(Action<ZetaActiveScript.IActiveScript, ScriptSite, IActiveScriptParse> job)
        {
            var scriptRunner = GetActiveScript(); ;
            var scriptSite = new ScriptSite();
            scriptRunner.SetScriptSite(scriptSite);

            var parser = (IActiveScriptParse)scriptRunner;
            parser.InitNew();

            job(scriptRunner, scriptSite, parser);
        }

        private static IActiveScript GetActiveScript()
        {
            // The engine is created from a fixed COM class id, so that class must be registered on
            // the machine.
            var guid = new Guid("{b54f3741-5b07-11cf-a4b0-00aa004a55e8}");
            var type = Type.GetTypeFromCLSID(guid);
            var instance = Activator.CreateInstance(type);
            var activeScript = (IActiveScript)instance;
            return activeScript;
        }

    }
}
