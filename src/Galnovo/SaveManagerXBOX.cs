/*
 * Implements SaveManager so that initialize, Load, Save and Delete throw NotImplementedException
 * before any callback runs, while CleanUp returns without doing anything. The protected
 * constructor keeps the type from being created with new outside its own hierarchy.
 */
using System;

namespace Galnovo
{
    public class SaveManagerXBOX : SaveManager
    {
        protected SaveManagerXBOX()
        {
        }

        public override void initialize(Action<bool> initCallback, BasePlayerHandle.PlayerId playerId)
        {
            throw new NotImplementedException();
        }

        public override void Load(string filename, Action<bool, byte[]> loadCallback)
        {
            throw new NotImplementedException();
        }

        public override void Save(byte[] dataByteToSave, string filename, Action<bool> saveCallback)
        {
            throw new NotImplementedException();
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
