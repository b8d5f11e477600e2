namespace TallyConsoleApplication
{
    /// <summary>
    /// Evaluator view of a destination; its iospec is the destination's device output.
    /// </summary>
    public class DEdestination : DEobject
    {
        Destination _dest;

        public DEdestination(Destination dest)
        {
            _dest = dest;
        }

        /// <summary>
        /// Built on each read so edits to the device output are seen.
        /// </summary>
        private DEiospec Spec
        {
            get { return _dest != null ? new DEiospec(new IOSpec(_dest.DeviceOutput)) : new DEiospec(""); }
        }

        public override string Name
        {
            get { return _dest != null ? _dest.Name : null; }
        }

        public override DEiospec GetIOSpec()
        {
            return Spec;
        }

        public override DEiospec GetIOSpec(int idx)
        {
            return Spec.GetIOSpec(idx);
        }

        public override DEioname GetIOName()
        {
            return Spec.GetIOName();
        }

        public override DEresource GetResource()
        {
            return Spec.GetResource();
        }

        public override string IOSpec
        {
            get { return Spec.IOSpec; }
        }

        public override string IOName
        {
            get { return Spec.IOName; }
        }

        public override string Resource
        {
            get { return Spec.Resource; }
        }

        public override string Description
        {
            get { return _dest != null ? _dest.ControlDescription : null; }
        }

        // for destination, the default evaluation is the iospec of its device output
        public override string DefaultEvaluation
        {
            get { return IOSpec; }
        }
    }
}
