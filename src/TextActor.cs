/*
 * Wraps one camera-facing 3D text actor and exposes its text, position, color, font, opacity,
 * visibility and picking; ToolActorBase uses it as a tool's label.
 */
using Kitware.VTK;

namespace Melvevan.WS.Renderer
{
    public class TextActor
    {
        /// <summary>
        /// The wrapped actor; GetTextActor hands it out so callers can add it to a renderer or
        /// compare it with a picked prop.
        /// </summary>
        private vtkBillboardTextActor3D textActor;
        public TextActor()
        {
            textActor = vtkBillboardTextActor3D.New();
            textActor.SetInput(" ");
            textActor.GetTextProperty().SetFontSize(20);
            textActor.GetTextProperty().SetFontFamily(4);
            textActor.GetTextProperty().SetFontFile(@"c:/temp/simkai.ttf");

        }
        public vtkBillboardTextActor3D GetTextActor() { return textActor; }

        public void SetPosition(double x, double y,double z)
        {
            textActor.SetPosition(x, y,z);
        }
        /// <summary>
        /// b uses VTK's int flags: 0 for off, nonzero for on.
        /// </summary>
        public void SetVisible(int b)
        {
            textActor.SetVisibility(b);
        }
        public void SetPickable(int b)
        {
            textActor.SetPickable(b);
        }
        public void SetColor(double r, double g,double b)
        {
            textActor.GetTextProperty().SetColor(r, g, b);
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
        /// <summary>
        /// Marks the actor as modified so the next render picks up changes made to it.
        /// </summary>
        public void Update()
        {
            textActor.Modified();
        }
        public double[] GetPosition() { 
            return textActor.GetPosition();
         }
        public void SetOpacity(double d) { textActor.GetTextProperty().SetOpacity(d); }
    }
}
