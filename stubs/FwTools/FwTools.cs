// Stands in for FwTools of the BSL430.NET library (BSL430_NET.FirmwareTools), which GardaLia.DDVersion
// uses to read an Intel-HEX firmware image. Own code, written from that caller: only Parse of an
// Intel-HEX file into one node per data byte, sorted by address.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace BSL430_NET.FirmwareTools
{
    public static class FwTools
    {
        public enum FwFormat { INTEL_HEX }

        public class FwNode
        {
            public long Addr;
            public byte Data;
        }

        public class Firmware
        {
            public List<FwNode> Nodes;
        }

        /// <summary>
        /// Reads the data records (00) of an Intel-HEX file, with extended segment (02) and extended
        /// linear (04) addresses, up to the end record (01). A record whose checksum does not add up
        /// throws InvalidDataException. The last argument is not used (the caller passes false).
        /// </summary>
        public static Firmware Parse(string path, FwFormat format, bool unused)
        {
            var nodes = new List<FwNode>();
            long baseAddr = 0;
            foreach (string raw in File.ReadLines(path))
            {
                string line = raw.Trim();
                if (!line.StartsWith(":"))
                    continue;
                byte[] rec = new byte[(line.Length - 1) / 2];
                for (int i = 0; i < rec.Length; i++)
                    rec[i] = Convert.ToByte(line.Substring(1 + 2 * i, 2), 16);
                if (rec.Length < 5 || rec.Length != rec[0] + 5 || rec.Sum(b => b) % 256 != 0)
                    throw new InvalidDataException("Intel-HEX record not valid: " + line);
                int len = rec[0], offset = rec[1] << 8 | rec[2], type = rec[3];
                if (type == 0)
                    for (int i = 0; i < len; i++)
                        nodes.Add(new FwNode { Addr = baseAddr + offset + i, Data = rec[4 + i] });
                else if (type == 1)
                    break;
                else if (type == 2)
                    baseAddr = (long)(rec[4] << 8 | rec[5]) << 4;
                else if (type == 4)
                    baseAddr = (long)(rec[4] << 8 | rec[5]) << 16;
            }
            return new Firmware { Nodes = nodes.OrderBy(n => n.Addr).ToList() };
        }
    }
}
