/*
 * A standalone text annotation built on the same camera-facing 3D text actor as TextActor, with
 * the same setters plus a slice number and a pick test. It does not derive from ToolActorBase, so
 * it keeps its own slice number and has no leader line or pick state.
 */
using Kitware.VTK;
using Melvevan.WS.Service;

namespace Melvevan.WS.Renderer
{
    class TextToolActor
    {
        private vtkBillboardTextActor3D textActor;
        /// <summary>
        /// The slice the annotation belongs to; it is only stored and returned here.
        /// </summary>
        int sliceNumber;
        private ToolActorType actorType = ToolActorType.Text;
        public TextToolActor()
        {
            textActor = vtkBillboardTextActor3D.New();
            textActor.SetInput(" ");
            textActor.GetTextProperty().SetFontSize(20);
            textActor.GetTextProperty().SetFontFamily(4);
            textActor.GetTextProperty().SetFontFile(@"c:/temp/simkai.ttf");

        }
        public vtkBillboardTextActor3D GetTextActor() { return textActor; }

        public void SetPosition(double x, double y, double z)
        {
            textActor.SetPosition(x, y, z);
        }
        public void SetVisible(int b)
        {
            textActor.SetVisibility(b);
        }
        public void SetPickable(int b)
        {
            textActor.SetPickable(b);
        }
        public void SetColor(double r, double g, double b)
        {
            textActor.GetTextProperty().SetColor(r, g, b);
        }
        /// <summary>
        /// Takes red, green and blue from the first three entries of c.
        /// </summary>
        public void SetColor(double[] c)
        {
            textActor.GetTextProperty().SetColor(c[0], c[1], c[2]);
        }
        public void SetText(string s)
        {
            textActor.SetInput(s);
        }
        public void SetFontSize(int s)
        {
            textActor.GetTextProperty().SetFontSize(s);
        }
        public void SetFontFile(string s)
        {
            textActor.GetTextProperty().SetFontFile(s);
        }
        public void Update()
        {
            textActor.Modified();
        }
        public double[] GetPosition()
        {
            return textActor.GetPosition();
        }
        public void SetOpacity(double d) { textActor.GetTextProperty().SetOpacity(d); }
        public void SetSliceNumber(int n)
        {
            sliceNumber = n;
        }
        public int GetSliceNumber()
        {
            return sliceNumber;
        }
        /// <summary>
        /// Compares p with this object's text actor using ==, so a pick on any other prop returns
        /// false.
        /// </summary>
        public bool IsPicked(vtkProp3D p)
        {
            return p == textActor;
        }

    }
}
