using GalveDex;
using Xunit;

/// <summary>The program joined to the unit stand-in over TCP: identification.</summary>
public class UnitTests
{
    /// <summary>
    /// "ICON" appears twice, so a non-empty system type must not change identification.
    /// </summary>
    [Theory]
    [InlineData("WBOX", "", "WBox WBox")]
    [InlineData("WIDE", "", "WBox WBox wide")]
    [InlineData("SMRT", "", "Smart Smart")]
    [InlineData("FIVE", "", "Five Five")]
    [InlineData("NEXT", "", "Next Next")]
    [InlineData("WM1", "", "WeightModule WM")]
    [InlineData("WMB", "", "WeightModule WBlock")]
    [InlineData("ICON", "", "Icon Icon")]
    [InlineData("ICON", "Muck spreader", "Icon Icon")]
    [InlineData("CTVL", "", "Hydra Hydra")]
    [InlineData("Sprd", "", "HBlock HBlock")]
    [InlineData("BBLK", "", "BigBlock BigBlock")]
    [InlineData("XBLK", "", "XBlock XBlock")]
    [InlineData("Q485", "", "Qu485 Qu485")]
    [InlineData("H485", "", "Qu485 Hub485")]
    [InlineData("EASY", "", "Easy EasyTronic2018")]
    [InlineData("28x6", "", "Easy EasyTronic")]
    public void IdentifiesEachUnitOverTcp(string tag, string systemType, string atteso)
    {
        using (var u = new UnitProcess(tag, systemType))
        {
            DDevice d = u.Connetti();
            WBox w = d as WBox;
            // For the "WIDE" tag, a WBox with IsWide true gives "WBox WBox wide".
            Assert.Equal(atteso, d.GetType().Name + " " + d.DeviceType + (w != null && w.IsWide ? " wide" : ""));
        }
    }
}
