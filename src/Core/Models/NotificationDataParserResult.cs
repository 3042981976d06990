/*
 * Generic result: a parsed flag plus data, default(T) until set.
 */
namespace LORRETEC.Core.Models
{
    public class NotificationDataParserResult<T>
    {
        public bool parsed = false;
        public T data = default(T);
    }
}
