using System;
using Sony.NP;
using UnityEngine;

using Bgs;
using Bgs.Unity;
using Sony.PS4.Dialog;
using Object = UnityEngine.Object;

namespace Galnovo
{
    /// <summary>
    /// Overrides the request-based Load and Save, so the base single-file fallbacks are not used
    /// here.
    /// </summary>
    public class SaveManagerPS4 : SaveManager
    {
        protected SaveManagerPS4()
        {
        }

        // Inits the platform save features and callback with true event when it's complete
        public override void initialize(Action<bool> initCallback, BasePlayerHandle.PlayerId playerId)
        {
            throw new NotImplementedException();
        }

        public override void Load(LoadRequest request)
		{
            throw new NotImplementedException();
		}

        public override void Save(SaveRequest request)
		{
            throw new NotImplementedException();
		}

        /// <summary>
        /// Unlike the other stubs, CleanUp also throws on PS4.
        /// </summary>
        public override void CleanUp()
        {
            throw new NotImplementedException();
        }

        // Performs a delete of one or more files
		public override void Delete(DeleteRequest request)
		{
			throw new NotImplementedException();
		}
    }
};
