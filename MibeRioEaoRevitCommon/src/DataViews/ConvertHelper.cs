/*
 * Converts numbers between Revit's internal feet and metric or imperial units, and between degrees
 * and radians. It also converts between imperial feet-inch strings and inch values. Most
 * converters take an object and return 0 for null. They parse the value through ConvertTodDouble
 * and scale it by one of the class constants, so text that does not parse gives 0, and their catch
 * blocks turn exceptions into 0. ImperialStringToInches and InchesToImperialString form a pair.
 * ConvertImperialStringToMM and ConverMMToImperialString wrap that pair with the 25.4 mm per inch
 * factor.
 */
using System;
using System.Text.RegularExpressions;
using System.Windows;
using System.IO;

namespace MibeRio.EaoRevit.Common.DataViews
{
    public static class ConvertHelper
    {
        /// <summary>
        /// feet2mm and feet2m are the exact 304.8 mm and 0.3048 m per international foot; m2feet
        /// and mm2feet are their reciprocals, 1/0.3048 and 1/304.8.
        /// </summary>
        public const double feet2mm = 304.8;
        public const double feet2m = 0.3048;
        public const double m2feet = 3.280839895013123;
        public const double mm2feet = 0.0032808398950131233;
        /// <summary>
        /// Inches per foot; the area and volume converters below also divide feet2mm by it to get
        /// 25.4 mm per inch.
        /// </summary>
        public const double feet2inch = 12;

        public static double DegreeToRad(double degree) 
            => Convert.ToDouble(degree * Math.PI / 180.0);

        public static double RadToDegree(double rad) 
            => Convert.ToDouble(rad * 180.0 / Math.PI);

        /// <summary>
        /// Treats the argument as feet, Revit's internal length unit: 1.0 becomes 304.8 mm.
        /// </summary>
        public static double RevitToMM(double revit) 
            => Convert.ToDouble(revit * feet2mm);

        /// <summary>
        /// Math.Round without a mode rounds halves to the nearest even number, so a length of
        /// exactly 2.5 mm becomes 2 and 3.5 mm becomes 4.
        /// </summary>
        public static double RevitToMMRounded(double revit)
            => Math.Round(RevitToMM(revit));

        /// <summary>
        /// Inverse of RevitToMM: 304.8 mm gives 1.0 foot, up to floating-point error from the
        /// reciprocal constant.
        /// </summary>
        public static double MMToRevit(double mm) 
            => Convert.ToDouble(mm * mm2feet);

        /// <summary>
        /// Parses the value's string form with the current culture, so which decimal separator is
        /// accepted depends on the machine's settings. On failure it returns false and sets
        /// doubleValue to 0. A null value throws on ToString, which is why every caller tests for
        /// null first.
        /// </summary>
        public static bool ConvertTodDouble(object value, out double doubleValue)
            => double.TryParse(value.ToString(), out doubleValue);

        public static double ConvertFeetsToM(object dblFeet)
        {
            try
            {
                if (dblFeet == null) return 0;
                // The parse result is ignored, so text that does not parse yields 0 rather than an
                // error; 10 gives 3.048.
                ConvertTodDouble(dblFeet, out double inchValue);
                return Convert.ToDouble(inchValue * feet2m);
            }catch
            {
                return 0;
            }
        }

        public static double ConvertFeetsToInch(object dblFeet)
        {
            try
            {
                if (dblFeet == null) return 0;
                // Multiplies feet by 12: 2.5 gives 30; unparsable input gives 0.
                ConvertTodDouble(dblFeet, out double inchValue);
                return Convert.ToDouble(inchValue * feet2inch);
            }catch
            {
                return 0;
            }
        }

        public static double ConvertSIToRevit(object dblSI, int lengthExponent)
        {
            try
            {
                if (dblSI == null) return 0;
                // Here the parse result is checked, with the same 0 outcome for text that does not
                // parse, before handing off to the double overload.
                if (!ConvertTodDouble(dblSI, out double dblValue)) return 0;
                return ConvertSIToRevit(dblValue, lengthExponent);
            }catch
            {
                return 0;
            }
        }

        public static double ConvertSIToRevit(double dblSI, int lengthExponent)
        {
            try
            {
                // Raising 0.3048 to minus the exponent divides by 0.3048 once per length
                // dimension. With exponent 1, 1 m gives 3.2808 ft; with exponent 2, 1 m² gives
                // 10.764 ft². Exponent 0 leaves the value unchanged, and a negative exponent
                // multiplies instead.
                return dblSI * Math.Pow(feet2m, -lengthExponent);
            }catch
            {
                return 0;
            }
        }
        
        /// <summary>
        /// Negates the exponent so the same formula multiplies by 0.3048 per dimension: 1 ft with
        /// exponent 1 gives 0.3048 m, and 1 ft³ with exponent 3 gives about 0.0283 m³.
        /// </summary>
        public static double ConvertRevitToSI(double dblRevit, int lengthExponent)
            => ConvertSIToRevit(dblRevit, -lengthExponent);

        public static double ConvertMToFeets(object dblM)
        {
            try
            {
                if (dblM == null) return 0;
                ConvertTodDouble(dblM, out double mValue);
                // 1 gives about 3.2808; text that does not parse gives 0.
                return mValue * m2feet;
            }catch
            {
                return 0;
            }
        }

        public static double ConvertFPMToMPS(object dblFPM)
        {
            try
            {
                if (dblFPM == null) return 0;
                // Converts the length part to metres first, then divides by 60 seconds per minute:
                // 196.85 ft/min becomes 60 m/min and then about 1 m/s.
                double ft = ConvertFeetsToM(dblFPM);
                double min = Convert.ToDouble(ft / 60);
                return min;
            }catch
            {
                return 0;
            }
        }

        public static double ConvertMPSToFPM(object dblMPS)
        {
            try
            {
                if (dblMPS == null) return 0;
                double m = ConvertMToFeets(dblMPS);
                // Reverse of ConvertFPMToMPS: 1 m/s is 3.2808 ft per second, and times 60 that is
                // about 196.85 ft/min.
                double min = m * 60;
                return min;
            }
            catch
            {
                return 0;
            }
        }

        public static double ConvertFPSToMPS(object dblFPS)
        {
            try
            {
                if (dblFPS == null) return 0;
                double ft = ConvertFeetsToM(dblFPS);
                // Both speeds are per second, so only the length part changes and the factor 1
                // leaves the time unit as is: 10 ft/s gives 3.048 m/s.
                double min = ft * 1;
                return min;
            }catch
            {
                return 0;
            }
        }

        public static double ConvertMPSToFPS(object dblMPS)
        {
            try
            {
                if (dblMPS == null) return 0;
                double m = ConvertMToFeets(dblMPS);
                // Both speeds are per second, so this equals the length conversion: 1 m/s gives
                // about 3.2808 ft/s.
                double min = m * 1;
                return min;
            }catch
            {
                return 0;
            }
        }

        public static double ConvertMilePHToMPS(object dblMilePH)
        {
            try
            {
                if (dblMilePH == null) return 0;
                ConvertTodDouble(dblMilePH, out double milePH);
                // 2.23694 is the miles-per-hour value of 1 m/s, so 10 mph gives about 4.4704 m/s;
                // unparsable input gives 0.
                double mps = milePH / 2.23694;
                return mps;
            }
            catch
            {
                return 0;
            }
        }

        public static double ConvertMPSToMilePH(object dblMPS)
        {
            try
            {
                if (dblMPS == null) return 0;
                ConvertTodDouble(dblMPS, out double mps);
                // Multiplies by the same 2.23694 factor: 4.4704 m/s gives about 10 mph.
                double milePH = mps * 2.23694;
                return milePH;
            }catch
            {
                return 0;
            }
        }

        public static double ConvertInchesPow2ToMMPow2(object dblInchesPow2)
        {
            try
            {
                if (dblInchesPow2 == null) return 0;
                ConvertTodDouble(dblInchesPow2, out double dblInchesTo2);
                // feet2mm / feet2inch is 25.4 mm per inch, and squared it is 645.16, so 1 in²
                // gives 645.16 mm².
                double dblMMto2 = dblInchesTo2 * Math.Pow(feet2mm / feet2inch, 2);
                return dblMMto2;
            }catch
            {
                return 0;
            }
        }

        public static double ConvertMMPow2ToInchesPow2(object dblMMPow2)
        {
            try
            {
                if (dblMMPow2 == null) return 0;
                ConvertTodDouble(dblMMPow2, out double dblMMPow);
                // Divides by the same 645.16: 645.16 mm² gives 1 in².
                double dblInchTo2 = dblMMPow / Math.Pow(feet2mm / feet2inch, 2);
                return dblInchTo2;
            }catch
            {
                return 0;
            }
        }

        public static double ConvertPoundsToKilogram(object dblPounds)
        {
            try
            {
                if (dblPounds == null) return 0;
                ConvertTodDouble(dblPounds, out double dblPondsValue);
                // 0.45359237 kg per pound: 10 lb gives 4.5359237 kg; unparsable input gives 0.
                return dblPondsValue * 0.45359237;
            }catch
            {
                return 0;
            }
        }

        public static double ConvertKilogramToPounds(object dblKilogram)
        {
            try
            {
                if (dblKilogram == null) return 0;
                ConvertTodDouble(dblKilogram, out double dblKGValue);
                // Divides by the kilograms per pound: 1 kg gives about 2.2046 lb.
                return dblKGValue / 0.45359237;
            }catch
            {
                return 0;
            }
        }
        public static double ConvertInchesPow3ToMMPow3(object dblInchesPow3)
        {
            try
            {
                if (dblInchesPow3 == null) return 0;
                ConvertTodDouble(dblInchesPow3, out double dblInchesTo3);
                // 25.4 cubed is 16387.064, so 1 in³ gives 16387.064 mm³.
                double dblMMTo3 = dblInchesTo3 * Math.Pow(feet2mm / feet2inch, 3);
                return dblMMTo3;
            }catch
            {
                return 0;
            }
        }

        public static double ConvertMMPow3ToInchesPow3(object dblMMPow3)
        {
            try
            {
                if (dblMMPow3 == null) return 0;
                ConvertTodDouble(dblMMPow3, out double dblMMPow);
                // Divides by 16387.064 mm³ per cubic inch: 16387.064 gives 1.
                double dblInchTo3 = dblMMPow / Math.Pow(feet2mm / feet2inch, 3);
                return dblInchTo3;
            }catch
            {
                return 0;
            }
        }

        public static double ConvertFahrenheitToKelvin(object dblFahrenheit)
        {
            try
            {
                if (dblFahrenheit == null) return 0;
                ConvertTodDouble(dblFahrenheit, out double dblFValue);
                // Subtracts 32, scales by 5/9 and adds 273.15: 32 °F gives 273.15 K and 212 °F
                // gives 373.15 K.
                return (dblFValue - 32) * 5 / 9 + 273.15;
            }catch
            {
                return 0;
            }
        }

        public static double ConvertKelvinToFahrenheit(object dblKelvin)
        {
            try
            {
                if (dblKelvin == null) return 0;
                ConvertTodDouble(dblKelvin, out double dblKValue);
                // Inverse of ConvertFahrenheitToKelvin: 273.15 K gives 32 °F and 373.15 K gives
                // 212 °F.
                return (dblKValue - 273.15) * 9 / 5 + 32;
            }catch
            {
                return 0;
            }
        }

        public static double ConvertPoundsCubicFeetToKgMPow3(object dblPounds)
        {
            try
            {
                if (dblPounds == null) return 0;
                ConvertTodDouble(dblPounds, out double dblPondsValue);
                // A cubic metre holds m2feet cubed, about 35.3147 cubic feet. So 1 lb per cubic
                // foot becomes 0.45359237 times 35.3147, about 16.018 kg/m³.
                return dblPondsValue * 0.45359237 * Math.Pow(m2feet, 3);
            }
            catch (Exception)
            {
                return 0;
            }
        }

        public static double ConvertKgMPow3ToPoundsCubicFeet(object dblKilogram)
        {
            try
            {
                if (dblKilogram == null) return 0;
                ConvertTodDouble(dblKilogram, out double dblKGValue);
                // Divides by the same factor of about 16.018: 1000 kg/m³ gives about 62.43 lb per
                // cubic foot.
                return dblKGValue / (0.45359237 * Math.Pow(m2feet, 3));
            }
            catch (Exception)
            {
                return 0;
            }
        }
        public static double ConvertKgCubicFeetToKgMPow3(object dblPounds)
        {
            try
            {
                if (dblPounds == null) return 0;
                ConvertTodDouble(dblPounds, out double dblPondsValue);
                // Multiplies by m2feet cubed, about 35.3147, the number of cubic feet in a cubic
                // metre: 1 kg per cubic foot gives about 35.31 kg/m³.
                return dblPondsValue * Math.Pow(m2feet, 3);
            }
            catch (Exception)
            {
                return 0;
            }
        }

        public static double ConvertKgMPow3ToKgCubicInch(object dblKilogram)
        {
            try
            {
                if (dblKilogram == null) return 0;
                ConvertTodDouble(dblKilogram, out double dblKGValue);
                // Divides by m2feet cubed, about 35.3147, the reverse of
                // ConvertKgCubicFeetToKgMPow3: 35.3147 gives 1.
                return dblKGValue / Math.Pow(m2feet, 3);
            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>
        /// Format example 3' 1 4/16"
        /// </summary>
        /// <param name="sImp"></param>
        /// <returns></returns>
        public static double ImperialStringToInches(string sImp)
        {
            try
            {
                double iFeet = 0;
                double iInches = 0;
                double iImpVal = 0;

                double iTmp1 = 0;
                double iTmp2 = 0;
                double iTmp3 = 0;

                string sFeet = "";
                string sInch = "";
                string sTmpNum = "";
                string sTmpDen = "";

                // Only the empty string is handled here; a null string makes Regex.Match throw,
                // and the catch turns that into 0.
                if (sImp == "") return 0;
                string pattern;

                string strToProcess = sImp;

                //feet
                pattern = @"([ ]{0,}(?<feet>-?[ ]{0,}[0-9]+)[ ]{0,}')";
                // Feet are an optional minus sign and digits followed by an apostrophe, with
                // spaces allowed around them. Only the first match is used, and the text after it
                // is kept for the inch parts. For 3' 1 4/16" this takes 3 and leaves 1 4/16 with
                // its inch mark.
                Regex r = new Regex(pattern);
                Match mc = r.Match(strToProcess);

                if (mc.Success)
                {
                    sFeet = mc.Result("${feet}");
                    sFeet = sFeet.Replace(" ", "");
                    strToProcess = strToProcess.Substring(mc.Index + mc.Length);
                }

                //fractions of inch
                pattern = @"([ ]{0,}(?<num>-?[ ]{0,}[0-9]+)[ ]{0,}/[ ]{0,}(?<denom>[0-9]+)[ ]{0,}"")";
                // The fraction is numerator, slash and denominator closed by a double quote. The
                // text is then cut to what precedes the fraction, so the inch step below cannot
                // read the numerator as whole inches. In 3' 4/16" no whole inches remain, while in
                // 3' 1 4/16" the 1 remains.
                r = new Regex(pattern);
                mc = r.Match(strToProcess);

                if (mc.Success)
                {
                    sTmpNum = mc.Result("${num}");
                    sTmpNum = sTmpNum.Replace(" ", "");
                    sTmpDen = mc.Result("${denom}");
                    strToProcess = strToProcess.Substring(0, mc.Index);
                }

                //inches
                pattern = @"([ ]{0,}(?<inch>-?[ ]{0,}[0-9]+)[ ]{0,})";
                // Whole inches are the first integer left in the text. No inch mark is required,
                // so a bare 7 reads as 7 inches.
                r = new Regex(pattern);
                mc = r.Match(strToProcess);

                if (mc.Success)
                {
                    sInch = mc.Result("${inch}");
                    sInch = sInch.Replace(" ", "");
                }

                if (sFeet != "") iFeet = Convert.ToDouble(sFeet);
                if (sInch != "")
                {
                    iInches = Convert.ToDouble(sInch);
                    // When feet are present, the inch part is taken as absolute, so the sign comes
                    // from the feet part only.
                    if (sFeet != "") iInches = Math.Abs(iInches);
                }
                if (sTmpNum != "" && sTmpDen != "")
                {
                    iTmp1 = Convert.ToDouble(sTmpNum);
                    // A minus on the numerator counts only when the fraction stands alone: -1/2"
                    // gives -0.5.
                    if (sInch != "" || sFeet != "") iTmp1 = Math.Abs(iTmp1);
                    iTmp2 = Convert.ToDouble(sTmpDen);
                    // A zero denominator skips the fraction instead of dividing by zero. The
                    // fraction is added away from zero, following the sign of the inches: -1 1/2"
                    // gives -1.5.
                    if (iTmp2 > 0)
                    {
                        if (iInches < 0) iInches -= iTmp1 / iTmp2;
                        else iInches += iTmp1 / iTmp2;
                    }
                }

                // Feet times 12 plus inches: 3' 1 4/16" gives 36 + 1 + 0.25 = 37.25.
                iTmp3 = iFeet * feet2inch + iInches;
                iImpVal = iTmp3;

                return iImpVal;
            }catch
            {
                // Any parse or regex exception returns 0, the same value as an empty string.
                return 0;
            }
        }

        /// <summary>
        /// From inches to imperial string format (example 3' 1 4/16")
        /// </summary>
        /// <param name="dblValue"></param>
        /// <param name="rounding"></param>
        /// <returns></returns>
        public static string InchesToImperialString(object dblValue, double rounding)
        {
            try
            {
                double iInchDiv = 0;
                double iFeet = 0;
                double iInchAbs = 0;
                double iInches = 0;
                double iFractionFromInchInDecimal = 0;
                double iFractionRounding = 0;
                string sFraction = "";
                double dblTmp = 0;

                double dblTmp2;
                string sRet;

                // Null, empty or whitespace input is treated as 0 and gives 0'-0". Other text that
                // does not convert throws, and the catch returns an empty string.
                if ((dblValue?.ToString()?.Trim().Length ?? 0) == 0) dblValue = 0;

                dblTmp2 = Convert.ToDouble(dblValue);
                dblTmp = dblTmp2 / feet2inch;

                // rounding is the step in inches, and its reciprocal is the number of steps per
                // inch, capped at 256. So 0.0625 gives sixteenths, and a step of 0, with an
                // infinite reciprocal, gives 256ths.
                iInchDiv = 1.0 / rounding;
                if (iInchDiv > 256) iInchDiv = 256;

                // Math.Floor rounds toward minus infinity, so negative values get a lower whole
                // foot and non-negative inches: -1.25 in becomes -1 foot plus 10.75 in, printed
                // -1'-10 3/4".
                iFeet = Math.Floor(dblTmp);
                iInchAbs = (dblTmp - iFeet) * feet2inch;
                iInches = Math.Floor(iInchAbs);
                // For 37.25 in with sixteenths this gives 3 feet and 1.25 in. That splits into 1
                // whole inch plus 0.25 times 16, which is 4 sixteenths.
                iFractionFromInchInDecimal = (iInchAbs - iInches) * iInchDiv;
                iFractionRounding = Math.Round(iFractionFromInchInDecimal);

                if (iFractionRounding == 0) sFraction = "";
                else
                {
                    if (iFractionRounding == iInchDiv)//special case rounding the up to the decimal(for example from 11.9999" to 12")
                    {
                        // The whole inches may now reach 12; the check after this block carries
                        // that into the feet.
                        iInches = iInches + 1;
                        sFraction = "";
                    }
                    else
                    {
                        while (true)
                        {
                            // Halves numerator and denominator while the numerator is even, so
                            // 4/16 becomes 1/4. The loop ends because a nonzero whole number turns
                            // odd after finitely many halvings. The fraction is fully reduced only
                            // when the step count is a power of two.
                            if (iFractionRounding % 2 == 0)
                            {
                                iFractionRounding = iFractionRounding / 2;
                                iInchDiv = iInchDiv / 2;
                            }
                            else
                            {
                                sFraction = " " + iFractionRounding.ToString() + "/" + iInchDiv.ToString();
                                break;
                            }
                        }
                    }
                }

                // Carries 12 whole inches into one foot. For 11.99 in with sixteenths, the
                // fraction rounds to 16/16, the inches become 12, and the result prints as 1'-0".
                if (iInches == feet2inch)
                {
                    iFeet = iFeet + 1;
                    iInches = 0;
                }

                // The result is feet, an apostrophe, a hyphen, whole inches, an optional
                // space-separated fraction and a double quote, e.g. 3'-1 1/4" for 37.25 in.
                sRet = string.Format("{0}'-{1}{2}\"", (long)iFeet, (long)iInches, sFraction);

                return sRet;
            }
            catch
            {
                // Any failure yields an empty string rather than an exception.
                return "";
            }
        }

        public static double ConvertImperialStringToMM(string value)
        {
            // value must not be null, since ToString is called on it outside any try block; empty
            // or unparsable text gives 0 mm. 3' 1 4/16" gives 37.25 in, which is 946.15 mm.
            double res = ImperialStringToInches(value.ToString());
            res = ConvertInchesToMM(res);
            return res;
        }

        public static string ConverMMToImperialString(double mmValue)
        {
            double inch = ConvertMMToInches(mmValue);
            string imp = string.Empty;
            // Rounds to sixteenths of an inch: 946.15 mm gives 37.25 in and then 3'-1 1/4".
            imp = InchesToImperialString(inch, 0.0625);
            return imp;
        }

        public static double ConvertMMToInches(double dblMM)
        {
            try
            {
                // 25.4 mm per inch: 254 mm gives 10 in.
                return dblMM / 25.4;
            }catch
            {
                return 0;
            }
        }

        public static double ConvertInchesToMM(object dblInches)
        {
            try
            {
                return Convert.ToDouble(dblInches) * 25.4;
            }catch
            {
                return 0;
            }
        }

        // Method to convert a string to byte array
        public static byte[] StringToBytes(string s)
            => System.Text.Encoding.UTF8.GetBytes(s);

        // Method to convert a byte array to a string
        public static string BytesToString(byte[] bytes)
        {
            // Create a MemoryStream from the byte array
            using (var stream = new MemoryStream(bytes))
            {
                // Create a StreamReader to read from the stream
                using (var reader = new StreamReader(stream))
                {
                    // Read the entire stream content as a string
                    return reader.ReadToEnd();
                }
            }
        }
    }
}
