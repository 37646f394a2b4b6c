/*
 * Guesses a unit name from a free-text unit label: the dimension's name selects a rule, and the
 * rule searches the label for fixed substrings. An empty result means no guess.
 */
using BelneLia.TorroRex.Infrastructure;
using System;
using System.Linq;
namespace AFAMAssayConverter
{
    public class GuessUnit
    {
        /// <summary>
        /// Dimension names are matched exactly and case-sensitively; any other dimension yields an
        /// empty string. A null label throws when it is searched.
        /// </summary>
        public string GuessUnitForDimension(IAfamUnitDimension dimension, string unitstring, string data)
        {
            if (string.Equals(dimension.Name, "Percent"))
            {
                // The "Percent" rule never returns an empty string. "%" is tested before "ppm",
                // "PPM" fails the case-sensitive test, and "" falls through to "fract.".
                if (unitstring.Contains('%')) { return "%"; }
                else if (unitstring.Contains("ppm")) { return "ppm"; }
                else return "fract.";
            }
            if (string.Equals(dimension.Name, "Standard Density"))
            {
                return GuessUnitForStandardDensity(dimension, unitstring, data);
            }
            if (string.Equals(dimension.Name, "Pressure"))
            {
                return GuessUnitForPressure(dimension, unitstring, data);
            }
            if (string.Equals(dimension.Name, "Acidity"))
            {
                return GuessUnitForAcidity(dimension, unitstring, data);
            }
            if (string.Equals(dimension.Name, "Temperature"))
            {
                return GuessUnitForTemperature(dimension, unitstring, data);
            }
            return string.Empty;
        }

        public string GuessUnitForStandardDensity(IAfamUnitDimension dimension, string unitstring, string data)
        {
            // Both sides are lowercased, so the test ignores case. "Specific Gravity" is tested
            // before "g/cc".
            if(unitstring.ToLower().Contains("Specific Gravity".ToLower()))
            {
                return "SG_60/60";
            }

            if(unitstring.ToLower().Contains("g/cc".ToLower()))
            {
                return "g/cm3";
            }

            return string.Empty;

        }

        public string GuessUnitForPressure(IAfamUnitDimension dimension, string unitstring, string data)
        {
            // This test is case-sensitive, and "psig" contains "psi", so it also returns "psia".
            if (unitstring.Contains("psi"))
            {
                return "psia";
            }
            return string.Empty;
        }

        public string GuessUnitForAcidity(IAfamUnitDimension dimension, string unitstring, string data)
        {
            if (unitstring.ToLower().Contains("KOH/g".ToLower()))
            {
                return "mg KOH/g";
            }
            return string.Empty;
        }

        public string GuessUnitForTemperature(IAfamUnitDimension dimension, string unitstring, string data)
        {
            // The first value, in enumeration order, whose name appears in parentheses wins,
            // ignoring case. For example, a value "F" matches "Temp (f)".
            foreach (IAfamUnitValue value in dimension.Values)
            {
                string valueString = "(" + value.Name + ")";
                if (unitstring.ToLower().Contains(valueString.ToLower()))
                {
                    return value.Name;
                }
            }
            return string.Empty;
        }
    }
}
