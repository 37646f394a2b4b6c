// Stand-in for the host application framework's component library (BelneLia.TorroRex.Infrastructure):
// the pure components the converter offers, with their normal boiling point and standard liquid
// density (public physical constants).
using System.Collections.Generic;

namespace BelneLia.TorroRex.Infrastructure
{
    public enum AfamValueType
    {
        AfamValueTypeNotSet = 0,
        NULL = AfamValueTypeNotSet,
        Double = 1
    }

    public class AfamValue
    {
        public AfamValue(double valueSI)
        {
            VType = AfamValueType.Double;
            ValueSI = valueSI;
        }

        public AfamValueType VType { get; private set; }

        public double ValueSI { get; private set; }

        /// <summary>
        /// The value in the given unit, or in SI when the unit is null.
        /// </summary>
        public double GetValueInUnits(IAfamUnitValue unit)
        {
            return unit == null ? ValueSI : unit.ConvertSIToThis(ValueSI);
        }
    }

    public interface IAfamComponent
    {
        AfamValue BoilingPoint { get; }
        AfamValue GetPropertyByName(string propertyName);
    }

    public interface IAfamComponentList
    {
        IAfamComponent FindComponent(string name);
        string GetComponentNameByDisplayName(string displayName);
    }

    public class AfamComponent : IAfamComponent
    {
        private readonly AfamValue _stdLiquidDensity;

        public AfamComponent(string name, string displayName, double normalBoilingPointK, double stdLiquidDensityKgM3)
        {
            Name = name;
            DisplayName = displayName;
            BoilingPoint = new AfamValue(normalBoilingPointK);
            _stdLiquidDensity = new AfamValue(stdLiquidDensityKgM3);
        }

        public string Name { get; private set; }
        public string DisplayName { get; private set; }
        public AfamValue BoilingPoint { get; private set; }

        public AfamValue GetPropertyByName(string propertyName)
        {
            return string.Equals(propertyName, "StdLiquidDensity") ? _stdLiquidDensity : null;
        }
    }

    public class AfamComponentList : IAfamComponentList
    {
        // Name, display name, normal boiling point (K), standard liquid density (kg/m3).
        private readonly List<AfamComponent> _components = new List<AfamComponent>
        {
            new AfamComponent("Nitrogen", "Nitrogen", 77.35, 809),
            new AfamComponent("CO", "CO", 81.65, 789),
            new AfamComponent("Oxygen", "Oxygen", 90.19, 1141),
            new AfamComponent("CO2", "CO2", 194.65, 818),
            new AfamComponent("H2S", "H2S", 212.85, 801),
            new AfamComponent("Hydrogen", "Hydrogen", 20.28, 71),
            new AfamComponent("Methane", "Methane", 111.66, 300),
            new AfamComponent("Ethylene", "Ethylene", 169.42, 386),
            new AfamComponent("Ethane", "Ethane", 184.55, 356),
            new AfamComponent("Propane", "Propane", 231.02, 507),
            new AfamComponent("Propene", "Propene", 225.45, 522),
            new AfamComponent("n-Butane", "n-Butane", 272.65, 584),
            new AfamComponent("i-Butane", "Isobutane", 261.40, 563),
            new AfamComponent("i-Butene", "i-Butene", 266.25, 601),
            new AfamComponent("1-Butene", "1-Butene", 266.90, 600),
            new AfamComponent("13-Butadiene", "13-Butadiene", 268.75, 627),
            new AfamComponent("tr2-Butene", "tr2-Butene", 274.03, 610),
            new AfamComponent("cis2-Butene", "cis2-Butene", 276.87, 627),
            new AfamComponent("2M-1-butene", "2M-1-butene", 304.30, 656),
            new AfamComponent("3M-1-butene", "3M-1-butene", 293.25, 632),
            new AfamComponent("2M-2-butene", "2M-2-butene", 311.70, 668),
            new AfamComponent("2M-13-C4==", "2M-13-C4==", 307.20, 686),
            new AfamComponent("n-Pentane", "n-Pentane", 309.22, 631),
            new AfamComponent("i-Pentane", "Isopentane", 301.00, 624),
            new AfamComponent("1-Pentene", "1-Pentene", 303.10, 645),
            new AfamComponent("tr2-Pentene", "tr2-Pentene", 309.50, 653),
            new AfamComponent("cis2-Pentene", "cis2-Pentene", 310.10, 661),
            new AfamComponent("Cyclopentane", "Cyclopentane", 322.40, 750),
            new AfamComponent("Cyclopentene", "Cyclopentene", 317.40, 777),
            new AfamComponent("Benzene", "Benzene", 353.24, 884),
            new AfamComponent("Toluene", "Toluene", 383.78, 872),
            new AfamComponent("Ethanol", "Ethanol", 351.44, 794),
            new AfamComponent("MTBE", "MTBE", 328.30, 745),
            new AfamComponent("ETBE", "ETBE", 346.20, 747),
            new AfamComponent("Ammonia", "Ammonia", 239.81, 617),
            new AfamComponent("22-Mpropane", "22-Mpropane", 282.65, 597),
            new AfamComponent("33M-1-butene", "33M-1-butene", 314.40, 658),
            new AfamComponent("H2O", "Water", 373.15, 999),
            new AfamComponent("22-Mbutane", "22-Mbutane", 322.88, 654),
            new AfamComponent("23-Mbutane", "23-Mbutane", 331.13, 667),
            new AfamComponent("2-Mpentane", "2-Mpentane", 333.41, 658),
            new AfamComponent("3-Mpentane", "3-Mpentane", 336.42, 669),
            new AfamComponent("Mcyclopentan", "Mcyclopentan", 344.96, 754),
            new AfamComponent("Cyclohexane", "Cyclohexane", 353.87, 783),
            new AfamComponent("24-Mpentane", "24-Mpentane", 353.64, 677),
            new AfamComponent("22-Mpentane", "22-Mpentane", 352.34, 678),
            new AfamComponent("223-Mbutane", "223-Mbutane", 354.03, 694),
            new AfamComponent("33-Mpentane", "33-Mpentane", 359.21, 698),
            new AfamComponent("2-Mhexane", "2-Mhexane", 363.19, 683),
            new AfamComponent("3-Mhexane", "3-Mhexane", 365.00, 692)
        };

        public IAfamComponent FindComponent(string name)
        {
            return _components.Find(c => string.Equals(c.Name, name));
        }

        public string GetComponentNameByDisplayName(string displayName)
        {
            AfamComponent component = _components.Find(c => string.Equals(c.DisplayName, displayName));
            return component == null ? null : component.Name;
        }
    }
}
