/*
 * Carries a pointer event's position, source device and whether the left button is held. Down, up
 * and move events share these fields and differ only in their type.
 */
namespace Selvotia {
    public class MouseOrTouchEventBase {
        public double X, Y;
        public MouseOrTouchEventDevice Device;
        public bool LeftButtonPressing;

        /// <summary>
        /// Maps the three mouse-button devices to the terminal's button enum; any other device
        /// value gives None.
        /// </summary>
        public Selvotia.TerminalEmulator.MouseButtons ToCommonMouseButton() {
            if (Device == MouseOrTouchEventDevice.ButtonLeft)
                return Selvotia.TerminalEmulator.MouseButtons.Left;
            else if (Device == MouseOrTouchEventDevice.ButtonMiddle)
                return Selvotia.TerminalEmulator.MouseButtons.Middle;
            else if (Device == MouseOrTouchEventDevice.ButtonRight)
                return Selvotia.TerminalEmulator.MouseButtons.Right;
            else
                return Selvotia.TerminalEmulator.MouseButtons.None;
        }

        public PointD PointD {
            get {
                return new PointD(X, Y);
            }
        }
    }

    public class MouseOrTouchDownEvent : MouseOrTouchEventBase {
    }

    public class MouseOrTouchUpEvent : MouseOrTouchEventBase {
    }

    public class MouseOrTouchMoveEvent : MouseOrTouchEventBase {
    }
}
