using Steamworks;
using UnityEngine;
using System;

namespace Galnovo
{
    /// <summary>
    /// Does not override the single-file Load and Save, so the request fallbacks hit empty virtuals
    /// and their callbacks never run.
    /// </summary>
    public class SaveManagerSteam : SaveManager
    {
        // Inits the platform save features and callback with true event when it's complete
        public override void initialize(Action<bool> initCallback, BasePlayerHandle.PlayerId playerId)
        {
            throw new NotImplementedException();
        }

        public override void CleanUp()
        {
        }

        /// <summary>
        /// Does nothing and never calls request.DoneCallback.
        /// </summary>
        public override void Delete(DeleteRequest request)
        {
        }
    }
}
