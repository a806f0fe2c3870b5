/*
 * Kinds of feedback report; Unspecified is the default value, 0.
 */
namespace GarsaLix.Wpf.Feedback
{
    public enum FeedbackType
    {
        Unspecified,
        Exception,
    }
}
