namespace BPAClientServices.Model
{
    /// <summary>
    /// A connection between two steps of a task in the designer.
    /// </summary>
    public class Link
    {
        public Link(IToolStepConfig source, IToolStepConfig target)
        {
            Source = source;
            Target = target;
        }

        public IToolStepConfig Source { get; }

        public IToolStepConfig Target { get; }

        public bool FromToEquals(IToolStepConfig source, IToolStepConfig target)
        {
            return Source == source && Target == target;
        }
    }
}
