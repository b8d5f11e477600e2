/*
 * Exposes a subroutine's global expression as a DEobject. Name and Content1 are returned only
 * while that expression object is still an entry of one of the extended global expression tables.
 * Otherwise both read as null.
 */
using System;
using System.Linq;


namespace TallyConsoleApplication
{
    /// <summary>
    /// DESubroutine - gives access to a subroutine's name and content
    /// </summary>
    public class DEsubroutine : DEobject
    {
        /// <summary>
        /// The wrapped expression. It is checked for membership in the tables on every read, not
        /// only at construction.
        /// </summary>
        GlobalExpression _ce;
        
        public DEsubroutine(GlobalExpression ce)
        {
            _ce = ce;
        }

        public override string Name
        {
            get
            {
                if (_ce != null)
                {
                    foreach(ExtendedGlobalTable et in Tables.extendedGlobalExpList)
                    {
                        // Each table is searched for this exact entry. The first match returns the
                        // Name, and if no table holds it the result is null.
                        if (et.globalExpressionTableEntries.Contains(_ce))
                            return _ce.Name;
                    }
                }
                return null;
            }
        }

        public override string Content1
        {
            get
            {
                if (_ce != null)
                {
                    foreach (ExtendedGlobalTable et in Tables.extendedGlobalExpList)
                    {
                        // This uses the same membership test as Name, but returns the expression
                        // text.
                        if (et.globalExpressionTableEntries.Contains(_ce))
                            return _ce.Expression;
                    }
                }
                return null;
            }
        }
    }
}
