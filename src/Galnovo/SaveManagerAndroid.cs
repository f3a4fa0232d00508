using System;

namespace Galnovo
{
    /// <summary>
    /// Android stub: every save entry point throws, so a Steam-style fallback through the base
    /// request methods also ends in NotImplementedException.
    /// </summary>
    public class SaveManagerAndroid : SaveManager
    {
        /// <summary>
        /// Protected so instances come only through the singleton setup, not by direct
        /// construction.
        /// </summary>
        protected SaveManagerAndroid()
        {
        }

        // Inits the platform save features and callback with true event when it's complete
        public override void initialize(Action<bool> initCallback, BasePlayerHandle.PlayerId playerId)
        {
            throw new NotImplementedException();
        }

        // Loads a specified save file with filename headed by key and passes back a byte array into the
        // provided callback when the load is complete
        public override void Load(string filename, Action<bool, byte[]> loadCallback)
        {
            throw new NotImplementedException();
        }

        // Saves the provided save data byte array to the provided filename
        // Callback will be called with success or error status when the operation is completed
        public override void Save(byte[] dataByteToSave, string filename, Action<bool> saveCallback)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Left empty so teardown can run on this platform without throwing.
        /// </summary>
        public override void CleanUp()
        {
        }

        // Performs a delete of one or more files
		public override void Delete(DeleteRequest request)
		{
			throw new NotImplementedException();
		}
    }
};
