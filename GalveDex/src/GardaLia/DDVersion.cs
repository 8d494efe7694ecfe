/*
 * Turns a compiled firmware image into a release file. The image is loaded into a buffer
 * pre-filled with 0xFF, a byte-sum checksum (and in some layouts a rounded length) is written into
 * its leading bytes, and the input .BIN is rewritten. Text fields are then read from a header
 * block inside the image to build a descriptive file name, and the binary and its map are copied
 * under that name. CreaVersioneFirmware picks a per-target method by number; most of them only set
 * header offsets, a language table, the buffer and a length limit in shared fields, then hand over
 * to CreaVersioneComune. Progress text piles up in one string that CreaVersioneFirmware returns.
 * Other methods read the header of an existing update file, patch a logo and icons into an image,
 * or append a linked file to an image.
 */
using System;
using DD_Graphic_Library;
using BSL430_NET.FirmwareTools;
using System.Windows.Forms;
using System.IO;
using System.Drawing;

namespace GardaLia
{ 
    /// <summary>
    /// Keeps all working state in instance fields that each entry method sets and the shared
    /// routines read, so calls on one instance must not overlap.
    /// </summary>
    public class DDVersion
    {
        /// <summary>
        /// Header layout and size limit. Each CreaVersione* entry sets these before calling
        /// CreaVersioneComune, which reads them; 0 in MAX_LUNGH_FILE means the image length is not
        /// capped and is stored in the header.
        /// </summary>
        uint MAX_LUNGH_FILE;
        uint BASE_SWVER;
        uint VER_COMM_OFFSET;
        uint HW_VER_OFFSET;
        uint PROJ_OFFSET;
        uint VER_OFFSET;
        uint LOGO_OFFSET;
        uint DATA_OFFSET;
        uint ORA_OFFSET;
        uint NOME_OFFSET;
        uint LINGUE_OFFSET;
        /// <summary>
        /// Language codes indexed by bit position in the header's 32-bit language mask; the table
        /// differs per target.
        /// </summary>
        string[] LingueCod;
        string ProjectFile;
        string ProjectFileS;
        string VerComm;
        string StrLingue;
        string ProjectFileIn_Map;
        string ProjectFileIn_Bin;
        string ProjectFileIn_Hex;

        string ProjectFileOut_Map;
        string ProjectFileOut_Bin;

        /// <summary>
        /// Whole image being built; filled with 0xFF before the file is read in, so bytes beyond
        /// the file read as erased flash.
        /// </summary>
        byte[] buf_flash;
        uint LingueInstallateMask;
        /// <summary>
        /// i is a field, used as the loop counter by several methods, so it is overwritten by every
        /// call.
        /// </summary>
        uint chksum, i, file_len, NewFileLen;
        uint BASE_SWINFOAUX;
        uint mask;
        string output;

        FileStream readStream, writeStream;

        /// <summary>
        /// Resets the progress text, runs the method chosen by tipo and returns the text;
        /// newFileName receives ProjectFileOut_Bin, which only CreaVersioneComune and
        /// CreaVersioneEasy set, so after cases 4 and 7 it holds whatever an earlier call on this
        /// instance left, or null.
        /// </summary>
        public string CreaVersioneFirmware(string nomefile, String path, int tipo, ref string newFileName)
        {
            output = "";
            switch (tipo)
            {
                case 0:
                    // WBOX
                    CreaVersioneWBox(nomefile, path);
                    break;
                case 1:
                    CreaVersioneFive(nomefile, path);
                    break;
                case 2:
                    // EASY
                    CreaVersioneEasy(nomefile, path);
                    break;
                case 3:
                    // EASY
                    CreaVersioneEasy348(nomefile, path);
                    break;
                case 4:
                    // HOST per h2 software blind spot (6291456)
                    CreaVersioneFromIntelHexFile(nomefile, path, 6291456);
                    break;
                case 5:
                    // Cases 5, 6 and 8 share one layout and differ only in the length cap; 0 in
                    // case 8 switches CreaVersioneComune to uncapped length with the length stored
                    // in the header.
                    CreaVersioneSTM32F(nomefile, path, 1032192);
                    break;
                case 6:
                    CreaVersioneSTM32F(nomefile, path, 491520);
                    break;
                case 7:
                    break;
                case 8:
                    CreaVersioneSTM32F(nomefile, path, 0);
                    break;
                case 9:
                    // Also passes 0, so this target stores its length in the header too.
                    CreaVersioneEasy2022(nomefile, path, 0);
                    break;
                case 10:
                    CreaVersioneSTM32F042(nomefile, path, 0);
                    break;
                // Any number not listed falls back to the same path as case 1.
                default:
                    CreaVersioneFive(nomefile, path);
                    break;
            }
            newFileName = ProjectFileOut_Bin;
            return output;
        }

        public void CreaVersioneSTM32F(string nomefile, String path, uint maxLen)
        {
            MAX_LUNGH_FILE = maxLen;
            // The header block starts at byte 0x100; the gaps between offsets give each text field
            // its room, such as 11 bytes from the project field to the version field and 17 from
            // the name field to the language mask.
            BASE_SWVER = 0X00100;
            VER_COMM_OFFSET = BASE_SWVER;
            HW_VER_OFFSET = 1 + BASE_SWVER;
            PROJ_OFFSET = 2 + BASE_SWVER;
            VER_OFFSET = 13 + BASE_SWVER;
            LOGO_OFFSET = 23 + BASE_SWVER;
            DATA_OFFSET = 34 + BASE_SWVER;
            ORA_OFFSET = 46 + BASE_SWVER;
            NOME_OFFSET = 55 + BASE_SWVER;
            LINGUE_OFFSET = 72 + BASE_SWVER;
            LingueCod = new string[] {
            "IT",
            "EN",
            "DE",
            "FR",
            "ES",
            "PL",
            "PT",
            "NL",
            "FI",
            "SE",
            "RO",
            "UN",
            "SR",
            "SK",
            "SLO",
            "CZ",
            "RU",
            "TR",
            "BG",
            "DK",
            "KR",
            "LV",
            "EL"
        };
            // With maxLen 0 the length cap becomes the file length rounded up to 128, and that
            // must still fit in these 2 MB or filling the buffer in CreaVersioneComune throws.
            buf_flash = new byte[2 * 1024 * 1024];
            // scelta specifica se 0 si toglie limitazione comune
            if (maxLen == 0)
            {
                Output("X-Block type  -  Free Len Binary - Micro STM32FX Make Version ");
            }
            else
            {
                Output("ICON COLOR, NEXT - Micro STM32F4 Make Version ");
            }
            CreaVersioneComune(nomefile, path);
        }


        public void CreaVersioneSTM32F042(string nomefile, String path, uint maxLen)
        {
            MAX_LUNGH_FILE = maxLen;
            // Same field offsets as the other layouts, but the header starts at byte 0x10 instead
            // of 0x100.
            BASE_SWVER = 0X0010;
            VER_COMM_OFFSET = BASE_SWVER;
            HW_VER_OFFSET = 1 + BASE_SWVER;
            PROJ_OFFSET = 2 + BASE_SWVER;
            VER_OFFSET = 13 + BASE_SWVER;
            LOGO_OFFSET = 23 + BASE_SWVER;
            DATA_OFFSET = 34 + BASE_SWVER;
            ORA_OFFSET = 46 + BASE_SWVER;
            NOME_OFFSET = 55 + BASE_SWVER;
            LINGUE_OFFSET = 72 + BASE_SWVER;
            LingueCod = new string[] {
                "IT",
                "EN"
          };
            // 64 KB buffer; with maxLen 0 the rounded file length must stay within it.
            buf_flash = new byte[64 * 1024];
            Output("STM32F042 - Versione Header compatta per risparmiare memoria sui moduli LIN/CAN ");
            CreaVersioneComune(nomefile, path);
        }






        public void CreaVersioneWBox(string nomefile, String path)
        {
            MAX_LUNGH_FILE = 512 * 1024;
            BASE_SWVER = 0X00100;
            VER_COMM_OFFSET = BASE_SWVER;
            HW_VER_OFFSET = 1 + BASE_SWVER;
            PROJ_OFFSET = 2 + BASE_SWVER;
            VER_OFFSET = 13 + BASE_SWVER;
            LOGO_OFFSET = 23 + BASE_SWVER;
            DATA_OFFSET = 34 + BASE_SWVER;
            ORA_OFFSET = 46 + BASE_SWVER;
            NOME_OFFSET = 55 + BASE_SWVER;
            LINGUE_OFFSET = 72 + BASE_SWVER;
            LingueCod = new string[] {
            "IT",
            "EN","DE","FR","ES","PL","PT","NL","FI","SE","RO","UN","SR","SK","SLO","CZ","RU","TR","BG","DK","KR","LV","EL",
            "HR"
        };
            buf_flash = new byte[MAX_LUNGH_FILE];
            Output("ICON , WBOX - Micro 96F348 Make Version ");
            CreaVersioneComune(nomefile, path);
        }


        public void CreaVersioneEasy348(string nomefile, String path)
        {
            MAX_LUNGH_FILE = 512 * 1024;
            BASE_SWVER = 0X00100;
            VER_COMM_OFFSET = BASE_SWVER;
            HW_VER_OFFSET = 1 + BASE_SWVER;
            PROJ_OFFSET = 2 + BASE_SWVER;
            VER_OFFSET = 13 + BASE_SWVER;
            LOGO_OFFSET = 23 + BASE_SWVER;
            DATA_OFFSET = 34 + BASE_SWVER;
            ORA_OFFSET = 46 + BASE_SWVER;
            NOME_OFFSET = 55 + BASE_SWVER;
            LINGUE_OFFSET = 72 + BASE_SWVER;
            LingueCod = new string[] {
                            "IT",
                            "EN",
                            "DE",
                            "FR",
                            "ES",
                            "JP",
                            "PL",
                            "RU",
                            "PT",
                            "TR",
                            "EL",
                            "CZ",
                            "ZH",
                            "HI"
                    };
            buf_flash = new byte[MAX_LUNGH_FILE];
            Output("EASY  -  Micro 96F348 Make Version ");
            CreaVersioneComune(nomefile, path);
        }


        public void CreaVersioneEasy2022(string nomefile, String path, uint maxLen)
        {
            MAX_LUNGH_FILE = maxLen;
            BASE_SWVER = 0X00100;
            VER_COMM_OFFSET = BASE_SWVER;
            HW_VER_OFFSET = 1 + BASE_SWVER;
            PROJ_OFFSET = 2 + BASE_SWVER;
            VER_OFFSET = 13 + BASE_SWVER;
            LOGO_OFFSET = 23 + BASE_SWVER;
            DATA_OFFSET = 34 + BASE_SWVER;
            ORA_OFFSET = 46 + BASE_SWVER;
            NOME_OFFSET = 55 + BASE_SWVER;
            LINGUE_OFFSET = 72 + BASE_SWVER;
            LingueCod = new string[] {
                            "IT",
                            "EN",
                            "DE",
                            "FR",
                            "ES",
                            "JP",
                            "PL",
                            "RU",
                            "PT",
                            "TR",
                            "EL",
                            "CZ",
                            "ZH",
                            "HI",
                            "HR",
                            "RO"
                    };
            // The buffer is fixed at 512 KB while the cap comes from maxLen, which the dispatcher
            // passes as 0, so the rounded file length must fit 512 KB.
            buf_flash = new byte[512 * 1024];
            Output("EASYTRONIC 2022 - Micro STM32F Make Version");
            CreaVersioneComune(nomefile, path);
        }



        public void CreaVersioneFive(string nomefile, String path)
        {
            MAX_LUNGH_FILE = 256 * 1024;
            BASE_SWVER = 0X00100;
            VER_COMM_OFFSET = BASE_SWVER;
            HW_VER_OFFSET = 1 + BASE_SWVER;
            PROJ_OFFSET = 2 + BASE_SWVER;
            VER_OFFSET = 13 + BASE_SWVER;
            LOGO_OFFSET = 23 + BASE_SWVER;
            DATA_OFFSET = 34 + BASE_SWVER;
            ORA_OFFSET = 46 + BASE_SWVER;
            NOME_OFFSET = 55 + BASE_SWVER;
            LINGUE_OFFSET = 72 + BASE_SWVER;
            LingueCod = new string[] {
            "IT",
            "EN",
            "DE",
            "FR",
            "ES",
            "PL",
            "PT",
            "NL",
            "FI",
            "SE",
            "RO",
            "UN",
            "CZ",
            "TR",
            "RU"
        };
            buf_flash = new byte[MAX_LUNGH_FILE];
            Output("Micro 96F356 Make Version ");
            CreaVersioneComune(nomefile, path);
        }


        public void CreaVersioneNext(string nomefile, String path)
        {
            // Only appends a message; no file is read or written.
            Output("NEXT - Micro STM32F412 Make Version NON più usata: cambia progetto con versione 8 ");
        }


        /// <summary>
        /// Builds a .BIN from an Intel HEX file holding two address regions, each written as a
        /// block with its own 8-byte preamble of checksum and length. The output is written over
        /// ProjectFileIn_Bin and is not renamed, since CreaVersioneComune is not called.
        /// </summary>
        private void CreaVersioneFromIntelHexFile(string nomefile, string path, uint maxLen)
        {
            long PROJ_START_ADDR = 0x8008000;
            long PROJ_MAX_SIZE = 0x00200000;
            long PROJ_LAST_OFFS = 0;
            long PROJ_INSIZE = 0;
            long PROJ1_INSIZE = 0;
            long PROJ_END_ADDR;
            int j;
            const int PRESIZE = 8;

            // The maxLen argument is not used here; the buffer size is set directly.
            MAX_LUNGH_FILE = 6291456;
            buf_flash = new byte[MAX_LUNGH_FILE];
            for (i = 0; i < MAX_LUNGH_FILE; i++)
                buf_flash[i] = 0xff;

            ProjectFile = path + "\\" + nomefile;
            ProjectFileIn_Hex = ProjectFile + ".hex";
            ProjectFileIn_Bin = ProjectFile + ".BIN";

            FwTools.Firmware fw = FwTools.Parse(ProjectFileIn_Hex, FwTools.FwFormat.INTEL_HEX, false);
            // Each parsed node carries one data byte at one address; nodes below the start address
            // are skipped and the loop stops at the first node past the region, leaving j at that
            // node.
            for (j = 0; j < fw.Nodes.Count; j++)
            {
                FwTools.FwNode n = fw.Nodes[j];
                long p = n.Addr - PROJ_START_ADDR;
                if (p >= 0)
                {
                    if (p >= PROJ_MAX_SIZE)
                        break;
                    PROJ_LAST_OFFS = p;
                    buf_flash[PROJ_LAST_OFFS] = n.Data;
                }
            }
            // Example: a last byte at offset 4660 gives 4661, rounded up to 4736, which becomes
            // the first block's length.
            PROJ_INSIZE = PROJ_LAST_OFFS + 1;
            PROJ_INSIZE = (uint)ApprossimaSup(PROJ_INSIZE, 128);
            // GetBytes of a long gives 8 bytes; only the low 4 are stored at bytes 4 to 7.
            byte[] appLen = BitConverter.GetBytes(PROJ_INSIZE);
            for (int i = 0; i < 4; i++)
                buf_flash[i + 4] = appLen[i];

            // The sum starts after the 8-byte preamble, so the length just written and the
            // checksum slot at bytes 0 to 3 are left out.
            chksum = 0;
            for (i = PRESIZE; i < (ulong)PROJ_INSIZE; i++)
                chksum += buf_flash[i];
            byte[] appCheckSum = BitConverter.GetBytes(chksum);

            for (int i = 0; i < 4; i++)
                buf_flash[i] = appCheckSum[i];

            PROJ_START_ADDR = 2418016256;
            PROJ_MAX_SIZE = 4 * 1024 * 1024;

            // Resumes at the node that ended the first loop, because break left j unchanged, so
            // that node is checked again against the second region's start.
            for (; j < fw.Nodes.Count; j++)
            {
                FwTools.FwNode n = fw.Nodes[j];
                long p = n.Addr - PROJ_START_ADDR;
                if (p >= 0)
                {
                    if (p >= PROJ_MAX_SIZE)
                        break;
                    PROJ_LAST_OFFS = p;
                    // The second region is placed straight after the rounded first block, starting
                    // at buffer offset PROJ_INSIZE.
                    buf_flash[PROJ_LAST_OFFS + PROJ_INSIZE] = n.Data;
                }
            }
            PROJ1_INSIZE = PROJ_LAST_OFFS + 1;
            PROJ1_INSIZE = (uint)ApprossimaSup(PROJ1_INSIZE, 128);
            byte[] appLen1 = BitConverter.GetBytes(PROJ1_INSIZE);
            for (int i = 0; i < 4; i++)
                buf_flash[i + 4 + PROJ_INSIZE] = appLen1[i];
            for (int i = 0; i < 4; i++)
                buf_flash[i + 8 + PROJ_INSIZE] = appCheckSum[i];

            chksum = 0;

            // Also starts at 8, so the copied first checksum at +8 to +11 is counted in the second
            // block's sum.
            for (i = PRESIZE; i < (ulong)PROJ1_INSIZE; i++)
                chksum += buf_flash[i + PROJ_INSIZE];
            byte[] appCheckSum1 = BitConverter.GetBytes(chksum);

            for (int i = 0; i < 4; i++)
                buf_flash[i + PROJ_INSIZE] = appCheckSum1[i];

            // Output length is the two rounded block lengths added together.
            PROJ_END_ADDR = PROJ1_INSIZE + PROJ_INSIZE;

            writeStream = new FileStream(ProjectFileIn_Bin, FileMode.Create);
            BinaryWriter writeBinStream = new BinaryWriter(writeStream);
            writeBinStream.Write(buf_flash, 0, (int)PROJ_END_ADDR);
            writeStream.Close();
        }


        /// <summary>
        /// Finishes an image for the header-at-fixed-offset layouts: clamps or rounds the length,
        /// checksums, rewrites the input file, then names and copies it from header fields. The
        /// calling entry method must first set MAX_LUNGH_FILE, the offsets, LingueCod and
        /// buf_flash.
        /// </summary>
        void CreaVersioneComune(string nomefile, string path)
        {
            uint BASE_CHKSUL = 4;
            Boolean CheckLenght = false;
            ProjectFile = path + "\\" + nomefile;
            ProjectFileIn_Bin = ProjectFile + ".BIN";
            ProjectFileIn_Map = ProjectFile + ".map";

            // FileMode.Open throws if the .BIN is missing, and the exception reaches the caller of
            // CreaVersioneFirmware.
            readStream = new FileStream(ProjectFileIn_Bin, FileMode.Open);
            BinaryReader readBinStream = new BinaryReader(readStream);
            file_len = (uint)readBinStream.BaseStream.Length;

            // Uncapped mode: the cap becomes the rounded file length and bytes 4 to 7 are reserved
            // for that length, so the checksum begins at byte 8.
            if (MAX_LUNGH_FILE == 0)
            {
                MAX_LUNGH_FILE = (uint)ApprossimaSup(file_len, 128);
                BASE_CHKSUL = 8;
                CheckLenght = true;
            }
            else
            {
                // Capped mode: bytes past the cap are dropped and the checksum begins at byte 4.
                if (file_len > MAX_LUNGH_FILE)
                    file_len = MAX_LUNGH_FILE;
                BASE_CHKSUL = 4;
            }

            for (i = 0; i < MAX_LUNGH_FILE; i++)
                buf_flash[i] = 0xff;

            readBinStream.Read(buf_flash, 0, (int)file_len);
            readStream.Close();

            // Example: a 300-byte file gives 300 mod 128 = 44, so 256 + 128 = 384 bytes are
            // written, the last 84 of them 0xFF.
            NewFileLen = (uint)ApprossimaSup(file_len, 128);
            chksum = 0;
            // The sum runs up to the cap, not the written length, so in capped mode erased bytes
            // past the end of the file each add 0xFF to it.
            for (i = BASE_CHKSUL; i < MAX_LUNGH_FILE; i++)
                chksum = chksum + buf_flash[i];
            byte[] appCheckSum = BitConverter.GetBytes(chksum);
            for (int i = 0; i < 4; i++)
                buf_flash[i] = appCheckSum[i];

            // The length is written after the checksum; since the sum started at 8 in this mode it
            // does not cover these bytes.
            if (CheckLenght)
            {
                byte[] appLen = BitConverter.GetBytes(NewFileLen);
                for (int i = 0; i < 4; i++)
                    buf_flash[i + 4] = appLen[i];
            }

            writeStream = new FileStream(ProjectFileIn_Bin, FileMode.Create);
            BinaryWriter writeBinStream = new BinaryWriter(writeStream);
            writeBinStream.Write(buf_flash, 0, (int)NewFileLen);
            writeStream.Close();

            // These header fields are read only after the write, from the same buffer.
            // StrFromBuffer stops at the first byte below 32 or at 0xFF, so each field must end in
            // a control byte, 0x00 or an erased byte.
            string m_Proj = StrFromBuffer(buf_flash, (int)PROJ_OFFSET).Trim();
            string m_Nome = StrFromBuffer(buf_flash, (int)NOME_OFFSET).Trim();
            String m_Logo = StrFromBuffer(buf_flash, (int)LOGO_OFFSET).Trim();
            string m_Ver = StrFromBuffer(buf_flash, (int)VER_OFFSET).Trim();
            int m_hwVer = 0;
            string subVer = "";
            // Only ICON projects get a hardware suffix; value 50 adds " J" after the project name,
            // any other value adds nothing.
            if (m_Proj.Contains("ICON"))
            {
                m_hwVer = ByteArrayToInt8(buf_flash, (int)HW_VER_OFFSET);
                switch (m_hwVer)
                {
                    case 50:
                        subVer = " J";
                        break;
                    default:
                        subVer = "";
                        break;
                }
            }
            // Example: project P, name N, logo L and version V give path\P - N - LogoL - V, to
            // which the language list and checksum are added below.
            ProjectFileS = path + "\\" + m_Proj + subVer + " - " + m_Nome + " - Logo" + m_Logo + " - " + m_Ver;

            // Example: a mask of 5 has bits 0 and 2 set and, with the STM32F table, yields
            // "-IT-DE".
            LingueInstallateMask = (uint)ByteArrayToInt32(buf_flash, (int)LINGUE_OFFSET);
            StrLingue = "";
            // Bit n of the 32-bit language mask selects LingueCod[n]. The tables hold fewer than 32
            // codes, so a set bit beyond the table's length is ignored.
            for (i = 0, mask = 1; i < LingueCod.Length; i++, mask <<= 1)
            {
                if ((LingueInstallateMask & mask) == mask)
                {
                    StrLingue = StrLingue + "-" + LingueCod[i];
                }
            }

            ProjectFileS = ProjectFileS + " " + StrLingue;
            // X4 pads to at least four hex digits and prints more when needed, so a sum of
            // 0x1A2B3C gives "- [1A2B3C]"; the full name then ends like "- V -IT-DE- [1A2B3C]-
            // EXE.BIN".
            ProjectFileS = ProjectFileS + "- [" + chksum.ToString("X4") + "]";

            ProjectFileOut_Bin = ProjectFileS + "- EXE.BIN";
            ProjectFileOut_Map = ProjectFileS + "- MAP non programmare.map";

            File.Copy(ProjectFileIn_Bin, ProjectFileOut_Bin, true);
            // Any exception from the map copy is swallowed, so the map path below is listed even
            // when no copy was made.
            try
            {
                File.Copy(ProjectFileIn_Map, ProjectFileOut_Map, true);
            }
            catch
            {
                // probabilmente non c'è map
            }
            Output("");
            Output(ProjectFileOut_Bin);
            Output(ProjectFileOut_Map);
            Output("");
            Output("Operazione Eseguita");
        }


        /// <summary>
        /// Easy layout: the header sits near the end of a 128 KB, 256 KB or 512 KB image chosen by
        /// file size, and the checksum is stored inside the image instead of at its start. The file
        /// is written back at its own length, without rounding.
        /// </summary>
        public void CreaVersioneEasy(string nomefile, String path)
        {
            MAX_LUNGH_FILE = 512 * 1024;
            LingueCod = new string[] {
            "IT",
            "EN",
            "DE",
            "FR",
            "ES",
            "JP",
            "PL",
            "RU",
            "PT",
            "TR",
            "ZH",
            "HI"
        };
            buf_flash = new byte[MAX_LUNGH_FILE];
            Output("Easytronic Make Version ");

            ProjectFile = path + "\\" + nomefile;
            ProjectFileIn_Bin = ProjectFile + ".BIN";
            ProjectFileIn_Map = ProjectFile + ".map";

            readStream = new FileStream(ProjectFileIn_Bin, FileMode.Open);
            BinaryReader readBinStream = new BinaryReader(readStream);

            for (i = 0; i < MAX_LUNGH_FILE; i++)
                buf_flash[i] = 0xff;

            file_len = (uint)readBinStream.BaseStream.Length;
            if (file_len > MAX_LUNGH_FILE)
                file_len = MAX_LUNGH_FILE;
            readBinStream.Read(buf_flash, 0, (int)file_len);
            readStream.Close();
            NewFileLen = file_len;

            BASE_SWVER = 0x3ff00;
            uint lenCrc = 0x0A3;
            uint SW_len = 0x3a000;

            // Example: a 0x30000-byte file is neither above 0x40000 nor at most 0x20000, so it
            // keeps the 0x3ff00 header and SW_len 0x3a000; a file of exactly 0x40000 also stays on
            // this middle layout.
            if (file_len > 0x040000)
            {
                BASE_SWVER = 0x07ff00;
                lenCrc = 0x0A7;
                SW_len = 0x7A000;
            }

            if (file_len <= 0x020000)
            {
                BASE_SWVER = 0x01ff00;
                lenCrc = 0x0A1;
                SW_len = 0x1a000;
            }

            VER_COMM_OFFSET = BASE_SWVER;
            HW_VER_OFFSET = 1 + BASE_SWVER;
            PROJ_OFFSET = 2 + BASE_SWVER;
            VER_OFFSET = 19 + BASE_SWVER;
            DATA_OFFSET = 29 + BASE_SWVER;
            ORA_OFFSET = 41 + BASE_SWVER;
            NOME_OFFSET = 50 + BASE_SWVER;
            LINGUE_OFFSET = 72 + BASE_SWVER;

            // The sum covers bytes 0 to SW_len minus 1 and then SW_len plus 8196 up to the header
            // plus 228, skipping the gap that holds the checksum slot at SW_len plus 8192; lenCrc,
            // fixed per layout, is then added.
            i = 0;
            chksum = 0;
            for (; i < SW_len; i++)
                chksum += buf_flash[i];
            i = SW_len + 8196;
            for (; i < BASE_SWVER + 228; i++)
                chksum += buf_flash[i];
            chksum += lenCrc;

            byte[] appCheckSum = BitConverter.GetBytes(chksum);
            for (uint i = 0; i < 4; i++)
                buf_flash[SW_len + 8192 + i] = appCheckSum[i];

            writeStream = new FileStream(ProjectFileIn_Bin, FileMode.Create);
            BinaryWriter writeBinStream = new BinaryWriter(writeStream);
            writeBinStream.Write(buf_flash, 0, (int)NewFileLen);
            writeStream.Close();

            string m_Proj = StrFromBuffer(buf_flash, (int)PROJ_OFFSET).Trim();
            string m_Nome = StrFromBuffer(buf_flash, (int)NOME_OFFSET).Trim();
            string m_Ver = StrFromBuffer(buf_flash, (int)VER_OFFSET).Trim();
            // Easy names use name and version only, joined by an underscore.
            ProjectFileS = path + "\\" + m_Nome + "_" + m_Ver;

            LingueInstallateMask = (uint)ByteArrayToInt32(buf_flash, (int)LINGUE_OFFSET);
            StrLingue = "";
            for (i = 0, mask = 1; i < LingueCod.Length; i++, mask <<= 1)
            {
                if ((LingueInstallateMask & mask) == mask)
                {
                    StrLingue = StrLingue + "-" + LingueCod[i];
                }
            }
            ProjectFileS = ProjectFileS + " " + StrLingue;
            ProjectFileS = ProjectFileS + "- [" + chksum.ToString("X4") + "]";
            ProjectFileOut_Bin = ProjectFileS + "- EXE.BIN";
            ProjectFileOut_Map = ProjectFileS + "- MAP non programmare.map";

            File.Copy(ProjectFileIn_Bin, ProjectFileOut_Bin, true);
            try
            {
                File.Copy(ProjectFileIn_Map, ProjectFileOut_Map, true);
            }
            catch
            {
                // probabilmente non c'è map
            }

            Output("");
            Output(ProjectFileOut_Bin);
            Output(ProjectFileOut_Map);
            Output("");
            Output("Operazione Eseguita");
        }

        /// <summary>
        /// Header fields of an update file; LeggiFileUpdateInfo fills Proj, Nome, Logo, Ver, HwVer
        /// and VerHwStr.
        /// </summary>
        public class UpdateFileInfo
        {
            public string Proj;
            public string Nome;
            public string Logo;
            public string Ver;
            public string VerHwStr;
            public int Size;
            public int Tipo;
            public int HwVer;
        }


        /// <summary>
        /// Reads up to 2 MB of an update file and extracts its header fields, first assuming the
        /// header at 0x100; it also overwrites the shared offset fields and buffer.
        /// </summary>
        public UpdateFileInfo LeggiFileUpdateInfo(string nomefile)
        {

            BASE_SWVER = 0X00100;
            MAX_LUNGH_FILE = 2 * 1024 * 1024;
            VER_COMM_OFFSET = BASE_SWVER;
            HW_VER_OFFSET = 1 + BASE_SWVER;
            PROJ_OFFSET = 2 + BASE_SWVER;
            VER_OFFSET = 13 + BASE_SWVER;
            LOGO_OFFSET = 23 + BASE_SWVER;
            DATA_OFFSET = 34 + BASE_SWVER;
            ORA_OFFSET = 46 + BASE_SWVER;
            NOME_OFFSET = 55 + BASE_SWVER;
            LINGUE_OFFSET = 72 + BASE_SWVER;

            buf_flash = new byte[MAX_LUNGH_FILE];

            readStream = new FileStream(nomefile, FileMode.Open);
            BinaryReader readBinStream = new BinaryReader(readStream);

            for (i = 0; i < MAX_LUNGH_FILE; i++)
                buf_flash[i] = 0xff;

            file_len = (uint)readBinStream.BaseStream.Length;
            if (file_len > MAX_LUNGH_FILE)
                file_len = MAX_LUNGH_FILE;
            readBinStream.Read(buf_flash, 0, (int)file_len);
            readStream.Close();

            var infoFile = new UpdateFileInfo();

            infoFile.Proj = StrFromBuffer(buf_flash, (int)PROJ_OFFSET).Trim();
            infoFile.Nome = StrFromBuffer(buf_flash, (int)NOME_OFFSET).Trim();
            infoFile.Logo = StrFromBuffer(buf_flash, (int)LOGO_OFFSET).Trim();
            infoFile.Ver = StrFromBuffer(buf_flash, (int)VER_OFFSET).Trim();
            // A project field without "Sw" makes it look for a fixed four-byte marker anywhere in
            // the image, then for the Easy header layout.
            if (!infoFile.Proj.Contains("Sw"))
            {
                int index = search(buf_flash, new byte[] { 0x43, 0x56, 0x32, 0x30 }); // hydra CV20
                // A marker at index 0 is treated as not found, since only positive indexes pass;
                // the version text starts right after the four marker bytes.
                if (index > 0)
                {
                    infoFile.Proj = "Sw039-HyLT";
                    infoFile.Nome = "HydraLT20";
                    infoFile.Logo = "";
                    infoFile.Ver = StrFromBuffer(buf_flash, index + 4).Trim(); ;
                }
                else
                {
                    // For files of at least 262000 bytes the Easy layout at 0x3FF00 is tried; Proj
                    // is always replaced by what is read there, but name and version are only
                    // taken when it contains "DDIBC", otherwise they keep the values read at
                    // 0x100.
                    if (file_len >= 262000)
                    {
                        BASE_SWVER = 0X3FF00;
                        VER_COMM_OFFSET = BASE_SWVER;
                        HW_VER_OFFSET = 1 + BASE_SWVER;
                        PROJ_OFFSET = 2 + BASE_SWVER;
                        VER_OFFSET = 19 + BASE_SWVER;
                        DATA_OFFSET = 29 + BASE_SWVER;
                        ORA_OFFSET = 41 + BASE_SWVER;
                        NOME_OFFSET = 50 + BASE_SWVER;
                        LINGUE_OFFSET = 72 + BASE_SWVER;
                        infoFile.Proj = StrFromBuffer(buf_flash, (int)PROJ_OFFSET).Trim();
                        if (infoFile.Proj.Contains("DDIBC"))
                        {
                            infoFile.Nome = StrFromBuffer(buf_flash, (int)NOME_OFFSET).Trim();
                            infoFile.Logo = "EASY";
                            infoFile.Ver = StrFromBuffer(buf_flash, (int)VER_OFFSET).Trim();
                        }
                    }
                }
            }
            infoFile.HwVer = 0;
            infoFile.VerHwStr = "";
            if (infoFile.Proj.Contains("ICON"))
            {
                // HW_VER_OFFSET belongs to whichever layout was set last, so an Easy-layout file
                // reads its hardware byte at 0x3FF01.
                infoFile.HwVer = ByteArrayToInt8(buf_flash, (int)HW_VER_OFFSET);
                switch (infoFile.HwVer)
                {
                    case 50:
                        infoFile.VerHwStr = " J";
                        break;
                    case 66:
                        infoFile.VerHwStr = " C";
                        break;
                    default:
                        infoFile.VerHwStr = "";
                        break;
                }
            }
            return infoFile;
        }

        /// <summary>
        /// Returns the first index where needle occurs, or -1; each start position is compared byte
        /// by byte, and an empty needle matches at 0.
        /// </summary>
        static int search(byte[] haystack, byte[] needle)
        {
            for (int i = 0; i <= haystack.Length - needle.Length; i++)
            {
                if (match(haystack, needle, i))
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Reports false when needle would run past the end of haystack instead of indexing out of
        /// range.
        /// </summary>
        static bool match(byte[] haystack, byte[] needle, int start)
        {
            if (needle.Length + start > haystack.Length)
            {
                return false;
            }
            else
            {
                for (int i = 0; i < needle.Length; i++)
                {
                    if (needle[i] != haystack[i + start])
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        string StrFromBuffer(byte[] b, int offs)
        {
            string Buf = "";
            // Reads printable bytes up to the first one below 32, an erased byte (0xFF) or the
            // buffer end.
            while (offs < b.Length && b[offs] >= 32 && b[offs] != 0xFF)
                Buf += ((char)b[offs++]).ToString();
            return Buf;
        }
        void Output(string s)
        {
            output = output + s + "\r\n";
        }

        /// <summary>
        /// Reads a 16-bit value and sign-extends it, so bytes 0xFF 0xFF give -1.
        /// </summary>
        int ByteArrayToInt(byte[] buf,
								 int offset)
        {
            return BitConverter.ToInt16(buf, offset);
        }

        byte ByteArrayToInt8(byte[] buf,
                                 int offset)
        {
            return buf[offset];
        }

        int ByteArrayToInt32(byte[] buf,
								 int offset)
        {
            return BitConverter.ToInt32(buf, offset);
        }

        string ByteArrayToString(byte[] buf,
								 int offset)
        {
            return BitConverter.ToString(buf, offset);
        }
        // arrotonda per eccesso un multiplo di 128

        long ApprossimaSup(long dato, int bbase)
        {
            long r = dato % bbase;
            dato -= r;
            if (r != 0)
                dato += bbase;

            return dato;
        }


        /// <summary>
        /// Patches a new logo and icon set into a 512 KB image, writes it to TEMPFILE.BIN in the
        /// same folder, then runs the WBox path (tipo 0) on that temporary file, whose returned
        /// text is discarded.
        /// </summary>
        public void CreaVersioneIconCustom(string nomefile, string path, Bitmap logo, Bitmap listaicone)
        {
            ProjectFileIn_Bin = path + "\\" + nomefile + ".bin";
            string ProjectFileTmp = path + "\\TEMPFILE.BIN";
            MAX_LUNGH_FILE = 512 * 1024;
            BASE_SWVER = 0X00100;
            BASE_SWINFOAUX = 0X00010;
            readStream = new FileStream(ProjectFileIn_Bin, FileMode.Open);
            BinaryReader readBinStream = new BinaryReader(readStream);

            buf_flash = new byte[MAX_LUNGH_FILE];
            for (i = 0; i < MAX_LUNGH_FILE; i++)
                buf_flash[i] = 0xff;

            file_len = (uint)readBinStream.BaseStream.Length;
            if (file_len > MAX_LUNGH_FILE)
                file_len = MAX_LUNGH_FILE;
            NewFileLen = (uint)readBinStream.BaseStream.Length;

            readBinStream.Read(buf_flash, 0, (int)file_len);
            readStream.Close();

            // The auxiliary table at 0x10 must start with this signature word; otherwise a message
            // is shown and nothing is written.
            uint firma = (uint)ByteArrayToInt32(buf_flash, (int)BASE_SWINFOAUX);
            if (firma != 0xABCD5678)
            {
                MessageBox.Show("Version Error!!!!");
                return;
            }

            // Table layout after the signature: logo offset at +4, logo height at +8 and width at
            // +10 (16-bit), icon offset at +12 and icon count at +16.
            int offsetLogo = ByteArrayToInt32(buf_flash, (int)BASE_SWINFOAUX + 4);
            int larghezzaLogo = ByteArrayToInt(buf_flash, (int)BASE_SWINFOAUX + 10);
            int altezzaLogo = ByteArrayToInt(buf_flash, (int)BASE_SWINFOAUX + 8);

            int offsetIcone = ByteArrayToInt32(buf_flash, (int)BASE_SWINFOAUX + 12);
            int numeroIcone = ByteArrayToInt32(buf_flash, (int)BASE_SWINFOAUX + 16);

            // The supplied logo must match the stored width and height exactly.
            if ((logo.Width != larghezzaLogo) || (logo.Height != altezzaLogo))
            {
                MessageBox.Show("Logo dimension Error!!!!");
                return;
            }
            Bitmap newBitmap = new Bitmap(larghezzaLogo, altezzaLogo);
            InfoScansione scansioneLogo = new InfoScansione("logo", logo, true);
            scansioneLogo.mode = (int)ScanMode.Horizontal;
            scansioneLogo.CreazioneBitmapVettoreC(ref newBitmap);
            // The scanned bytes are copied to the stored offset with no check against the buffer
            // end.
            for (i = 0; i < scansioneLogo.indexBin; i++)
                buf_flash[i + offsetLogo] = scansioneLogo.scanBin[i];

            // The icons are taken as a vertical strip of numeroIcone icons, each 32x32.
            newBitmap = new Bitmap(32, 32 * numeroIcone);
            InfoScansione scansioneIcone = new InfoScansione("icone", listaicone, true);
            scansioneIcone.mode = (int)ScanMode.Horizontal;
            scansioneIcone.CreazioneBitmapVettoreC(ref newBitmap);
            for (i = 0; i < scansioneIcone.indexBin; i++)
                buf_flash[i + offsetIcone] = scansioneIcone.scanBin[i];

            // Writes NewFileLen bytes, the file's length read before clamping.
            writeStream = new FileStream(ProjectFileTmp, FileMode.Create);
            BinaryWriter writeBinStream = new BinaryWriter(writeStream);
            writeBinStream.Write(buf_flash, 0, (int)NewFileLen);
            writeStream.Close();

            string strFileName = "";
            CreaVersioneFirmware("TEMPFILE", path, 0, ref strFileName);
            return;
        }

        // per ora serve per il file EXE di h2 

        public void CreaVersioneConFileLinkato(string nomefile, string path, string pathFileLinkato)
        {
            // The message is shown, then the method carries on with the link.
            MessageBox.Show("Non più supportato");

            ProjectFileIn_Bin = path + "\\" + nomefile + ".bin";
            string ProjectFileTmp = path + "\\TEMPFILE.bin";
            MAX_LUNGH_FILE = 512 * 1024;
            BASE_SWVER = 0X00100;
            BASE_SWINFOAUX = 0X00010;
            readStream = new FileStream(ProjectFileIn_Bin, FileMode.Open);
            BinaryReader readBinStream = new BinaryReader(readStream);

            buf_flash = new byte[MAX_LUNGH_FILE];
            for (i = 0; i < MAX_LUNGH_FILE; i++)
                buf_flash[i] = 0xff;

            file_len = (uint)readBinStream.BaseStream.Length;
            if (file_len > MAX_LUNGH_FILE)
                file_len = MAX_LUNGH_FILE;
            readBinStream.Read(buf_flash, 0, (int)file_len);
            readStream.Close();

            // Requires the same signature as the logo path; the word at +4 must hold a fixed
            // marker value before linking, and since a successful run writes the original length
            // there, running again on the result stops at that check.
            uint firma = (uint)ByteArrayToInt32(buf_flash, (int)BASE_SWINFOAUX);
            if (firma != 0xABCD5678)
            {
                System.Windows.Forms.MessageBox.Show("Version Error!!!!");
                return;
            }

            uint offsetLinkato = (uint)ByteArrayToInt32(buf_flash, (int)BASE_SWINFOAUX + 4);
            uint lunghezzaLinkato = (uint)ByteArrayToInt32(buf_flash, (int)BASE_SWINFOAUX + 8);

            if (offsetLinkato != 0x5555AAAA)
            {
                return;
            }


            // The name of the file to link is read as text from the aux table at +12 and looked up
            // in pathFileLinkato.
            string file2 = pathFileLinkato + "\\" + StrFromBuffer(buf_flash, (int)BASE_SWINFOAUX + 12);
            System.IO.FileInfo ff = new System.IO.FileInfo(file2);
            string subEXT = ff.Extension;
            bool esiste = ff.Exists;
            // verificare se è IOP
            bool isIOP = false;
            if (!esiste)
            {
                System.Windows.Forms.MessageBox.Show("Non c'è il file \r\n" + file2);
                readStream.Close();

                return;
            }
            else
            {
                // The extension test is case-sensitive, so only ".IOP" and ".iop" match.
                if ((subEXT == ".IOP") || (subEXT == ".iop"))
                    isIOP = true;

                readStream = new FileStream(file2, FileMode.Open);
                readBinStream = new BinaryReader(readStream);

                uint file2_len = (uint)readBinStream.BaseStream.Length;
                NewFileLen = file2_len + file_len;
                // The space check runs before the extra byte for an IOP file is counted.
                if (NewFileLen > MAX_LUNGH_FILE)
                {
                    System.Windows.Forms.MessageBox.Show("Non c'è spazio!!!!");
                    readStream.Close();

                    return;
                }

                if (isIOP)
                {
                    // An IOP file gets a 0x11 byte in front, and its stored length includes that
                    // byte.
                    buf_flash[file_len] = 0x11;
                    readBinStream.Read(buf_flash, (int)(file_len + 1), (int)file2_len);
                    file2_len++;
                    NewFileLen = NewFileLen + 1;
                }
                else
                    readBinStream.Read(buf_flash, (int)file_len, (int)file2_len);
                readStream.Close();
                // si aggiorna l'informazione sul file aggiunto
                byte[] appValA = BitConverter.GetBytes(file_len);
                byte[] appValL = BitConverter.GetBytes(file2_len);
                for (i = 0; i < 4; i++)
                    buf_flash[BASE_SWINFOAUX + 4 + i] = appValA[i];
                for (i = 0; i < 4; i++)
                    buf_flash[BASE_SWINFOAUX + 8 + i] = appValL[i];

                // Example: 100000 bytes after linking round up to 100096; the checksum still
                // covers bytes 4 to the full 512 KB, erased bytes included.
                NewFileLen = (uint)ApprossimaSup(NewFileLen, 128);
                chksum = 0;
                for (i = 4; i < MAX_LUNGH_FILE; i++)
                    chksum = chksum + buf_flash[i];
                byte[] appCheckSum = BitConverter.GetBytes(chksum);
                for (int j = 0; j < 4; j++)
                    buf_flash[j] = appCheckSum[j];

                writeStream = new FileStream(ProjectFileTmp, FileMode.Create);
                BinaryWriter writeBinStream = new BinaryWriter(writeStream);
                writeBinStream.Write(buf_flash, 0, (int)NewFileLen);
                writeStream.Close();

                // The linked image replaces the original .bin, while TEMPFILE.bin stays in the
                // folder.
                File.Copy(ProjectFileTmp, ProjectFileIn_Bin, true);
              }
           
        }

    }

}
