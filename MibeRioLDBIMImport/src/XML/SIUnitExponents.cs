/*
 * Holds the exponents of the eight base quantities of a unit and serializes them as XML
 * attributes. The same values can be built from, or converted to, an int array or an eight-item
 * Tuple, both in the order metre, kg, second, ampere, kelvin, mol, candela, radian. A set of
 * predefined tuples names common units. Because Tuple compares item by item, an instance converted
 * to a tuple can be matched against those values with Equals.
 */
using System;
using System.Security;
using System.Xml;

namespace MibeRio.LDBIM.Import.XML
{
    [System.Xml.Serialization.XmlType("SIUnitExponents")]
    public class SIUnitExponents : BaseNode
    {
        /// <summary>
        /// Excluded from XML serialization, so it exists only on the object in memory.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public CADInsertedFileParameter pCADInsertedFileParameter { get; set; }
        #region XML Attributes

        /// <summary>
        /// Name: Length
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("m")] public int Meter { get; set; }

        /// <summary>
        /// Name: Weight
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("kg")] public int Kg { get; set; }

        /// <summary>
        /// Name: Time
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("s")] public int Second { get; set; }

        /// <summary>
        /// Name: Current
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("A")] public int Ampere { get; set; }

        /// <summary>
        /// Name: Temperature
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("K")] public int Kelvin { get; set; }

        /// <summary>
        /// Name: Mol
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("mol")]
        public int Mol { get; set; }

        /// <summary>
        /// Name: Luminance
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("cd")] public int Candela { get; set; }

        /// <summary>
        /// Radian is kept as an eighth exponent, which lets Angle below differ from Unitless even
        /// though both have all-zero base exponents.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("rad")] public int Radian { get; set; }
        #endregion

        #region Predefined exponents

        /// <summary>
        /// Each value is ordered (m, kg, s, A, K, mol, cd, rad). For example, ForceNewton is (1, 1,
        /// -2, 0, …), which is kg·m·s⁻². These are static fields shared by every user of the class.
        /// </summary>
        public static Tuple<int, int, int, int, int, int, int, Tuple<int>> Unitless = GetRawExponents(0, 0, 0, 0, 0, 0, 0, 0);
        public static Tuple<int, int, int, int, int, int, int, Tuple<int>> Angle = GetRawExponents(0, 0, 0, 0, 0, 0, 0, 1);
        public static Tuple<int, int, int, int, int, int, int, Tuple<int>> LengthMeter = GetRawExponents(1, 0, 0, 0, 0, 0, 0, 0);
        public static Tuple<int, int, int, int, int, int, int, Tuple<int>> AreaMeter = GetRawExponents(2, 0, 0, 0, 0, 0, 0, 0);
        public static Tuple<int, int, int, int, int, int, int, Tuple<int>> VolumeMeter = GetRawExponents(3, 0, 0, 0, 0, 0, 0, 0);
        public static Tuple<int, int, int, int, int, int, int, Tuple<int>> WeightKg = GetRawExponents(0, 1, 0, 0, 0, 0, 0, 0);
        public static Tuple<int, int, int, int, int, int, int, Tuple<int>> TimeSecond = GetRawExponents(0, 0, 1, 0, 0, 0, 0, 0);
        /// <summary>
        /// ElectricalFrequency below holds the same exponents, so the two compare equal.
        /// </summary>
        public static Tuple<int, int, int, int, int, int, int, Tuple<int>> FrequencyHz = GetRawExponents(0, 0, -1, 0, 0, 0, 0, 0);
        public static Tuple<int, int, int, int, int, int, int, Tuple<int>> ElectricalCurrentAmpere = GetRawExponents(0, 0, 0, 1, 0, 0, 0, 0);
        public static Tuple<int, int, int, int, int, int, int, Tuple<int>> ElectricalTemperatureKelvin = GetRawExponents(0, 0, 0, 0, 1, 0, 0, 0);
        public static Tuple<int, int, int, int, int, int, int, Tuple<int>> ElectricalLuminanceCandela = GetRawExponents(0, 0, 0, 0, 0, 0, 1, 0);
        public static Tuple<int, int, int, int, int, int, int, Tuple<int>> ElectricalFrequency = GetRawExponents(0, 0, -1, 0, 0, 0, 0, 0);
        public static Tuple<int, int, int, int, int, int, int, Tuple<int>> ForceNewton = GetRawExponents(1, 1, -2, 0, 0, 0, 0, 0);
        public static Tuple<int, int, int, int, int, int, int, Tuple<int>> EnergyJoule = GetRawExponents(2, 1, -2, 0, 0, 0, 0, 0);
        public static Tuple<int, int, int, int, int, int, int, Tuple<int>> ElectricalPowerWatt = GetRawExponents(2, 1, -3, 0, 0, 0, 0, 0);
        public static Tuple<int, int, int, int, int, int, int, Tuple<int>> HVACPressurePascal = GetRawExponents(-1, 1, -2, 0, 0, 0, 0, 0);
        public static Tuple<int, int, int, int, int, int, int, Tuple<int>> ElectricalPotentialVolt = GetRawExponents(2, 1, -3, -1, 0, 0, 0, 0);
        public static Tuple<int, int, int, int, int, int, int, Tuple<int>> ElectricalResistanceOhm = GetRawExponents(2, 1, -3, -2, 0, 0, 0, 0);
        public static Tuple<int, int, int, int, int, int, int, Tuple<int>> ElectricalResistivityOhmMeter = GetRawExponents(3, 1, -3, -2, 0, 0, 0, 0);
        public static Tuple<int, int, int, int, int, int, int, Tuple<int>> Speed = GetRawExponents(1, 0, -1, 0, 0, 0, 0, 0);
        public static Tuple<int, int, int, int, int, int, int, Tuple<int>> MassDensity = GetRawExponents(-3, 1, 0, 0, 0, 0, 0, 0);

        #endregion

        public SIUnitExponents()
        {
                    
        }

        /// <summary>
        /// Fills exponents by position. A shorter array leaves the trailing quantities at 0, and
        /// entries past the eighth are ignored. For example, {1, 0, -1} gives Meter 1 and Second
        /// -1, which equals Speed.
        /// </summary>
        public SIUnitExponents(int[] exponents)
        {
            int count = exponents.Length;
            if (count >= 8)
                Radian = exponents[7];
            if (count >= 7)
                Candela = exponents[6];
            if (count >= 6)
                Mol = exponents[5];
            if (count >= 5)
                Kelvin = exponents[4];
            if (count >= 4)
                Ampere = exponents[3];
            if (count >= 3)
                Second = exponents[2];
            if (count >= 2)
                Kg = exponents[1];
            if (count >= 1)
                Meter = exponents[0];
        }

        /// <summary>
        /// The eighth exponent is read from Rest, because a .NET Tuple holds only seven items
        /// directly and keeps the eighth in a nested tuple.
        /// </summary>
        public SIUnitExponents(Tuple<int, int, int, int, int, int, int, Tuple<int>> exponents)
        {
            Meter = exponents.Item1;
            Kg = exponents.Item2;
            Second = exponents.Item3;
            Ampere = exponents.Item4;
            Kelvin = exponents.Item5;
            Mol = exponents.Item6;
            Candela = exponents.Item7;
            Radian = exponents.Rest.Item1;
        }

        #region SIUnitExponent helper methods
        /// <summary>
        /// Builds the tuple shape that every predefined value and both conversions use, nesting
        /// radian as Rest.Item1.
        /// </summary>
        public static Tuple<int, int, int, int, int, int, int, Tuple<int>> GetRawExponents(
            int meter, int kg, int second, int ampere, int kelvin, int mol, int candela, int radian)
        {
            return new Tuple<int, int, int, int, int, int, int, Tuple<int>>(
                meter, kg, second, ampere, kelvin, mol, candela, new Tuple<int>(radian));
        }

        /// <summary>
        /// Lets an instance be compared with the predefined values after conversion, for example by
        /// calling Equals against Speed. A null instance throws NullReferenceException here.
        /// </summary>
        public static implicit operator Tuple<int, int, int, int, int, int, int, Tuple<int>>(SIUnitExponents self)
        {
            return GetRawExponents(self.Meter, self.Kg, self.Second, 
                self.Ampere, self.Kelvin, self.Mol, self.Candela, self.Radian);
        }

        /// <summary>
        /// Uses the same order as the int[] constructor, so converting to an array and back
        /// reproduces the exponents.
        /// </summary>
        public static implicit operator int[](SIUnitExponents self)
        {
            return new[] {self.Meter, self.Kg, self.Second, self.Ampere, self.Kelvin, self.Mol, self.Candela, self.Radian};
        }
        #endregion
    }
}
