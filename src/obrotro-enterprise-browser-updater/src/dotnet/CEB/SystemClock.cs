using System;

namespace TorteZo.CEB {
        /// <summary>
        /// Trivial production IClock adapter over DateTime.UtcNow.
        /// </summary>
    public sealed class SystemClock : IClock {
        /// <summary>
        /// Reads the system clock on every access, so consecutive reads can differ.
        /// </summary>
        public DateTime UtcNow { get { return DateTime.UtcNow; } }
    }
}
