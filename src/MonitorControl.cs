using System;
using System.Collections;
using System.Collections.Generic;

namespace TallyConsoleApplication
{
    /// <summary>
    /// The control style of one status output (destination, UMD, GPI or LED output): the style it
    /// uses, looked up by name in its style table, and the objects dropped into the style's
    /// expression. The expression, description, secondary description and tally map input label
    /// are parsed from the style into four descriptive expressions that share one parameter table,
    /// so a drop on the expression shows in every description.
    /// </summary>
    public class MonitorControl
    {
        #region Fields

        private readonly Func<string, ControlExpression> _lookupStyle;
        private ControlExpression _controlExpression;
        private string _styleName;

        private DescriptiveExpression _expressionLevel = new DescriptiveExpression();
        private DescriptiveExpression _descriptionLevel = new DescriptiveExpression();
        private DescriptiveExpression _secondaryDescriptionLevel = new DescriptiveExpression();
        private DescriptiveExpression _tallyMapInputLabelLevel = new DescriptiveExpression();

        #endregion

        #region Constructors

        /// <param name="lookupStyle">Finds a style by name in the style table; null when missing.</param>
        public MonitorControl(Func<string, ControlExpression> lookupStyle)
        {
            _lookupStyle = lookupStyle;
            PropagateExpressionParameters();
        }

        #endregion

        #region Properties

        /// <summary>
        /// The style name. Setting it looks the style up and re-parses the four expressions; the
        /// objects already dropped stay bound to parameters of the same name. A name not in the
        /// table leaves no style.
        /// </summary>
        public string ControlStyleName
        {
            get
            {
                return _controlExpression != null ? _controlExpression.Name : _styleName;
            }
            set
            {
                ControlExpression ce = null;
                if (!string.IsNullOrEmpty(value) && _lookupStyle != null)
                {
                    ce = _lookupStyle(value);
                }
                SetControlExpression(ce);
            }
        }

        /// <summary>
        /// The description with the dropped objects filled in. Setting it replaces this output's
        /// description template.
        /// </summary>
        public string ControlDescription
        {
            get
            {
                return _descriptionLevel.GetDescription();
            }
            set
            {
                _descriptionLevel.SetExpression(value);
            }
        }

        #endregion

        #region Methods

        public void SetControlExpression(ControlExpression ce)
        {
            _controlExpression = ce;
            _styleName = ce != null ? ce.Name : null;
            UpdateExpressionObject();
        }

        public ControlExpression GetControlExpressionObject()
        {
            return _controlExpression;
        }

        /// <summary>
        /// Re-parses the four expressions from the current style, for example after its
        /// expression text was edited; with no style they are all cleared.
        /// </summary>
        public void UpdateExpressionObject()
        {
            ControlExpression ce = _controlExpression;
            _expressionLevel.SetExpression(ce != null ? ce.Expression : null);
            _descriptionLevel.SetExpression(ce != null ? ce.Description : null);
            _secondaryDescriptionLevel.SetExpression(ce != null ? ce.SecondaryDescription : null);
            _tallyMapInputLabelLevel.SetExpression(ce != null ? ce.TallyMapperInputLabel : null);
            PropagateExpressionParameters();
        }

        /// <summary>
        /// Makes the description levels use the expression level's parameter table.
        /// </summary>
        public void PropagateExpressionParameters()
        {
            Hashtable ht = _expressionLevel.GetParameterHashTable();
            _descriptionLevel.SetParameterHashTable(ht);
            _secondaryDescriptionLevel.SetParameterHashTable(ht);
            _tallyMapInputLabelLevel.SetParameterHashTable(ht);
        }

        /// <summary>
        /// Applies a style and restores the objects and drop priorities saved from another control
        /// (the parameter list and table of its expression level).
        /// </summary>
        public void AssignStyleNameAndParameters(string styleName, List<ParameterStructure> parameterList, Hashtable parameterTable)
        {
            ControlStyleName = styleName;
            _expressionLevel.SetParameterHashTable((Hashtable)parameterTable.Clone());
            PropagateExpressionParameters();

            foreach (ParameterStructure saved in parameterList)
            {
                InputParameter ip = (InputParameter)parameterTable[DescriptiveExpression.GetParameterID(saved.ParameterName)];
                _expressionLevel.ReassignParameter(saved.ParameterName, ip, false);
                foreach (ParameterStructure p in _expressionLevel.GetParameterList())
                {
                    if (p.ParameterName == saved.ParameterName)
                    {
                        p.PriorityLevel = saved.PriorityLevel;
                    }
                }
            }
        }

        /// <summary>
        /// Sets a raw expression to this style's expression with the objects bound to its
        /// parameters, or clears it when there is no style.
        /// </summary>
        public void BuildRawExpression(DescriptiveExpression rawExpression)
        {
            ControlExpression style = GetControlExpressionObject();
            if (style == null)
            {
                rawExpression.SetExpression(null);
                return;
            }
            rawExpression.SetExpression(style.Expression);
            foreach (ParameterStructure ps in GetExpressionLevelParameters().GetParameterList())
            {
                rawExpression.ReassignParameter(ps.ParameterName, ps.GetAssociatedInputParameter(), false);
            }
            // A copy, so later edits of the raw expression leave the style's parameters alone.
            rawExpression.SetParameterHashTable((Hashtable)GetExpressionLevelParameters().GetParameterHashTable().Clone());
        }

        public DescriptiveExpression GetExpressionLevelParameters()
        {
            return _expressionLevel;
        }

        public DescriptiveExpression GetDescriptionLevelParameters()
        {
            return _descriptionLevel;
        }

        public DescriptiveExpression GetSecondaryDescriptionLevelParameters()
        {
            return _secondaryDescriptionLevel;
        }

        public DescriptiveExpression GetTallyMapInputLabelParameters()
        {
            return _tallyMapInputLabelLevel;
        }

        /// <summary>
        /// A copy with the same style and its own copies of the four expressions; the dropped
        /// objects themselves are shared.
        /// </summary>
        public MonitorControl Clone()
        {
            MonitorControl mc = (MonitorControl)MemberwiseClone();
            mc._expressionLevel = _expressionLevel.Clone();
            mc._descriptionLevel = _descriptionLevel.Clone();
            mc._secondaryDescriptionLevel = _secondaryDescriptionLevel.Clone();
            mc._tallyMapInputLabelLevel = _tallyMapInputLabelLevel.Clone();
            mc.PropagateExpressionParameters();
            return mc;
        }

        #endregion
    }
}
