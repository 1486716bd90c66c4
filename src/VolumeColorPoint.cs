/*
 * Holds one colour control point, a scalar value with red, green and blue components, each written
 * by its own setter and read by its getter; the setters take ref parameters but only copy the
 * value in.
 */
namespace Melvevan.WS.Renderer
{
  class VolumeColorPoint
  {
    private double m_value;
    private double m_red;
    private double m_green;
    private double m_blue;

    public double GetValue()
    {
      return m_value;
    }

    public double GetRed()
    {
      return m_red;
    }

    public double GetGreen()
    {
      return m_green;
    }

    public double GetBlue()
    {
      return m_blue;
    }

    public void SetValue(ref double t_value)
    {
      m_value = t_value;
    }

    public void SetRed(ref double t_red)
    {
      m_red = t_red;
    }

    public void SetGreen(ref double t_green)
    {
      m_green = t_green;
    }

    public void SetBlue(ref double t_blue)
    {
      m_blue = t_blue;
    }
  }
}
