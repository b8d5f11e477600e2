using System;

namespace TallyConsoleApplication
{
    /// <summary>
    /// A named item of a resource device (a router input or output, or a source): its short and
    /// long names, the name style each of the two display styles shows, its priority, and whether
    /// it is a re-entry and which names are redirected from other items.
    /// </summary>
    public class ResourceItem : TableEntry, ITableEntry
    {
        #region Choices

        /// <summary>
        /// The Style A column's choices, in the order of ResourceItemStyle (and of the
        /// StyleADefaultIdx setting); the last one uses Style B.
        /// </summary>
        public static readonly string[] StyleANames = { "Primary", "Secondary", "Short Name", "Long Name", "Style B" };

        /// <summary>
        /// The Style B column's choices; the last one uses Style A.
        /// </summary>
        public static readonly string[] StyleBNames = { "Primary", "Secondary", "Short Name", "Long Name", "Style A" };

        /// <summary>
        /// The redirect column's choices, in the order of RedirectItemStyle from NONE.
        /// </summary>
        public static readonly string[] RedirectNames = { "None", "Short Name", "Long Name", "Both" };

        /// <summary>
        /// The input type column's choices, in the order of ItemInputType.
        /// </summary>
        public static readonly string[] InputTypeNames = { "Normal", "Re-entry" };

        #endregion

        #region Fields

        private string _inputType = InputTypeNames[0];
        private string _redirectStyle = RedirectNames[0];

        #endregion

        public ResourceItem()
        {
            StyleA = GetChoice(StyleANames, Config.StyleADefaultIdx);
            StyleB = GetChoice(StyleBNames, Config.StyleBDefaultIdx);
            Priority = "0";
        }

        #region Properties

        public string ShortName { get; set; }

        public string LongName { get; set; }

        public string StyleA { get; set; }

        public string StyleB { get; set; }

        /// <summary>
        /// Priority as a decimal number, sent as two hex digits.
        /// </summary>
        public string Priority { get; set; }

        /// <summary>
        /// Normal or re-entry; changing it marks the item's re-entry setting as modified.
        /// </summary>
        public string InputType
        {
            get { return _inputType; }
            set
            {
                if (value != _inputType)
                {
                    ReentryModified = true;
                }
                _inputType = value;
            }
        }

        public bool ReentryModified { get; set; }

        /// <summary>
        /// Which names are redirected; changing it marks the redirect setting as modified.
        /// </summary>
        public string RedirectStyle
        {
            get { return _redirectStyle; }
            set
            {
                if (value != _redirectStyle)
                {
                    RedirectModified = true;
                }
                _redirectStyle = value;
            }
        }

        public bool RedirectModified { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// The name the item is known by in expressions.
        /// </summary>
        public virtual string GetFallbackName()
        {
            return Name;
        }

        public override void CopyTo(TableEntry e)
        {
            base.CopyTo(e);
            ResourceItem ri = (ResourceItem)e;
            ri.ShortName = ShortName;
            ri.LongName = LongName;
            ri.StyleA = StyleA;
            ri.StyleB = StyleB;
            ri.Priority = Priority;
            ri._inputType = _inputType;
            ri.ReentryModified = ReentryModified;
            ri._redirectStyle = _redirectStyle;
            ri.RedirectModified = RedirectModified;
        }

        private static string GetChoice(string[] choices, int index)
        {
            return (index >= 0 && index < choices.Length) ? choices[index] : choices[0];
        }

        private static int FindChoice(string[] choices, string value)
        {
            if (value != null)
            {
                for (int i = 0; i < choices.Length; i++)
                {
                    if (string.Equals(choices[i], value.Trim(), StringComparison.OrdinalIgnoreCase))
                    {
                        return i;
                    }
                }
            }
            return -1;
        }

        /// <summary>
        /// The style a Style A or Style B choice names; an unknown or empty choice is NONE.
        /// </summary>
        public static ResourceItemStyle GetItemStyle(string style)
        {
            int i = FindChoice(StyleANames, style);
            if (i < 0)
            {
                i = FindChoice(StyleBNames, style);
            }
            return i < 0 ? ResourceItemStyle.NONE : (ResourceItemStyle)i;
        }

        /// <summary>
        /// The redirect a redirect choice names; an empty choice is NONE and an unknown one
        /// UNKNOWN.
        /// </summary>
        public static RedirectItemStyle GetRedirectStyle(string style)
        {
            if (string.IsNullOrEmpty(style))
            {
                return RedirectItemStyle.NONE;
            }
            int i = FindChoice(RedirectNames, style);
            return i < 0 ? RedirectItemStyle.UNKNOWN : (RedirectItemStyle)i;
        }

        /// <summary>
        /// The input type a choice names; anything but the re-entry choice is NORMAL.
        /// </summary>
        public static ItemInputType GetInputType(string inputType)
        {
            return FindChoice(InputTypeNames, inputType) == (int)ItemInputType.REENTRY
                ? ItemInputType.REENTRY : ItemInputType.NORMAL;
        }

        #endregion
    }
}
