// Stand-in for the maker's Callemex.CrossSection.Utilities.Tests library, which cannot be had here.
// It loads fault files in the stand-in's own plain format, coordinates in project units:
// <Fault Name="F1"><Vertices>x y z x y z ...</Vertices><Triangles>0 1 2 ...</Triangles></Fault>
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Xml;
using System.Xml.Linq;
using Callemex.Core.Geometry;
using Callemex.Dal.Fault;

namespace Callemex.CrossSection.Utilities.Tests
{
    public static class TestUtilities
    {
        /// <summary>Loads one fault a file; a file that can't be read throws an <see cref="IOException"/>.</summary>
        public static Collection<ZFault> LoadFaults(string[] files, ZDomainType domainType, UnitSystem unitSystem)
        {
            var faults = new Collection<ZFault>();
            foreach (string file in files)
            {
                try
                {
                    faults.Add(LoadFault(XDocument.Load(file).Root, domainType));
                }
                catch (Exception e) when (e is XmlException || e is FormatException)
                {
                    throw new IOException("Not a fault file: " + file, e);
                }
            }
            return faults;
        }

        private static ZFault LoadFault(XElement root, ZDomainType domainType)
        {
            var fault = new ZFault { Name = (string)root.Attribute("Name"), DomainType = domainType };
            double[] xyz = Array.ConvertAll(Numbers(root, "Vertices"), s => double.Parse(s, CultureInfo.InvariantCulture));
            for (int i = 0; i + 2 < xyz.Length; i += 3)
            {
                fault.Vertices.Add(new DiscretePoint3D(xyz[i], xyz[i + 1], xyz[i + 2]));
            }
            foreach (string index in Numbers(root, "Triangles"))
            {
                fault.Triangles.Add(int.Parse(index, CultureInfo.InvariantCulture));
            }
            return fault;
        }

        private static string[] Numbers(XElement root, string name)
        {
            return ((string)root.Element(name) ?? "").Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        }
    }
}
