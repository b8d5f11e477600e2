using System.Collections.Generic;

namespace TallyConsoleApplication
{
    /// <summary>
    /// One placeholder of a descriptive expression, as parsed from
    /// &lt;name[,validation[,default[,required[,delimiter]]]]&gt;, with the object assigned to it.
    /// </summary>
    public class ParameterStructure
    {
        #region Fields

        private InputParameter _assignedInputParameter;

        #endregion

        #region Properties

        public string ParameterName { get; set; }

        /// <summary>
        /// The validation code (S, IP, D, OP, GPI, P, TA, TT, E, TMI); empty accepts any object.
        /// </summary>
        public string ValidationCode { get; set; } = "";

        public string DefaultText { get; set; } = "";

        public bool Required { get; set; } = true;

        public string FieldDelimiter { get; set; } = "";

        /// <summary>
        /// Lower numbers receive the next drag-and-drop object first.
        /// </summary>
        public int PriorityLevel { get; set; }

        #endregion

        #region Methods

        public void SetAssignedInputParameter(InputParameter p)
        {
            _assignedInputParameter = p;
        }

        public InputParameter GetAssociatedInputParameter()
        {
            return _assignedInputParameter;
        }

        public void ClearAssignedInputParameter()
        {
            _assignedInputParameter = null;
        }

        /// <summary>
        /// Copies every item of the list, so priority changes on the copy leave the original alone;
        /// the assigned InputParameter is shared, as in the expression's own hash table.
        /// </summary>
        public static List<ParameterStructure> CloneParameterList(List<ParameterStructure> list)
        {
            List<ParameterStructure> newList = new List<ParameterStructure>();
            if (list != null)
            {
                foreach (ParameterStructure p in list)
                {
                    newList.Add((ParameterStructure)p.MemberwiseClone());
                }
            }
            return newList;
        }

        #endregion
    }
}
