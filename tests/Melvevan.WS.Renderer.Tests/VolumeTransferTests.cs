using Melvevan.WS.Renderer;
using Melvevan.WS.Service;
using Xunit;

namespace Melvevan.WS.Renderer.Tests
{
    public class VolumeTransferTests
    {
        [Fact]
        public void SetTransferMode_Mip_FillsTheCurvesAndLightingFromTheTable()
        {
            VolumeTransferFunction transfer = new VolumeTransferFunction();
            transfer.SetTransferMode(VrtLutVtk.Mip);
            Assert.Equal(8, transfer.GetColorFunction().GetSize());
            Assert.Equal(new[] { 0.2, 0.2, 0.2 }, transfer.GetColorFunction().GetColor(-1024));
            Assert.Equal(7, transfer.GetOpacityFunction().GetSize());
            Assert.Equal(0.1, transfer.GetOpacityFunction().GetValue(-50));
            Assert.Equal(0.7, transfer.GetDiffuse());
        }
    }
}
