
namespace GarsaLix.Wpf.Linq
{
    public class MiscellaneousExtensions
    {
        /// <summary>
        /// Swaps the object referenced by the first parameter with the object
        /// referenced by the second parameter.
        /// </summary>
        public static void Swap<T>(ref T value1, ref T value2)
        {
            // Keep the first value, since the next assignment overwrites it; passing one variable
            // twice leaves it unchanged.
            var placeholder = value1;
            value1 = value2;
            value2 = placeholder;
        }
    }
}
