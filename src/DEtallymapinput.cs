/*
 * Adapts a tally map input parameter object to the DEobject interface. Its name and default
 * evaluation come from evaluating the main descriptive expression through that parameter object.
 * Named objects are looked up in the parameter object's expression level parameter table.
 */
namespace TallyConsoleApplication
{
    public class DEtallymapinput : DEobject
    {
        private TallyMapInputParameterObject _tallyMapParam;
        private DescriptiveExpression _mainDE;

        public DEtallymapinput(TallyMapInputParameterObject t, DescriptiveExpression mainDE)
        {
            _tallyMapParam = t;
            _mainDE = mainDE;
        }


        public override string Name
        {
            get
            {
                // EvaluateExpression fills this flag. It is written back only to an expression
                // already marked complete, so reading Name can change the complete flag of a
                // complete expression but never of an incomplete one.
                bool doEvaluateExpression = false;
                string retVal = _tallyMapParam.EvaluateExpression(_mainDE, ref doEvaluateExpression);
                if (_mainDE.IsComplete())
                    _mainDE.SetCompleteFlag(doEvaluateExpression);
                return retVal;
            }
        }

        /// <summary>
        /// Given a parameter name of the tally map input's expression level parameters,
        /// returns the object referenced by that parameter.
        /// </summary>
        /// <param name="parameterName"></param>
        /// <returns></returns>
        public override object GetObject(string parameterName)
        {
            if (_tallyMapParam != null)
            {
                // Returns null when no parameter object is set, when the name is not in the table,
                // or when the stored parameter is null.
                if (_tallyMapParam.TallyMapInput.GetExpressionLevelParameters().GetParameterHashTable().ContainsKey(parameterName))
                {
                    InputParameter par = (InputParameter)_tallyMapParam.TallyMapInput.GetExpressionLevelParameters().GetParameterHashTable()[parameterName];
                    if (par != null)
                    {
                        return (par.objectReference);
                    }
                }
            }
            return null;
        }
        public override string DefaultEvaluation
        {
            get
            {
                // This goes through Name, so it evaluates again and has the same effect on the
                // complete flag.
                return this.Name;
            }
        }

    }
}
