/*
 * Holds one opacity control point, a scalar value and its alpha; the setters take ref parameters
 * but only copy the value into the field.
 */
namespace Melvevan.WS.Renderer
{
    class VolumeOpacity
    {
        private double m_Value;
        private double m_Alpha;
        public double GetValue()
        {
            return this.m_Value;
        }
        public double GetAlpha()
        {
            return this.m_Alpha;
        }

        public void SetValue(ref double t_value)
        {
            this.m_Value = t_value;
        }

        public void SetAlpha(ref double t_alpha)
        {
            this.m_Alpha = t_alpha;
        }
    }
}
