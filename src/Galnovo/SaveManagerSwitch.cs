/*
 * Implements SaveManager so that initialize, Load and Save call their callback at once with false,
 * and Load passes null data. CleanUp and Delete throw NotImplementedException.
 */
using System;
using UnityEngine;

namespace Galnovo
{
    public class SaveManagerSwitch : SaveManager
    {
        /// <summary>
        /// Serialized so the size can be set in the Unity inspector; nothing here writes it.
        /// </summary>
        [SerializeField]
        private int m_journalSaveDataSize = 0;
        public int JournalSaveDataSize { get { return m_journalSaveDataSize; } }

        protected SaveManagerSwitch()
        {
        }

        /// <summary>
        /// initCallback is invoked without a null check, so passing null throws
        /// NullReferenceException; Load and Save behave the same way.
        /// </summary>
        public override void initialize(Action<bool> initCallback, BasePlayerHandle.PlayerId playerId)
        {
            initCallback(false);
        }

        public override void Load(string filename, Action<bool, byte[]> loadCallback)
        {
            loadCallback(false, null);
        }

        public override void Save(byte[] dataByteToSave, string filename, Action<bool> saveCallback)
        {
            saveCallback(false);
        }

        public override void CleanUp()
        {
            throw new NotImplementedException();
        }

        public override void Delete(DeleteRequest request)
        {
            throw new NotImplementedException();
        }
    }
}
