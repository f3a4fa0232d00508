// Stand-in for Photon.Pun.PhotonView: a network id for a GameObject; RPCs reach the [PunRPC] methods of its MonoBehaviours in this process.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Photon.Pun
{
    public class PhotonView : MonoBehaviour
    {
        private int m_viewId;
        private int m_ownerActorNr = -1;

        public List<Component> ObservedComponents = new List<Component>();

        public int ViewID
        {
            get { return m_viewId; }
            set
            {
                PhotonNetwork.UnregisterView(this);
                m_viewId = value;
                PhotonNetwork.RegisterView(this);
            }
        }

        // The creator (ViewID / MAX_VIEW_IDS; 0 for a scene view) unless ownership was transferred.
        public int OwnerActorNr
        {
            get { return m_ownerActorNr >= 0 ? m_ownerActorNr : m_viewId / PhotonNetwork.MAX_VIEW_IDS; }
        }

        public bool IsMine
        {
            get
            {
                int owner = OwnerActorNr;
                return owner == 0 ? PhotonNetwork.IsMasterClient : owner == PhotonNetwork.LocalPlayer.ActorNumber;
            }
        }

        public void TransferOwnership(int newOwnerId)
        {
            m_ownerActorNr = newOwnerId;
        }

        // All and AllBuffered run here at once, AllViaServer(Buffered) when the message comes back from the
        // server (next dispatch), MasterClient when this client is the master; Others reach nobody.
        public void RPC(string methodName, RpcTarget target, params object[] parameters)
        {
            if (!PhotonNetwork.InRoom)
            {
                Debug.LogError("RPC " + methodName + " can only be sent in a room.");
                return;
            }
            PhotonMessageInfo info = new PhotonMessageInfo(PhotonNetwork.LocalPlayer, PhotonNetwork.ServerTimestamp, this);
            switch (target)
            {
                case RpcTarget.All:
                case RpcTarget.AllBuffered:
                    Execute(methodName, parameters, info);
                    break;
                case RpcTarget.AllViaServer:
                case RpcTarget.AllBufferedViaServer:
                    PhotonNetwork.Enqueue(() => Execute(methodName, parameters, info));
                    break;
                case RpcTarget.MasterClient:
                    if (PhotonNetwork.IsMasterClient)
                    {
                        Execute(methodName, parameters, info);
                    }
                    break;
            }
        }

        private void Execute(string methodName, object[] parameters, PhotonMessageInfo info)
        {
            if (this == null)
            {
                return;
            }
            int argCount = parameters == null ? 0 : parameters.Length;
            bool found = false;
            foreach (MonoBehaviour behaviour in gameObject.GetComponents<MonoBehaviour>())
            {
                for (System.Type type = behaviour.GetType(); type != null && type != typeof(MonoBehaviour); type = type.BaseType)
                {
                    foreach (MethodInfo method in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (method.Name != methodName || !method.IsDefined(typeof(PunRPC), false))
                        {
                            continue;
                        }
                        ParameterInfo[] methodParameters = method.GetParameters();
                        object[] arguments = parameters;
                        if (methodParameters.Length == argCount + 1 && methodParameters[argCount].ParameterType == typeof(PhotonMessageInfo))
                        {
                            arguments = new object[argCount + 1];
                            if (argCount > 0)
                            {
                                parameters.CopyTo(arguments, 0);
                            }
                            arguments[argCount] = info;
                        }
                        else if (methodParameters.Length != argCount)
                        {
                            continue;
                        }
                        found = true;
                        try
                        {
                            method.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, arguments, null);
                        }
                        catch (System.Exception e)
                        {
                            Debug.LogException(e);
                        }
                    }
                }
            }
            if (!found)
            {
                Debug.LogError("PhotonView with ID " + m_viewId + " has no [PunRPC] method " + methodName + " taking " + argCount + " argument(s).");
            }
        }

        private void OnDestroy()
        {
            PhotonNetwork.UnregisterView(this);
        }
    }
}
