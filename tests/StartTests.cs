/*
 * Checks that the main form shows, and that CanMsg decodes identifier fields and builds an
 * identifier from them.
 */
using System.Windows.Forms;
using CalvoVia;
using GalveDex;
using Xunit;

public class StartTests
{
    [Fact]
    public void MainFormOpens()
    {
        using (var f = new FormMain())
        {
            f.Show();
            Application.DoEvents();
            Assert.True(f.Visible);
        }
    }

    [Fact]
    public void CanMsgDecodesPduFormats()
    {
        var m = new CanMsg();
        m.Id = 0x18FEF100;
        Assert.Equal(0xFEF1, m.PGN);
        Assert.Equal(0, m.DA);
        Assert.Equal(0xF1, m.PS);
        m.Id = 0x18EA2A00;
        Assert.Equal(0xEA00, m.PGN);
        Assert.Equal(0x2A, m.DA);
        Assert.Equal(0, m.PS);
        // Priority 6 shifted left 26 gives 0x18000000; PF 0xEF, DA 0xD8 and SA 0x05 fill the next
        // bytes to give 0x18EFD805. The call also sets DA and SA.
        Assert.Equal(0x18EFD805u, m.EncodeID(6, 0xEF, 0xD8, 0x05));
        Assert.Equal(0xD8, m.DA);
        Assert.Equal(5, m.SA);
    }
}
