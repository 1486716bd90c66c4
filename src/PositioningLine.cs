/*
 * Holds a renderer, an actor and a list of line actors; the constructor only creates the empty
 * list.
 */
using System.Collections.Generic;
using Kitware.VTK;

namespace Melvevan.WS.Renderer
{
     class PositioningLine
     {
        private vtkRenderer imageRenderer;
        private vtkActor positionActor;
        List<LineActor> lineList;
        

        public PositioningLine()
        {
            lineList = new List<LineActor>();
        }
    }
}
