using System.Drawing;

namespace TallyConsoleApplication
{
    /// <summary>
    /// Live on/off state of a GPI output or LED as last reported by a TSI unit, with the colour
    /// to show while it is on.
    /// </summary>
    public class LiveStatus
    {
        private readonly bool _isOn;
        private readonly Color _color;

        public LiveStatus(bool on, Color c)
        {
            _isOn = on;
            _color = c;
        }

        public LiveStatus(bool on) : this(on, Color.Empty)
        {
        }

        public bool IsOn
        {
            get { return _isOn; }
        }

        public Color Color
        {
            get { return _color; }
        }

        public override string ToString()
        {
            return _isOn ? "ON" : "OFF";
        }
    }
}
