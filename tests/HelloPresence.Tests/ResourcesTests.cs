/*
 * Checks the Resources class by reflection. Every static non-public byte[] property must return
 * non-empty data, and there must be exactly 107 of them. Each one not named in StandIns must hold
 * an assembly whose simple name is the property name with underscores turned into dots. Changing
 * the static Resources.Culture must not change what Newtonsoft_Json returns.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Metadata;
using System.Reflection.PortableExecutable;
using HelloPresence.Properties;
using Xunit;

namespace HelloPresence.Tests {
    public class ResourcesTests {

        private static readonly string[] StandIns = {
            "AnyDesk", "HelloPresence", "MaterialIcons", "PCSC", "Sydesoft_NfcDevice_ACR122U", "System_Windows_Interactivity"
        };

        private static IEnumerable<PropertyInfo> ByteArrayProperties() {
            return typeof(Resources).GetProperties(BindingFlags.Static | BindingFlags.NonPublic)
                .Where(property => property.PropertyType == typeof(byte[]));
        }

        [Fact]
        public void EveryPropertyReturnsItsFile() {
            var empty = ByteArrayProperties()
                .Where(property => !(property.GetValue(null) is byte[] bytes && bytes.Length > 0))
                .Select(property => property.Name);
            Assert.Empty(empty);
            // The count pins the number of embedded byte resources, so adding or removing one
            // means updating this number.
            Assert.Equal(107, ByteArrayProperties().Count());
        }

        [Fact]
        public void EveryAssemblyEntryHoldsTheAssemblyItIsNamedFor() {
            var mismatched = new List<string>();
            foreach (var property in ByteArrayProperties().Where(property => !StandIns.Contains(property.Name))) {
                using (var pe = new PEReader(new MemoryStream((byte[])property.GetValue(null)))) {
                    // GetMetadataReader throws on an entry without metadata, which fails the test
                    // instead of recording a mismatch.
                    var name = pe.GetMetadataReader().GetAssemblyDefinition().GetAssemblyName().Name;
                    // Example: the Newtonsoft_Json property must hold an assembly named
                    // Newtonsoft.Json.
                    if (name != property.Name.Replace('_', '.')) {
                        mismatched.Add(property.Name + " holds " + name);
                    }
                }
            }
            Assert.Empty(mismatched);
        }

        [Fact]
        public void CultureWithoutSatelliteFallsBackToNeutralResources() {
            var neutral = Resources.Newtonsoft_Json;
            var previous = Resources.Culture;
            try {
                Resources.Culture = new CultureInfo("de-DE");
                // Assert.Equal compares the two arrays element by element, so the de-DE lookup
                // must return the same bytes as the neutral one.
                Assert.Equal(neutral, Resources.Newtonsoft_Json);
            }
            finally {
                // Culture is static state shared with the other tests, so it is restored even when
                // the assertion fails.
                Resources.Culture = previous;
            }
        }
    }
}
