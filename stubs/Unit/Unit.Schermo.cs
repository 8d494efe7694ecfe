// Part of the unit stand-in (stubs/Unit), which stands in for the unit (weighing terminal, mixer
// indicator, ECU or hub): its screen. The screen shows the page (page 0: the weight of channel 0)
// and the last key pressed; keys, the encoder and an uploaded image (Icon) change it. DD.SCRCOPY
// sends it in the layout of the unit's display.
using System;
using System.Linq;

namespace UnitStandIn
{
    public partial class Unit
    {
        public Schermi Schermo;
        public int TastoOff = -1;
        public bool Acceso = true;
        public int Pagina, UltimoTasto = -1;
        /// <summary>An image sent by DD.SCRPASTE (64x240); shown until a key changes the screen.</summary>
        public bool[,] Immagine;

        string Tasto(string a)
        {
            int k = Int(a, -1);
            if (k < 0) return Errore;
            if (k == TastoOff) Acceso = !Acceso;
            else
            {
                UltimoTasto = k;
                Pagina = (Pagina + 1) % 10;
            }
            Immagine = null;
            return Ok;
        }

        string Encoder(string a)
        {
            Pagina = ((Pagina + Int(a)) % 10 + 10) % 10;
            Immagine = null;
            return Ok;
        }

        string[] Testi()
        {
            if (!Acceso) return new[] { "", "" };
            return new[] { Pagina != 0 ? "P" + Pagina : NumeroCanali > 0 ? PesoTesto(0) : "----", UltimoTasto >= 0 ? "K" + UltimoTasto : "" };
        }

        const string Caratteri = "0123456789-.PK";
        /// <summary>3x5 glyphs, rows top to bottom, 3 bits a row, leftmost bit first.</summary>
        static readonly int[] Glifi = { 0x7B6F, 0x2C97, 0x73E7, 0x73CF, 0x5BC9, 0x79CF, 0x79EF, 0x7249, 0x7BEF, 0x7BCF, 0x01C0, 0x0002, 0x7BE4, 0x5BAD };
        /// <summary>7-segment masks (a = bit 0 ... g = bit 6) of the same characters.</summary>
        static readonly int[] Segmenti = { 0x3F, 0x06, 0x5B, 0x4F, 0x66, 0x6D, 0x7D, 0x07, 0x7F, 0x6F, 0x40, 0, 0x73, 0x76 };
        /// <summary>Next's 16-segment bits for segments a..g.</summary>
        static readonly int[] SegmentiNext = { 0x3, 0x4, 0x8, 0x30, 0x40, 0x80, 0x300 };
        const int PuntoDecimale = 0x80000;

        bool[,] Disegna(int w, int h, int scala)
        {
            var img = new bool[w, h];
            string[] t = Testi();
            for (int r = 0; r < 2; r++)
                for (int i = 0; i < t[r].Length; i++)
                {
                    int c = Caratteri.IndexOf(t[r][i]);
                    for (int p = 0; c >= 0 && p < 15; p++)
                        if ((Glifi[c] >> (14 - p) & 1) != 0)
                            for (int dx = 0; dx < scala; dx++)
                                for (int dy = 0; dy < scala; dy++)
                                {
                                    int x = 2 + (i * 4 + p % 3) * scala + dx, y = 2 + (r * 6 + p / 3) * scala + dy;
                                    if (x < w && y < h) img[x, y] = true;
                                }
                }
            return img;
        }

        /// <summary>The digits of line 1 right-aligned on n positions ("-" on all when it does not fit).</summary>
        int[] Cifre(int n, bool next)
        {
            var cifre = new System.Collections.Generic.List<int>();
            foreach (char ch in Testi()[0])
            {
                int c = Caratteri.IndexOf(ch);
                if (ch == '.' && cifre.Count > 0) { cifre[cifre.Count - 1] |= PuntoDecimale; continue; }
                int s = c < 0 ? 0 : Segmenti[c];
                cifre.Add(next ? Enumerable.Range(0, 7).Where(b => (s >> b & 1) != 0).Sum(b => SegmentiNext[b]) : s);
            }
            if (cifre.Count > n) return Enumerable.Repeat(next ? SegmentiNext[6] : 0x40, n).ToArray();
            return Enumerable.Repeat(0, n - cifre.Count).Concat(cifre).ToArray();
        }

        /// <summary>The raw bytes DD.SCRCOPY sends, one char a byte.</summary>
        string Schermata()
        {
            var b = new System.Collections.Generic.List<byte>();
            bool[,] img;
            int led = UltimoTasto >= 0 && Acceso ? 1 << UltimoTasto : 0;
            switch (Schermo)
            {
                case Schermi.WBox:
                    img = Disegna(240, 128, 4);
                    for (int y = 0; y < 128; y++)
                        for (int x = 0; x < 240; x += 8) b.Add(Byte(m => img[x + m, y]));
                    break;
                case Schermi.Icon:
                    byte hw;
                    Ram.TryGetValue(0xF80101, out hw);
                    img = Immagine ?? Disegna(64, 240, 2);
                    if (hw != 0x32)
                        for (int x = 0; x < 64; x += 8)
                            for (int y = 0; y < 240; y++) b.Add(Byte(m => img[x + m, y]));
                    else
                        for (int y = 0; y < 144; y += 8)
                            for (int x = 0; x < 64; x++) b.Add(Byte(m => img[x, y + m]));
                    break;
                case Schermi.Easy:
                    img = Disegna(128, 64, 2);
                    for (int y = 0; y < 64; y += 8)
                        for (int x = 0; x < 128; x++) b.Add(Byte(m => img[x, y + 7 - m]));
                    break;
                case Schermi.Next:
                    foreach (int v in Cifre(6, true).Concat(new[] { led, 0 })) b.AddRange(BitConverter.GetBytes(v));
                    img = Disegna(192, 32, 2);
                    for (int y = 0; y < 32; y += 8)
                        for (int x = 0; x < 192; x++) b.Add(Byte(m => img[x, y + m]));
                    break;
                case Schermi.Smart:
                    foreach (int v in Cifre(4, false)) b.AddRange(BitConverter.GetBytes(v));
                    b.AddRange(Testi()[0].Replace(".", "").PadLeft(4).Substring(0, 4).Select(c => (byte)c));
                    b.AddRange(BitConverter.GetBytes((short)led));
                    b.AddRange(BitConverter.GetBytes((short)0));
                    break;
                default:
                    return Errore;
            }
            return new string(b.Select(x => (char)x).ToArray());
        }

        /// <summary>A byte from 8 pixels, pixel 0 in the most significant bit.</summary>
        static byte Byte(Func<int, bool> pixel)
        {
            int v = 0;
            for (int m = 0; m < 8; m++) if (pixel(m)) v |= 0x80 >> m;
            return (byte)v;
        }

        /// <summary>DD.SCRPASTE: 1920 bytes, 8 column bands of 240 rows, most significant bit leftmost.</summary>
        public void Incolla(byte[] dati)
        {
            Immagine = new bool[64, 240];
            for (int i = 0; i < dati.Length && i < 1920; i++)
                for (int m = 0; m < 8; m++) Immagine[i / 240 * 8 + m, i % 240] = (dati[i] & 0x80 >> m) != 0;
        }
    }
}
