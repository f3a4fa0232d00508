// Stand-in for UnityEngine's ResourceRequest: a Resources.LoadAsync that is already done.
namespace UnityEngine
{
    public class ResourceRequest : AsyncOperation
    {
        internal ResourceRequest(Object asset) : base(null)
        {
            this.asset = asset;
        }

        public Object asset { get; }
    }
}
