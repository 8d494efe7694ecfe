using System.Collections.Generic;

namespace CalvoVia
{
    /// <summary>
    /// ISOBUS names for the fields of a NAME, and the PGNs and PF that the control functions use.
    /// An unknown code gives its number as text.
    /// </summary>
    public static class IsoD
    {
        /// <summary>
        /// 65242 and 64653 are full PGNs; PF_PROPA is only the PDU Format byte. Don't compare them
        /// against each other.
        /// </summary>
        public const uint PGN_ECU_SW = 65242;
        public const uint PGN_PRODUCT_IDENT = 64653;
        /// <summary>
        /// PF 239 is below 240, so it is PDU1 format. Its PDU Specific byte carries a destination
        /// address, not part of the PGN.
        /// </summary>
        public const byte PF_PROPA = 239;
        public const uint PGN_TS101112_CMD_ADDRESS = 65240;

        /// <summary>
        /// The industry group is a 3-bit NAME field, so 0 to 7. Groups 6 and 7 are not listed and
        /// come back as "6" and "7".
        /// </summary>
        public static string GetIndustryName(uint ig)
        {
            return Lookup(Industry_Names, ig);
        }

        // Device classes are defined per industry group; only the agricultural group is listed.
        public static string GetDeviceClassName(uint ig, uint devClass)
        {
            // Class numbers are only named when ig is 2, the agricultural group.
            // GetDeviceClassName(2, 1) gives "Tractor", but GetDeviceClassName(1, 1) gives "1".
            if (ig == 2) return Lookup(AgDeviceClass_Names, devClass);
            return devClass.ToString();
        }

        // Functions below 128 are the same in every industry group and device class.
        public static string GetFunctionName(uint ig, uint devClass, uint function)
        {
            // Only functions 0 to 41 are listed. Any other value below 128 still falls back to its
            // number, as does everything from 128 up.
            if (function < 128) return Lookup(GlobalFunction_Names, function);
            return function.ToString();
        }

        public static string GetManufacturerName(uint code)
        {
            return Lookup(Manufacturer_Names, code);
        }

        /// <summary>
        /// The result is never null. An unknown code gives its decimal text, so callers can show
        /// the result directly.
        /// </summary>
        private static string Lookup(Dictionary<uint, string> table, uint code)
        {
            string name;
            if (table.TryGetValue(code, out name)) return name;
            return code.ToString();
        }

        private static Dictionary<uint, string> Industry_Names = new Dictionary<uint, string>()
        {
            { 0, "Global" },
            { 1, "On-Highway Equipment" },
            { 2, "Agricultural and Forestry Equipment" },
            { 3, "Construction Equipment" },
            { 4, "Marine" },
            { 5, "Industrial-Process Control-Stationary" }
        };

        /// <summary>
        /// There is no entry for 18, so class 18 shows as "18".
        /// </summary>
        private static Dictionary<uint, string> AgDeviceClass_Names = new Dictionary<uint, string>()
        {
            { 0, "Non-specific system" },
            { 1, "Tractor" },
            { 2, "Primary Soil Tillage" },
            { 3, "Secondary Soil Tillage" },
            { 4, "Planters/Seeders" },
            { 5, "Fertilizers" },
            { 6, "Sprayers" },
            { 7, "Harvesters" },
            { 8, "Root Harvesters" },
            { 9, "Forage" },
            { 10, "Irrigation" },
            { 11, "Transport/Trailers" },
            { 12, "Farm Yard Operations" },
            { 13, "Powered Auxiliary Devices" },
            { 14, "Special Crops" },
            { 15, "Earth Work" },
            { 16, "Skidder" },
            { 17, "Sensor Systems" },
            { 19, "Timber Harvesters" },
            { 20, "Forwarders" },
            { 21, "Timber Loaders" },
            { 22, "Timber Processing Machines" },
            { 23, "Mulchers" },
            { 24, "Utility Vehicles" },
            { 25, "Slurry/Manure Applicators" },
            { 26, "Feeders/Mixers" },
            { 27, "Weeders" }
        };

        private static Dictionary<uint, string> GlobalFunction_Names = new Dictionary<uint, string>()
        {
            { 0, "Engine" },
            { 1, "Auxiliary Power Unit" },
            { 2, "Electric Propulsion Control" },
            { 3, "Transmission" },
            { 4, "Battery Pack Monitor" },
            { 5, "Shift Control/Console" },
            { 6, "Power TakeOff (Main or Rear)" },
            { 7, "Axle - Steering" },
            { 8, "Axle - Drive" },
            { 9, "Brakes - System Controller" },
            { 10, "Brakes - Steer Axle" },
            { 11, "Brakes - Drive Axle" },
            { 12, "Retarder - Engine" },
            { 13, "Retarder - Driveline" },
            { 14, "Cruise Control" },
            { 15, "Fuel System" },
            { 16, "Steering Controller" },
            { 17, "Suspension - Steer Axle" },
            { 18, "Suspension - Drive Axle" },
            { 19, "Instrument Cluster" },
            { 20, "Trip Recorder" },
            { 21, "Cab Climate Control" },
            { 22, "Aerodynamic Control" },
            { 23, "Vehicle Navigation" },
            { 24, "Vehicle Security" },
            { 25, "Network Interconnect ECU" },
            { 26, "Body Controller" },
            { 27, "Power TakeOff (Secondary or Front)" },
            { 28, "Off Vehicle Gateway" },
            { 29, "Virtual Terminal (in cab)" },
            { 30, "Management Computer" },
            { 31, "Propulsion Battery Charger" },
            { 32, "Headway Controller" },
            { 33, "System Monitor" },
            { 34, "Hydraulic Pump Controller" },
            { 35, "Suspension - System Controller" },
            { 36, "Pneumatic - System Controller" },
            { 37, "Cab Controller" },
            { 38, "Tire Pressure Control" },
            { 39, "Ignition Control Module" },
            { 40, "Seat Control" },
            { 41, "Lighting - Operator Controls" }
        };

        // The manufacturer codes that ControlFunction.IsRealManufDigiDevice treats as its own.
        private static Dictionary<uint, string> Manufacturer_Names = new Dictionary<uint, string>()
        {
            { 756, "DigiDevice" },
            { 842, "DigiDevice" },
            { 1189, "DigiDevice" }
        };
    }
}
