/*
 * Builds task chunk sets in two ways: by copying an existing task's inner chunks, or from scratch
 * with defaults. In both cases SetInstanceSensitiveData stamps the current user as creator,
 * modifier and owner and assigns a fresh logging GUID.
 */
using System;
using System.Linq;

namespace FennoRen.Bpa.BpaApi
{
    internal class NewTaskDataFactory : INewTaskDefaultDataFactory
    {
        private readonly EmptyTaskChunksSetFactory _emptyTaskChunksSetFactory;
        private readonly TaskChunksSetFactory _copyTaskChunksSetFactory;
        private readonly ICurrentUserProvider _currentUserProvider;
        private readonly ICurrentTime _currentTime;
        private readonly IGuidGenerator _guidGenerator;

        public NewTaskDataFactory(
            ICurrentUserProvider currentUserProvider,
            EmptyTaskChunksSetFactory emptyChunksSetFactory,
            TaskChunksSetFactory copyTaskChunksSetFactory,
            ICurrentTime currentTime,
            IGuidGenerator guidGenerator)
        {
            _currentUserProvider = currentUserProvider;
            _emptyTaskChunksSetFactory = emptyChunksSetFactory;
            _copyTaskChunksSetFactory = copyTaskChunksSetFactory;
            _currentTime = currentTime;
            _guidGenerator = guidGenerator;
        }

        public ITaskChunksSet NewTaskChunksSet(ITaskChunksSet sourceTaskChunksSet)
        {
            // The copy keeps the source's CreatedAt, so the modified time set next equals the
            // copied creation time, not the current time.
            var taskChunks = _copyTaskChunksSetFactory.Invoke(sourceTaskChunksSet.InnerChunksSet);
            SetInstanceSensitiveData(taskChunks);
            return taskChunks;
        }

        public ITaskChunksSet NewTaskChunksSet(string name)
        {
            var chunksSet = _emptyTaskChunksSetFactory.Invoke();
            chunksSet.Name = name;
            chunksSet.Description = "";
            chunksSet.IsAutoChoosingStart = true;
            // CreatedAt must be set before SetInstanceSensitiveData, which copies it into
            // ModifiedAt; Time and UpdatedAt below read those values afterwards, so all four end
            // up equal.
            chunksSet.CreatedAt = _currentTime.Now;
            SetInstanceSensitiveData(chunksSet);
            chunksSet.IsFreeTypeMode = false;
            chunksSet.IsDisabled = false;
            chunksSet.FunctionsNumber = 0;
            chunksSet.Functions = new byte[0];
            chunksSet.Categories = new byte[0];
            chunksSet.CategoriesNumber = 0;
            chunksSet.IconNumber = 1;
            // Holds 336 four-byte integers, each set to 1, for 1344 bytes in all; for example, i =
            // 2 fills bytes 8 to 11. BitConverter writes them in the machine's byte order.
            byte[] listPermittedRunTimes = new byte[336 * 4];
            foreach (int i in Enumerable.Range(0,336))
            {
                Array.Copy(BitConverter.GetBytes(1), 0, listPermittedRunTimes, i * 4, 4);
            }
            chunksSet.PermittedRunTimes = listPermittedRunTimes;
            // The default script is an empty Task_Run sub, with the platform newline between its
            // two lines.
            chunksSet.Script = $@"Sub Task_Run(){Environment.NewLine}End Sub";
            chunksSet.CompatibilityVersion = 1;
            chunksSet.FormulaNumber = 0;
            chunksSet.Formulas = new byte[0];
            chunksSet.Time = chunksSet.CreatedAt;
            chunksSet.TaskVariablesNumber = 0;
            chunksSet.TaskVariablesValues = new byte[0];
            chunksSet.TaskVariables = new byte[0];
            chunksSet.UpdatedAt = chunksSet.ModifiedAt;
            chunksSet.Version = new Version(1, 0, 0);
            chunksSet.ProvidersNumber = 0;

            return chunksSet;
        }

        private void SetInstanceSensitiveData(ITaskChunksSet taskChunksSet)
        {
            // Only the creator fields are read from the user; the modifier and owner fields are
            // copied from them, so all three match.
            var activeUser = _currentUserProvider.GetCurrentUser();

            taskChunksSet.CreatedByCachedUserName = activeUser.NativeUser.DisplayName;
            taskChunksSet.CreatedBy = activeUser.NativeUser.EntryId;
            taskChunksSet.ModifiedAt = taskChunksSet.CreatedAt;
            taskChunksSet.ModifiedBy = taskChunksSet.CreatedBy;
            taskChunksSet.ModifiedByCachedUserName = taskChunksSet.CreatedByCachedUserName;
            taskChunksSet.Owner = taskChunksSet.CreatedBy;
            taskChunksSet.OwnerCachedUserName = taskChunksSet.CreatedByCachedUserName;

            taskChunksSet.LoggingGuid = _guidGenerator.NewGuid();
        }
    }
}
