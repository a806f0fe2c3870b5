/*
 * Flattens a MEF composition error into plain properties (description, element text and exception
 * details) so it can be reported without holding on to the original error object.
 */
namespace GarsaLix.Wpf.Feedback
{
    using System;
    using System.ComponentModel.Composition;

    public class CompositionErrorDetails
    {
        public string Description { get; set; }

        public string Element { get; set; }

        public ExceptionDetails Exception { get; set; }

        public static CompositionErrorDetails FromError(CompositionError error)
        {
            CompositionErrorDetails result = new CompositionErrorDetails();
            result.Description = error.Description;
            // Formatting through "{0}" turns a null element into an empty string rather than
            // throwing.
            result.Element = string.Format("{0}", error.Element);
            result.Exception = ExceptionDetails.FromException(error.Exception);
            return result;
        }
    }
}
