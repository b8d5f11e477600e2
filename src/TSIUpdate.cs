namespace TallyConsoleApplication
{
    /// <summary>
    /// A deferred piece of TSI configuration work: the method that schedules it on one TSI and
    /// the data it needs. frmTallySystem.UpdateTSIConfiguration(bool, TSIUpdate) runs it once for
    /// each active connected TSI.
    /// </summary>
    public class TSIUpdate
    {
        public delegate void UpdateMethod(TSISystem tsi, object data);

        private UpdateMethod _method;
        private object _data;

        public TSIUpdate(UpdateMethod method, object data)
        {
            _method = method;
            _data = data;
        }

        public void Run(TSISystem tsi)
        {
            if (_method != null)
            {
                _method(tsi, _data);
            }
        }
    }
}
