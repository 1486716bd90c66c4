namespace Melvevan.WS.Service
{
    /// <summary>
    /// A volume colour and opacity table with the lighting used with it. Each ColorList row is
    /// value, red, green, blue and each OpacityList row is value, alpha.
    /// </summary>
    public class VrtLutVtk
    {
        public double[][] ColorList { get; set; }
        public double[][] OpacityList { get; set; }
        public double Ambient { get; set; }
        public double Diffuse { get; set; }
        public double Specular { get; set; }
        public double SpecularPower { get; set; }
        public bool Shade { get; set; }

        public int ColorCount
        {
            get { return ColorList.Length; }
        }

        public int OpacityCount
        {
            get { return OpacityList.Length; }
        }

        /// <summary>
        /// Maximum intensity projection of CT values: the grey ramp of VolumeTransferPoint preset 9,
        /// dark grey at -1024 up to white from 322.
        /// </summary>
        public static readonly VrtLutVtk Mip = new VrtLutVtk
        {
            ColorList = new double[][]
            {
                new double[] { -1024, 0.2, 0.2, 0.2 },
                new double[] { -24, 0.65, 0.65, 0.65 },
                new double[] { 71, 0.75, 0.75, 0.75 },
                new double[] { 210, 0.8, 0.8, 0.8 },
                new double[] { 322, 1.0, 1.0, 1.0 },
                new double[] { 603, 1.0, 1.0, 1.0 },
                new double[] { 1222, 1.0, 1.0, 1.0 },
                new double[] { 3071, 1.0, 1.0, 1.0 },
            },
            OpacityList = new double[][]
            {
                new double[] { -1024, 0.0 },
                new double[] { -50, 0.1 },
                new double[] { 71, 0.2 },
                new double[] { 322, 0.28235294117647058824 },
                new double[] { 603, 0.627450980392156854 },
                new double[] { 1222, 0.611764705882352922 },
                new double[] { 3071, 0.560784313725490118 },
            },
            Ambient = 0.1,
            Diffuse = 0.7,
            Specular = 1.0,
            SpecularPower = 64,
            Shade = true,
        };

        /// <summary>
        /// Maximum intensity projection of PET values: the ramp of VolumeTransferPoint preset 11
        /// over the unsigned 16-bit range, white and opaque at 0 down to black and transparent at
        /// 65535.
        /// </summary>
        public static readonly VrtLutVtk MipPT = new VrtLutVtk
        {
            ColorList = new double[][]
            {
                new double[] { 0, 1.0, 1.0, 1.0 },
                new double[] { 65535, 0.0, 0.0, 0.0 },
            },
            OpacityList = new double[][]
            {
                new double[] { 0, 1 },
                new double[] { 65535, 0 },
            },
            Ambient = 0.1,
            Diffuse = 0.7,
            Specular = 1.0,
            SpecularPower = 64,
            Shade = true,
        };
    }
}
