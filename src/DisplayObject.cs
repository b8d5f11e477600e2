// SHELL: to be filled
using System.Drawing;

namespace TallyConsoleApplication
{
    public class DisplayObject : LayoutObject
    {
        protected bool _textIsBelow;
        protected TallySize _tallySize;
        protected object[] _sectionReference;
        protected UMDTextOverlay _textOverlay;
        protected ObjectOverlay _displayOverlay;
        protected ObjectOverlay _infoOverlay;

        public virtual Rectangle Section1Area { get { return Rectangle.Empty; } }
        public virtual Rectangle Section2Area { get { return Rectangle.Empty; } }
        public virtual Rectangle Section3Area { get { return Rectangle.Empty; } }
        public virtual void InitializeLayers() { }
        public virtual bool TextIsBelow { get; set; }
        public virtual int MaxSections { get { return 0; } }
        protected void UpdatePosition() { }
    }
}
