using Kitware.VTK;

namespace Melvevan.WS.Renderer
{
    /// <summary>
    /// 操作工具状态
    /// </summary>
    public enum OperationToolState : int
    {
        ///<summary>
        ///空操作工具
        ///</summary>
        Null,
        ///<summary>
        ///内切
        ///</summary>
        InCut,
        ///<summary>
        ///外切
        ///</summary>
        OutCut,
        ///<summary>
        ///单点折线CPR
        ///</summary>
        PolyLineCPR,
        ///<summary>
        ///单点曲线CPR
        ///</summary>
        CurveLineCPR,
        ///<summary>
        ///椭圆
        ///</summary>
        Ellipse,
        ///<summary>
        ///矩形
        ///</summary>
        Rectangle,
        ///<summary>
        ///样条
        ///</summary>
        Spline,
        ///<summary>
        ///线段长度
        ///</summary>
        Line,
        ///<summary>
        ///角度
        ///</summary>
        Angle,
        ///<summary>
        ///文字
        ///</summary>
        Text,
        ///<summary>
        ///指示箭头
        ///</summary>
        Arrow,
        ///<summary>
        ///点
        ///</summary>
        Point,
        ///<summary>
        ///折线
        ///</summary>
        Polyline,
        ///<summary>
        ///窗宽窗位调节
        ///</summary>
        SyncAdjust,
        ///<summary>
        ///缩放
        ///</summary>
        Zoom,
    }

    /// <summary>
    /// These name the two CPR path shapes, matching CurveLineCPR and PolyLineCPR in
    /// OperationToolState.
    /// </summary>
    public enum CprType : int
    {
        Curve,          //曲线CPR
        Polyline        //折线CPR
    }
    /// <summary>
    /// 工具Actor类型
    /// </summary>
    public enum ToolActorType
    {
        /// <summary>
        /// 未知类型
        /// </summary>
        Unknown,
        /// <summary>
        /// 点
        /// </summary>
        Point,
        /// <summary>
        /// 线
        /// </summary>
        Line,
        /// <summary>
        /// 折线
        /// </summary>
        BrokenLine,
        /// <summary>
        /// 样条
        /// </summary>
        Spline,
        /// <summary>
        /// 矩形
        /// </summary>
        Rectangle,
        /// <summary>
        /// 椭圆
        /// </summary>
        Oval,
        /// <summary>
        /// 角度
        /// </summary>
        Angle,
        /// <summary>
        /// 文字
        /// </summary>
        Text,
        /// <summary>
        /// 箭头
        /// </summary>
        Arrow,
        /// <summary>
        /// 多边形
        /// </summary>
        Polygon,
    }

    /// <summary>
    /// These series categories share no numbering with CornerNames, and Unknown is last.
    /// </summary>
    public enum SeriesTypes : int
    {
        CT,
        Scout,
        Helical,
        Axial,
        Cardiac,
        Locator,
        Tracker,
        Perfusion,
        DoseSummary,
        PET,
        Unknown
    }


    /// <summary>
    /// 用于标识示意窗中几个图片所在的角落位置
    /// </summary>
    public enum CornerNames
    {
        /// <summary>
        /// These values are set explicitly, so code that stores them as integers keeps the same
        /// meaning if the names are reordered.
        /// </summary>
        LeftTop = 0,
        LeftBottom = 1,
        RightBottom = 2,
        RightTop = 3,
        /// <summary>
        /// Hidden is the value after the four corners.
        /// </summary>
        Hidden = 4,
    }
}
