/*
 * Asset listing each trick with the level and play count that unlock it.
 */
using System;
using UnityEngine;

namespace Fenrivel.Trick
{
    public class TrickUnlockData : ScriptableObject
    {
        [Serializable]
        public class TrickUnlockEntry
        {
            public GesturePattern m_gesturePattern;
            public int m_unlockLevel;
            public int m_unlockPlayCount;
        }

        public TrickUnlockEntry[] m_tricks;
    }
}
