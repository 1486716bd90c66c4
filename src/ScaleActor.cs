/*
 * Builds a white vertical ruler 100 units long, eleven horizontal ticks 10 units apart and a
 * "10mm" vector-text label, all as separate VTK actors at a common height. The constructor creates
 * the tick actors hidden; InitSideScale sets the height and the main line, SetScalePoints computes
 * tick endpoints, and DrawScale copies them into the tick sources and places the label, so those
 * calls must come in that order. SetSideScaleVisiable shows or hides every part together.
 */
using Kitware.VTK;
using System.Collections.Generic;
using System.Linq;

namespace Melvevan.WS.Renderer
{
    public class ScaleActor
    {
        #region variable
        vtkActor SideScaleActor;
        List<vtkLineSource> SideScaleLineList;
        List<vtkActor> SideScaleLineActorList;
        vtkActor textActor_sidescale;
        vtkVectorText labelTextsideruler;
        vtkPolyDataMapper textMapper;
        private List<vtkPolyDataMapper> SideScaleLineMapperList;
        private List<vtkPoints> SideScalePointsList;
        /// <summary>
        /// Tick spacing; it also sets the tick count, since InitScale builds 100/10 + 1 = 11 ticks
        /// to cover both ends of the 100-unit line.
        /// </summary>
        private int Span_sub = 10;
        private int pointHeight;
        #endregion variable

        public ScaleActor()
        {
            SideScaleActor = new vtkActor();
            SideScaleActor.GetProperty().SetColor(1, 1, 1);
            SideScalePointsList = new List<vtkPoints>();
            
            InitScale();
            InitText();

        }
        public void InitSideScale(int tempPointHeight)
        {
            pointHeight = tempPointHeight;
            //竖线
            vtkLineSource lineSource = vtkLineSource.New();
            // The line runs from y 50 to y -50 around its actor position, so SetPosition_sidescale
            // places its centre. Each call builds a new source and mapper.
            lineSource.SetPoint1(0, 50, 0);
            lineSource.SetPoint2(0, -50, 0);
            vtkPolyDataMapper lineMapper = vtkPolyDataMapper.New();
            lineMapper.SetInputConnection(lineSource.GetOutputPort());
            SideScaleActor.SetMapper(lineMapper);
            SideScaleActor.GetProperty().SetLineWidth(3);
        }



        public void SetPosition_sidescale(double x, double y)
        {
            SideScaleActor.SetPosition(x,y, pointHeight);
        }
     
        private void InitText()
        {
            textActor_sidescale = vtkActor.New();
            labelTextsideruler = vtkVectorText.New();
            labelTextsideruler.SetText("10mm");

            textMapper = vtkPolyDataMapper.New();
            textMapper.SetInputConnection(labelTextsideruler.GetOutputPort());
            textActor_sidescale.SetMapper(textMapper);
            textActor_sidescale.SetScale(6);
        }

        private void InitScale()
        {


            SideScaleLineList = new List<vtkLineSource>();
            SideScaleLineActorList = new List<vtkActor>();
            SideScaleLineMapperList = new List<vtkPolyDataMapper>();

            for (int i = 0; i < 100/Span_sub+1; i++)
            {
                SideScaleLineActorList.Add(new vtkActor());
                // Ticks start hidden; only SetSideScaleVisiable(1) shows them.
                SideScaleLineActorList.ElementAt(i).SetVisibility(0);
                SideScaleLineList.Add(new vtkLineSource());
                SideScaleLineMapperList.Add(new vtkPolyDataMapper());
                SideScaleLineMapperList.ElementAt(i).SetInputConnection(SideScaleLineList.ElementAt(i).GetOutputPort());
                SideScaleLineActorList.ElementAt(i).SetMapper(SideScaleLineMapperList.ElementAt(i));
                SideScaleLineActorList.ElementAt(i).GetProperty().SetLineWidth(2);
            }
           

        }

        public void SetScalePoints(double x, double y, int flag)
        {
            // Replaces any earlier tick points. Tick i runs from (x, y + 10i) to (x - 10, y +
            // 10i), so ticks point left and cover y to y + 100; with y = 50 they sit at 50, 60,
            // ..., 150.
            SideScalePointsList.Clear();
            for (int i = 0; i < 11; i++)
            {
                vtkPoints tpoints = vtkPoints.New();
                tpoints.SetNumberOfPoints(2);
                tpoints.SetPoint(0, x, y + i * Span_sub, pointHeight);
                tpoints.SetPoint(1, x - 10, y + i * Span_sub, pointHeight);
                SideScalePointsList.Add(tpoints);
            }
        }


        public void DrawScale(int flag)
        {

            // SetScalePoints must have filled all eleven entries first, since each is read by
            // index.
            for(int i = 0; i < 11; i++)
            {
                SideScaleLineList.ElementAt(i).SetPoint1(SideScalePointsList.ElementAt(i).GetPoint(0)[0], SideScalePointsList.ElementAt(i).GetPoint(0)[1], SideScalePointsList.ElementAt(i).GetPoint(0)[2]);
                SideScaleLineList.ElementAt(i).SetPoint2(SideScalePointsList.ElementAt(i).GetPoint(1)[0], SideScalePointsList.ElementAt(i).GetPoint(1)[1], SideScalePointsList.ElementAt(i).GetPoint(1)[2]);
                SideScaleLineList.ElementAt(i).Update();

            }
            // The label sits left of the bottom tick by the label's bounding-box length and 8
            // units below it, beside the ruler's lower end.
            textActor_sidescale.SetPosition(SideScalePointsList.ElementAt(0).GetPoint(0)[0] - textActor_sidescale.GetLength(), SideScalePointsList.ElementAt(0).GetPoint(0)[1] - 8, SideScalePointsList.ElementAt(0).GetPoint(0)[2]);


        }
        public vtkActor GetActor_sidescale()
        {
            return SideScaleActor;
        }

        public vtkActor GetSideSubLine(int index)
        {
            return SideScaleLineActorList.ElementAt(index);
        }
        public vtkActor GetTextActor_sidescale()
        {
            return textActor_sidescale;
        }

        public void SetSideScaleVisiable(int b)
        {
            // Only 1 shows the parts; any other value hides them.
            if(b == 1)
            {
                SideScaleActor.SetVisibility(1);
                foreach(vtkActor actor in SideScaleLineActorList)
                {
                    actor.SetVisibility(1);
                }

                textActor_sidescale.SetVisibility(1);
            }
            else
            {
                SideScaleActor.SetVisibility(0);
                foreach (vtkActor actor in SideScaleLineActorList)
                {
                    actor.SetVisibility(0);
                }
                textActor_sidescale.SetVisibility(0);
            }
        }
    }
}
