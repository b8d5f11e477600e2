/*
 * Base for layers drawn over a display object. Subclasses implement Paint, and Height, Width,
 * Left, Top and Boundary all read and write one Rectangle, _location. Every property is virtual,
 * so a subclass can change how position, size or anchor are stored.
 */
using System.Drawing;

namespace TallyConsoleApplication
{
    /// <summary>
    /// Overlay extension
    /// </summary>
    public abstract class ObjectOverlay
    {

        #region Init & Destroy

        protected ObjectOverlay()
        {
        }

        #endregion

        #region Paint

        public abstract void Paint(Graphics g);

        #endregion

        #region Properties

        public virtual int Height
        {
            get
            {
                return _location.Height;
            }
            set
            {
                _location.Height = value;
            }
        }

        public virtual int Width
        {
            get
            {
                return _location.Width;
            }
            set
            {
                _location.Width = value;
            }
        }

        public virtual int Left
        {
            get
            {
                return _location.Left;
            }
            set
            {
                _location.X = value;
            }
        }

        public virtual int Top
        {
            get
            {
                return _location.Top;
            }
            set
            {
                _location.Y = value;
            }
        }


        /// <summary>
        /// Rectangle is a struct, so the getter returns a copy; changing that copy does not move
        /// the overlay, and a new boundary must be assigned here.
        /// </summary>
        public virtual Rectangle Boundary
        {
            get
            {
                return _location;
            }
            set
            {
                _location = value;
            }
        }

        public virtual Anchor Anchor
        {
            get
            {
                return _anchor;
            }
            set
            {
                _anchor = value;
            }

        }
        #endregion

        /// <summary>
        /// A field rather than a property, so the Height, Width, Left and Top setters can change
        /// its members in place.
        /// </summary>
        protected Rectangle _location;
        protected Anchor _anchor;

    }


}
