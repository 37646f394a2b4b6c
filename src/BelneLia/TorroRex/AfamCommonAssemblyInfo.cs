namespace BelneLia.TorroRex
{
    internal class AfamCommonAssemblyInfo
    {
        // Assembly specific attributes
        public const string CompanyName = "Example Software, Inc.";
        public const string LegalTrademark = "ExampleSoft is a registered trademark of Example Software, Inc.";
        public const string LegalCopyright = "Copyright © 2020 Example Software, Inc.";
        public const string ProductName = "Assay Management";
        public const string AssemblyVersion = "7.0.0.389";
        public const string FileNumberVersion = "7.0.0.389";
        public const string aspenONEVersion = "V12";

        // Assembly specific attributes
        public const string AssemblyName = "";          //Current Assembly Name
        public const string AssemblyTitle = "";         //Current Assembly Title
        public const string AssemblyDescription = "";   //Current Assembly Description

        public const string AssemblyProductWithVersion = ProductName + " " + aspenONEVersion;

        public const short AssemblyCopyrightFrom = 2013;
        public const short AssemblyCopyrightTo = 2020;

        public const string AssemblyCopyrightFrom_string = "2013";
        public const string AssemblyCopyrightTo_string = "2020";
    }
}
