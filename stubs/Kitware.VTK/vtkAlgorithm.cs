// Stand-in for Kitware's ActiViz .NET wrapper of VTK (a renderer, not rebuilt here): the pipeline
// base. An algorithm keeps its inputs (data or upstream ports); Update() brings the upstream
// algorithms up to date and then runs Execute(), which fills the output.
using System.Collections.Generic;

namespace Kitware.VTK
{
    public class vtkAlgorithmOutput : vtkObject
    {
        internal vtkAlgorithmOutput(vtkAlgorithm producer)
        {
            Producer = producer;
        }

        internal vtkAlgorithm Producer { get; }

        public vtkAlgorithm GetProducer()
        {
            return Producer;
        }
    }

    public class vtkAlgorithm : vtkObject
    {
        private readonly List<object> inputs = new List<object>();
        private vtkAlgorithmOutput outputPort;

        public virtual void SetInputData(vtkDataObject data)
        {
            inputs.Clear();
            inputs.Add(data);
            Modified();
        }

        public virtual void AddInputData(vtkDataObject data)
        {
            inputs.Add(data);
            Modified();
        }

        public virtual void SetInputConnection(vtkAlgorithmOutput port)
        {
            inputs.Clear();
            inputs.Add(port);
            Modified();
        }

        public virtual void AddInputConnection(vtkAlgorithmOutput port)
        {
            inputs.Add(port);
            Modified();
        }

        public virtual void RemoveAllInputs()
        {
            inputs.Clear();
            Modified();
        }

        public vtkAlgorithmOutput GetOutputPort()
        {
            return outputPort ?? (outputPort = new vtkAlgorithmOutput(this));
        }

        /// <summary>The output data object; Update fills it.</summary>
        public virtual vtkDataObject GetOutputDataObject(int port)
        {
            return null;
        }

        public virtual void Update()
        {
            Execute();
        }

        /// <summary>Computes the output from the (updated) inputs.</summary>
        protected virtual void Execute()
        {
        }

        protected int InputCount
        {
            get { return inputs.Count; }
        }

        /// <summary>Input i as data: a port is first brought up to date through its producer.</summary>
        protected vtkDataObject GetInputDataObject(int i)
        {
            if (i >= inputs.Count)
                return null;
            if (inputs[i] is vtkAlgorithmOutput port)
            {
                port.Producer.Update();
                return port.Producer.GetOutputDataObject(0);
            }
            return inputs[i] as vtkDataObject;
        }
    }

    /// <summary>Base of image and poly data.</summary>
    public class vtkDataObject : vtkObject
    {
    }

    /// <summary>Data with points in space; GetBounds gives xmin, xmax, ymin, ymax, zmin, zmax.</summary>
    public abstract class vtkDataSet : vtkDataObject
    {
        public abstract double[] GetBounds();
    }
}
