/*
 * Implements SaveManager so that every save operation fails synchronously. initialize, Load and
 * Save log an error and report false through their callback, with null data for Load. CleanUp does
 * nothing and Delete throws NotImplementedException.
 */
using System;

namespace Galnovo
{
    public class SaveManagerSteam : SaveManager
    {
        /// <summary>
        /// Protected, so it cannot be created with new outside this type and its subclasses.
        /// </summary>
        protected SaveManagerSteam()
        {
        }

        public override void initialize(Action<bool> initCallback, BasePlayerHandle.PlayerId playerId)
        {
            Log.Error("SaveManager.initialize() not working on Steam", null);

            // A null callback is allowed; the error is still logged and the method simply returns.
            if (initCallback != null)
            {
                initCallback(false);
            }
        }

        public override void Load(string filename, Action<bool, byte[]> loadCallback)
        {
            Log.Error("SaveManager.Load() not working on Steam", null);

            if(loadCallback != null)
            {
                loadCallback(false, null);
            }
        }

        public override void Save(byte[] dataByteToSave, string filename, Action<bool> saveCallback)
        {
            Log.Error("SaveManager.Save() not working on Steam", null);

            if(saveCallback != null)
            {
                saveCallback(false);
            }
        }

        public override void CleanUp()
        {
            
        }

        public override void Delete(DeleteRequest request)
        {
            throw new NotImplementedException();
        }
    }
}
