/*
 * Tells which tricks a player has unlocked, from the trick data in Resources/Trick/TrickUnlockData:
 * a trick is unlocked once both its level and its play count are reached.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Fenrivel.Trick
{
    public class TrickDataManager
    {
        private readonly TrickUnlockData _trickUnlockData;

        public TrickDataManager()
        {
            _trickUnlockData = Resources.Load("Trick/TrickUnlockData", typeof(TrickUnlockData)) as TrickUnlockData;
        }

        public void GetUnlockTricks(int level, int playCount, List<GesturePattern> unlockTricks)
        {
            foreach (TrickUnlockData.TrickUnlockEntry trick in _trickUnlockData.m_tricks)
            {
                if (level >= trick.m_unlockLevel && playCount >= trick.m_unlockPlayCount)
                    unlockTricks.Add(trick.m_gesturePattern);
            }
        }
    }
}
