/*
 * Gathers a diagnostic snapshot for a feedback or error report: product name and version, program
 * folder, hardware, environment and application state, file listings and loaded assemblies.
 * CreateStandard fills each part it can, and FromException builds on it by attaching the exception
 * and marking the type as Exception. A failure while listing files or assemblies doesn't fail the
 * whole message. Folder errors are kept as ExceptionDetails beside the listing that stays null,
 * while an assembly error just leaves Assemblies null.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;

namespace GarsaLix.Wpf.Feedback
{
    public class FeedbackMessage
    {
        public FeedbackType FeedbackType { get; set; }
        public string ProductName { get; set; }
        public Version ProductVersion { get; set; }
        public ExceptionDetails Exception { get; set; }
        public AssemblyDetailsCollection Assemblies { get; set; }
        public FileDetailsCollection ProgramFiles { get; set; }
        public FileDetailsCollection AppDataFiles { get; set; }
        public ExceptionDetails ProgramFilesAccessException { get; set; }
        public string ProgramFilesLocation { get; set; }
        public ExceptionDetails AppDataAccessException { get; set; }
        public HardwareInformation HardwareInfo { get; set; }
        public EnvironmentInformation EnvironmentInfo { get; set; }
        public ApplicationStatus ApplicationInfo { get; set; }
        public string UserMessage { get; set; }
        public string ResponseEmail { get; set; }

        public static FeedbackMessage CreateStandard(Assembly assembly)
        {
            // First() throws when the assembly has no AssemblyProductAttribute, so one must be
            // present for this method to succeed.
            var d = new FeedbackMessage
            {
                ProductName = assembly.GetCustomAttributes<AssemblyProductAttribute>().First().Product,
                ProductVersion = assembly.GetName().Version,
                ProgramFilesLocation = Path.GetDirectoryName(assembly.Location),
                HardwareInfo = HardwareInformation.CreateStandard(),
                EnvironmentInfo = EnvironmentInformation.CreateStandard(),
                ApplicationInfo = ApplicationStatus.FromApplication(App.Current.HH)
            }; {
                // Each listing has its own try block, so a failure reading one folder still lets
                // the other folder and the assemblies be collected.
                try
                {
                    d.ProgramFiles = FileDetailsCollection.FromDirectory(d.ProgramFilesLocation);
                }
                catch (Exception e)
                {
                    d.ProgramFilesAccessException = ExceptionDetails.FromException(e);
                }
                try
                {
                    d.AppDataFiles = FileDetailsCollection.FromDirectory(PokerCalculator.AppDataPath);
                }
                catch (Exception e)
                {
                    d.AppDataAccessException = ExceptionDetails.FromException(e);
                }
                try
                {
                    d.Assemblies = AssemblyDetailsCollection.FromAssemblies(AppDomain.CurrentDomain.GetAssemblies());
                }
                catch (Exception)
                {
                }
            }
            return d;
        }

        [SuppressMessage("Microsoft.Concurrency", "CA8001:AvoidMethodsWithUnclearThreadNeedsInformation", MessageId = "1", Justification = "Don't care")]
        private static string GetProductName(Assembly assembly)
        {
            if (assembly == null)
                return null;

            var productAttribute = assembly.GetCustomAttributes<AssemblyProductAttribute>().FirstOrDefault();
            if (productAttribute == null)
                return assembly.GetName().Version.ToString();
            return productAttribute.Product;
        }

        public static FeedbackMessage FromException(Assembly assembly, Exception e)
        {
            FeedbackMessage errorDetails = CreateStandard(assembly);
            // The standard details are gathered first, and then the exception is attached and the
            // type is set on that same object.
            errorDetails.Exception = ExceptionDetails.FromException(e);
            errorDetails.FeedbackType = FeedbackType.Exception;
            return errorDetails;
        }
    }
}
