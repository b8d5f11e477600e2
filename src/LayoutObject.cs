// SHELL: to be filled
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace TallyConsoleApplication
{
    public abstract class LayoutObject
    {
        protected List<ObjectOverlay> _layers = new List<ObjectOverlay>();

        public virtual int Width { get; set; }
        public virtual int Height { get; set; }

        public virtual bool HasUMDDeviceReference(UMDDevice umdDevice) { return false; }
        public virtual bool SelectedSubComponents(Point p) { return false; }
        public virtual void OnMouseClick(object sender, MouseEventArgs e) { }
        public virtual void OnDragOver(object sender, int x, int y, DragDropObject ddObject) { }
        public virtual bool OnDragDropToGroupedObjects(object sender, int x, int y, DragDropObject ddObject, ref object updateObject) { return false; }
        public virtual bool OnDragDropToSelectedObjects(object sender, int x, int y, DragDropObject ddObject, ref object updateObject) { return false; }
        public virtual bool OnDragDrop(object sender, int x, int y, DragDropObject ddObject, ref object updateObject) { return false; }
        public virtual void Paint(Graphics g) { }
        public virtual void OnRemove() { }
        public virtual void MoveToLayout(LayoutTable layoutWall) { }
    }
}
