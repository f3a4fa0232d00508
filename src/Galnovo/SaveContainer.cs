/*
 * Abstract save-game container that owns a SaveHeader and sets a two-part format: the header is
 * written or read first, then the subclass's data. LoadHeader replaces the header with the
 * deserialized one. SaveHeader first stamps it through Update with the date, CurrentVersion and
 * flags. Subclasses implement SaveData and a LoadData coroutine, and call DispatchSaveRelay or
 * DispatchLoadRelay to notify listeners subscribed through the exposed relay links.
 */
using Galnovo.Relays;
using System;
using System.Collections;
using UnityEngine;

namespace Galnovo
{
    public abstract class SaveContainer
    {
        public enum LoadOption
        {
            HEADER = 0,
            ALL = 1
        }

        public SaveHeader Header
        {
            get { return m_header; }
            protected set { m_header = value; }
        }
        public abstract Version CurrentVersion { get; }
        public IRelayLink<SaveContainer> SynchronizeSaveRelay
        {
            get { return m_synchronizeSaveRelay; }
        }
        public IRelayLink<SaveContainer> SynchronizeLoadRelay
        {
            get { return m_synchronizeLoadRelay; }
        }

        private SaveHeader m_header;
        private Relay<SaveContainer> m_synchronizeSaveRelay = new Relay<SaveContainer>();
        private Relay<SaveContainer> m_synchronizeLoadRelay = new Relay<SaveContainer>();

        public SaveContainer(string name)
        {
            // CreateHeader is virtual and is called from the base constructor, so an override runs
            // before the subclass constructor body.
            Header = CreateHeader(name);
        }

        public virtual bool LoadHeader(ISaveFormatter formatter)
        {
            Header = formatter.Deserialize<SaveHeader>();
            // Returns false when deserialization yields null, which SaveFileSystem reports as an
            // invalid header.
            return (Header != null);
        }

        public virtual void SaveHeader(ISaveFormatter formatter, SaveHeader.Flags flags)
        {
            Header.Update(this, flags);
            formatter.Serialize(Header);
        }

        public abstract IEnumerator LoadData(ISaveFormatter formatter);

        public abstract void SaveData(ISaveFormatter formatter);

        protected virtual SaveHeader CreateHeader(string name)
        {
            return new SaveHeader(name);
        }
        protected void DispatchSaveRelay()
        {
            m_synchronizeSaveRelay.Dispatch(this);
        }
        protected void DispatchLoadRelay()
        {
            m_synchronizeLoadRelay.Dispatch(this);
        }
    }
}
