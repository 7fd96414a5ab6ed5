/*
 * Collects static helpers for a Revit add-in: unit conversions between Revit's internal feet and
 * metric or imperial values, parsing and formatting of feet-inch text, picking elevator family
 * instances by category and marker parameters, parameter lookup, set and remove, zip extraction
 * into a bounded folder, and small file and UI utilities. Most converters take an object, parse
 * its ToString() through ConvertTodDouble, and return 0.0 on null or on any exception rather than
 * throwing. The parameter accessors search the instance, then its type, then its family, and last
 * a FamilyManager. The named attribute wrappers (web service URI, geo region, local file name)
 * call those accessors, and the URI wrappers fall back from the current parameter name to an older
 * one. Display formatting goes from ConvertValueToImperial through ImperialRoundingValue into
 * InchesToImperialString, and BinPath and DataPath are cached in static fields after their first
 * read.
 */
namespace MibeRio.LDBIM.Import
{
    using Autodesk.Internal.InfoCenter;
    using Autodesk.Revit.DB;
    using Autodesk.Revit.UI.Selection;
    using Autodesk.Windows;
    using MibeRio.LDBIM.Import.Common.Async;
    using MibeRio.LDBIM.Import.XML;
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.IO.Compression;
    using System.Linq;
    using System.Reflection;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Threading;

    public static class Helper
    {
        /// <summary>
        /// Revit's internal length unit is the foot, so these factors convert between it and
        /// metric: 2 ft × 304.8 gives 609.6 mm, and 0.3048 is the same factor for metres.
        /// </summary>
        public const double feet2mm = 304.8;
        public const double feet2m = 0.3048;
        /// <summary>
        /// m2feet and mm2feet are the reciprocals of feet2m and feet2mm, so multiplying keeps round
        /// trips consistent: 304.8 mm × mm2feet gives 1.0 ft.
        /// </summary>
        public const double m2feet = 3.280839895013123;
        public const double mm2feet = 0.0032808398950131233;

        #region Files

        /// <summary>
        /// Resolves the folder holding the executing add-in assembly on the first read and caches
        /// it in m_binPath; when GetDirectoryName yields null, an empty string is cached, so the
        /// lookup is not retried.
        /// </summary>
        public static string BinPath
        {
            get
            {
                if (m_binPath == null)
                {
                    m_binPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) ?? string.Empty;
                }

                return m_binPath;
            }
        }

        /// <summary>
        /// Built from BinPath plus a Data subfolder and cached in m_DataPath; it is derived text
        /// only, and nothing here checks that the folder exists.
        /// </summary>
        public static string DataPath
        {
            get
            {
                if (m_DataPath == null)
                {
                    m_DataPath = Path.Combine(BinPath, "Data");
                }

                return m_DataPath;
            }
        }

        private static string m_binPath;

        private static string m_DataPath;

        public static string ShortPluginName
        {
            get
            {
                return "Liftdesigner";
            }
        }

        /// <summary>
        /// Unlike the other two names, this one is passed through Common.XML.TR.Get on every read
        /// instead of being returned as a fixed literal.
        /// </summary>
        public static string LongPluginName
        {
            get
            {
                return Common.XML.TR.Get("MibeRio® LDBIM Import for Revit");
            }
        }

        public static string UpdateFamiliesPluginName
        {
            get
            {
                return "MibeRio® LDBIM Import in Project";
            }
        }

        #endregion Files

        #region Convertors

        /// <summary>
        /// Revit angles such as LocationPoint.Rotation are in radians; 90 degrees gives π/2 ≈
        /// 1.5708, and RadToDegree reverses it.
        /// </summary>
        public static double DegreeToRad(double degree)
        {
            return degree * Math.PI / 180.0;
        }

        public static double RadToDegree(double rad)
        {
            return rad * 180.0 / Math.PI;
        }

        public static double RevitToMM(double revit)
        {
            return revit * feet2mm;
        }

        /// <summary>
        /// Math.Round defaults to banker's rounding, so a value landing exactly on 2.5 mm becomes 2
        /// and 3.5 mm becomes 4; 1 ft gives 304.8, which rounds to 305.
        /// </summary>
        public static double RevitToMMRounded(double revit)
        {
            return Math.Round(RevitToMM(revit));
        }

        public static double MMToRevit(double mm)
        {
            return mm * mm2feet;
        }

        /// <summary>
        /// Parses the value's ToString() with the current culture, so "1,5" and "1.5" read
        /// differently depending on locale; on failure doubleValue is 0. A null value throws here,
        /// which is why the callers in this class test for null first.
        /// </summary>
        public static bool ConvertTodDouble(object value, out double doubleValue)
        {
            return double.TryParse(value.ToString(), out doubleValue);
        }

        /// <summary>
        /// The parse result is ignored, so unparseable text converts as 0 m; 10 ft gives 3.048 m.
        /// </summary>
        public static double ConvertFeetsToM(object dblFeet)
        {
            try
            {
                if (dblFeet == null) return 0.0;
                double dblM;
                ConvertTodDouble(dblFeet, out dblM);
                return (dblM * Helper.feet2m);
            }
            catch
            {
                return 0.0;
            }
        }

        /// <summary>
        /// Parses the object and then defers to the double overload; null or unparseable input
        /// gives 0.0 rather than an exception.
        /// </summary>
        public static double ConvertSIToRevit(object dblSI, int lengthExponent)
        {
            try
            {
                if (dblSI == null) return 0.0;
                double SI;
                if (!ConvertTodDouble(dblSI, out SI)) return 0.0;

                return ConvertSIToRevit(SI, lengthExponent);
            }
            catch
            {
                return 0.0;
            }
        }

        /// <summary>
        /// Scales by 0.3048 raised to -lengthExponent, where the exponent is the power of length in
        /// the unit: 1 m with exponent 1 gives 3.2808 ft, 1 m² with exponent 2 gives 10.7639 ft²,
        /// and exponent 0 leaves the value unchanged.
        /// </summary>
        public static double ConvertSIToRevit(double dblSI, int lengthExponent)
        {
            try
            {
                return (dblSI * Math.Pow(Helper.feet2m, -lengthExponent));
            }
            catch
            {
                return 0.0;
            }
        }

        /// <summary>
        /// Negating the exponent inverts the scale: 1 ft with exponent 1 becomes 0.3048 m, and 1
        /// ft² with exponent 2 becomes about 0.0929 m².
        /// </summary>
        public static double ConvertRevitToSI(double dblRevit, int lengthExponent)
        {
            return ConvertSIToRevit(dblRevit, -lengthExponent);
        }

        /// <summary>
        /// Example: 3.048 m × m2feet gives 10 ft; unparseable input converts as 0.
        /// </summary>
        public static double ConvertMToFeets(object dblM)
        {
            try
            {
                if (dblM == null) return 0.0;
                double dblFeet;
                ConvertTodDouble(dblM, out dblFeet);
                return (dblFeet * Helper.m2feet);
            }
            catch
            {
                return 0.0;
            }
        }

        /// <summary>
        /// Converts feet to metres first and then per minute to per second: 200 fpm → 60.96 m →
        /// 1.016 m/s.
        /// </summary>
        public static double ConvertFPMToMPS(object dblFPM)
        {
            try
            {
                if (dblFPM == null) return 0.0;
                double feet = ConvertFeetsToM(dblFPM);
                double ret = feet / 60.0;
                return ret;
            }
            catch
            {
                return 0.0;
            }
        }

        /// <summary>
        /// Reverses the conversion above: 1 m/s → 3.2808 ft → ×60 ≈ 196.85 fpm.
        /// </summary>
        public static double ConvertMPSToFPM(object dblMPS)
        {
            try
            {
                if (dblMPS == null) return 0.0;
                double val = ConvertMToFeets(dblMPS);
                double ret = val * 60.0;
                return ret;
            }
            catch
            {
                return 0.0;
            }
        }

        //feet per second
        public static double ConvertFPSToMPS(object dblFPS)
        {
            try
            {
                // Both units are per second, so only the length changes: 10 ft/s → 3.048 m/s.
                if (dblFPS == null) return 0.0;
                double feet = ConvertFeetsToM(dblFPS);
                double ret = feet;
                return ret;
            }
            catch
            {
                return 0.0;
            }
        }

        public static double ConvertMPSToFPS(object dblMPS)
        {
            try
            {
                if (dblMPS == null) return 0.0;
                // Same result as ConvertMToFeets because the time unit matches: 1 m/s → 3.2808
                // ft/s.
                double val = ConvertMToFeets(dblMPS);
                double ret = val;
                return ret;
            }
            catch
            {
                return 0.0;
            }
        }

        //mile per hour
        public static double ConvertMilePHToMPS(object dblMilePH)
        {
            try
            {
                if (dblMilePH == null) return 0.0;
                double milePh;
                ConvertTodDouble(dblMilePH, out milePh);
                // 2.23694 is the number of miles per hour in one metre per second, so 60 mph →
                // about 26.82 m/s.
                double ret = milePh / 2.23694;
                return ret;
            }
            catch
            {
                return 0.0;
            }
        }

        public static double ConvertMPSToMilePH(object dblMPS)
        {
            try
            {
                if (dblMPS == null) return 0.0;
                double mps;
                ConvertTodDouble(dblMPS, out mps);
                // Multiplying by the same factor reverses it: 26.82 m/s → about 60 mph.
                double ret = mps * 2.23694;
                return ret;
            }
            catch
            {
                return 0.0;
            }
        }

        public static double ConvertInchesPow2ToMMPow2(object dblInchesPow2)
        {
            try
            {
                if (dblInchesPow2 == null) return 0.0;
                double inches2;
                ConvertTodDouble(dblInchesPow2, out inches2);
                // 25.4² = 645.16, so 1 in² → 645.16 mm² and 2 in² → 1290.32 mm².
                double mm2 = inches2 * Math.Pow(25.4, 2);
                return mm2;
            }
            catch
            {
                return 0.0;
            }
        }

        public static double ConvertMMPow2ToInchesPow2(object dblMMPow2)
        {
            try
            {
                if (dblMMPow2 == null) return 0.0;
                double mm2;
                ConvertTodDouble(dblMMPow2, out mm2);
                // Inverse of ConvertInchesPow2ToMMPow2: 645.16 mm² → 1 in².
                double inches2 = (double)mm2 / Math.Pow(25.4, 2);
                return inches2;
            }
            catch
            {
                return 0.0;
            }
        }

        /// <summary>
        /// 1 pound = 0.4535924 kg,
        /// </summary>
        /// <param name="dblPounds"></param>
        /// <returns></returns>
        public static double ConvertPoundsToKilogram(object dblPounds)
        {
            try
            {
                if (dblPounds == null) return 0.0;
                double pounds;
                // Unparseable input parses as 0 and so converts to 0 kg; 100 lb → 45.359 kg.
                ConvertTodDouble(dblPounds, out pounds);

                // 1 pound = 0.45359237 kg,
                return pounds * 0.45359237;
            }
            catch
            {
                return 0.0;
            }
        }

        public static double ConvertKilogramToPounds(object dblKilogram)
        {
            try
            {
                if (dblKilogram == null) return 0.0;
                double kg;
                // Dividing by the same factor reverses it: 45.359237 kg → 100 lb.
                ConvertTodDouble(dblKilogram, out kg);

                // 1 pound = 0.45359237 kg,
                return kg / 0.45359237;
            }
            catch
            {
                return 0.0;
            }
        }

        public static double ConvertInchesPow3ToMMPow3(object dblInchesPow3)
        {
            try
            {
                if (dblInchesPow3 == null) return 0.0;
                double inches3;
                ConvertTodDouble(dblInchesPow3, out inches3);
                // 25.4³ = 16387.064, so 1 in³ → 16387.064 mm³.
                double mm3 = inches3 * Math.Pow(25.4, 3);
                return mm3;
            }
            catch
            {
                return 0.0;
            }
        }

        public static double ConvertMMPow3ToInchesPow3(object dblMMPow3)
        {
            try
            {
                if (dblMMPow3 == null) return 0.0;
                double mm3;
                ConvertTodDouble(dblMMPow3, out mm3);
                // Inverse: 16387.064 mm³ → 1 in³.
                double inches3 = (double)mm3 / Math.Pow(25.4, 3);
                return inches3;
            }
            catch
            {
                return 0.0;
            }
        }

        /// <summary>
        /// K = (°F − 32) × 5 / 9 + 273.15
        /// </summary>
        /// <param name="dblFahrenheit"></param>
        /// <returns></returns>
        public static double ConvertFahrenheitToKelvin(object dblFahrenheit)
        {
            try
            {
                if (dblFahrenheit == null) return 0.0;
                double fahrenheit;
                ConvertTodDouble(dblFahrenheit, out fahrenheit);

                // Example: 212 °F → 180 × 5/9 + 273.15 = 373.15 K. A null input returns 0.0, the
                // same number as 0 K.
                return (fahrenheit - 32.0) * 5.0 / 9.0 + 273.15;
            }
            catch
            {
                return 0.0;
            }
        }

        /// <summary>
        /// °F = (K − 273.15) × 9 / 5 + 32
        /// </summary>
        /// <param name="dblKelvin"></param>
        /// <returns></returns>
        public static double ConvertKelvinToFahrenheit(object dblKelvin)
        {
            try
            {
                if (dblKelvin == null) return 0.0;
                double kelvin;
                ConvertTodDouble(dblKelvin, out kelvin);

                // Example: 373.15 K → 100 × 9/5 + 32 = 212 °F.
                return (kelvin - 273.15) * 9.0 / 5.0 + 32.0;
            }
            catch
            {
                return 0.0;
            }
        }

        /// <summary>
        /// 1 ポンド・立方フィート（avoirdupois） = 0.4535924 kg × (0.3048 m)³ = 16.01846 kg/m³,
        /// </summary>
        /// <param name="dblPounds"></param>
        /// <returns></returns>
        public static double ConvertPoundsCubicFeetToKgMPow3(object dblPounds)
        {
            try
            {
                if (dblPounds == null) return 0.0;
                double pounds;
                // Multiplying by m2feet cubed (about 35.3147 ft³ per m³) moves the volume from ft³
                // to m³, so 62.43 lb/ft³ → about 1000 kg/m³.
                ConvertTodDouble(dblPounds, out pounds);

                // 1 パウンド avoirdupois = 0.45359237 kg、 → 0.4535924 kg
                // 1 立方フィート = (0.3048 m)³
                // 1 ポンド・立方フィート（avoirdupois）
                // = 0.4535924 kg × (0.3048 m)³
                // = 16.01846 kg/m³

                return pounds * 0.45359237 * Math.Pow(Helper.m2feet, 3);
            }
            catch (Exception)
            {
                return 0.0;
            }
        }

        public static double ConvertKgMPow3ToPoundsCubicFeet(object dblKilogram)
        {
            try
            {
                if (dblKilogram == null) return 0.0;
                double kg;
                // Divides by the same product, about 16.01846, so 1000 kg/m³ → about 62.43 lb/ft³.
                ConvertTodDouble(dblKilogram, out kg);

                // 1 パウンド avoirdupois = 0.45359237 kg、 → 0.4535924 kg
                // 1 立方フィート = (0.3048 m)³
                // 1 ポンド・立方フィート（avoirdupois）
                // = 0.4535924 kg ×(0.3048 m)³
                // = 16.01846 kg/m³

                return kg / (0.45359237 * Math.Pow(Helper.m2feet, 3));
            }
            catch (Exception)
            {
                return 0.0;
            }
        }

        /// <summary>
        /// Only rescales the volume, with no mass conversion: the value is multiplied by m2feet
        /// cubed, about 35.3147, so 1 → 35.3147.
        /// </summary>
        public static double ConvertKgCubicFeetToKgMPow3(object dblPounds)
        {
            try
            {
                if (dblPounds == null) return 0.0;
                double pounds;
                ConvertTodDouble(dblPounds, out pounds);

                return pounds * Math.Pow(Helper.m2feet, 3);
            }
            catch (Exception)
            {
                return 0.0;
            }
        }

        /// <summary>
        /// Divides by m2feet cubed, about 35.3147, which undoes ConvertKgCubicFeetToKgMPow3:
        /// 35.3147 → 1.
        /// </summary>
        public static double ConvertKgMPow3ToKgCubicInch(object dblKilogram)
        {
            try
            {
                if (dblKilogram == null) return 0.0;
                double kg;
                ConvertTodDouble(dblKilogram, out kg);

                return kg / Math.Pow(Helper.m2feet, 3);
            }
            catch (Exception)
            {
                return 0.0;
            }
        }

        /// <summary>
        /// Parses text such as 5' 4 3/16" in three passes over a shrinking string: first feet
        /// before an apostrophe, then a fraction ending in a double quote, then the first whole
        /// number left. Traced: feet 5, remainder ' 4 3/16"', fraction 3/16 cut off to leave ' 4',
        /// inches 4, total 5 × 12 + 4.1875 = 64.1875 in.
        /// </summary>
        public static double ImperialStringToInches(string sImp)
        {
            try
            {
                double feet = 0, inches = 0, calcInches = 0, num = 0, denom = 0;
                string sFeet = "", sInches = "", sNum = "", sDenom = "";
                // Empty text returns 0 at once; null passes this test and makes Regex.Match throw,
                // which the catch turns into 0.
                if (sImp == "") return 0;
                string remainString = sImp;
                string pat = @"([ ]{0,}(?<feet>-?[ ]{0,}[0-9]+)[ ]{0,}')";		// this pattern matches feet (e.g., 15')
                Regex r = new Regex(pat);
                Match m = r.Match(remainString);
                if (m.Success)
                {
                    sFeet = m.Result("${feet}");
                    sFeet = sFeet.Replace(" ", "");
                    // Only the text after the feet token is kept, so inches written before the
                    // feet value are dropped.
                    remainString = remainString.Substring(m.Index + m.Length);
                }
                pat = @"([ ]{0,}(?<num>-?[ ]{0,}[0-9]+)[ ]{0,}/[ ]{0,}(?<denom>[0-9]+)[ ]{0,}"")";	// this pattern matches fractional inches (e.g., 4 3/16")
                r = new Regex(pat);
                m = r.Match(remainString);
                if (m.Success)
                {
                    sNum = m.Result("${num}");
                    sNum = sNum.Replace(" ", "");
                    sDenom = m.Result("${denom}");
                    // Only the text before the fraction is kept for the whole-inch pass, so the
                    // fraction's numerator is not read a second time as whole inches.
                    remainString = remainString.Substring(0, m.Index);
                }
                pat = @"([ ]{0,}(?<inch>-?[ ]{0,}[0-9]+)[ ]{0,})";					// this pattern matches whole inches (e.g., 16)
                r = new Regex(pat);
                // Picks the first integer that is left; with no fraction, text such as 16 or 16"
                // yields 16.
                m = r.Match(remainString);
                if (m.Success)
                {
                    sInches = m.Result("${inch}");
                    sInches = sInches.Replace(" ", "");
                }


                if (sFeet != "") feet = Convert.ToDouble(sFeet);
                if (sInches != "")
                {
                    inches = Convert.ToDouble(sInches);
                    if (sFeet != "")					// any value for inches that we matched will be muliplied by the sign of feet
                        inches = Math.Abs(inches);
                }
                if (sNum != "" && sDenom != "")			// this section deals with the fractional portion (if any)
                {
                    num = Convert.ToDouble(sNum);
                    if (sInches != "" || sFeet != "")		// any value for fraction that we matched will be muliplied by the sign of feet and then by the sign of inches
                        num = Math.Abs(num);
                    denom = Convert.ToDouble(sDenom);
                    // A zero denominator, as in 3/0, drops the fraction instead of dividing by
                    // zero.
                    if (denom > 0)
                    {
                        if (inches < 0)
                            inches -= (num / denom);
                        else
                            inches += (num / denom);				// if sInches is positive, we add to it
                    }
                }

                // combine feet and inches to create total value of inches in the string
                calcInches = (feet * 12) + inches;				// this gives us a single value in inches for our entire phrase (feet and inches or positive inches)

                // Example with only a fraction: 3/8" leaves feet and whole inches empty, so the
                // result is 0.375.
                return calcInches;
            }
            catch
            {
                return 0.0;
            }
        }

        /// <summary>
        /// Formats a length in inches as feet-inches with a reduced fraction. For example, 40.3125
        /// in with rounding 1/16 gives 3'-4 5/16". The fraction step is 1/rounding, capped at 256,
        /// so rounding 1 gives whole inches and rounding 0.0625 gives sixteenths.
        /// </summary>
        public static string InchesToImperialString(object dblValue, double rounding)
        {
            try
            {
                double Factor = 1.0;
                double maxValue = 0.0;
                double feet, num6, num8, num9, num10;
                string fraction = "";
                if (dblValue == null || dblValue.ToString().Trim().Length == 0) dblValue = 0;
                double dblInchesValue = Convert.ToDouble(dblValue);
                feet = dblInchesValue / 12;
                // Factor is the number of fraction steps per inch: rounding 0.0625 gives 16, and
                // rounding 0 gives infinity, which the cap turns into 256.
                maxValue = Factor = 1.0 / rounding;
                if (maxValue > 256) maxValue = Factor = 256;
                feet = Math.Floor(feet);
                // Works from the floored feet, so for negative input the inches come out positive:
                // -6 in gives feet -1 and 6 in, formatted as -1'-6".
                num9 = (dblInchesValue / 12 - feet) * 12;

                num8 = Math.Floor(num9);
                num10 = (num9 - num8) * Factor;
                // num6 is the fraction counted in steps, rounded with Math.Round's banker's
                // rounding; 0 steps means no fraction is shown.
                num6 = Math.Round(num10);
                if (num6 == 0)
                {
                    fraction = "";
                }
                else if (num6 == Factor)
                {
                    // A fraction that rounds up to a full inch carries into the inch count instead
                    // of printing 16/16.
                    num8++;
                    fraction = "";
                }
                else
                {
                    // Halves the numerator and the step count together until the numerator is odd,
                    // so 8/16 reduces to 4/8, 2/4 and then 1/2; the loop ends because num6 is a
                    // nonzero whole number at this point.
                    while (true)
                    {
                        if (num6 % 2.0 == 0.0)
                        {
                            num6 = num6 / 2.0;
                            Factor = Factor / 2.0;
                        }
                        else
                        {
                            fraction = " " + num6.ToString() + "/" + Factor.ToString();
                            break;
                        }
                    }
                }
                // A carry can lift the inches to 12, which becomes one more foot: 47.99 in with
                // sixteenths gives 3 ft, 11 in and 16/16, then 12 in, printed as 4'-0".
                if (num8 == 12.0)
                {
                    feet = feet + 1.0;
                    num8 = 0.0;
                }
                // Feet and inches are cast to long, so they print without decimals; the fraction
                // already carries its leading space.
                string _str = string.Format("{0}'-{1}{2}\"", (long)feet, (long)num8, fraction);
                return _str;
            }
            catch
            {
                // Returns an empty string rather than throwing, so bad input produces no text.
                return "";
            }
        }

        /// <summary>
        /// Parses feet-inch text and scales it by 25.4: 1' 6" gives 18 in and 457.2 mm; unparseable
        /// text gives 0 mm.
        /// </summary>
        public static double ConvertImperialStringToMM(string value)
        {
            double inches = ImperialStringToInches(value.ToString());
            inches = ConvertInchesToMM(inches);
            return inches;
        }

        /// <summary>
        /// Uses rounding 0.0625, which sets the fraction step to 1/16 inch.
        /// </summary>
        public static string ConverMMToImperialString(double mmValue)
        {
            // Traced: 1000 mm is 39.37 in, which is 3 ft and 3.37 in; 0.37 × 16 rounds to 6
            // sixteenths, reduced to 3/8, so the result is 3'-3 3/8".
            double convertValue = ConvertMMToInches(mmValue);
            string retVal = string.Empty;
            retVal = InchesToImperialString(convertValue, 0.0625);
            return retVal;
        }

        /// <summary>
        /// 25.4 mm is exactly one inch, so 127 mm → 5 in.
        /// </summary>
        public static double ConvertMMToInches(double dblMM)
        {
            try
            {
                return dblMM / 25.4;
            }
            catch
            {
                return 0.0;
            }
        }

        public static double ConvertInchesToMM(object dblInches)
        {
            try
            {
                return Convert.ToDouble(dblInches) * 25.4;
            }
            catch
            {
                return 0.0;
            }
        }
        #endregion Convertors

        #region Families
        /// <summary>
        /// Filters the current selection to family instances that are level-based (one or two
        /// levels) and in Specialty Equipment or Generic Model. It then keeps only those marked as
        /// LDX projects that also carry a web-service URI, or whose family name starts with
        /// MetricCoordinateSystem. Selected elements that are not FamilyInstance are skipped.
        /// </summary>
        public static List<FamilyInstance> GetSelectedOnlineElevatorFamilyInstances(Selection selection, Document document)
        {
            var familyInstances = new List<FamilyInstance>();
            foreach (var elementId in selection.GetElementIds())
            {
                var element = document.GetElement(elementId);
                if (element is FamilyInstance familyInstance)
                {
                    var family = familyInstance.Symbol.Family;
                    var familyCategory = family.FamilyCategory;
                    var placementType = family.FamilyPlacementType;
                    var categoryValue = familyCategory.Id.Value;

                    if ((placementType == FamilyPlacementType.TwoLevelsBased || placementType == FamilyPlacementType.OneLevelBased) &&
                        (categoryValue == (long)BuiltInCategory.OST_SpecialityEquipment ||
                         categoryValue == (long)BuiltInCategory.OST_GenericModel))
                    {
                        // The URI is looked up under the current parameter name and then under the
                        // older one; blank text counts as missing in the test below.
                        var webServiceURI = Helper.LookupWebServiceURI(familyInstance);
                        var mibeRioLDXType = Helper.LookupMibeRioLDXTypeParameterName(familyInstance, "");

                        // The double negation reads as: the MibeRio.LDXType value is not blank,
                        // contains ldxproject ignoring case, and the URI is not blank. A family
                        // name starting with MetricCoordinateSystem bypasses both checks.
                        if ((!(string.IsNullOrWhiteSpace(mibeRioLDXType) || !mibeRioLDXType.ToLowerInvariant().Contains("ldxproject")) &&
                            !string.IsNullOrWhiteSpace(webServiceURI)) ||
                            ((ElementType)familyInstance.Symbol).FamilyName.StartsWith("MetricCoordinateSystem", true, CultureInfo.InvariantCulture))
                        {
                            familyInstances.Add(familyInstance);
                        }
                    }
                }
            }

            return familyInstances;
        }

        /// <summary>
        /// Same filter as GetSelectedOnlineElevatorFamilyInstances but without the web-service URI
        /// requirement, so LDX project instances without a URI are included too.
        /// </summary>
        public static List<FamilyInstance> GetSelectedElevatorFamilyInstances(Selection selection, Document document)
        {
            var familyInstances = new List<FamilyInstance>();
            foreach (var elementId in selection.GetElementIds())
            {
                var element = document.GetElement(elementId);
                if (element is FamilyInstance familyInstance)
                {
                    var family = familyInstance.Symbol.Family;
                    var familyCategory = family.FamilyCategory;
                    var placementType = family.FamilyPlacementType;
                    var categoryValue = familyCategory.Id.Value;

                    if ((placementType == FamilyPlacementType.TwoLevelsBased || placementType == FamilyPlacementType.OneLevelBased) &&
                        (categoryValue == (long)BuiltInCategory.OST_SpecialityEquipment ||
                         categoryValue == (long)BuiltInCategory.OST_GenericModel))
                    {
                        var mibeRioLDXType = Helper.LookupMibeRioLDXTypeParameterName(familyInstance, "");

                        // True when the LDXType text contains ldxproject ignoring case, or when
                        // the family name starts with MetricCoordinateSystem ignoring case.
                        if (!(string.IsNullOrWhiteSpace(mibeRioLDXType) || !mibeRioLDXType.ToLowerInvariant().Contains("ldxproject")) ||
                            ((ElementType)familyInstance.Symbol).FamilyName.StartsWith("MetricCoordinateSystem", true, CultureInfo.InvariantCulture))
                        {
                            familyInstances.Add(familyInstance);
                        }
                    }
                }
            }

            return familyInstances;
        }

        /// <summary>
        /// Applies the same rules as GetSelectedElevatorFamilyInstances to every FamilyInstance in
        /// the document instead of to the selection.
        /// </summary>
        public static List<FamilyInstance> GetElevatorFamilyInstances(Document document)
        {
            // ConcurrentBag does not keep insertion order, so the returned list is not guaranteed
            // to follow the collector's order.
            var familyInstances = new ConcurrentBag<FamilyInstance>();
            var collector = new FilteredElementCollector(document);
            // OfClass(typeof(FamilyInstance)) already narrows the collector, so the type test
            // below only supplies the typed variable.
            var elements = collector.OfClass(typeof(FamilyInstance)).ToElements();

            foreach (var element in elements)
            {
                if (element is FamilyInstance familyInstance)
                {
                    var family = familyInstance.Symbol.Family;
                    var familyCategory = family.FamilyCategory;
                    var placementType = family.FamilyPlacementType;
                    var categoryValue = familyCategory.Id.Value;

                    if ((placementType == FamilyPlacementType.TwoLevelsBased || placementType == FamilyPlacementType.OneLevelBased) &&
                        (categoryValue == (long)BuiltInCategory.OST_SpecialityEquipment ||
                         categoryValue == (long)BuiltInCategory.OST_GenericModel))
                    {
                        var mibeRioLDXType = Helper.LookupMibeRioLDXTypeParameterName(familyInstance, "");

                        if (!(string.IsNullOrWhiteSpace(mibeRioLDXType) || !mibeRioLDXType.ToLowerInvariant().Contains("ldxproject")) ||
                            ((ElementType)familyInstance.Symbol).FamilyName.StartsWith("MetricCoordinateSystem", true, CultureInfo.InvariantCulture))
                        {
                            familyInstances.Add(familyInstance);
                        }
                    }
                }
            }
            var ret = familyInstances.ToList();
            return ret;
        }
        #endregion Families

        #region BDS Conversion

        /// <summary>
        /// Encoding.UTF8.GetBytes writes no byte-order mark, and BytesToString reads such bytes
        /// back as UTF-8, so the pair round-trips text.
        /// </summary>
        public static byte[] StringToBytes(string s)
        {
            return Encoding.UTF8.GetBytes(s);
        }

        /// <summary>
        /// StreamReader defaults to UTF-8 and honours a leading byte-order mark if there is one, so
        /// bytes from StringToBytes decode to the original string.
        /// </summary>
        public static string BytesToString(byte[] bytes)
        {
            using (var stream = new MemoryStream(bytes))
            {
                using (var reader = new StreamReader(stream))
                {
                    return reader.ReadToEnd();
                }
            }
        }
        #endregion BDS Conversion

        #region Parameters
        /// <summary>
        /// Reads the parameter from the element first and asks the FamilyManager's current type
        /// only when the element lacks it. Without a FamilyManager, a missing parameter yields
        /// defaultValue, and a null element yields defaultValue as well.
        /// </summary>
        public static string LookupParameter(Element element, FamilyManager familyMgr, string parameterName, string defaultValue = null)
        {
            if (element == null) return defaultValue;

            var param = element.LookupParameter(parameterName);
            if (param == null)
            {
                if (familyMgr != null)
                {
                    var familyParameter = familyMgr.get_Parameter(parameterName);
                    if (familyParameter == null) return defaultValue;
                    // Values from the family manager come back as display text formatted for the
                    // current type.
                    return familyMgr.CurrentType.AsValueString(familyParameter);
                }
                else
                    return defaultValue;
            }

            // String parameters return their raw text, which may be null; other storage types
            // return Revit's formatted display text, including unit formatting.
            if (param.StorageType == StorageType.String)
                return param.AsString();

            return param.AsValueString();
        }

        /// <summary>
        /// Searches the instance, then its type (Symbol), then the Family element, and last the
        /// FamilyManager's current type, returning the first hit. Calls made with a FamilyInstance
        /// variable bind to this overload rather than to the Element one.
        /// </summary>
        public static string LookupParameter(FamilyInstance familyInstace, FamilyManager familyMgr, string parameterName, string defaultValue = null)
        {
            if (familyInstace == null)
                return defaultValue;

            var param = familyInstace.LookupParameter(parameterName);
            if (param == null)
            {
                param = familyInstace.Symbol.LookupParameter(parameterName);
                if (param == null)
                {
                    param = familyInstace.Symbol.Family.LookupParameter(parameterName);
                    if (param == null)
                    {
                        // Avoid crashes of revit when parameter not exist. Not Supported operation.
                        if (familyMgr != null)
                        {
                            var familyParameter = familyMgr.get_Parameter(parameterName);
                            if (familyParameter == null) return defaultValue;
                            // Unlike the Element overload, this one uses AsString, so it yields
                            // the stored text of the current type rather than formatted display
                            // text.
                            return familyMgr.CurrentType.AsString(familyParameter);
                        }
                        return defaultValue;
                    }
                }
            }
            if (param.StorageType == StorageType.String)
                return param.AsString();

            return param.AsValueString();
        }

        /// <summary>
        /// Writes value into the first parameter found in the same order as LookupParameter:
        /// instance, type, family. Returns false for a null instance or value, or when no parameter
        /// exists and no FamilyManager is given.
        /// </summary>
        public static bool SetParameterValue(FamilyInstance familyInstace, FamilyManager familyMgr, string parameterName, object value)
        {
            if (familyInstace == null || value == null)
                return false;
            var param = familyInstace.LookupParameter(parameterName);
            if (param == null)
            {
                param = familyInstace.Symbol.LookupParameter(parameterName);
                if (param == null)
                {
                    param = familyInstace.Symbol.Family.LookupParameter(parameterName);
                    if (param == null)
                    {
                        // Avoid crashes of revit when parameter not exist. Not Supported operation.
                        if (familyMgr != null)
                        {
                            // With a FamilyManager, a missing parameter is created as a type-level
                            // text parameter (isInstance false) in the Text group and is then set
                            // from value.ToString().
                            FamilyParameter? familyParameter = familyMgr.get_Parameter(parameterName);
                            if (familyParameter == null)
                            {
                                // AddParameter runs only when get_Parameter found nothing, so
                                // repeated calls reuse the parameter rather than adding a second
                                // one.
                                familyParameter = familyMgr.AddParameter(parameterName, GroupTypeId.Text, SpecTypeId.String.Text, false);
                                if (familyParameter == null) return false;
                            }

                            familyMgr.Set(familyParameter, value.ToString());
                            return true;
                        }
                    }
                }
            }
            if (param == null)
                return false;

            // String parameters take the text as it is. Other types parse display text through
            // SetValueString, which can return false, so callers may try another name.
            if (param.StorageType == StorageType.String)
                return param.Set(value.ToString());
            return param.SetValueString(value.ToString());
        }

        /// <summary>
        /// Removes one parameter inside its own transaction, with failures routed to an
        /// ErrorSwallower built with failureMode. Searches the instance, type and family as
        /// SetParameterValue does, then the FamilyManager. Returns false on null input, when the
        /// transaction does not start, or when nothing is found.
        /// </summary>
        public static bool RemoveParameter(Document document, FamilyInstance familyInstace, FamilyManager familyMgr, string parameterName, ErrorSwallower.Mode failureMode)
        {
            if (familyInstace == null || document == null) return false;
            bool ret = false;

            var transaction = new Transaction(document);
            // SetClearAfterRollback discards failure messages after a rollback, and the
            // preprocessor receives any failures raised while committing.
            var option = transaction.GetFailureHandlingOptions();
            if (option != null)
            {
                option.SetClearAfterRollback(true);
                option.SetFailuresPreprocessor(new ErrorSwallower(null, failureMode));
                transaction.SetFailureHandlingOptions(option);
            }

            try
            {
                // If Start does not return Started, nothing is changed and false is returned.
                if (transaction.Start("RenameFamily") == TransactionStatus.Started)
                {
                    var param = familyInstace.LookupParameter(parameterName);
                    if (param == null)
                    {
                        param = familyInstace.Symbol.LookupParameter(parameterName);
                        if (param == null)
                        {
                            param = familyInstace.Symbol.Family.LookupParameter(parameterName);
                            if (param == null)
                            {
                                if (familyMgr != null)
                                {
                                    var familyParameter = familyMgr.get_Parameter(parameterName);
                                    if (familyParameter == null)
                                    {
                                        // Committing even though nothing changed closes the
                                        // started transaction before returning.
                                        transaction.Commit();
                                        return false;
                                    }
                                    familyMgr.RemoveParameter(familyParameter);
                                    transaction.Commit();
                                    return true;
                                }
                            }
                        }
                    }
                    if (param == null)
                    {
                        transaction.Commit();
                        return false;
                    }

                    // In a project document the parameter's binding is removed first; in a family
                    // document this step is skipped and ret stays false.
                    if (!document.IsFamilyDocument)
                        ret = document.ParameterBindings.Remove(param.Definition);

                    if (!ret)
                    {
                        // When the binding was not removed, the parameter element itself is
                        // deleted; ret reflects only whether the binding removal succeeded.
                        document.Delete(param.Id);
                    }

                    transaction.Commit();
                }
            }
            catch (Exception)
            {
                // Any exception rolls back the whole transaction, and the method returns whatever
                // ret held at that point.
                transaction.RollBack();
            }

            return ret;
        }

        #endregion Parameters

        #region Families

        /// <summary>
        /// Extension method returning the first id from GetFamilySymbolIds that resolves to a
        /// FamilySymbol, in that set's enumeration order; a family with no types returns null.
        /// </summary>
        public static FamilySymbol? FindFirstFamilySymbol(this Family family)
        {
            FamilySymbol? symbol = null;
            ISet<ElementId> familySymbolIds = family.GetFamilySymbolIds();
            foreach (ElementId id in familySymbolIds)
            {
                symbol = family.Document.GetElement(id) as FamilySymbol;
                if (symbol != null)
                {
                    break;
                }
            }

            return symbol;
        }

        #endregion Families

        /// <summary>
        /// Return a Revit point in internal units for given X,Y,Z double values interpreted as millimeters
        /// </summary>
        /// <returns></returns>
        public static XYZ GetLocationFromMillimeter(double x, double y, double z)
        {
            // Converts millimetres to Revit feet: (304.8, 0, 609.6) becomes (1, 0, 2).
            double factor = mm2feet;
            return new XYZ(x * factor, y * factor, z * factor);
        }
        #region MibeRio Attributes

        /// <summary>
        /// The wrappers below read, set and remove parameters under these names, so changing a
        /// string here changes which parameter existing models are read from.
        /// </summary>
        public static string WebServiceURIParameterName { get { return "MibeRioElevatorCloudService"; } }

        public static string WebServiceURIParameterNameOld { get { return "Find2RfaService"; } }

        public static string GeoRegionCodeParameterName { get { return "GeoRegionCode"; } }

        public static string LocalLDBIMFileFullNameParameterName { get { return "LocalLDBIMFileFullName"; } }

        public static string MibeRioLDXTypeParameterName { get { return "MibeRio.LDXType"; } }

        /// <summary>
        /// Extension that reads the MibeRio.LDXType text through the FamilyInstance overload of
        /// LookupParameter; it yields null when the instance, type and family all lack the
        /// parameter.
        /// </summary>
        public static string LookupMibeRioLDXTypeParameterName(this FamilyInstance familyInstace, string defaultValue = null)
        {
            return Helper.LookupParameter(familyInstace, null, MibeRioLDXTypeParameterName, null);
        }

        /// <summary>
        /// Tries the current parameter name first and falls back to the older name only when the
        /// first lookup returns null, so an empty string under the current name is returned as it
        /// is.
        /// </summary>
        public static string LookupWebServiceURI(FamilyInstance familyInstace, string defaultValue = null)
        {
            string value = Helper.LookupParameter(familyInstace, null, WebServiceURIParameterName, null);
            if (value == null)
                return Helper.LookupParameter(familyInstace, null, WebServiceURIParameterNameOld, defaultValue);

            return value;
        }

        /// <summary>
        /// The || short-circuits, so the older name is written only when setting the current one
        /// fails.
        /// </summary>
        public static bool SetWebServiceURI(FamilyInstance familyInstace, string value)
        {
            bool ret = Helper.SetParameterValue(familyInstace, null, WebServiceURIParameterName, value);
            ret = ret || Helper.SetParameterValue(familyInstace, null, WebServiceURIParameterNameOld, value);
            return ret;
        }

        /// <summary>
        /// Removal under the older name is tried only when removal under the current name returns
        /// false; each attempt runs in its own transaction.
        /// </summary>
        public static bool RemoveWebServiceURI(Document document, FamilyInstance familyInstace, ErrorSwallower.Mode failureMode)
        {
            bool ret = Helper.RemoveParameter(document, familyInstace, null, WebServiceURIParameterName, failureMode);
            ret = ret || Helper.RemoveParameter(document, familyInstace, null, WebServiceURIParameterNameOld, failureMode);
            return ret;
        }

        /// <summary>
        /// Reads the GeoRegionCode parameter; defaultValue comes back when the instance, type and
        /// family all lack it.
        /// </summary>
        public static string LookupGeoRegion(FamilyInstance familyInstace, string defaultValue = null)
        {
            var val = Helper.LookupParameter(familyInstace, null, Helper.GeoRegionCodeParameterName, defaultValue);
            return val;
        }

        /// <summary>
        /// A null value makes SetParameterValue return false without writing anything.
        /// </summary>
        public static bool SetGeoRegion(FamilyInstance familyInstace, string value = null)
        {
            return Helper.SetParameterValue(familyInstace, null, Helper.GeoRegionCodeParameterName, value);
        }

        public static bool RemoveGeoRegion(Document document, FamilyInstance familyInstace, ErrorSwallower.Mode failureMode)
        {
            return Helper.RemoveParameter(document, familyInstace, null, Helper.GeoRegionCodeParameterName, failureMode);
        }

        /// <summary>
        /// This wrapper forwards the FamilyManager, so in a family document the value can come from
        /// the current family type.
        /// </summary>
        public static string LookupLocalLDBIMFileFullName(FamilyInstance familyInstace, FamilyManager familyMgr, string defaultValue = null)
        {
            return Helper.LookupParameter(familyInstace, familyMgr, LocalLDBIMFileFullNameParameterName, defaultValue);
        }

        /// <summary>
        /// Given a FamilyManager, a missing LocalLDBIMFileFullName parameter is created as a text
        /// family parameter before it is set.
        /// </summary>
        public static bool SetLocalLDBIMFileFullName(FamilyInstance familyInstace, FamilyManager familyMgr, string value)
        {
            var ret = Helper.SetParameterValue(familyInstace, familyMgr, LocalLDBIMFileFullNameParameterName, value);
            return ret;
        }

        #endregion MibeRio Attributes

        #region Debug
        /// <summary>
        /// Builds a path next to the document from its file name without extension plus suffix:
        /// C:\p\Tower.rvt with suffix .bds gives C:\p\Tower.bds. An unsaved document uses
        /// UnsavedProject on the desktop instead.
        /// </summary>
        internal static string GetDebugBDSFilename(Element element, string suffix)
        {
            Document document = element.Document;
            string pathName = document.PathName;
            if (string.IsNullOrEmpty(pathName))
                pathName = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Desktop), "UnsavedProject.rvt");
            string pathWithoutExtention = Path.Combine(Path.GetDirectoryName(pathName) ?? string.Empty, Path.GetFileNameWithoutExtension(pathName));
            return pathWithoutExtention + suffix;
        }

        /// <summary>
        /// Writes only when the configuration's Mode is Debug; in this string overload, write
        /// errors reach the caller.
        /// </summary>
        public static void SaveDebugBDS(Element element, string suffix, string bds)
        {
            if (Common.XML.Configuration.TheConfiguration.Mode == Common.XML.Configuration.OperationMode.Debug)
                File.WriteAllText(GetDebugBDSFilename(element, suffix), bds);
        }

        /// <summary>
        /// Uses the same Debug-only check, but here write errors are swallowed, so a failed debug
        /// dump does not interrupt the caller.
        /// </summary>
        public static void SaveDebugBDS(Element element, string suffix, byte[] bds)
        {
            if (Common.XML.Configuration.TheConfiguration.Mode == Common.XML.Configuration.OperationMode.Debug)
            {
                try
                {
                    File.WriteAllBytes(GetDebugBDSFilename(element, suffix), bds);
                }
                catch
                {
                }
            }
        }
        #endregion Debug

        #region Conversions from managed types

        /// <summary>
        /// Reads a point-based element's placement and passes it to the CAD instance in
        /// millimetres: the X and Y of the point, the level elevation, the host offset, and the
        /// rotation in radians unchanged. Returns null and leaves the CAD instance untouched when
        /// the location is not a point.
        /// </summary>
        public static LocationPoint? SetReferredEaxCompRoot(Document document, CADInsertedFileInstance managedCADFileInstance, Element revitFamilyInstanceElement)
        {
            var location = revitFamilyInstanceElement.Location as Autodesk.Revit.DB.LocationPoint;
            if (location != null)
            {
                // The level's elevation is used in place of the point's Z, falling back to Z only
                // when the element has no level; the offset from the level is sent separately.
                var level = document.GetElement(revitFamilyInstanceElement.LevelId) as Level;
                double elevation = 0.0;
                if (level != null)
                    elevation = level.Elevation;
                else
                    elevation = location.Point.Z;

                var scale = Helper.feet2mm;
                // The free-host offset is tried first; INSTANCE_ELEVATION_PARAM is used only when
                // that one comes back null, and if neither gives a value, 0 is sent.
                double? cabInsertHeight = Helper.GetBuiltInDoubleParameter(revitFamilyInstanceElement, BuiltInParameter.INSTANCE_FREE_HOST_OFFSET_PARAM);
                if (cabInsertHeight == null)
                    cabInsertHeight = Helper.GetBuiltInDoubleParameter(revitFamilyInstanceElement, BuiltInParameter.INSTANCE_ELEVATION_PARAM);
                // Each length is scaled by 304.8, so a point at X = 10 ft is sent as 3048 mm.
                managedCADFileInstance.SetReferredEaxCompRoot(location.Point.X * scale, location.Point.Y * scale, elevation * scale, (cabInsertHeight ?? 0.0) * scale, location.Rotation);
            }

            return location;
        }

        /// <summary>
        /// Resolves the element by its unique-id string and returns its point location; unlike the
        /// other overload, it writes nothing anywhere.
        /// </summary>
        public static LocationPoint? SetReferredEaxCompRoot(Document document, string elementId)
        {
            var revitFamilyInstanceElement = document.GetElement(elementId);
            var location = revitFamilyInstanceElement.Location as Autodesk.Revit.DB.LocationPoint;
            return location;
        }

        /// <summary>
        /// Returns the parameter's internal double value, in feet for lengths, or null when the
        /// element is no longer valid or lacks the parameter; an exception returns 0.0 instead of
        /// null.
        /// </summary>
        public static double? GetBuiltInDoubleParameter(Element elem, BuiltInParameter builtInPara)
        {
            try
            {
                Parameter? param = null;
                if (elem.IsValidObject)
                    param = elem.get_Parameter(builtInPara);

                if (param == null) return null;
                // default for double? is null, so a parameter stored as anything other than a
                // double also returns null.
                if (param.StorageType != StorageType.Double) return default;

                var ret = param.AsDouble();
                return ret;
            }
            catch (Exception)
            {
                return 0.0;
            }
        }

        #endregion Conversions from managed types

        #region Compression

        /// <summary>
        /// Extracts every entry of the zip at zipFullName under targetPath, optionally clearing the
        /// folder first. Entry paths that resolve outside the folder are logged and skipped, and
        /// per-entry failures are logged while the loop goes on. A true result means the archive
        /// was opened and walked, not that every file was written.
        /// </summary>
        public static bool ExtracteAllFilesFromIonicsZip(AsyncContext asyncContext, string zipFullName, string targetPath, bool deleteDirectory, Dictionary<string, string>? replaseStrings = null)
        {
            try
            {
                //Check target directory
                var directoryInfo = new DirectoryInfo(targetPath);
                // The non-short-circuit & evaluates both sides; deletion errors are swallowed, and
                // the existence checks below decide whether to continue.
                if (directoryInfo.Exists & deleteDirectory)
                {
                    try
                    {
                        directoryInfo.Delete(true);
                    }
                    catch (Exception)
                    {
                    }
                }
                // A new DirectoryInfo is created each time because an existing instance keeps its
                // cached Exists value after a delete or create.
                directoryInfo = new DirectoryInfo(targetPath);
                if (!directoryInfo.Exists)
                {
                    try
                    {
                        directoryInfo.Create();
                    }
                    catch (Exception)
                    {
                    }
                }
                directoryInfo = new DirectoryInfo(targetPath);
                // Returns false when the folder could not be made, before the archive is opened.
                if (!directoryInfo.Exists) return false;
                if (string.IsNullOrEmpty(zipFullName)) return false;

                // The trailing separator makes the prefix check exact: with base C:\out\, a path
                // under C:\out2 does not match.
                string basePath = Path.GetFullPath(targetPath);
                if (!basePath.EndsWith(Path.DirectorySeparatorChar))
                    basePath += Path.DirectorySeparatorChar;

                using (var archive = ZipFile.OpenRead(zipFullName))
                {
                    if (archive == null) return false;
                    try
                    {
                        foreach (var entry in archive!.Entries)
                        {
                            string? entryName = entry.FullName;

                            string path = entryName;
                            path = Path.Combine(targetPath, entryName);
                            path = Path.GetFullPath(path);
                            // Path.Combine followed by GetFullPath resolves .. segments, so an
                            // entry such as ..\x.dll lands outside basePath and is skipped.
                            if (!path.StartsWith(basePath, StringComparison.OrdinalIgnoreCase))
                            {
                                asyncContext.LogCritical(Common.XML.TR.Get("Extract All Files From Zip: ") + entryName);
                                continue;
                            }
                            // Each replacement is a plain substring replace over the whole
                            // resolved path, applied in the dictionary's enumeration order.
                            if (!(replaseStrings is null))
                            {
                                foreach (KeyValuePair<string, string> replaceString in replaseStrings)
                                {
                                    path = path.Replace(replaceString.Key, replaceString.Value);
                                }
                            }
                            try
                            {
                                // When the folder was not wiped, an existing file is deleted
                                // first, since ExtractToFile without the overwrite flag throws if
                                // the file already exists.
                                if (!deleteDirectory && File.Exists(path))
                                {
                                    File.Delete(path);
                                }
                                var dirName = Path.GetDirectoryName(path);
                                if (dirName != null && !Directory.Exists(dirName))
                                {
                                    Directory.CreateDirectory(dirName);
                                }

                                try
                                {
                                    var directory = Path.GetDirectoryName(path);
                                    if (!string.IsNullOrEmpty(directory) && !Directory.Exists(directory))
                                        Directory.CreateDirectory(directory);

                                    // Errors here, such as a locked target file, are logged, and
                                    // the next entry is processed.
                                    entry.ExtractToFile(path);
                                }
                                catch (Exception ex)
                                {
                                    asyncContext.LogCritical(Common.XML.TR.Get("Extract All Files From Zip: ") + ex.Message);
                                }
                            }
                            catch (Exception ex)
                            {
                                asyncContext.LogCritical(Common.XML.TR.Get("Extract All Files From Zip: ") + ex.Message);
                                continue;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        asyncContext.LogCritical(Common.XML.TR.Get("Extract All Files From Zip: ") + ex.Message);
                    }
                }

                // Returns true even when some entries were skipped or failed.
                return true;
            }
            catch (Exception ex)
            {
                asyncContext.LogCritical(Common.XML.TR.Get("Extract All Files From Zip: ") + ex.Message);
                return false;
            }
        }

        public static string GetUserDocumetsMibeRioDirectory()
        {
            try
            {
                var docummentPath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
                // The path becomes Documents\MibeRio\<current UTC year>, so each year gets its own
                // folder. Returns null if it cannot be created.
                var path = $"{docummentPath}\\MibeRio\\{DateTime.UtcNow.Year}";
                // An existing folder is returned as built; otherwise the created folder's FullName
                // is returned.
                if (Directory.Exists(path)) return path;
                var di = Directory.CreateDirectory(path);
                return di.FullName;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Returns the parent folder's full path, so C:\a\b gives C:\a. Blank input and a root with
        /// no parent give an empty string, and a path that DirectoryInfo rejects is returned
        /// unchanged.
        /// </summary>
        public static string GetParentPath(string path)
        {
            if (string.IsNullOrWhiteSpace(path)) return string.Empty;

            try
            {
                var dirInfo = new DirectoryInfo(path);
                return dirInfo.Parent?.FullName ?? string.Empty;
            }
            catch
            {
                return path;
            }
        }

        #endregion Compression

        /// <summary>
        /// Shows an InfoCenter balloon titled msg, which defaults to the text returned by
        /// Common.XML.TR.Get for "Family Loaded".
        /// </summary>
        public static void ShowBalloonTipUnfreezeHack(string? msg = null)
        {
            if (msg is null) msg = MibeRio.LDBIM.Import.Common.XML.TR.Get("Family Loaded");

            ResultItem r = new ResultItem();
            r.Title = msg;

            // These settings are written to the shared InfoCenter configuration, so they stay in
            // place for later balloons too.
            ComponentManager.InfoCenterPaletteManager.Configuration.BalloonDisplayPeriod = 1;
            ComponentManager.InfoCenterPaletteManager.Configuration.BalloonTransparency = 80;
            ComponentManager.InfoCenterPaletteManager.ShowBalloon(r);
        }

        /// <summary>
        /// Round with precision
        /// </summary>
        /// <param name="value"></param>
        /// <param name="precision"></param>
        /// <returns></returns>
        public static double RoundWithPrecision(double value, int precision)
        {
            // The flag named positive is set for negative input: the magnitude is rounded and the
            // sign is restored afterward, which makes the rounding symmetric about zero.
            bool positive = false;
            double dblValue;

            if (value < 0)
            {
                dblValue = Math.Abs(value);
                positive = true;
            }
            else
                dblValue = value;

            // Math.Round uses banker's rounding, so -2.5 with precision 0 rounds 2.5 to 2 and
            // returns -2.
            double ret = Math.Round(dblValue, precision);

            if (positive)
                ret = -ret;
            return ret;
        }

        /// <summary>
        /// Converts multiple length units.
        /// Required: mm
        /// </summary>
        /// <param name="mmLength">mm</param>
        /// <param name="displayImperial"></param>
        /// <param name="metricDecimalDigits"></param>
        /// <returns></returns>
        public static string ConvertmmLengthValueToImperialDefault(double mmLength, bool displayImperial, int metricDecimalDigits)
        {
            // Always shows decimals, rounded to metricDecimalDigits when that is 0 or more; the
            // imperial path uses R1, which means whole inches.
            return ConvertValueToImperial(mmLength, UnitType.mmLength, ImperialRounding.R1, displayImperial, true, metricDecimalDigits);
        }
        /// <summary>
        /// With showDecimal false, metric values are rounded to whole millimetres; with true, -1 is
        /// passed and the value prints unrounded. The imperial path also rounds to whole inches.
        /// </summary>
        public static string ConvertmmLengthValueToImperialDefault(double mmLength, bool displayImperial, bool showDecimal = false)
        {
            return ConvertValueToImperial(mmLength, UnitType.mmLength, ImperialRounding.R1, displayImperial, showDecimal, showDecimal ? -1 : 0);
        }

        /// <summary>
        /// Returns metric text built from the value itself or, when displayImperial is set,
        /// dispatches by unit to an imperial formatter; no unit names are appended.
        /// </summary>
        private static string ConvertValueToImperial(double value, UnitType unitType, ImperialRounding imperialRounding, bool displayImperial, bool showDecimal, int metricDecimalDigits)
        {
            if (!displayImperial)
            {
                double mmLength = (double)value;
                long longValue = 0;
                bool minus = false;

                if (mmLength < 0)
                {
                    mmLength = -mmLength;
                    minus = true;
                }
                // Without decimals, the magnitude is rounded half up and the sign is then put
                // back, so 12.5 and -12.5 become 13 and -13.
                if (!showDecimal)
                {
                    switch (unitType)
                    {
                        case UnitType.mmLength:
                        case UnitType.Weight:
                            // Adding 0.5 and truncating rounds to the nearest whole unit: 1234.6 →
                            // 1235.
                            longValue = (long)(mmLength + 0.5);
                            mmLength = longValue;
                            break;
                        case UnitType.mLength:
                        case UnitType.Area:
                        case UnitType.Speed:
                            // These units keep two decimals: 1.236 → 123.6 + 0.5 → 124 → 1.24.
                            longValue = (long)(mmLength * 100.0 + 0.5);
                            mmLength = longValue / 100.0;
                            break;
                    }
                }
                else
                {
                    // A negative digit count skips rounding and keeps the full value.
                    if (metricDecimalDigits >= 0)
                    {
                        mmLength = Helper.RoundWithPrecision(mmLength, metricDecimalDigits);
                    }
                }

                if (minus)
                    mmLength = -mmLength;

                // ToString uses the current culture, so the decimal separator follows the user's
                // locale.
                return mmLength.ToString();
            }
            else
            {
                switch (unitType)
                {
                    case UnitType.mmLength:
                        return ConvertLengtToImperial(value, Helper.ImperialRoundingValue(imperialRounding), displayImperial);
                    case UnitType.mLength:
                        // Metres are turned into millimetres first so that the same length
                        // formatter applies: 1.5 m → 1500 mm.
                        return ConvertLengtToImperial(value * 1000.0, Helper.ImperialRoundingValue(imperialRounding), displayImperial);
                    case UnitType.Area:
                        return ConvertAreaToImperial(value, displayImperial);
                    case UnitType.Speed:
                        return ConvertSpeedToImperial(value, displayImperial);
                    case UnitType.Weight:
                        return ConvertWeightToImperial(value, displayImperial);
                }
                // Unit types without a case fall back to the value's plain text.
                return value.ToString();
            }
        }

        /// <summary>
        /// Formats millimetres as feet-inch text by converting to inches and passing them to
        /// InchesToImperialString.
        /// </summary>
        private static string ConvertLengtToImperial(double mmValue, double imperialRounding, bool displayImperial)
        {
            if (!displayImperial) return mmValue.ToString();

            double convertValue = ConvertMMToInches(mmValue);
            string retVal = string.Empty;
            if (displayImperial)
            {
                // A zero or negative step falls back to sixteenths of an inch.
                if (imperialRounding <= 0)
                    imperialRounding = 0.0625;
                retVal = InchesToImperialString(convertValue, imperialRounding);
            }
            else
            {
                retVal = convertValue.ToString();
            }
            return retVal;
        }

        //m²
        private static string ConvertAreaToImperial(double square_mm_value, bool displayImperial)
        {
            // Returns square inches as plain number text: 645.16 mm² → 1.
            if (!displayImperial) return square_mm_value.ToString();

            double convertValue = ConvertMMPow2ToInchesPow2(square_mm_value);
            string retVal = string.Empty;
            {
                retVal = convertValue.ToString();
            }
            return retVal;
        }

        /// <summary>
        /// Returns pounds as plain number text: 1 kg → about 2.2046.
        /// </summary>
        private static string ConvertWeightToImperial(double kgValue, bool displayImperial)
        {
            if (!displayImperial) return kgValue.ToString();

            double convertValue = ConvertKilogramToPounds(kgValue);
            string retVal = string.Empty;
            retVal = convertValue.ToString();
            return retVal;
        }

        /// <summary>
        /// Converts metres per second to feet per minute as plain text: 1 m/s → about 196.85.
        /// </summary>
        private static string ConvertSpeedToImperial(double value, bool displayImperial)
        {
            if (!displayImperial) return value.ToString();

            double convertValue = ConvertMPSToFPM(value);
            string retVal = convertValue.ToString();
            return retVal;
        }

        #region IMPERIAL ROUNDING

        /// <summary>
        /// Maps each rounding choice to the inch step that InchesToImperialString expects; Default
        /// and R1_16 both give 1/16, and any value not listed gives whole inches.
        /// </summary>
        public static double ImperialRoundingValue(ImperialRounding imperialRounding)
        {
            double ret;
            switch (imperialRounding)
            {
                case ImperialRounding.R1:
                    ret = 1.0;
                    break;

                case ImperialRounding.R1_2:
                    ret = 0.5;
                    break;

                case ImperialRounding.R1_4:
                    ret = 0.25;
                    break;

                case ImperialRounding.R1_8:
                    ret = 0.125;
                    break;

                case ImperialRounding.Default:
                case ImperialRounding.R1_16:
                    ret = 0.0625;
                    break;

                case ImperialRounding.R1_32:
                    ret = 0.03125;
                    break;

                case ImperialRounding.R1_64:
                    ret = 0.015625;
                    break;

                case ImperialRounding.R1_128:
                    ret = 0.0078125;
                    break;

                case ImperialRounding.R1_256:
                    ret = 0.00390625;
                    break;

                default:
                    ret = 1.0;
                    break;
            }
            return ret;
        }

        #endregion IMPERIAL ROUNDING

        #region Replace illecagal characters

        /// <summary>
        /// Replaces with an underscore each character that Path.GetInvalidFileNameChars reports,
        /// then each string in the list below; null or empty input is returned as it is. For
        /// example, Lift: A? becomes Lift_ A_.
        /// </summary>
        public static string GetValidRevitName(string sourceName)
        {
            if (string.IsNullOrEmpty(sourceName)) return sourceName;

            foreach (char c in Path.GetInvalidFileNameChars())
            {
                sourceName = sourceName.Replace(c, '_');
            }

            // Characters already replaced in the first pass are no longer present when this list
            // is applied.
            string[] bakedPropertyStrings =
            {
                "\\", ":", "[", "]", "{", "}", ";", "<", ">", "?", "~", "\'", "|"
            };
            foreach (string c in bakedPropertyStrings)
            {
                sourceName = sourceName.Replace(c, "_");
            }

            return sourceName;
        }

        #endregion Replace illecagal characters

        /// <summary>
        /// Polls IsFileLocked every 300 ms while the file stays locked, blocking the calling
        /// thread. It returns after five minutes even if the file is still locked, and at once when
        /// the file does not exist.
        /// </summary>
        public static void WaitFileIsLocked(string fileFullName)
        {
            if (System.IO.File.Exists(fileFullName))
            {
                // The timeout uses local wall-clock time, so a clock change during the wait
                // shortens or lengthens it.
                var timeFuture = System.DateTime.Now.AddMinutes(5);
                while (IsFileLocked(new System.IO.FileInfo(fileFullName)))
                {
                    var timeNow = System.DateTime.Now;
                    if (timeNow > timeFuture) return;
                    Thread.Sleep(300);
                }
            }
        }

        /// <summary>
        /// Reports the file as locked when it cannot be opened for exclusive read-write access;
        /// other exception types, such as UnauthorizedAccessException, propagate to the caller.
        /// </summary>
        public static bool IsFileLocked(FileInfo file)
        {
            FileStream? stream = null;

            try
            {
                // FileShare.None fails if any other handle to the file is open, whether for
                // reading or for writing.
                stream = file.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.None);
            }
            catch (IOException)
            {
                //the file is unavailable because it is:
                //still being written to
                //or being processed by another thread
                //or does not exist (has already been processed)
                return true;
            }
            finally
            {
                if (stream != null)
                    stream.Close();
            }

            return false;
        }

        /// <summary>
        /// Return location point from family instance.
        /// </summary>
        /// <param name="Family">Family</param>
        /// <returns>LocationPoint if sucsess</returns>
        public static LocationPoint GetPointFromFamily(FamilyInstance Family)
        {
            // Throws ArgumentNullException when Family is null.
            ArgumentNullException.ThrowIfNull(Family, nameof(Family));

            LocationPoint locPoint = default;
            if (Family.Location is not null && Family?.Location is LocationPoint)
            {
                locPoint = Family?.Location as LocationPoint;
            }
            if (locPoint is not null)
            {
                return locPoint;
            }
            // Locations that are not points, such as line-based placements, end here with
            // InvalidOperationException rather than null, unlike SetReferredEaxCompRoot.
            throw new System.InvalidOperationException("Can't get Point from Family");
        }
    }
}
