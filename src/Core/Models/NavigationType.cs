/*
 * Root or Modal navigation; Root, being zero, is the default value.
 */
namespace LORRETEC.Core.Models
{
    public enum NavigationType
    {
        Root,
        Modal
    }
}
