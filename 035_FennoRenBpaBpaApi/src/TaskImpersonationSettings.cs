/*
 * Task-level impersonation settings that write every change straight back into the task's chunks.
 * The class reuses ImpersonationSettings with the "IUST" chunk name. Each overridden setter
 * updates the base value first. It then reserializes all settings and replaces the "IUST" chunk in
 * the chunk set returned by the delegate.
 */
using System;

namespace FennoRen.Bpa.BpaApi
{
    internal class TaskImpersonationSettings : ImpersonationSettings, ITaskImpersonationSettings
    {
        /// <summary>
        /// The no-op initializer runs before the base constructor, so a setter reached before the
        /// constructor body assigns the real callback does nothing instead of failing on a null
        /// delegate.
        /// </summary>
        private readonly Action _onSettingsChanged = delegate { };

        public TaskImpersonationSettings(IByteConvertionService convertionService, Func<IEntryChunksSet> getChunksSet)
            : base(convertionService, getChunksSet, "IUST")
        {
            _onSettingsChanged = () =>
                                 {
                                     var chunks = getChunksSet();
                                     const string chunkName = "IUST";
                                     chunks.AddChunk(chunkName, ConvertToChunkSet().GetChunk(chunkName), false);
                                 };
        }

        public override bool Specified
        {
            get => base.Specified;
            set
            {
                base.Specified = value;
                _onSettingsChanged();
            }
        }

        public override string Domain
        {
            get => base.Domain;
            set
            {
                base.Domain = value;
                _onSettingsChanged();
            }
        }

        public override string Username
        {
            get => base.Username;
            set
            {
                base.Username = value;
                _onSettingsChanged();
            }
        }

        public override string Password
        {
            get => base.Password;
            set
            {
                base.Password = value;
                _onSettingsChanged();
            }
        }
    }
}
