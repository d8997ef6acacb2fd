/*
 * Maps the advanced task options onto raw fields of the chunk set: debug flag, maximum concurrent
 * instances, consecutive-failure limit and kill timeout in seconds. The chunk set is fetched
 * through the delegate on every access and nothing is cached. Several flags or enums are views
 * over one number, with zero as the off state. A zero instance count means unlimited, a zero
 * failure limit means automatic disabling is off, and a zero timeout means no kill timeout.
 * Toggling a view therefore rewrites that number.
 */
using System;

namespace FennoRen.Bpa.BpaApi
{
    internal class TaskAdvanced : ITaskAdvanced
    {
        private readonly Func<ITaskChunksSet> _getTaskChunksSet;

        public TaskAdvanced(Func<ITaskChunksSet> getTaskChunksSet)
        {
            _getTaskChunksSet = getTaskChunksSet;
        }

        public bool IsDebugEnabled
        {
            get => _getTaskChunksSet().IsDebugEnabled;
            set => _getTaskChunksSet().IsDebugEnabled = value;
        }

        /// <summary>
        /// Stored 0 maps to Unlimited, 1 to One, and 2 or any larger count to Specific; for
        /// example, 5 gives Specific.
        /// </summary>
        public MaximumConcurrentInstancesEnum ConcurrenceMode
        {
            get
            {
                var val = _getTaskChunksSet().MaxInstances;
                switch (val)
                {
                    case 0:
                        return MaximumConcurrentInstancesEnum.Unlimited;
                    case 1:
                        return MaximumConcurrentInstancesEnum.One;
                    case 2:
                        return MaximumConcurrentInstancesEnum.Specific;
                    default:
                        if (val < 2) return (MaximumConcurrentInstancesEnum) val;
                        return MaximumConcurrentInstancesEnum.Specific;
                }
            }
            // One writes 1 and Unlimited writes 0. Specific only lifts a count below 2 up to 2, so
            // a stored 0 or 1 becomes 2 while an existing 5 is kept. Any other enum value leaves
            // the count untouched.
            set
            {
                switch (value)
                {
                    case MaximumConcurrentInstancesEnum.One:
                        MaximumConcurrentInstances = 1;
                        break;
                    case MaximumConcurrentInstancesEnum.Unlimited:
                        MaximumConcurrentInstances = 0;
                        break;
                    case MaximumConcurrentInstancesEnum.Specific:
                        if (MaximumConcurrentInstances < 2) MaximumConcurrentInstances = 2;
                        break;
                    default:
                        return;
                }
            }
        }

        public int MaximumConcurrentInstances
        {
            get
            {
                var ret = _getTaskChunksSet().MaxInstances;
                return ret;
            }
            // Negative counts throw; 0 is accepted and reads back as Unlimited.
            set
            {
                if (value < 0) throw new ArgumentException("Negative MaximumConcurrentInstances value is not allowed");
                _getTaskChunksSet().MaxInstances = value;
            }
        }

        public bool IsAutomaticDisablingEnabled
        {
            get => _getTaskChunksSet().MaxConsecutiveFailures > 0;
            // Enabling writes 1 only when the limit is currently 0, keeping any existing threshold
            // such as 3. Disabling always writes 0.
            set
            {
                if (value)
                {
                    if (_getTaskChunksSet().MaxConsecutiveFailures == 0)
                    {
                        _getTaskChunksSet().MaxConsecutiveFailures = 1;
                    }
                }
                else
                {
                    _getTaskChunksSet().MaxConsecutiveFailures = 0;
                }
            }
        }

        public int AutomaticDisablingConsecutiveFailures
        {
            get => _getTaskChunksSet().MaxConsecutiveFailures;
            set
            {
                if (value < 0) throw new ArgumentException("Negative AutomaticDisablingConsecutiveFailures value is not allowed");
                _getTaskChunksSet().MaxConsecutiveFailures = value;
            }
        }

        public bool IsKillTimeoutEnabled
        {
            get => _getTaskChunksSet().Timeout != 0;
            // Only a real change of state writes anything. Enabling from 0 stores 86400 seconds;
            // disabling stores 0. Setting the current state again leaves the stored value alone.
            set
            {
                if (!IsKillTimeoutEnabled && value)
                {
                    _getTaskChunksSet().Timeout = 86400;
                }
                else if (IsKillTimeoutEnabled && !value)
                {
                    _getTaskChunksSet().Timeout = 0;
                }
            }
        }

        /// <summary>
        /// The unit is the largest one that divides the stored seconds exactly, and KillTimeout
        /// divides by that enum's numeric value. For example, 7200 seconds is reported as Hours. A
        /// stored 0 reports Days and a timeout of 0.
        /// </summary>
        public uint KillTimeout => _getTaskChunksSet().Timeout / (uint) KillTimeoutUnit;

        public TimeoutUnitEnum KillTimeoutUnit
        {
            get
            {
                var seconds = _getTaskChunksSet().Timeout;
                if (seconds % 86400 == 0) return TimeoutUnitEnum.Days;
                if (seconds % 3600 == 0) return TimeoutUnitEnum.Hours;
                if (seconds % 60 == 0) return TimeoutUnitEnum.Minutes;
                return TimeoutUnitEnum.Seconds;
            }
        }

        public void SetKillTimeout(uint value, TimeoutUnitEnum unit)
        {
            // The product is computed in 64 bits first, so a result above uint.MaxValue throws
            // instead of wrapping. A value of 0 turns the kill timeout off.
            var val = (ulong) value * (ulong) unit;
            if (val > uint.MaxValue) throw new ArgumentOutOfRangeException(nameof(value));
            _getTaskChunksSet().Timeout = (value * (uint) unit);
        }
    }
}
