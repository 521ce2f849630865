/*
 * Carries values used while drawing: surface and terminal sizes plus the current time.
 */
using System;

namespace Selvotia
{
    //a colleciton of temporally used variables
    public class SelvotiaGraphics
    {
        public int surfaceWidth;
        public int surfaceHeight;
        public int terminalWidth;
        public int terminalHeight;
        public DateTime now;
    }
}
