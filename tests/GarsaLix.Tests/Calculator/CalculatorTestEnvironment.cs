using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using GarsaLix.DataAccessLayer;
using Xunit;

namespace GarsaLix.Tests.Calculator
{
    // The calculator's tests share the static licence manager and settings, so they run one at a time.
    [CollectionDefinition("Calculator")]
    public class CalculatorCollection { }

    internal static class CalculatorTestEnvironment
    {
        // Under Mono, LocalApplicationData is $XDG_DATA_HOME: pointing it at a fresh folder keeps
        // user.config and LicenseKey.xml (there is none) away from the user's own.
        public static readonly string DataHome = CreateDataHome();

        private static string CreateDataHome()
        {
            var dir = Path.Combine(Path.GetTempPath(), "GarsaLix.Tests." + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(dir, "GarsaLix", "GarsaLix Calculator"));
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", dir);
            AppDomain.CurrentDomain.ProcessExit += (sender, e) =>
            {
                try { Directory.Delete(dir, true); } catch (IOException) { }
            };
            return dir;
        }

        public static void Ensure()
        {
            Assert.NotNull(DataHome);
        }

        /// <summary>
        /// The program's database (HH.db3) in the tests' own data folder, whose "GarsaLix Calculator"
        /// folder exists as the program's settings save leaves it.
        /// </summary>
        public static NHibernateDataProvider CreateProvider()
        {
            Ensure();
            return new NHibernateDataProvider();
        }

        /// <summary>
        /// Waits until the calculator's simulation state machine has no run left.
        /// </summary>
        public static void WaitForSimulation(PokerCalculator calculator)
        {
            var machine = typeof(PokerCalculator).GetProperty("Simulation", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(calculator);
            var running = machine.GetType().GetField("_running", BindingFlags.NonPublic | BindingFlags.Instance);
            var watch = Stopwatch.StartNew();
            while ((bool)running.GetValue(machine))
            {
                Assert.True(watch.Elapsed < TimeSpan.FromSeconds(90), "The simulation did not finish.");
                Thread.Sleep(20);
            }
        }
    }
}
