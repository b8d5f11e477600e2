using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;

namespace TallyConsoleApplication
{
    /// <summary>
    /// The wizards loaded from *.nav files. A wizard is an HTML file whose pages are elements
    /// with an id; its .nav file says, per page id, which table to open, what to do first, how to
    /// step through a list, and which buttons lead where. Format (XML, one wizard per file, the
    /// HTML path relative to the .nav file; attributes not needed may be left out):
    /// <code>
    /// &lt;wizard title="01-Camera-Setup" html="camera.html" start="intro"&gt;
    ///   &lt;nav id="intro" page="1" pages="2" table="sources" param=""&gt;
    ///     &lt;op type="SHOW_MENU_TAB" tab="SOURCE_SIGNALS"/&gt;
    ///     &lt;op type="EXPAND_TREE" tab="SOURCE_SIGNALS" subnodes="NodeA,NodeB" tagged="tag1"/&gt;
    ///     &lt;op type="DEFINE_VARIABLE" var="$areas" table="LEGACY_TALLY_AREAS" param=""
    ///         condition="Name != @0" params="" misc=""/&gt;
    ///     &lt;op type="COMBINE_LISTS" var="$all" lists="$areas,$more"/&gt;
    ///     &lt;iterate list="$areas" iterator="$i"/&gt;
    ///     &lt;branch id="Next" nav="page2" display="IMAGE" image="wiz_right_arrow" enabled="true"/&gt;
    ///   &lt;/nav&gt;
    /// &lt;/wizard&gt;
    /// </code>
    /// tab is a TreeListType name, table a TableType name; params are up to five "Type.Member"
    /// enum values for the condition; lists, subnodes, tagged and misc are comma separated.
    /// </summary>
    public class WizardNavigation
    {
        #region Nested types

        public enum NavigationOperation
        {
            DEFINE_VARIABLE,
            COMBINE_LISTS,
            SHOW_MENU_TAB,
            EXPAND_TREE
        }

        public enum BranchDisplayType
        {
            TEXT,
            IMAGE
        }

        /// <summary>
        /// A wizard page shown: the HTML file and the page id.
        /// </summary>
        public class WizardHistory
        {
            public string wizardHTML;
            public string wizardNavID;

            public WizardHistory(string wizardHTML, string wizardNavID)
            {
                this.wizardHTML = wizardHTML;
                this.wizardNavID = wizardNavID;
            }
        }

        /// <summary>
        /// A named value: an int for iterators, a List&lt;string&gt; for lists.
        /// </summary>
        public class WizardVariable
        {
            public string name;
            public object value;
        }

        /// <summary>
        /// The parameters of one operation; which ones are used depends on the operation.
        /// </summary>
        public class WizardNavOpParams
        {
            public string[] miscParams;
            public string subNodes = "";
            public string taggedNodes = "";
            public string[] conditionParams = new string[5];
            public string tableName;
            public string tableParam;
            public string conditionExpr;
            public string varName;
            public string listNames;
            public string tabName;
        }

        public class WizardNavOperation
        {
            public NavigationOperation navOp;
            public WizardNavOpParams navOpParams = new WizardNavOpParams();
        }

        /// <summary>
        /// A button leading from a page to another page (navID) of the same wizard.
        /// </summary>
        public class WizardBranchEntry
        {
            public string branchID;
            public string navID;
            public WizardNavigationEntry wizardNavEntry;
            public BranchDisplayType displayType = BranchDisplayType.TEXT;
            public string imageName;
            public bool imageEnabled = true;
        }

        /// <summary>
        /// One wizard: its menu title, its HTML file (full path), its first page and the variables
        /// its operations define.
        /// </summary>
        public class WizardEntry
        {
            public string wizardTitle;
            public string wizardHTMLFile;
            public string startNavID;
            private List<WizardVariable> _variables = new List<WizardVariable>();

            public WizardVariable GetVariable(string name)
            {
                return _variables.FirstOrDefault(v => v.name == name);
            }

            /// <summary>
            /// Defines the variable, replacing the value of one with the same name.
            /// </summary>
            public void AddVariable(string name, object value)
            {
                WizardVariable v = GetVariable(name);
                if (v == null)
                {
                    v = new WizardVariable();
                    v.name = name;
                    _variables.Add(v);
                }
                v.value = value;
            }

            public void ClearVariables()
            {
                _variables.Clear();
            }

            /// <summary>
            /// Replaces each variable name in the text with its value; for a list, "name[i]" gives
            /// item i (empty when out of range) and "name" all items joined by commas. Longer names
            /// are replaced first so that one name that starts another is not mistaken for it.
            /// </summary>
            public string SubstituteStringWithVariables(string s)
            {
                if (string.IsNullOrEmpty(s))
                {
                    return s;
                }
                foreach (WizardVariable v in _variables.OrderByDescending(x => x.name.Length))
                {
                    List<string> list = v.value as List<string>;
                    if (list != null)
                    {
                        for (int i = 0; i < list.Count; i++)
                        {
                            s = s.Replace(v.name + "[" + i + "]", list[i]);
                        }
                        s = s.Replace(v.name, string.Join(",", list));
                    }
                    else if (v.value != null)
                    {
                        s = s.Replace(v.name, v.value.ToString());
                    }
                }
                return s;
            }
        }

        /// <summary>
        /// One page of a wizard.
        /// </summary>
        public class WizardNavigationEntry
        {
            public WizardEntry wizard;
            public string navID;
            public string table;
            public string tableParam;
            public string page;
            public string totalPages;
            public List<WizardNavOperation> navOperations = new List<WizardNavOperation>();
            public List<WizardVariable> iterationVars = new List<WizardVariable>();
            public List<WizardBranchEntry> branchEntries = new List<WizardBranchEntry>();
            /// <summary>The list variable the page steps through.</summary>
            public string iterateListName;
            /// <summary>The int variable holding the current list index.</summary>
            public string iteratorName;
            public bool isFirstIteration = true;

            public bool HasIteration()
            {
                return !string.IsNullOrEmpty(iteratorName) && !string.IsNullOrEmpty(iterateListName);
            }

            /// <summary>
            /// Starts the iteration again at the first list item.
            /// </summary>
            public void ResetIteratorValues()
            {
                foreach (WizardVariable v in iterationVars)
                {
                    v.value = 0;
                }
                isFirstIteration = true;
            }

            public WizardVariable GetIteratorVariable(string name)
            {
                return iterationVars.FirstOrDefault(v => v.name == name);
            }
        }

        #endregion

        #region Fields

        private List<WizardEntry> _wizards = new List<WizardEntry>();
        private List<WizardNavigationEntry> _navEntries = new List<WizardNavigationEntry>();

        #endregion

        #region Methods

        public WizardNavigation()
        {
        }

        /// <summary>
        /// Adds the wizard of one .nav file; a file that cannot be read adds nothing.
        /// </summary>
        public LoadDefinitionResult LoadNavigationDefinition(string navFile)
        {
            if (!File.Exists(navFile))
            {
                return LoadDefinitionResult.FILE_MISSING;
            }

            try
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(navFile);
                XmlElement root = doc.DocumentElement;
                if (root.Name != "wizard" || root.GetAttribute("html").Length == 0 || root.GetAttribute("start").Length == 0)
                {
                    Trace.LogError("Wizard navigation file needs a <wizard> element with html and start: " + navFile);
                    return LoadDefinitionResult.PARSE_ERROR;
                }

                WizardEntry wizard = new WizardEntry();
                wizard.wizardTitle = root.HasAttribute("title") ? root.GetAttribute("title") : Path.GetFileNameWithoutExtension(navFile);
                wizard.wizardHTMLFile = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(Path.GetFullPath(navFile)), root.GetAttribute("html")));
                wizard.startNavID = root.GetAttribute("start");

                List<WizardNavigationEntry> entries = new List<WizardNavigationEntry>();
                foreach (XmlElement nav in root.SelectNodes("nav"))
                {
                    entries.Add(ReadNavEntry(nav, wizard));
                }

                _wizards.Add(wizard);
                _navEntries.AddRange(entries);
                return LoadDefinitionResult.SUCCESS;
            }
            catch (Exception ex)
            {
                Trace.WriteException(ex, false);
                return LoadDefinitionResult.PARSE_ERROR;
            }
        }

        /// <summary>
        /// Reads one &lt;nav&gt; element; throws on a missing id, a non-numeric page count or an
        /// unknown operation or display type.
        /// </summary>
        private static WizardNavigationEntry ReadNavEntry(XmlElement nav, WizardEntry wizard)
        {
            WizardNavigationEntry entry = new WizardNavigationEntry();
            entry.wizard = wizard;
            entry.navID = nav.GetAttribute("id");
            entry.table = nav.GetAttribute("table");
            entry.tableParam = nav.GetAttribute("param");
            entry.page = nav.HasAttribute("page") ? nav.GetAttribute("page") : "1";
            entry.totalPages = nav.HasAttribute("pages") ? nav.GetAttribute("pages") : entry.page;
            if (entry.navID.Length == 0)
            {
                throw new FormatException("<nav> without id");
            }
            Convert.ToInt32(entry.page);
            Convert.ToInt32(entry.totalPages);

            foreach (XmlElement op in nav.SelectNodes("op"))
            {
                WizardNavOperation o = new WizardNavOperation();
                o.navOp = (NavigationOperation)Enum.Parse(typeof(NavigationOperation), op.GetAttribute("type"), true);
                o.navOpParams.varName = op.GetAttribute("var");
                o.navOpParams.tableName = op.GetAttribute("table");
                o.navOpParams.tableParam = op.GetAttribute("param");
                o.navOpParams.conditionExpr = op.GetAttribute("condition");
                o.navOpParams.listNames = op.GetAttribute("lists");
                o.navOpParams.tabName = op.GetAttribute("tab");
                o.navOpParams.subNodes = op.GetAttribute("subnodes");
                o.navOpParams.taggedNodes = op.GetAttribute("tagged");
                o.navOpParams.miscParams = op.HasAttribute("misc") ? op.GetAttribute("misc").Split(',') : null;
                string[] conditionParams = op.GetAttribute("params").Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                for (int i = 0; i < conditionParams.Length && i < o.navOpParams.conditionParams.Length; i++)
                {
                    o.navOpParams.conditionParams[i] = conditionParams[i].Trim();
                }
                entry.navOperations.Add(o);
            }

            XmlElement iterate = (XmlElement)nav.SelectSingleNode("iterate");
            if (iterate != null)
            {
                entry.iterateListName = iterate.GetAttribute("list");
                entry.iteratorName = iterate.GetAttribute("iterator");
                WizardVariable iterator = new WizardVariable();
                iterator.name = entry.iteratorName;
                iterator.value = 0;
                entry.iterationVars.Add(iterator);
            }

            foreach (XmlElement branch in nav.SelectNodes("branch"))
            {
                WizardBranchEntry b = new WizardBranchEntry();
                b.branchID = branch.GetAttribute("id");
                b.navID = branch.GetAttribute("nav");
                b.wizardNavEntry = entry;
                if (branch.HasAttribute("display"))
                {
                    b.displayType = (BranchDisplayType)Enum.Parse(typeof(BranchDisplayType), branch.GetAttribute("display"), true);
                }
                b.imageName = branch.GetAttribute("image");
                if (branch.HasAttribute("enabled"))
                {
                    b.imageEnabled = bool.Parse(branch.GetAttribute("enabled"));
                }
                entry.branchEntries.Add(b);
            }
            return entry;
        }

        public IEnumerable<WizardEntry> GetWizards()
        {
            return _wizards;
        }

        /// <summary>
        /// The page with this id in the wizard of this HTML file (compared as full paths); null
        /// when there is none.
        /// </summary>
        public WizardNavigationEntry GetWizardNavigationEntry(string htmlFile, string navID)
        {
            string fullPath = Path.GetFullPath(htmlFile);
            return _navEntries.FirstOrDefault(e => e.navID == navID &&
                string.Equals(e.wizard.wizardHTMLFile, fullPath, StringComparison.OrdinalIgnoreCase));
        }

        public void ResetAllNavEntryIterators()
        {
            foreach (WizardNavigationEntry e in _navEntries)
            {
                e.ResetIteratorValues();
            }
        }

        public void ClearAllVariables()
        {
            foreach (WizardEntry w in _wizards)
            {
                w.ClearVariables();
            }
        }

        #endregion
    }
}
