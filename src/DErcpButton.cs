using System.Collections;

namespace TallyConsoleApplication
{
    /// <summary>
    /// Evaluator view of an RCP button (bound to %BT): its position on the panel and in its
    /// group as an index (0-based), a number (1-based) or a bitmap (1 shifted by the index), and
    /// the macros defined for its RCP device ("#NAME").
    /// </summary>
    public class DErcpButton : DEobject
    {
        RCPButton _button;

        public DErcpButton(RCPButton button)
        {
            _button = button;
        }

        private static string Bitmap(int index)
        {
            return (index >= 0 && index < 64) ? (1UL << index).ToString() : null;
        }

        public override string RCPIndex
        {
            get { return _button.Index.ToString(); }
        }

        public override string RCPNumber
        {
            get { return (_button.Index + 1).ToString(); }
        }

        public override string RCPBitmap
        {
            get { return Bitmap(_button.Index); }
        }

        public override string LogicalIndexInGroup
        {
            get { return _button.Group != null ? _button.LogicalOrderIndex.ToString() : null; }
        }

        public override string LogicalNumberInGroup
        {
            get { return _button.Group != null ? (_button.LogicalOrderIndex + 1).ToString() : null; }
        }

        public override string LogicalBitmapInGroup
        {
            get { return _button.Group != null ? Bitmap(_button.LogicalOrderIndex) : null; }
        }

        /// <summary>
        /// The position of the button's group in the RCP button group table.
        /// </summary>
        public override string GroupIndex
        {
            get { return _button.Group != null ? Tables.RCPButtonGroupList.IndexOf(_button.Group).ToString() : null; }
        }

        public override string GroupNumber
        {
            get { return _button.Group != null ? (Tables.RCPButtonGroupList.IndexOf(_button.Group) + 1).ToString() : null; }
        }

        public override DEobject Port
        {
            get { return new DErcppanel(_button.Panel).Port; }
        }

        public override string ID
        {
            get { return new DErcppanel(_button.Panel).ID; }
        }

        /// <summary>
        /// The value of the macro with this name in the macro table of the button's RCP device;
        /// null when there is none.
        /// </summary>
        public override string GetRCPMacroDefinition(string macroName)
        {
            string rcpName = new DErcppanel(_button.Panel).Name;
            IList macros = frmTallySystem.mainFormControl.GetTableDatasource(TableType.RCP_MACROS, rcpName);
            if (macros != null)
            {
                foreach (object o in macros)
                {
                    RCPMacroDefinition macro = o as RCPMacroDefinition;
                    if (macro != null && macro.Name == macroName)
                    {
                        return macro.Value;
                    }
                }
            }
            return null;
        }

        public override string DefaultEvaluation
        {
            get { return RCPNumber; }
        }
    }
}
