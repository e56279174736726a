/*
 * Abstract ScriptableObject base for save data: each subclass defines how to merge with another
 * save, whether it is local, and how to store itself locally.
 */
using System;
using UnityEngine;

namespace H.Common
{
    [Serializable]
    public abstract class AbstractSaveData : ScriptableObject
    {
        protected bool isLocal;

        public abstract void MergeSave(AbstractSaveData mergeWith);

        public abstract bool IsLocal { get; }

        public abstract void SaveLocally();
    }
}
