/*
 * Holds a set of numbered rendering presets for a volume: each preset is a table of
 * scalar-to-color points, a table of scalar-to-opacity points and five lighting values.
 * SetVolumeProperty picks a preset by number, clears both tables and refills them through
 * AddColorPoint and AddOpacityPoint, then sets the lighting fields. Callers read the result
 * through the Get methods after that call. The table getters hand out the class's own lists, so a
 * later SetVolumeProperty empties and refills lists the caller already holds.
 */
using System.Collections.Generic;

namespace Melvevan.WS.Renderer
{
    class VolumeTransferPoint
    {
        /// <summary>
        /// Both tables keep the order in which points were added, and every preset adds its points
        /// in non-decreasing scalar value.
        /// </summary>
        private List<VolumeColorPoint> m_ColorPoints;
        private List<VolumeOpacity> m_OpacityPoints;

        /// <summary>
        /// The constructor does not set the lighting values, so until a recognized preset runs they
        /// hold the language defaults 0.0 and false.
        /// </summary>
        double m_Ambient;
        double m_Diffuse;
        double m_Specular;
        double m_SpecularPower;
        bool m_Shade;

        /// <summary>
        /// Only the two lists are created here; they start empty, so the getters return empty lists
        /// before any preset is chosen.
        /// </summary>
        public VolumeTransferPoint()
        {
            m_ColorPoints = new List<VolumeColorPoint>();
            m_OpacityPoints = new List<VolumeOpacity>();
        }

        /// <summary>
        /// The lighting getters return whatever the last recognized preset stored; an unrecognized
        /// preset number leaves them unchanged.
        /// </summary>
        public double GetAmbient()
        {
            return m_Ambient;
        }

        public double GetDiffuse()
        {
            return m_Diffuse;
        }

        public double GetSpecular()
        {
            return m_Specular;
        }

        public double GetSpcularPower()
        {
            return m_SpecularPower;
        }

        public bool GetShader()
        {
            return m_Shade;
        }

        /// <summary>
        /// v selects the preset; the recognized values are 0 through 11, and listing case 10 before
        /// case 1 in the switch has no effect on which table is built.
        /// </summary>
        public void SetVolumeProperty(int v)
        {
            // Clearing first makes each call replace the tables rather than append to them;
            // without it, calling twice with 0 would leave 18 color points, each value appearing
            // twice.
            m_ColorPoints.Clear();
            m_OpacityPoints.Clear();

            switch (v)
            {
                // Preset 0 holds one color (1.0, 0.569, 0.204) from -1024 to -24, passes through
                // dark reds at 0 and 71, and reaches white (1, 1, 1) at 500; its last three color
                // points are all white.
                case 0:
                    AddColorPoint(-1024, 1.0, 0.5686274509803921, 0.2039215686274510);
                    AddColorPoint(-24, 1.0, 0.5686274509803921, 0.2039215686274510);
                    AddColorPoint(0, 0.69, 0.10, 0.03);
                    AddColorPoint(71, 0.69, 0.06, 0.06);
                    AddColorPoint(174, 0.854, 0.76, 0.50);
                    AddColorPoint(300.8, 0.954, 0.86, 0.74);
                    AddColorPoint(500, 1.0, 1.0, 1.0);
                    AddColorPoint(1558.885, 1.0, 1.0, 1.0);
                    AddColorPoint(3090, 1.0, 1.0, 1.0);

                    // Opacity stays 0.0 up to -24, then climbs steeply: 0.01 at 71, 0.3 at 112.99,
                    // 0.5 at 117.48, 0.9 at 174.73, and 1.0 from 300.8 upward.
                    AddOpacityPoint(-1024, 0.0);
                    AddOpacityPoint(-24, 0.0);
                    AddOpacityPoint(71, 0.01);
                    AddOpacityPoint(112.99, 0.3);
                    AddOpacityPoint(117.48, 0.5);
                    AddOpacityPoint(174.73, 0.9);
                    AddOpacityPoint(300.8, 1.0);
                    AddOpacityPoint(1558.885, 1.0);
                    AddOpacityPoint(3090, 1.0);

                    // This is the only preset with ambient 0.06, diffuse 0.84, specular 0.1 and
                    // specular power 128; every other recognized preset uses diffuse 0.7, specular
                    // 1.0 and power 64.
                    m_Ambient = 0.06;
                    m_Diffuse = 0.84;
                    m_Specular = 0.1;
                    m_SpecularPower = 128;
                    m_Shade = true;
                    break;
                // Preset 10 keeps the single color (1.0, 0.569, 0.204) from -1024 to 322, turns
                // toward yellow at 603 and reaches white at 1222. Its opacity is zero up to 71,
                // peaks at about 0.627 at 603, then falls slightly to about 0.561 at 3071.
                case 10:
                    AddColorPoint(-1024, 1.0, 0.5686274509803921, 0.2039215686274510);
                    AddColorPoint(-24, 1.0, 0.5686274509803921, 0.2039215686274510);
                    AddColorPoint(71, 1.0, 0.5686274509803921, 0.2039215686274510);
                    AddColorPoint(322, 1.0, 0.5686274509803921, 0.2039215686274510);
                    AddColorPoint(603, 1.0, 0.9764705882352941, 0.4078431372549020);
                    AddColorPoint(1222, 1.0, 1.0, 1.0);
                    AddColorPoint(3071, 1.0, 1.0, 1.0);

                    AddOpacityPoint(-1024, 0.0);
                    AddOpacityPoint(-24, 0.0);
                    AddOpacityPoint(71, 0.0);
                    AddOpacityPoint(322, 0.28235294117647058824);
                    AddOpacityPoint(603, 0.627450980392156854);
                    AddOpacityPoint(1222, 0.611764705882352922);
                    AddOpacityPoint(3071, 0.560784313725490118);

                    m_Ambient = 0.1;
                    m_Diffuse = 0.7;
                    m_Specular = 1.0;
                    m_SpecularPower = 64;
                    m_Shade = true;

                    break;
                // Preset 1 is reddish up to 113 and white from 310. Its opacity is zero through 81
                // and rises to 1.0 at 878, staying opaque to 3071.
                case 1:
                    AddColorPoint(-1024, 1.0, 0.1372549019607843, 0.1725490196078431);
                    AddColorPoint(50, 1.0, 0.1372549019607843, 0.1725490196078431);
                    AddColorPoint(113, 1.0, 0.1725490196078431, 0.1725490196078431);
                    AddColorPoint(310, 1.0, 1.0, 1.0);
                    AddColorPoint(601, 1.0, 1.0, 1.0);
                    AddColorPoint(878, 1.0, 1.0, 1.0);
                    AddColorPoint(3071, 1.0, 1.0, 1.0);


                    AddOpacityPoint(-1024, 0);
                    AddOpacityPoint(50, 0.0);
                    AddOpacityPoint(81, 0.0);
                    AddOpacityPoint(113, 0.1647058823529412);
                    AddOpacityPoint(310, 0.443137254901960784);
                    AddOpacityPoint(601, 0.886274509803921568);
                    AddOpacityPoint(878, 1.0);
                    AddOpacityPoint(3071, 1.0);

                    m_Ambient = 0.1;
                    m_Diffuse = 0.7;
                    m_Specular = 1.0;
                    m_SpecularPower = 64;
                    m_Shade = true;

                    break;
                // Preset 2 gives zero opacity up to -85, then about 0.145 at -35. It peaks at
                // about 0.855 at 427 and drops to about 0.518 at the last point, 3071.
                case 2:
                    AddColorPoint(-1024, 0.5764705882352941, 0.1725490196078431, 0.1254901960784314);
                    AddColorPoint(-85, 0.5764705882352941, 0.1725490196078431, 0.1254901960784314);
                    AddColorPoint(-35, 0.5764705882352941, 0.1725490196078431, 0.1254901960784314);
                    AddColorPoint(155, 1.0, 0.81960784313725488, 0.4196078431372549);
                    AddColorPoint(427, 1.0, 1.0, 1.0);
                    AddColorPoint(3071, 1.0, 1.0, 1.0);


                    AddOpacityPoint(-1024, 0.0);
                    AddOpacityPoint(-85, 0.0);
                    AddOpacityPoint(-35, 0.145098039215686304);
                    AddOpacityPoint(155, 0.478431372549019551);
                    AddOpacityPoint(427, 0.854901960784313697);
                    AddOpacityPoint(3071, 0.517647058823529493);

                    m_Ambient = 0.1;
                    m_Diffuse = 0.7;
                    m_Specular = 1.0;
                    m_SpecularPower = 64;
                    m_Shade = true;

                    break;
                // Presets 3 and 4 use one color at all four points, so only opacity varies. It
                // rises from 0.0 to a peak and returns to 0.0 at the last point, giving a single
                // hump; here the peak is about 0.470 at -382.66.
                case 3:
                    AddColorPoint(-643.7810668945312, 0.00000, 0.60537117719650269, 0.70577555894851685);
                    AddColorPoint(-584.6588745117188, 0.00000, 0.60537117719650269, 0.70577555894851685);
                    AddColorPoint(-382.65924072265625, 0.00000, 0.60537117719650269, 0.70577555894851685);
                    AddColorPoint(-235.1552734375, 0.00000, 0.60537117719650269, 0.70577555894851685);

                    AddOpacityPoint(-643.7810668945312, 0.00000);
                    AddOpacityPoint(-584.6588745117188, 0.26931655406951904);
                    AddOpacityPoint(-382.65924072265625, 0.46969130635261536);
                    AddOpacityPoint(-235.1552734375, 0.00000);

                    m_Ambient = 0.4;
                    m_Diffuse = 0.7;
                    m_Specular = 1.0;
                    m_SpecularPower = 64;
                    m_Shade = true;

                    break;
                // Each scalar value here is the matching value of preset 3 minus about 98.33 (for
                // example -643.78 - 98.33 = -742.11). The opacity peak is also lower, about 0.250.
                case 4:
                    AddColorPoint(-742.113037109375, 0.00000, 0.60537117719650269, 0.70577555894851685);
                    AddColorPoint(-682.990966796875, 0.00000, 0.60537117719650269, 0.70577555894851685);
                    AddColorPoint(-480.99169921875, 0.00000, 0.60537117719650269, 0.70577555894851685);
                    AddColorPoint(-333.4875793457031, 0.00000, 0.60537117719650269, 0.70577555894851685);

                    AddOpacityPoint(-742.113037109375, 0.00000);
                    AddOpacityPoint(-682.990966796875, 0.049316491931676865);
                    AddOpacityPoint(-480.99169921875, 0.24969108402729034);
                    AddOpacityPoint(-333.4875793457031, 0.00000);

                    m_Ambient = 0.4;
                    m_Diffuse = 0.7;
                    m_Specular = 1.0;
                    m_SpecularPower = 64;
                    m_Shade = true;

                    break;
                // Preset 5 has the same first nonzero and last opacities as preset 2 (about 0.145
                // and 0.518), but the rise begins after 236 instead of after -85, with a middle
                // peak of about 0.725 at 769.
                case 5:
                    AddColorPoint(-1024, 1.0, 0.2980392156862745, 0.2156862745098039);
                    AddColorPoint(236, 1.0, 0.2980392156862745, 0.2156862745098039);
                    AddColorPoint(287, 1.0, 0.2980392156862745, 0.2156862745098039);
                    AddColorPoint(535, 1.0, 0.81960784313725488, 0.4196078431372549);
                    AddColorPoint(769, 1.0, 1.0, 1.0);
                    AddColorPoint(3071, 1.0, 1.0, 1.0);


                    AddOpacityPoint(-1024, 0.0);
                    AddOpacityPoint(236, 0.0);
                    AddOpacityPoint(287, 0.145098039215686304);
                    AddOpacityPoint(535, 0.3725490196078431);
                    AddOpacityPoint(769, 0.725490196078431348);
                    AddOpacityPoint(3071, 0.517647058823529493);

                    m_Ambient = 0.1;
                    m_Diffuse = 0.7;
                    m_Specular = 1.0;
                    m_SpecularPower = 64;
                    m_Shade = true;

                    break;

                // Preset 6 has two separate bands. The low band runs from -713.84 to -544.65 in
                // one green color with opacity up to 0.29. Opacity then returns to 0.0 at 72.29,
                // and the high band above it holds opacity at about 0.334 from 164.57 on.
                case 6:
                    AddColorPoint(-713.843994140625, 0.000000, 0.42801555991172791, 0.00000);
                    AddColorPoint(-653.980712890625, 0.000000, 0.42801555991172791, 0.00000);
                    AddColorPoint(-640.249267578125, 0.000000, 0.42801555991172791, 0.00000);
                    AddColorPoint(-590.3348388671875, 0.000000, 0.42801555991172791, 0.00000);
                    AddColorPoint(-544.6475830078125, 0.000000, 0.42801555991172791, 0.00000);
                    AddColorPoint(72.29489135742188, 0.000000, 0.000000, 0.00000);
                    AddColorPoint(164.57276916503906, 1.000000, 0.000000, 0.00000);
                    AddColorPoint(262.6788330078125, 1.000000, 0.000000, 0.00000);
                    // Yellow replaces the red at 262.68, giving the black-red-yellow-white ramp.
                    AddColorPoint(262.6788330078125, 1.000000, 0.99920654296875, 0.00000);
                    AddColorPoint(333.1015319824219, 1.000000, 1.000000, 1.00000);

                    AddOpacityPoint(-713.843994140625, 0.00000);
                    AddOpacityPoint(-653.980712890625, 0.2089998424053192);
                    AddOpacityPoint(-640.249267578125, 0.28999966382980347);
                    AddOpacityPoint(-590.3348388671875, 0.2089998424053192);
                    AddOpacityPoint(-544.6475830078125, 0.2089998424053192);
                    AddOpacityPoint(72.29489135742188, 0.00000);
                    AddOpacityPoint(164.57276916503906, 0.33399978280067444);
                    AddOpacityPoint(262.6788330078125, 0.33399978280067444);
                    AddOpacityPoint(333.1015319824219, 0.33399978280067444);

                    m_Ambient = 0.4;
                    m_Diffuse = 0.7;
                    m_Specular = 1.0;
                    m_SpecularPower = 64;
                    m_Shade = true;

                    break;
                // Preset 7 reuses preset 6's low-band opacity points with a cyan-like color. Its
                // high band runs black at 66.73, red at 84.34, yellow at 366.83 and white at
                // 1585.43, with opacity held at about 0.334 from 84.34.
                case 7:
                    AddColorPoint(-713.843994140625, 0.07197680324316025, 0.99420160055160522, 1.000000);
                    AddColorPoint(-653.980712890625, 0.07197680324316025, 0.99420160055160522, 1.000000);
                    AddColorPoint(-640.249267578125, 0.07197680324316025, 0.99420160055160522, 1.000000);
                    AddColorPoint(-590.3348388671875, 0.07197680324316025, 0.99420160055160522, 1.000000);
                    AddColorPoint(-544.6475830078125, 0.07197680324316025, 0.99420160055160522, 1.000000);
                    AddColorPoint(66.7259521484375, 0.000000, 0.000000, 0.000000);
                    AddColorPoint(84.34326171875, 1.000000, 0.000000, 0.000000);
                    AddColorPoint(366.8341064453125, 1.000000, 0.99920654296875, 0.000000);
                    AddColorPoint(1585.4342041015625, 1.000000, 1.000000, 1.000000);

                    AddOpacityPoint(-713.843994140625, 0.00000);
                    AddOpacityPoint(-653.980712890625, 0.2089998424053192);
                    AddOpacityPoint(-640.249267578125, 0.28999966382980347);
                    AddOpacityPoint(-590.3348388671875, 0.2089998424053192);
                    AddOpacityPoint(-544.6475830078125, 0.2089998424053192);
                    AddOpacityPoint(66.7259521484375, 0.00000);
                    AddOpacityPoint(84.34326171875, 0.33399978280067444);
                    AddOpacityPoint(366.8341064453125, 0.33399978280067444);
                    AddOpacityPoint(1585.4342041015625, 0.33399978280067444);

                    m_Ambient = 0.4;
                    m_Diffuse = 0.7;
                    m_Specular = 1.0;
                    m_SpecularPower = 64;
                    m_Shade = true;

                    break;

                // Preset 8 repeats a black, red, yellow, white color ramp twice, once ending at
                // -237.66 and once starting at -75.41. Opacity is 0.0 at the black point that
                // begins each ramp, which separates the two bands.
                case 8:
                    AddColorPoint(-643.7810668945312, 0.000000, 0.000000, 0.000000);
                    AddColorPoint(-584.6588745117188, 1.000000, 0.000000, 0.000000);
                    AddColorPoint(-382.65924072265625, 1.000000, 0.99920654296875, 0.000000);
                    AddColorPoint(-237.65838623046875, 1.000000, 1.000000, 1.000000);
                    AddColorPoint(-75.40606689453125, 0.000000, 0.000000, 0.000000);
                    AddColorPoint(114.5941162109375, 1.000000, 0.000000, 0.000000);
                    AddColorPoint(316.5936279296875, 1.000000, 0.99920654296875, 0.000000);
                    AddColorPoint(461.59375, 1.000000, 1.000000, 1.000000);

                    AddOpacityPoint(-643.7810668945312, 0.00000);
                    AddOpacityPoint(-584.6588745117188, 0.26931655406951904);
                    AddOpacityPoint(-382.65924072265625, 0.46969130635261536);
                    AddOpacityPoint(-237.65838623046875, 0.5189999341964722);
                    AddOpacityPoint(-75.40606689453125, 0.00000);
                    AddOpacityPoint(114.5941162109375, 0.27931660413742065);
                    AddOpacityPoint(316.5936279296875, 0.2889999449253082);
                    AddOpacityPoint(461.59375, 0.2889999449253082);

                    m_Ambient = 0.4;
                    m_Diffuse = 0.7;
                    m_Specular = 1.0;
                    m_SpecularPower = 64;
                    m_Shade = true;

                    break;
                // Preset 9 is a grey ramp from 0.2 at -1024 to white at 322. Its opacity starts
                // rising earlier than in preset 10 (0.1 at -50, 0.2 at 71), and from 322 upward it
                // uses the same four opacity points as preset 10.
                case 9:
                    AddColorPoint(-1024, 0.2, 0.2, 0.2);
                    AddColorPoint(-24, 0.65, 0.65, 0.65);
                    AddColorPoint(71, 0.75, 0.75, 0.75);
                    AddColorPoint(210, 0.8, 0.8, 0.8);
                    AddColorPoint(322, 1.0, 1.0, 1.0);
                    AddColorPoint(603, 1.0, 1.0, 1.0);
                    AddColorPoint(1222, 1.0, 1.0, 1.0);
                    AddColorPoint(3071, 1.0, 1.0, 1.0);

                    AddOpacityPoint(-1024, 0.0);
                    AddOpacityPoint(-50, 0.1);
                    AddOpacityPoint(71, 0.2);
                    AddOpacityPoint(322, 0.28235294117647058824);
                    AddOpacityPoint(603, 0.627450980392156854);
                    AddOpacityPoint(1222, 0.611764705882352922);
                    AddOpacityPoint(3071, 0.560784313725490118);

                    m_Ambient = 0.1;
                    m_Diffuse = 0.7;
                    m_Specular = 1.0;
                    m_SpecularPower = 64;
                    m_Shade = true;

                    break;
                // Preset 11 has only two points, spanning 0 to 65535. Color goes from white to
                // black and opacity from 1 to 0, so the lowest value is the brightest and most
                // opaque.
                case 11:
                    AddColorPoint(0, 1.0, 1.0, 1.0);
                    AddColorPoint(65535, 0.0, 0.0, 0.0);

                    AddOpacityPoint(0, 1);
                    AddOpacityPoint(65535, 0);

                    m_Ambient = 0.1;
                    m_Diffuse = 0.7;
                    m_Specular = 1.0;
                    m_SpecularPower = 64;
                    m_Shade = true;

                    break;
                // An unrecognized number leaves both tables empty, because they were cleared
                // above, and keeps the lighting values of the previous preset.
                default:
                    break;
            }
        }

        /// <summary>
        /// Returns the class's own list, not a copy. Edits by the caller change the stored preset,
        /// and the next SetVolumeProperty call clears the list the caller holds.
        /// </summary>
        public List<VolumeColorPoint> GetColorPoints()
        {
            return m_ColorPoints;
        }

        /// <summary>
        /// The opacity list is shared with the caller in the same way as the color list.
        /// </summary>
        public List<VolumeOpacity> GetOpacityPoints()
        {
            return m_OpacityPoints;
        }

        /// <summary>
        /// Builds one color point from a scalar value and red, green and blue components and
        /// appends it, so call order sets table order. In every preset above, each component lies
        /// within 0.0 to 1.0.
        /// </summary>
        void AddColorPoint(double value, double r, double g, double b)
        {
            VolumeColorPoint color = new VolumeColorPoint();
            // The setters take ref parameters, so this method's own parameter copies are passed
            // and the caller's arguments are not touched.
            color.SetValue(ref value);
            color.SetRed(ref r);
            color.SetGreen(ref g);
            color.SetBlue(ref b);
            m_ColorPoints.Add(color);
        }

        /// <summary>
        /// Builds one opacity point from a scalar value and an alpha, which is 0.0 to 1.0 in every
        /// preset, and appends it in call order.
        /// </summary>
        void AddOpacityPoint(double value, double opacity)
        {
            VolumeOpacity op = new VolumeOpacity();
            op.SetValue(ref value);
            op.SetAlpha(ref opacity);
            m_OpacityPoints.Add(op);
        }
    }
}
