// Stand-in for the Code Contracts binary rewriter (ccrewrite), which no package registry serves.
// Without the rewriter, mscorlib's Contract.Requires<TException> fails every call, even when the
// condition holds. This class is compiled into each project that calls Contract, and the compiler
// prefers it over mscorlib's (warning CS0436, silenced in Directory.Build.props).
// Requires<TException> throws TException when the condition is false, as rewritten code does; the
// other members keep mscorlib's meaning: they are compiled away unless CONTRACTS_FULL (or DEBUG
// for Assert and Assume) is defined.
using System.Diagnostics;

namespace System.Diagnostics.Contracts
{
    internal static class Contract
    {
        public static void Requires<TException>(bool condition) where TException : Exception
        {
            Requires<TException>(condition, null);
        }

        public static void Requires<TException>(bool condition, string userMessage) where TException : Exception
        {
            if (!condition)
            {
                throw (TException)Activator.CreateInstance(typeof(TException),
                    userMessage ?? "Precondition failed.");
            }
        }

        [Conditional("CONTRACTS_FULL")]
        public static void Requires(bool condition)
        {
            Requires<ArgumentException>(condition, null);
        }

        [Conditional("CONTRACTS_FULL")]
        public static void Requires(bool condition, string userMessage)
        {
            Requires<ArgumentException>(condition, userMessage);
        }

        [Conditional("CONTRACTS_FULL")]
        public static void Ensures(bool condition)
        {
        }

        [Conditional("DEBUG")]
        [Conditional("CONTRACTS_FULL")]
        public static void Assert(bool condition)
        {
            Debug.Assert(condition);
        }

        [Conditional("DEBUG")]
        [Conditional("CONTRACTS_FULL")]
        public static void Assert(bool condition, string userMessage)
        {
            Debug.Assert(condition, userMessage);
        }

        [Conditional("DEBUG")]
        [Conditional("CONTRACTS_FULL")]
        public static void Assume(bool condition)
        {
            Debug.Assert(condition);
        }

        public static T Result<T>()
        {
            return default(T);
        }

        public static T ValueAtReturn<T>(out T value)
        {
            value = default(T);
            return value;
        }
    }
}
