// Stand-in for PUN's ServerSettings: the RPC list Unity's editor would save (every [PunRPC] name in the loaded assemblies, sorted).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Photon.Pun
{
    public class ServerSettings
    {
        private List<string> m_rpcList;

        public List<string> RpcList
        {
            get
            {
                if (m_rpcList == null)
                {
                    m_rpcList = CollectRpcNames();
                }
                return m_rpcList;
            }
        }

        private static List<string> CollectRpcNames()
        {
            SortedSet<string> names = new SortedSet<string>(StringComparer.Ordinal);
            string stubs = typeof(PunRPC).Assembly.GetName().Name;
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                // Only an assembly that references this one can mark a method [PunRPC].
                if (!Array.Exists(assembly.GetReferencedAssemblies(), name => name.Name == stubs))
                {
                    continue;
                }
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types;
                }
                foreach (Type type in types)
                {
                    if (type == null)
                    {
                        continue;
                    }
                    foreach (MethodInfo method in type.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (method.IsDefined(typeof(PunRPC), false))
                        {
                            names.Add(method.Name);
                        }
                    }
                }
            }
            return new List<string>(names);
        }
    }
}
