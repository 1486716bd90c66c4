/*
 * Places the ScaleActor ruler in a renderer at a spot derived from the image's extent, and removes
 * or toggles it. SetImageData and SetRender must be called before DrawSideScale; Clear and
 * SetSideRulerShow act on the actors it added.
 */
using Kitware.VTK;
using Melvevan.WS.ControlLib;
using Melvevan.WS.Service;

namespace Melvevan.WS.Renderer
{
    public class ScaleTool
    {
        private vtkImageData imageData;

        private vtkRenderWindowInteractor CrossScaleInteractor;
        private vtkRenderer CrossScaleRenderer;

        private ScaleActor Scale;
        public ScaleTool()
        {
            Scale = new ScaleActor();
        }

        /// <summary>
        /// 传入平铺成像数据
        /// </summary>
        /// <param name="Imagedate"></param>
        public void SetImageData(vtkImageData Imagedate)
        {
            this.imageData = Imagedate;
        }
        /// <summary>
        /// 传入平铺成像渲染器
        /// </summary>
        /// <param name="Render"></param>
        public void SetRender(vtkRenderer Render)
        {
            CrossScaleRenderer = Render;
            // The interactor is taken from the renderer's window, so the renderer must already
            // belong to one.
            CrossScaleInteractor = Render.GetRenderWindow().GetInteractor();
        }

        public void DrawSideScale(int pointHeight)
        {
            if (CrossScaleRenderer == null)
            {
                return;
            }
            // Raises the ruler 5 units above the given height.
            pointHeight += 5;
            // Origin plus half the dimension (integer division) times spacing gives the image
            // centre. Origin 0 and 512 by 400 pixels at spacing 0.5 give left 128 and top 100, so
            // the ruler is centred at x 2*128 + 50 = 306, y 100, and its ticks, starting 50 lower,
            // span y 50 to 150, matching the line.
            double viewMarginTop = imageData.GetOrigin()[1] + (imageData.GetDimensions()[1] / 2) * imageData.GetSpacing()[1];
            double viewMarginLeft = imageData.GetOrigin()[0] + (imageData.GetDimensions()[0] / 2) * imageData.GetSpacing()[0];
            Scale.InitSideScale(pointHeight);
            Scale.SetPosition_sidescale(2 * viewMarginLeft + 50, viewMarginTop);
            Scale.SetScalePoints(2 * viewMarginLeft + 50, viewMarginTop - 50,2);
            Scale.DrawScale(2);
            CrossScaleRenderer.AddActor(Scale.GetActor_sidescale());

            for (int i= 0; i<11;i++)
            {
                CrossScaleRenderer.AddActor(Scale.GetSideSubLine(i));
            }
            CrossScaleRenderer.AddActor(Scale.GetTextActor_sidescale());
        }

        public void Clear()
        {
            // CrossScaleRenderer is used without a check, so SetRender must have been called.
            for (int i= 0; i< 11; i++)
            {
                CrossScaleRenderer.RemoveActor(Scale.GetSideSubLine(i));
            }
            CrossScaleRenderer.RemoveActor(Scale.GetActor_sidescale());  
            CrossScaleRenderer.RemoveActor(Scale.GetTextActor_sidescale());
        }


        public void SetSideRulerShow(bool flag)
        {
            if (flag)
            {
                Scale.SetSideScaleVisiable(1);
            }
            else
            {
                Scale.SetSideScaleVisiable(0);
            }
        }
    }
}
