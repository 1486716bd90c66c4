/*
 * Builds a volume's color and opacity transfer functions from lists of control points and carries
 * the window, level and lighting values that go with them. SetTransferMode loads points and
 * lighting either from a numbered preset through VolumeTransferPoint or from a lookup table,
 * placing each point at its stored scalar value. UpdateWindowLevel adds deltas to window and
 * level, then rebuilds both functions with each point moved to level + window × value / 1000. The
 * two VTK function objects are created once and cleared and refilled in place, so callers holding
 * them keep the same objects across rebuilds.
 */
using Kitware.VTK;
using System;
using System.Collections.Generic;
using System.Linq;
using Melvevan.WS.Service;

namespace Melvevan.WS.Renderer
{
    public class VolumeTransferFunction
    {
        #region Volume Setting

        /// <summary>
        /// At window 1000 and level 0, the window/level mapping leaves each point at its stored
        /// value, because the scale factor is window / 1000.
        /// </summary>
        double m_Window = 1000;
        double m_Level = 0;
        double m_Ambient = 0.1;
        double m_Diffuse = 0.9;
        double m_Specular = 1.0;
        double m_SpecularPower = 64;
        Boolean m_Shade = true;

        List<VolumeColorPoint> m_Colors;

        List<VolumeOpacity> m_Opacities;

        vtkColorTransferFunction m_ColorFunction;

        vtkPiecewiseFunction m_OpacityFunction;

        #endregion

        #region VolumeTransferPoints
        /// <summary>
        /// Source of preset point lists and lighting; the constructor and the int overload of
        /// SetTransferMode take their lists from it.
        /// </summary>
        VolumeTransferPoint m_TransferPoints;
        #endregion

        public VolumeTransferFunction()
        {
            m_TransferPoints = new VolumeTransferPoint();
            m_Colors = this.m_TransferPoints.GetColorPoints();
            m_Opacities = this.m_TransferPoints.GetOpacityPoints();
            m_ColorFunction = vtkColorTransferFunction.New();
            m_OpacityFunction = vtkPiecewiseFunction.New();
        }

        public double GetWindow()
        {
            return this.m_Window;
        }

        public double GetLevel()
        {
            return this.m_Level;
        }

        public double GetAmbient()
        {
            return this.m_Ambient;
        }

        public double GetDiffuse()
        {
            return this.m_Diffuse;
        }

        public double GetSpecular()
        {
            return this.m_Specular;
        }

        public double GetSpecularPower()
        {
            return this.m_SpecularPower;
        }

        public Boolean GetHasShade()
        {
            return this.m_Shade;
        }

        public vtkColorTransferFunction GetColorFunction()
        {
            return this.m_ColorFunction;
        }

        public vtkPiecewiseFunction GetOpacityFunction()
        {
            return this.m_OpacityFunction;
        }

        public void SetWindow(double t_window)
        {
            this.m_Window = t_window;
        }

        public void SetLevel(double t_level)
        {
            this.m_Level = t_level;
        }

        public void SetAmbient(double t_ambient)
        {
            this.m_Ambient = t_ambient;
        }

        public void SetDiffuse(double t_diffuse)
        {
            this.m_Diffuse = t_diffuse;
        }

        public void SetSpecular(double t_specular)
        {
            this.m_Specular = t_specular;
        }

        public void SetSpecularPower(double t_specularPower)
        {
            this.m_SpecularPower = t_specularPower;
        }

        public void SetHasShade(Boolean t_shade)
        {
            this.m_Shade = t_shade;
        }

        // +-----------------------+
        // | Public Transfer       |
        // +-----------------------+

        public void UpdateWindowLevel(double t_window, double t_level)
        {
            // Deltas accumulate. Example: from window 1000 and level 0, deltas (10, -5) give
            // window 1010 and level -5. A point stored at 300 then lands at -5 + 1010 × 300 / 1000
            // = 298.
            this.m_Window += t_window;
            this.m_Level += t_level;
            if (this.m_ColorFunction != null)
            {
                // Clearing first makes the rebuilt points replace the old ones instead of adding
                // to them.
                this.m_ColorFunction.RemoveAllPoints();
                for (int colorCount = m_Colors.Count, j = 0; j < colorCount; j++)
                {
                    VolumeColorPoint color = this.m_Colors.ElementAt(j);
                    this.m_ColorFunction.AddRGBPoint(this.m_Level + this.m_Window * color.GetValue() / 1000.0, color.GetRed(), color.GetGreen(), color.GetBlue());
                }
            }
            if (this.m_OpacityFunction != null)
            {
                this.m_OpacityFunction.RemoveAllPoints();
                int opacityCount = this.m_Opacities.Count();
                for (int k = 0; k < opacityCount; k++)
                {
                    VolumeOpacity opacity = this.m_Opacities.ElementAt(k);
                    this.m_OpacityFunction.AddPoint(this.m_Level + this.m_Window * opacity.GetValue() / 1000.0, opacity.GetAlpha());
                }
            }
        }

        /// <summary>
        /// Points are placed at their raw values with no window/level scaling. Window and level are
        /// left as they were, so the next UpdateWindowLevel call applies them to the new preset.
        /// </summary>
        public void SetTransferMode(int v)
        {
            this.m_ColorFunction.RemoveAllPoints();
            this.m_OpacityFunction.RemoveAllPoints();

            // The preset has to be chosen first so that the lists fetched next belong to it.
            this.m_TransferPoints.SetVolumeProperty(v);

            this.m_Colors = this.m_TransferPoints.GetColorPoints();
            this.m_Opacities = this.m_TransferPoints.GetOpacityPoints();

            int colorCount = this.m_Colors.Count();
            for (int i = 0; i < colorCount; i++)
            {
                VolumeColorPoint color = this.m_Colors.ElementAt(i);
                this.m_ColorFunction.AddRGBPoint(color.GetValue(), color.GetRed(), color.GetGreen(), color.GetBlue());
            }

            int opacityCount = this.m_Opacities.Count();
            for (int j = 0; j < opacityCount; j++)
            {
                VolumeOpacity opacity = this.m_Opacities.ElementAt(j);
                this.m_OpacityFunction.AddPoint(opacity.GetValue(), opacity.GetAlpha());
            }

            this.m_Ambient = this.m_TransferPoints.GetAmbient();
            this.m_Specular = this.m_TransferPoints.GetSpecular();
            this.m_SpecularPower = this.m_TransferPoints.GetSpcularPower();
            this.m_Shade = this.m_TransferPoints.GetShader();
            this.m_Diffuse = this.m_TransferPoints.GetDiffuse();
        }

        /// <summary>
        /// Empties the current point lists and refills them from the lookup table. Each color row
        /// is value, red, green, blue, and each opacity row is value, alpha. Lighting values also
        /// come from the table. Points go in unscaled, as in the preset overload.
        /// </summary>
        public void SetTransferMode(VrtLutVtk lut)
        {
            this.m_ColorFunction.RemoveAllPoints();
            this.m_Colors.Clear();
            for(int i=0;i<lut.ColorCount;i++)
            {
                VolumeColorPoint color = new VolumeColorPoint();
                color.SetValue(ref lut.ColorList[i][0]);
                color.SetRed(ref lut.ColorList[i][1]);
                color.SetGreen(ref lut.ColorList[i][2]);
                color.SetBlue(ref lut.ColorList[i][3]);
                this.m_Colors.Add(color);
                this.m_ColorFunction.AddRGBPoint(color.GetValue(), color.GetRed(), color.GetGreen(), color.GetBlue());
            }

            this.m_OpacityFunction.RemoveAllPoints();
            this.m_Opacities.Clear();
            for (int i = 0; i < lut.OpacityCount; i++)
            {
                VolumeOpacity opacity = new VolumeOpacity();
                opacity.SetValue(ref lut.OpacityList[i][0]);
                opacity.SetAlpha(ref lut.OpacityList[i][1]);
                this.m_Opacities.Add(opacity);
                this.m_OpacityFunction.AddPoint(opacity.GetValue(), opacity.GetAlpha());
            }

            this.m_Ambient = lut.Ambient;
            this.m_Specular = lut.Specular;
            this.m_SpecularPower = lut.SpecularPower;
            this.m_Shade = lut.Shade; 
            this.m_Diffuse = lut.Diffuse;
        }

        /// <summary>
        /// Takes the width and center directly as window and level, replacing them rather than
        /// adding to them, and sets fixed lighting; the transfer functions are not rebuilt here.
        /// </summary>
        private void SetMaximumIntensityProjectionFunction(int t_windowCenter, int t_windowWidth)
        {
            this.m_Ambient = 0.1;
            this.m_Diffuse = 0.7;
            this.m_Specular = 1;
            this.m_SpecularPower = 64;
            this.m_Window = t_windowWidth;
            this.m_Level = t_windowCenter;
            this.m_Shade = true;
        }
    }
}
