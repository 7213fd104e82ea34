/*
 * Checks VisualAngleLumInfo's text forms: comma-separated luminances and pipe-separated "x,y"
 * sub-positions read back with empty entries dropped and are written back joined. SetLumFromString
 * picks the red, green or blue array by a trimmed, case-blind colour name.
 */
using BriraRia.CommonClass;
using Xunit;

namespace LedCorrection.Tests
{
    public class CommonClassTests
    {
        [Fact]
        public void LumAndSubPositionListsReadBackWithoutEmptyEntries()
        {
            VisualAngleLumInfo info = new VisualAngleLumInfo();
            info.StrLum = "5,,12,7,";
            info.StrSubPosition = "1.5,2||3,4|";
            // Both empty entries and the trailing comma are skipped, so three values remain.
            Assert.Equal(new uint[] { 5, 12, 7 }, info.Lum);
            Assert.Equal("5,12,7", info.StrLum);
            Assert.Equal(2, info.SubPosition.Length);
            Assert.Equal(3.0, info.SubPosition[1].x);
            Assert.Equal("1.5,2|3,4", info.StrSubPosition);
            Assert.Equal("8,0", info.GetStrLum(new uint[] { 8, 0 }));
        }

        [Theory]
        [InlineData(" Red ", 0)]
        [InlineData("GREEN", 1)]
        [InlineData("blue", 2)]
        [InlineData("white", -1)]
        public void SetLumFromStringFillsTheNamedColour(string color, int filled)
        {
            VisualAngleLumInfo info = new VisualAngleLumInfo();
            info.RedLum = new uint[3];
            info.GreenLum = new uint[3];
            info.BlueLum = new uint[3];
            info.SetLumFromString(color, "3,,4");
            uint[][] all = { info.RedLum, info.GreenLum, info.BlueLum };
            for (int i = 0; i < 3; i++)
            {
                // The empty entry is skipped, so "3,,4" fills the first two slots and the third
                // keeps 0; an unknown name such as white leaves all three arrays at zero.
                Assert.Equal(i == filled ? new uint[] { 3, 4, 0 } : new uint[3], all[i]);
            }
        }
    }
}
