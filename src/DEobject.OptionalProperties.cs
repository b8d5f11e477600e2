namespace TallyConsoleApplication
{
    /// <summary>
    /// The fields of the evaluator objects that only some adapters provide; each is null here and
    /// overridden where the wrapped object has it.
    /// </summary>
    public partial class DEobject
    {
        #region Related objects

        /// <summary>
        /// The GPI numbers of a GPI group ("number[n]").
        /// </summary>
        public virtual DEobject GetGPINumber()
        {
            return null;
        }

        /// <summary>
        /// The port device the object is attached to ("port").
        /// </summary>
        public virtual DEobject Port
        {
            get { return null; }
        }

        /// <summary>
        /// The object held in one of the object's own expression parameters ("obj[NAME]").
        /// </summary>
        public virtual object GetObject(string parameterName)
        {
            return null;
        }

        #endregion

        #region Fields

        public virtual string Start { get { return null; } }
        public virtual string Length { get { return null; } }
        public virtual string ListL { get { return null; } }
        public virtual string TSIName { get { return null; } }
        public virtual string TSIID { get { return null; } }
        public virtual string Connector { get { return null; } }
        public virtual string Content2 { get { return null; } }

        // RCP buttons
        public virtual string RCPIndex { get { return null; } }
        public virtual string RCPNumber { get { return null; } }
        public virtual string RCPBitmap { get { return null; } }
        public virtual string GPI { get { return null; } }
        public virtual string LogicalIndexInGroup { get { return null; } }
        public virtual string LogicalNumberInGroup { get { return null; } }
        public virtual string LogicalBitmapInGroup { get { return null; } }
        public virtual string GroupIndex { get { return null; } }
        public virtual string GroupNumber { get { return null; } }
        public virtual string ID { get { return null; } }

        public virtual string GetOverrideName(string key)
        {
            return null;
        }

        public virtual string GetRCPMacroDefinition(string macroName)
        {
            return null;
        }

        #endregion
    }
}
