using Melvevan.WS.Renderer;
using System.Collections.Generic;
using System.Linq;

namespace Melvevan.WS.Service
{
    /// <summary>
    /// Answers from CornerConfigTempList, one table for every modality.
    /// </summary>
    public class CornerConfig : ICornerConfig
    {
        /// <summary>
        /// The Property names of the corner's entries in table order; an unknown corner code gives
        /// an empty list.
        /// </summary>
        public List<string> Get(string modality, string corner)
        {
            CornerNames name;
            switch (corner)
            {
                case "LT":
                    name = CornerNames.LeftTop;
                    break;
                case "LB":
                    name = CornerNames.LeftBottom;
                    break;
                case "RT":
                    name = CornerNames.RightTop;
                    break;
                case "RB":
                    name = CornerNames.RightBottom;
                    break;
                default:
                    return new List<string>();
            }
            return CornerConfigTempList.DcmCornerConfigTempList.Where(t => t.Corner == name).Select(t => t.Property).ToList();
        }
    }
}
