/*
 * Shared state and label handling for measurement tools. Each tool has a text label, a dotted
 * leader line from the label to the tool, a renderer, and integer slice, point, actor and pick
 * states that callers set and read. SetInforText only stores the label text, so UpdateText must
 * follow for it to show. SetTextPosition moves the label and then calls the virtual UpdateLinePos,
 * so a subclass can re-anchor the leader line.
 */
using Kitware.VTK;
using Melvevan.WS.Service;

namespace Melvevan.WS.Renderer
{
    public class ToolActorBase
    {
        protected int sliceNumber;
        protected int pointState;
        protected int actorState;
        protected int pickedState;// 0 PickPoint ; 1 PickTool ; 2 PickLine ; 3 PickText       

        protected LineActor textLine;
        protected TextActor textActor;

        /// <summary>
        /// Null until SetRenderer is called; subclasses check it before adding or removing actors.
        /// </summary>
        protected vtkRenderer windowRenderer;
        protected vtkActor pickedPoint;

        protected ToolActorType actorType;

        protected string inforText = " ";// 文字     

        public ToolActorBase()
        {
            textActor = new TextActor();
            textLine = new LineActor();

            // The leader line is not pickable, so clicks land on the tool or the label instead.
            textLine.SetPickable(0);
            textLine.SetLineModeToDotLine();

        }
        public void UpdateText() { textActor.SetText(inforText); }

        public void SetTextFontPath(string path)
        {
            textActor.SetFontFile(path);
        }
        public void SetTextVisible(int b)
        {
            textActor.SetVisible(b);
            textLine.SetVisible(b);
        }
        public void SetTextPickable(int b)
        {
            textActor.SetPickable(b);
        }

        public void SetRenderer(vtkRenderer wr)
        {
            windowRenderer = wr;
        }
        /// <summary>
        /// 设置视图层
        /// </summary>
        /// <param name="n"></param>
        public void SetSliceNumber(int n)
        {
            sliceNumber = n;
        }
        public void SetPointState(int n)
        {
            pointState = n;
        }
        public void SetPickState(int n)
        {
            pickedState = n;
        }
        public int GetSliceNumber()
        {
            return sliceNumber;
        }
        public int GetPointState()
        {
            return pointState;
        }
        public int GetPickState()
        {
            return pickedState;
        }
        /// <summary>
        /// 设置文字
        /// </summary>
        /// <param name="s"></param>
        public void SetInforText(string s)
        {
            inforText = s;
        }
        public void SetTextPosition(double x,double y, double  z)
        {
            textActor.SetPosition(x, y, z);
              UpdateLinePos();
        }

        public void SetActorState(int v)
        {
            this.actorState = v;
        }
        public int GetActorState()
        {
            return actorState;
        }
        /// <summary>
        /// Tests the point against the label's world bounds, edges included, so a label flat in
        /// depth can still be hit.
        /// </summary>
        public bool PickText(double x, double y, double z)
        {
            // Bounds come as xmin, xmax, ymin, ymax, zmin, zmax. With bounds (10,30,5,15,0,0), the
            // point (20,10,0) is a hit because its z equals both limits.
            double[] bounds = textActor.GetTextActor().GetBounds();
            return x >= bounds[0] && x <= bounds[1] && y >= bounds[2] && y <= bounds[3] && z >= bounds[4] && z <= bounds[5];
        }
        /// <summary>
        /// The base version only refreshes the line; SplineToolActor overrides it to set the line's
        /// two end points.
        /// </summary>
        protected virtual void UpdateLinePos()
        {            
            textLine.Update();
        }

    }


}
