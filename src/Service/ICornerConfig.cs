using System.Collections.Generic;

namespace Melvevan.WS.Service
{
    /// <summary>
    /// Names the DcmParam properties shown in one corner of the view, in display order.
    /// </summary>
    public interface ICornerConfig
    {
        /// <summary>
        /// corner is "LT", "LB", "RT" or "RB".
        /// </summary>
        List<string> Get(string modality, string corner);
    }
}
