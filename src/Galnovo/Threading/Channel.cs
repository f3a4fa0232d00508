/*
 * Non-generic form of Channel whose items are typed as object.
 */
namespace Galnovo.Threading;

public class Channel : Channel<object>
{
}
