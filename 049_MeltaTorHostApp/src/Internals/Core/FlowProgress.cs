using MeltaTor.Shared.Interfaces;

namespace MeltaTor.HostApp.Internals.Core
{
    /// <summary>
    /// Progress of one run of a component flow made of several levels (the flow and the base flows
    /// it chains to). The run's 0..100 is split in equal parts, one per level; the deepest base flow
    /// runs first and takes the first part. Each level reports 0..100 within its own part.
    /// </summary>
    public class FlowProgress : IProgressObject
    {
        private readonly IProgressObject _target;
        private readonly uint _levels;
        private readonly uint _level;

        public FlowProgress(IProgressObject target, uint levels)
            : this(target, levels == 0 ? 1 : levels, (levels == 0 ? 1 : levels) - 1)
        {
        }

        private FlowProgress(IProgressObject target, uint levels, uint level)
        {
            _target = target;
            _levels = levels;
            _level = level;
        }

        public uint Level
        {
            get { return _level; }
        }

        /// <summary>Overall percentage of a percentage reported by this level.</summary>
        public uint Overall(uint percent)
        {
            if (percent > 100)
            {
                percent = 100;
            }
            return (_level * 100 + percent) / _levels;
        }

        public void UpdateProgress(string text, uint percent)
        {
            _target.UpdateProgress(text, Overall(percent));
        }

        public void UpdateProgress(string label, string text, uint percent)
        {
            _target.UpdateProgress(label, text, Overall(percent));
        }

        public IProgressObject ProgressObjectForSubflow()
        {
            return new FlowProgress(_target, _levels, _level == 0 ? 0 : _level - 1);
        }

        /// <summary>The skipped levels lie below this one, so the run is now at this level's start.</summary>
        public void SkipSubflow(uint flowsCount)
        {
            _target.UpdateProgress(string.Empty, Overall(0));
        }
    }
}
