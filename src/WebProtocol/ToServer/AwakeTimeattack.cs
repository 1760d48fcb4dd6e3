/*
 * A request with no body fields of its own; ToClient.AwakeTimeattack takes its reply.
 */
namespace WebProtocol.ToServer
{
    public class AwakeTimeattack : Request
    {
        public AwakeTimeattack()
        {
        }

        public override Response GetResponseInstance()
        {
            return new WebProtocol.ToClient.AwakeTimeattack();
        }
    }
}
