using System.Collections.Generic;
using GalveDex;
using Xunit;

/// <summary>The program joined to the unit stand-in over TCP: identification and parameters.</summary>
public class UnitTests
{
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
            Assert.Equal(atteso, d.GetType().Name + " " + d.DeviceType + (w != null && w.IsWide ? " wide" : ""));
        }
    }

    [Fact]
    public void ParameterWrittenIsReadBack()
    {
        using (var u = new UnitProcess("WBOX"))
        {
            DDevice d = u.Connetti();
            var lista = new List<Parametro>();
            d.LeggiListaParametri(ref lista);
            Parametro p = lista.Find(x => x.Nome == "Backlight");
            p.Valore = 55;
            Assert.True(d.ScriviParametro(p));
            var letto = new Parametro { Numero = p.Numero };
            Assert.True(d.LeggiParametro(ref letto));
            Assert.Equal(55, letto.Valore);
        }
    }
}
