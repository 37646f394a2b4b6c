// Stand-in for the host application framework's unit table (BelneLia.TorroRex.Infrastructure):
// dimensions with their units, each unit converting to and from the dimension's SI unit by a
// factor and an offset (SI = value * factor + offset).
using System.Collections.Generic;
using System.Linq;

namespace BelneLia.TorroRex.Infrastructure
{
    public interface IAfamUnitValue
    {
        string Name { get; }
        double ConvertToSI(double value);
        double ConvertSIToThis(double valueSI);
    }

    public interface IAfamUnitDimension
    {
        string Name { get; }
        IEnumerable<IAfamUnitValue> Values { get; }
        IAfamUnitValue FindValue(string name);
    }

    public interface IAfamUnitTable
    {
        IAfamUnitDimension FindDimension(string name);
    }

    public class AfamUnitValue : IAfamUnitValue
    {
        private readonly double _factor;
        private readonly double _offset;

        public AfamUnitValue(string name, double factor, double offset = 0d)
        {
            Name = name;
            _factor = factor;
            _offset = offset;
        }

        public string Name { get; private set; }

        public double ConvertToSI(double value)
        {
            return value * _factor + _offset;
        }

        public double ConvertSIToThis(double valueSI)
        {
            return (valueSI - _offset) / _factor;
        }
    }

    public class AfamUnitDimension : IAfamUnitDimension
    {
        private readonly List<IAfamUnitValue> _values;

        public AfamUnitDimension(string name, params IAfamUnitValue[] values)
        {
            Name = name;
            _values = values.ToList();
        }

        public string Name { get; private set; }

        public IEnumerable<IAfamUnitValue> Values
        {
            get { return _values; }
        }

        public IAfamUnitValue FindValue(string name)
        {
            return _values.FirstOrDefault(v => string.Equals(v.Name, name));
        }
    }

    public class AfamUnitTable : IAfamUnitTable
    {
        private readonly List<IAfamUnitDimension> _dimensions = new List<IAfamUnitDimension>
        {
            new AfamUnitDimension("Temperature",
                new AfamUnitValue("K", 1d), new AfamUnitValue("C", 1d, 273.15), new AfamUnitValue("F", 5d / 9d, 459.67 * 5d / 9d), new AfamUnitValue("R", 5d / 9d)),
            new AfamUnitDimension("Percent",
                new AfamUnitValue("fract.", 1d), new AfamUnitValue("%", 0.01), new AfamUnitValue("ppm", 1e-6)),
            new AfamUnitDimension("Standard Density",
                new AfamUnitValue("kg/m3", 1d), new AfamUnitValue("g/cm3", 1000d), new AfamUnitValue("SG_60/60", 999.016)),
            new AfamUnitDimension("Pressure",
                new AfamUnitValue("kPa", 1d), new AfamUnitValue("psia", 6.894757), new AfamUnitValue("bar", 100d), new AfamUnitValue("atm", 101.325)),
            new AfamUnitDimension("Acidity", new AfamUnitValue("mg KOH/g", 1d)),
            new AfamUnitDimension("Length", new AfamUnitValue("m", 1d), new AfamUnitValue("mm", 0.001), new AfamUnitValue("cm", 0.01)),
            new AfamUnitDimension("Kinematic Visc.", new AfamUnitValue("m2/s", 1d), new AfamUnitValue("cSt", 1e-6)),
            new AfamUnitDimension("Unitless")
        };

        public IAfamUnitDimension FindDimension(string name)
        {
            return _dimensions.FirstOrDefault(d => string.Equals(d.Name, name));
        }
    }
}
