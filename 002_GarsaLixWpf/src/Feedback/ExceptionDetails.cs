/*
 * Turns an exception chain into a tree of plain strings: type name, ToString text, Data entries
 * and a recursively built inner exception. Before copying Data, it serializes two kinds of
 * exception with PrettySerializer and stores the text in the exception's own Data: the loader
 * exceptions of a ReflectionTypeLoadException and the errors of a CompositionException. Because
 * PrettySerializer turns any exception it meets back into ExceptionDetails, the two classes
 * recurse into each other.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Reflection;

namespace GarsaLix.Wpf.Feedback {
    public class ExceptionDetails {
        // Example ExceptionType: System.ComponentModel.Composition.CompositionException
        public string ExceptionType { get; set; }

        // Example Information: System.Exception: CompositionException ... at System.Convert.ToString(Object value) at Holde...
        public string Information { get; set; }

        // Example Data: [{ Key: "Errors", Value: "[InnerException]\nGarsaLix.Integration.NetworkPlu..."}]
        public KeyedDataCollection Data { get; set; }

        // Example InnerException: Object
        public ExceptionDetails InnerException { get; set; }

        public static ExceptionDetails FromException(Exception ex)
        {
            if (ex == null) { return null; }
            // Deal with exceptions of certain types by doing appropriate stuff
            var rtle = ex as ReflectionTypeLoadException;
            if (rtle != null) {
                // This writes into the original exception's Data, so the entry stays on that
                // exception and replaces any earlier value under the same key.
                ex.Data["LoaderExceptions"] = PrettySerializer.Serialize(rtle.LoaderExceptions);
            }

            var ce = ex as CompositionException;
            if (ce != null) {
                ex.Data["Errors"] = PrettySerializer.Serialize(ce.Errors.Select(e => CompositionErrorDetails.FromError(e)).ToArray());
            }

            // InnerException recursion stops when the inner exception is null, since the null
            // check at the top returns null.
            return new ExceptionDetails() {
                Information = ex.ToString(),
                Data = GetData(ex),
                ExceptionType = ex.GetType().FullName,
                InnerException = FromException(ex.InnerException),
            };
        }

        static KeyedDataCollection GetData(Exception ex) {
            var data = new KeyedDataCollection();
            foreach (var key in ex.Data.Keys) {
                var value = ex.Data[key];
                // Both key and value go through "{0}" formatting, so a null value is stored as an
                // empty string.
                data.Add(string.Format("{0}", key), string.Format("{0}", value));
            }
            return data;
        }
    }
}
