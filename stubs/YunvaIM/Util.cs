// Stand-in for the YunvaIM voice chat SDK's Yunva.Utils.Util; only getMs is called.
using System;

namespace Yunva.Utils
{
    public static class Util
    {
        /// <summary>Milliseconds since 1970-01-01 UTC.</summary>
        public static long getMs()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        }
    }
}
