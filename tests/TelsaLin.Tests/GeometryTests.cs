using Xunit;

namespace TelsaLin.Tests
{
    /// <summary>
    /// A phone of 1000 x 500 pixels at 254 x 508 dpi is 100 x 25 mm, so the figures work out by
    /// hand: with a 40 mm screen-to-lens distance and 45 degree angles (tan 45 = 1) the scales are
    /// (1 + 1) * 40 / 100 = 0.8 and (1 + 1) * 40 / 25 = 3.2.
    /// </summary>
    public class GeometryTests
    {
        private static float[] Calculate(int fov, string align)
        {
            DistortionUtils.CalculateDistortionForDevice(1000, 500, 254f, 508f, 40, fov, fov, fov, fov, align, 10,
                out float deltaX, out float deltaY, out float scaleX, out float scaleY);
            return new[] { deltaX, deltaY, scaleX, scaleY };
        }

        [Fact]
        public void CalculateDistortionForDevice_ScalesTheLensFieldToTheScreen()
        {
            Assert.Equal(100f, DistortionUtils.GetSizeInMm(1000, 254f), 4);

            float[] center = Calculate(45, "Center");
            Assert.Equal(0f, center[0]);
            Assert.Equal(0f, center[1]);
            Assert.Equal(0.8f, center[2], 4);
            Assert.Equal(3.2f, center[3], 4);
        }

        [Fact]
        public void TopAndBottom_GiveDeltasOfOppositeSign()
        {
            // (25 / 2 - 10) / 25 = 0.1
            Assert.Equal(0.1f, Calculate(45, "Top")[1], 4);
            Assert.Equal(-0.1f, Calculate(45, "Bottom")[1], 4);
        }

        [Fact]
        public void ZeroFovAngles_GiveScaleOne()
        {
            float[] coefs = Calculate(0, "Center");
            Assert.Equal(1f, coefs[2]);
            Assert.Equal(1f, coefs[3]);
        }
    }
}
