using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace TallyConsoleApplication
{
    /// <summary>
    /// The functions an expression may use, loaded from Functions.def for the function helper:
    /// <code>
    /// &lt;functions&gt;
    ///   &lt;function name="AND" args="a, b" description="..."/&gt;
    /// &lt;/functions&gt;
    /// </code>
    /// </summary>
    public class ExpressionDefinition
    {
        /// <summary>
        /// One function: its name, its argument list as written in an expression and what it does.
        /// </summary>
        public class FunctionDefinition
        {
            public string Name;
            public string Arguments;
            public string Description;

            /// <summary>
            /// The call as written in an expression, for example "AND(a, b)".
            /// </summary>
            public override string ToString()
            {
                return Name + "(" + Arguments + ")";
            }
        }

        private List<FunctionDefinition> _functions = new List<FunctionDefinition>();

        /// <summary>
        /// Replaces the function list with the file's; the list is left empty when the file is
        /// missing or cannot be read.
        /// </summary>
        public LoadDefinitionResult LoadDefinition(string path)
        {
            _functions.Clear();
            if (!File.Exists(path))
            {
                return LoadDefinitionResult.FILE_MISSING;
            }
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(path);
                if (doc.DocumentElement.Name != "functions")
                {
                    return LoadDefinitionResult.PARSE_ERROR;
                }
                foreach (XmlElement f in doc.DocumentElement.SelectNodes("function"))
                {
                    FunctionDefinition fd = new FunctionDefinition();
                    fd.Name = f.GetAttribute("name");
                    fd.Arguments = f.GetAttribute("args");
                    fd.Description = f.GetAttribute("description");
                    if (fd.Name.Length == 0)
                    {
                        _functions.Clear();
                        return LoadDefinitionResult.PARSE_ERROR;
                    }
                    _functions.Add(fd);
                }
                return LoadDefinitionResult.SUCCESS;
            }
            catch (Exception ex)
            {
                Trace.WriteException(ex, false);
                _functions.Clear();
                return LoadDefinitionResult.PARSE_ERROR;
            }
        }

        public List<FunctionDefinition> GetFunctionDefinitionList()
        {
            return _functions;
        }
    }
}
