/*
 * Loads a compiled template assembly, creates a fresh instance of the generated class on each call
 * and runs it synchronously. The caller's model is wrapped in a reflection-backed dynamic object,
 * and the output delegates are passed in through TemplateRunOptions.
 */
using System;
using System.Dynamic;
using System.Reflection;
using System.Threading.Tasks;

namespace LandeTor
{
    public class CompiledTemplate
    {
        private readonly Assembly asm;
        private readonly Type type;
        private readonly MethodInfo execute;

        public CompiledTemplate(Assembly asm)
        {
            this.asm = asm;
            // The generated class is looked up as MelvitoTemplateInstance.Template, which is the
            // namespace and base-type short name that RazorCompiler must produce.
            type = asm.GetType($"{Names.TemplateNamespace}.{Names.TemplateClassName}");
            execute = type.GetMethod("ExecuteAsync");
        }

        public void Run(TemplateRunOptions options, object model)
        {
            var inst = (Template)Activator.CreateInstance(type);
            inst.Model = new Model(model);
            inst.Options = options;
            // ExecuteAsync takes no arguments; reflection returns its Task, which is waited on
            // below.
            var task = (Task)execute.Invoke(inst, new object[] { });

            try
            {
                task.Wait();
            }
            catch (AggregateException e)
            {
                // Nested aggregates are flattened, and a single inner exception is rethrown so
                // callers see its own type.
                var flat = e.Flatten();
                if (flat.InnerExceptions.Count == 1)
                {
                    throw flat.InnerException;
                }
            }
        }

        class Model : DynamicObject
        {
            private object model;

            public Model(object model)
            {
                this.model = model;
            }

            public override bool TryGetMember(GetMemberBinder binder, out object result)
            {
                // Member access such as Model.Title resolves to the wrapped object's public
                // property of that name; if there is no such property, the method returns false.
                var propInfo = model.GetType().GetProperty(binder.Name);

                if (propInfo == null)
                {
                    result = null;
                    return false;
                }

                result = propInfo.GetValue(model);
                return true;
            }
        }
    }
}
