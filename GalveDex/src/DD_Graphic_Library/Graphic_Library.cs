/*
 * Turns a bitmap into C source for a monochrome byte array, either for a whole image or for a 14
 * by 16 grid of font glyphs. The constructor of InfoScansione derives the row and column counts
 * from the image, and the public fields mode, xs, ys and invertiBytes must be set before scanning.
 * CreazioneBitmapVettoreC or CreazioneFontVettoreC then writes a C comment header and wraps the
 * array body built by ScansioneBlocchi. ScansioneBlocchi also draws a black-and-yellow preview
 * bitmap and fills scanBin with the same bytes. TrasponiImmagine reorders equal-sized blocks of
 * the image, and BoxImmagine frames the clipboard image with a black border.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using System.IO;

namespace DD_Graphic_Library
{

    /// <summary>
    /// classe di supporto per creazione imaging vaw
    /// </summary>
    public class InfoScansione
    {
        /// <summary>
        /// Header labels, indexed directly by mode, so mode must be 0, 1 or 2 or writing the header
        /// throws.
        /// </summary>
        private string[] ScanType = { "Orizzontale", "Verticale", "Orizz+Verticale" };

        public Bitmap ImageIN;

        /// <summary>
        /// Rows and columns actually scanned; CreazioneBitmapVettoreC overwrites both from mode
        /// before each scan.
        /// </summary>
        public int rs;
        public int cs;
        /// <summary>
        /// Top-left offset of the scanned area inside ImageIN.
        /// </summary>
        public int xs;
        public int ys;
        public int mode;
        public string NomeVect;

        /// <summary>
        /// Only affects the vertical scan: when true the top pixel of each 8-row band goes to the
        /// most significant bit instead of the least.
        /// </summary>
        public bool invertiBytes;
        /// <summary>
        /// Path nome file vaw
        /// </summary>
        public string FileName;

        // immagine di partenza
        public int righev;
        /// <summary>
        /// Sizes for the two scan directions: righev is the number of 8-pixel bands in height and
        /// colv the width, while righeh is the height and colh the number of bytes per row.
        /// </summary>
        public int colv;
        public int righeh;
        public int colh;

        /// <summary>
        /// Bytes in the order they are emitted; indexBin ends as the count written by the last
        /// scan.
        /// </summary>
        public byte[] scanBin;
        public int indexBin = 0;
        
        /// <summary>
        /// Costruttore
        /// </summary>
        /// <param name="fileName">Path nome file vaw</param>
        /// <param name="bmpIn">Bitmapp immagine vaw</param>
        /// <param name="ricalcola">ricalcola le dimensioni dall'immagine</param>
        public InfoScansione(string fileName, Bitmap bmpIn, bool ricalcola)
        {
            // FileInfo is used only to take the name, so the file does not have to exist.
            FileName = fileName;

            FileInfo fi = new FileInfo(fileName);
            // The C array name is "gr_" plus the file name without extension, with spaces turned
            // into underscores; e.g. "logo big.bmp" gives gr_logo_big.
            NomeVect = "gr_" + Path.GetFileNameWithoutExtension(fi.Name);
            NomeVect = NomeVect.Replace(' ', '_');

            // When ricalcola is false, neither ImageIN nor the size fields are set here, so they
            // must be assigned before a scan.
            if (ricalcola)
            {
                ImageIN = bmpIn;

                int AltezzaBitmap = ImageIN.Height;
                int LarghezzaBitmap = ImageIN.Width;
                // Rounds up to whole bytes; e.g. a 20x13 image gives RigheH = 2 (13/8 = 1,
                // remainder 5) and ColH = 3.
                int RigheH = AltezzaBitmap / 8;
                int ColH;

                int sh = AltezzaBitmap & 0x07;

                if (sh > 0)
                    RigheH++;

                ColH = LarghezzaBitmap / 8;
                int sv = LarghezzaBitmap & 0x07;
                if (sv > 0)
                    ColH++;

                righev = RigheH;
                colv = LarghezzaBitmap;
                righeh = AltezzaBitmap;
                colh = ColH;
            }
        }

        /// <summary>
        /// Creazione righe extern
        /// </summary>
        /// <returns>codice cpp</returns>
        public string CreazioneExternVettoreC()
        {
            StringBuilder sb = new StringBuilder();

            sb.AppendFormat("extern const unsigned char {0}[ ];\n",NomeVect);
            
            return sb.ToString();
        }
        /// <summary>
        /// Creazione codice vettore di grafica
        /// </summary>
        /// <param name="ImageOUT">Out Bitmap</param>
        /// <returns>codice cpp</returns>
        public string CreazioneBitmapVettoreC(ref Bitmap ImageOUT)
        {
            StringBuilder sb = new StringBuilder();

            // Horizontal and combined modes pad the width to a multiple of 8, vertical mode pads
            // the height. For the 20x13 example, horizontal gives rs = 13 and cs = 24, vertical
            // gives rs = 16 and cs = 20.
            if(mode == (int)ScanMode.Horizontal || mode == (int)ScanMode.HorizVert)
            {
                rs = righeh;
                cs = colh * 8;
            }
            else
            {
                rs = righev * 8;
                cs = colv;
            }

            sb.AppendLine("/* *******************************************************");
            sb.AppendFormat("    File : {0}\n", FileName);
            sb.AppendFormat("    Righe:{0} Colonne:{1} x:{2} y:{3}\n", rs, cs, xs, ys);
            sb.AppendFormat("    GrBuilderNET   Scansione :{0}\n", ScanType[mode]);
            sb.AppendFormat("    Data :{0}\n", DateTime.Now);
            sb.AppendLine("   *******************************************************");

            sb.AppendLine("*/");

            sb.AppendFormat("const unsigned char {0}[ ]=\n", NomeVect);
            sb.AppendLine("{");

            sb.AppendLine("");
            // rs and cs include the padding, so the scan reads past the image edge; those pixels
            // come out as 0 bits (see the try blocks in ScansioneBlocchi).
            sb.Append(ScansioneBlocchi(ImageIN, xs,ys,cs,rs, ref  ImageOUT));
            sb.AppendLine("");

            sb.AppendLine("};");
            sb.AppendLine("");
            sb.AppendLine("");

            sb.AppendLine("");
            
            return sb.ToString();
        }

        /// <summary>
        /// scansione testo e creazione codice
        /// </summary>
        /// <param name="ImageInput">immagine da scandire</param>
        /// <param name="xoff">spostamento x</param>
        /// <param name="yoff">spostamento y</param>
        /// <param name="xWidth">Larghezza scansione</param>
        /// <param name="yHeight">Altezza scansione</param>
        /// <param name="ImageOutput">Immagine out</param>
        /// <returns></returns>
        public string ScansioneBlocchi(Bitmap ImageInput, int xoff,int yoff,int xWidth,int yHeight,ref Bitmap ImageOutput)
        {
            int ARGB;
            int i, j=0, k;
            double cntBytes=0, perc;
            byte mask,output;
            string HexVect;
            
            // SCANSIONE ORIZZONTALE
            string LineaCod = "";

            int EleXLine=0;

            StringBuilder sb = new StringBuilder();

            int cnt,cntj=0;

            // A new preview bitmap the size of the scan area replaces whatever the caller passed
            // in.
            ImageOutput = new Bitmap(xWidth, yHeight);
   
            perc = 0;

            LineaCod = "\t";

            EleXLine = 0;   

            // One byte per pixel is allocated, more than a single packed scan needs.
            scanBin = new byte[xWidth*yHeight];
            indexBin = 0;

            // ------ Orizzontale
            if(mode == (int)ScanMode.Horizontal || mode == (int)ScanMode.HorizVert)
            {
                cnt = yHeight;
                // Number of bytes per row, rounded up; e.g. xWidth 20 gives 3.
                cntj = xWidth / 8;

                int rb = xWidth & 0x07;


                if (rb > 0) cntj++;

                if (mode == (int)ScanMode.HorizVert)
                {
                    sb.AppendLine("");
                    sb.AppendLine("\t// Orizzontale");
                    sb.AppendLine("");
                }

                for (i = 0; i < cnt; i++)
                {
                    for (j = 0; j < cntj; j++)
                    {
                        output = 0;
                        for (k = 0; k < 8; k++)
                        {
                            mask = (byte)(0x01 << k);
                            
                            cntBytes++;

                            // Bit k maps to column 7-k of the byte, so the leftmost pixel of each
                            // group lands in bit 7 (0x80) and the rightmost in bit 0.
                            int xc = (7 - k) + (8 * j);
                            int yc = i;

                            ARGB = Color.White.ToArgb();
                            if (xc < xWidth && yc < yHeight)
                            {
                                // GetPixel throws for coordinates outside the image; the exception
                                // is swallowed so ARGB keeps its white default and the bit stays
                                // 0. This is how the padding columns and rows are filled.
                                try
                                {
                                    ARGB = ImageInput.GetPixel(xoff+xc,yoff+yc).ToArgb();
                                }
                                catch
                                {

                                }
                                
                                // Only an exact opaque black matches; any other colour, including
                                // dark grey or semi-transparent black, becomes 0 and shows yellow
                                // in the preview.
                                if (ARGB == Color.Black.ToArgb())
                                {
                                    ImageOutput.SetPixel(xc, yc, Color.Black);
                                    output |= mask;
                                }
                                else
                                {
                                    ImageOutput.SetPixel(xc, yc, Color.Yellow);
                                    output &= (byte)(~mask);
                                }

                            }

                        }
                        // The same byte goes both into scanBin and into the hex text below, so the
                        // two stay in the same order.
                        scanBin[indexBin++] = output;

                        HexVect = output.ToString("X2");
                        LineaCod += String.Format("0x{0},", HexVect);

                        EleXLine++;
                        // Each text line holds 16 bytes, each followed by a comma including the
                        // last one; a shorter final line is flushed after the loops.
                        if (EleXLine >= 16)
                        {
                            sb.AppendLine(LineaCod);
                            LineaCod = "\t";
                            EleXLine = 0;
                        }

                    }
                }

                if (EleXLine > 0)
                    sb.AppendLine(LineaCod);

                LineaCod = "\t";

                if (mode == (int)ScanMode.HorizVert)
                {
                    sb.AppendLine("");
                    sb.AppendLine("\t// Verticale");
                    sb.AppendLine("");
                }
            }

            // ------ Verticale

            EleXLine = 0;
            if (mode == (int)ScanMode.Vertical || mode == (int)ScanMode.HorizVert)
            {
                // Number of 8-row bands, rounded up; e.g. yHeight 13 gives 2 bands, and rows 13 to
                // 15 read as white.
                cnt = yHeight / 8;
                int r4 = yHeight & 0x07;

                if (r4 > 0)
                    cnt++;

                cntj = xWidth;

                for (i = 0; i < cnt; i++)
                {
                    for (j = 0; j < cntj; j++)
                    {
                        output = 0;
                        for (k = 0; k < 8; k++)
                        {
                            // With invertiBytes false, row 8i+k uses mask 0x01<<k, so the top row
                            // of a band is bit 0; with it true, the top row is bit 7.
                            if (invertiBytes)
                                mask = (byte)(0x80 >> k);
                            else
                                mask = (byte)(0x01 << k);

                            cntBytes++;

                            int xc = j;
                            // Vertical bytes run column by column across one band before moving
                            // down to the next band.
                            int yc = k + (8 * i);
                            ARGB = Color.White.ToArgb();

                            if (xc < xWidth && yc < yHeight)
                            {
                                try
                                {   // leggo il colore dell'immagine originale
                                    ARGB = ImageInput.GetPixel(xoff+xc, yoff+yc).ToArgb();
                                }
                                catch
                                {

                                }

                                if (ARGB == Color.Black.ToArgb())
                                {   // ho bit   al livello alto, 1 in colore nero, e costruisco qui l'immagine di uscita
                                    ImageOutput.SetPixel(xc, yc, Color.Black);

                                    output |= mask;
                                }
                                else
                                {   // ho bit  al livello basso, 0 in colore giallo e costruisco qui l'immagine di uscita
                                    ImageOutput.SetPixel(xc, yc, Color.Yellow);
                                    output &= (byte)(~mask);
                                }
                            }
                            perc = (100.0 * cntBytes) / (320.0 * 96.0);
                        }

                        scanBin[indexBin++] = output;

                        HexVect = output.ToString("X2");

                        // Trascodifica verticale
                        LineaCod += String.Format("0x{0},", HexVect);

                        EleXLine++;
                        if (EleXLine >= 16)
                        {
                            sb.AppendLine(LineaCod);
                            LineaCod = "\t";
                            EleXLine = 0;
                        }

                    }
                }

                if (EleXLine > 0)
                    sb.AppendLine(LineaCod);

                LineaCod = "\t";

                if (mode == (int)ScanMode.HorizVert)
                    sb.AppendLine("");
            }
            return sb.ToString();
        }


        /// <summary>
        /// Creazione vettore fonts
        /// </summary>
        /// <param name="ImageOUT">out Image</param>
        /// <param name="FontWidth">Largh</param>
        /// <param name="FontHeight">Alt</param>
        /// <returns></returns>
        public string CreazioneFontVettoreC(ref Bitmap ImageOUT,int FontWidth,int FontHeight)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("/* *******************************************************");
            sb.AppendLine("    Scansione FONT 14 colonne 16 righe ");
            sb.AppendFormat("    File : {0}\n", FileName);
            sb.AppendFormat("    Largh:{0} Altezz:{1}\n", FontWidth, FontHeight, xs, ys);
            sb.AppendFormat("    GrBuilderNET   Scansione :{0}\n", ScanType[mode]);
            sb.AppendFormat("    Data :{0}\n", DateTime.Now);
            sb.AppendLine("   *******************************************************");
            sb.AppendLine("*/");

            sb.AppendFormat("const unsigned char {0}[ ]=", NomeVect);
            sb.AppendLine("{");


            int i,j;
            char car=(char)(0x20);
            // i walks the glyph columns (x = i*FontWidth) and j the glyph rows, so the codes run
            // down each column first: column 0 holds 0x20 to 0x2F, column 1 holds 0x30 to 0x3F,
            // and so on, ending at 0xFF after 224 glyphs.
            for (i = 0; i < 14; ++i)
            {
                for (j = 0; j < 16; ++j)
                {
                    string strChar = string.Format("\t// char '{0}'-{1:X2}\n", car, (int)car);
                    // Each call replaces ImageOUT and scanBin, so afterwards they hold only the
                    // last glyph; the glyph text uses whatever mode is set.
                    string strFont =  ScansioneBlocchi(ImageIN, i * FontWidth, j * FontHeight, FontWidth, FontHeight, ref ImageOUT);
                    sb.Append(strChar + strFont);
                    car++;
                }
            }
            sb.AppendLine("");

            sb.AppendLine("};");
            sb.AppendLine("");
            sb.AppendLine("");
            sb.AppendLine("");
            return sb.ToString();
        }


        /// <summary>
        /// Scansione 
        /// </summary>
        /// <param name="blockW"></param>
        /// <param name="blockH"></param>
        /// <param name="ImageOUT"></param>
        public void TrasponiImmagine(int blockW,int blockH,ref Bitmap ImageOUT)
        {
            // dimensioni scansione immagine
            int hs = ImageIN.Height;
            int ws = ImageIN.Width;

            // dimensioni immagine da scandire
            int wimg = ws / blockW;
            int himg = hs / blockH;

            // The block grid is transposed while each block keeps its own orientation: the source
            // block at block row r and block column c is drawn at (r*blockW, c*blockH). For
            // example, 8x16 blocks in a 32x32 image give wimg = 4 and himg = 2, so the output is
            // 16 wide and 64 tall, and block (1,3) lands at (8,48).
            ImageOUT = new Bitmap(himg * blockW, wimg * blockH);

            Graphics gph = Graphics.FromImage(ImageOUT);
            int yh=0, yw=0;

            // yw moves one block width for each source block row, and yh moves one block height
            // for each source block column. A leftover strip smaller than a block is left out, as
            // in the output size.
            for (int i = 0; i + blockH <= hs; i += blockH,yw+=blockW)
            {
                yh = 0;
                for (int j = 0; j + blockW <= ws; j += blockW,yh+=blockH)
                {
                    Rectangle rect = new Rectangle(j, i, blockW, blockH);
                    using (Bitmap blocco = ImageIN.Clone(rect, System.Drawing.Imaging.PixelFormat.Format32bppArgb))
                        gph.DrawImage(blocco, yw, yh);
                }
            }
            gph.Dispose();
        }
    }

    /// <summary>
    /// Classe di supporto per funzioni grafiche
    /// </summary>
    public class BoxImmagine
    {
        public static void BoxLinea()
        {

            // carico immagine originale a colori senza ridimensionare
            if (Clipboard.ContainsImage())
            {
                int spessore = 2;
                Bitmap box;
                Bitmap bmp;
                bmp = (Bitmap)Clipboard.GetImage();
                // Adds 2 pixels on every side: one for the 1-pixel frame and one left as a gap
                // between the frame and the image.
                int w = bmp.Width + spessore + spessore;
                int h = bmp.Height + spessore + spessore;

                box = new Bitmap(w, h);
                Graphics gph = Graphics.FromImage(box);

                Pen dPen = new Pen(Color.Black, 1);

                // DrawRectangle with a 1-pixel pen covers width+1 by height+1 pixels, so w-1 and
                // h-1 keep the frame on the outer edge of the bitmap.
                Rectangle dRect = new Rectangle(0, 0, w - 1, h - 1);
                gph.DrawRectangle(dPen, dRect);

                Rectangle src = new Rectangle(0, 0, bmp.Width, bmp.Height);

                // The image is converted to 32bpp ARGB and drawn at offset spessore, inside the
                // frame and gap.
                gph.DrawImage(bmp.Clone(src, System.Drawing.Imaging.PixelFormat.Format32bppArgb), spessore, spessore);

                // The framed bitmap replaces the original image on the clipboard.
                Clipboard.SetImage(box);

            }
        }

    }
}
