/*
 * Reports a duplicate name. Tasks and folders get user-facing messages that leave out the scope,
 * and any other object class gets the generic message that includes the scope.
 */
namespace FennoRen.Bpa.BpaApi
{
    class NameNotUniqueExceptionImpl : NameNotUniqueException
    {
        public override string Message { get; }
        public override string InvalidName { get; }

        public NameNotUniqueExceptionImpl(string invalidName, string scope, NameNotUniqueExceptionObjectClass objectClass)
        {
            // E.g. Task with Q1 gives Task name 'Q1' already exists in this folder; an unmatched
            // class with scope steps gives Name is not unique(steps): 'Q1'.
            if(objectClass == NameNotUniqueExceptionObjectClass.Task)
            {
                Message = $"Task name '{invalidName}' already exists in this folder. A different name must be provided.";
            }
            else if (objectClass == NameNotUniqueExceptionObjectClass.Folder)
            {
                Message = $"Folder name '{invalidName}' already exists in this folder. A different name must be provided.";
            }
            else
            {
                Message = $"Name is not unique({scope}): '{invalidName}'";
            }
           
            // InvalidName is set in every branch, whichever message was chosen.
            InvalidName = invalidName;
        }
    }
}
